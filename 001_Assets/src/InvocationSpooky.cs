/*
 * Shows the same ghost ring as Invocation, but set up explicitly and able to move its camera aside
 * for the map. Init caches the hierarchy and the camera's rest position. ShowAnim sets the camera
 * clear flags, drops the camera in from y 10, and on non-mobile spreads the ghosts wider once.
 * HideToMap lifts the camera away and ShowFromMap returns it to the rest position. Each camera
 * tween uses the "showhide" id and the previous one is killed first, so they never fight.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class InvocationSpooky : MonoBehaviour
{
    Transform generalRotator;
    Transform spiritSpin;
    [HideInInspector] public Camera cam;
    Camera backgroundCam;
    Camera mainCam;
    Vector3 camPos;

    List<Transform> ghosts = new List<Transform>();

    public float generalSpeed = 1;
    public float spiritSpinSpeed = 0.2f;
    public float ghostWaveFreq = 0.5f;
    public float ghostWaveAmplitude = 0.1f;

    bool ghostsReplaced;

    public void Init()
    {
        generalRotator = transform.Find("rotator");
        spiritSpin = generalRotator.Find("ghostSpin");
        backgroundCam = generalRotator.Find("Camera/CameraBack").GetComponent<Camera>();
        mainCam = Camera.main;
        cam = transform.Find("rotator/Camera").GetComponent<Camera>();
        camPos = cam.transform.localPosition;

        for (int i = 0; i < spiritSpin.GetChild(0).childCount; i++)
        {
            ghosts.Add(spiritSpin.GetChild(0).GetChild(i));
        }
    }

    private void OnEnable()
    {

    }

    public void ShowAnim()
    {
        DOTween.Kill("showhide");

        backgroundCam.backgroundColor = mainCam.backgroundColor;

        // Clear flags are set here rather than on enable, so they change only once ShowAnim runs;
        // OnDisable still restores the skybox.
        mainCam.clearFlags = CameraClearFlags.Depth;
        if(!ghostsReplaced && !R.get.mobile)
        {
            for (int i = 0; i < ghosts.Count; i++)
            {
                // Scales each ghost's local position by 2.2, so (1, 0.5, z) becomes (2.2, 1.1,
                // ...). Update rewrites z every frame, so only x and y matter. The flag keeps
                // repeated shows from compounding the spread.
                ghosts[i].localPosition *= 2.2f;
            }
            ghostsReplaced = true;
        }

        cam.transform.localPosition = new Vector3(cam.transform.localPosition.x, 10, cam.transform.localPosition.z);
        cam.transform.DOLocalMoveY(0, 2.5f).SetEase(Ease.OutQuad).SetId("showhide");
    }

    private void OnDisable()
    {
        mainCam.clearFlags = CameraClearFlags.Skybox;
    }

    // Update is called once per frame
    void Update()
    {
        if(R.get.eventManager.alwaysGhosts)
        {
            // With alwaysGhosts on, the background follows changes to the main camera color every
            // frame instead of only at ShowAnim.
            backgroundCam.backgroundColor = mainCam.backgroundColor;
        }

        generalRotator.Rotate(Vector3.forward * generalSpeed * Time.deltaTime);
        spiritSpin.Rotate(Vector3.forward, spiritSpinSpeed * Time.deltaTime, Space.Self);

        for (int i = 0; i < ghosts.Count; i++)
        {
            ghosts[i].localPosition = new Vector3(ghosts[i].localPosition.x, ghosts[i].localPosition.y, Mathf.Sin(Time.time * ghostWaveFreq + i) * ghostWaveAmplitude);
            ghosts[i].LookAt(ghosts[i].position - generalRotator.up, Vector3.forward);
            ghosts[i].GetChild(0).LookAt(new Vector3(ghosts[i].parent.position.x, ghosts[i].parent.position.y, ghosts[i].position.z), Vector3.forward);
        }
    }

    public void HideToMap()
    {
        DOTween.Kill("showhide");
        // Raises the camera to y 15 in 0.7 s, taking it out of view.
        cam.transform.DOLocalMoveY(15, .7f).SetEase(Ease.OutCubic).SetId("showhide");
    }

    public void ShowFromMap()
    {
        DOTween.Kill("showhide");
        cam.transform.DOLocalMove(camPos, 2).SetEase(Ease.OutQuint).SetId("showhide");
    }

    void ResetPos()
    {
        cam.transform.localPosition = camPos;
    }

}
