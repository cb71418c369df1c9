/*
 * Drives a locket-shaped secret built on DisplaySecret: a front lid hinged on a back, opened and
 * closed by tweening the front's local rotation. Init must run before other calls, since it caches
 * the BackLocket and FrontLocket children, stores the lid's starting angles for Close and hides
 * the puzzle icon. Clicking a discovered locket hides the zoom of other lockets and, off mobile,
 * of every card, then zooms it into a render-texture view. Clicking an undiscovered locket opens
 * it briefly, then closes it and shakes. Timed tweens share an id built from the object's name so
 * that a new click can kill pending ones.
 */
using DG.Tweening;
using UnityEngine;

public class LocketSecret : DisplaySecret
{
    Transform back;
    Transform front;
    Vector3 baseFrontRot;
    [HideInInspector]
    public bool isOpen;

    public void Init()
    {
        base.Init();
        back = transform.Find("BackLocket").transform;
        front = transform.Find("FrontLocket").transform;
        baseFrontRot = front.localEulerAngles;
        iconPuzzle = front.GetChild(0).GetComponent<MeshRenderer>();
        iconPuzzle.enabled = false;
        typeSecret = "locket";
    }

    public void OpenIfDiscovered()
    {
        if (discovered == true)
        {
            // Opening adds 85 to 95 degrees around Y over 0.45 to 0.55 s, after up to 0.15 s of
            // delay, so lockets opened together move out of step.
            front.DOLocalRotate(new Vector3(0f, 85f + Random.Range(0f,10f), 0f), 0.45f + Random.Range(0f, 0.1f), RotateMode.LocalAxisAdd).SetEase(Ease.OutQuart).SetDelay(Random.Range(0f, 0.15f));
            isOpen = true;
            R.get.sound.openLocket.Play();
        }
    }

    public void Close()
    {
        R.get.sound.closeLocket.Play();
        // Closing tweens back to the angles stored in Init rather than subtracting, so it lands
        // correctly even after a partial open.
        front.DOLocalRotate(baseFrontRot, 0.4f).SetEase(Ease.OutQuart).SetId("locketTween" + name);
        isOpen = false;
    }

    void OnMouseOver()
    {
        if (Input.GetMouseButtonDown(0) && okClick == true)
        {
            if (discovered == true)
            {
                foreach (var keyval in R.get.uiManager.secretManager.listLockets)
                {
                    if (keyval.Value != this)
                    {
                        keyval.Value.HideZoom();
                    }
                }
                if (R.get.mobile == false)
                {
                    foreach (var keyval in R.get.uiManager.secretManager.listCards)
                    {
                        keyval.Value.HideZoom();
                    }
                }
                R.get.sound.zoomLocket.Play();
                R.get.uiManager.secretManager.secretZoom = this;
                R.get.uiManager.OnZoomSecret();
                scene.StartScene();
                sceneCamera.enabled = true;
                Zoom();
                spriteFrame.enabled = false;
                // The scene camera draws into the first shared render texture, which the frame
                // then shows in place of its sprite.
                sceneCamera.targetTexture = R.get.listRenderTex[0];
                renderFrame.material.mainTexture = R.get.listRenderTex[0];
                renderFrame.enabled = true;
            }
            else
            {
                if (isOpen == false)
                {
                    // Killing earlier locket tweens first stops a pending CloseAndShake from
                    // closing the lid mid-open.
                    DOTween.Kill("locketTween"+ name);
                    R.get.sound.openLocket.Play();
                    front.DOLocalRotate(new Vector3(0f, 85f + Random.Range(0f, 10f), 0f), 0.45f + Random.Range(0f, 0.1f), RotateMode.LocalAxisAdd).SetEase(Ease.OutQuart).SetDelay(Random.Range(0f, 0.15f)).SetId("locketTween" + name);
                    isOpen = true;
                    // The locket stays open for 2.6 s before CloseAndShake runs.
                    DOVirtual.DelayedCall(2.6f, CloseAndShake, true).SetId("locketTween" + name);
                }
                else if (isOpen == true)
                {
                    DOTween.Kill("locketTween" + name);
                    Close();
                    // Shake2 starts 0.13 s into the 0.4 s close.
                    DOVirtual.DelayedCall(0.13f, Shake2, true).SetId("locketTween" + name);
                }
            }
        }

    }

    void CloseAndShake()
    {
        Close();
        DOVirtual.DelayedCall(0.13f, Shake2, true).SetId("locketTween" + name);
    }

    void Shake()
    {
        transform.DOLocalRotate(new Vector3(startRot.x + 8f, startRot.y + 20f, startRot.z), 0.12f).SetEase(Ease.InOutSine);
        transform.DOLocalRotate(new Vector3(startRot.x - 8f, startRot.y - 20f, startRot.z), 0.2f).SetEase(Ease.InOutSine).SetDelay(0.12f);
        transform.DOLocalRotate(new Vector3(startRot.x + 4f, startRot.y + 10f, startRot.z), 0.25f).SetEase(Ease.InOutSine).SetDelay(0.32f);
        transform.DOLocalRotate(startRot, 0.18f).SetEase(Ease.InOutSine).SetDelay(0.57f);
    }
    void Shake2()
    {
        // Each step is delayed by the sum of the earlier durations (0, 0.12, 0.32 and 0.57 s), so
        // the swings run back to back and end at startRot after 0.75 s.
        transform.DOLocalRotate(new Vector3(startRot.x + 2f, startRot.y - 18f, startRot.z), 0.12f).SetEase(Ease.InOutSine);
        transform.DOLocalRotate(new Vector3(startRot.x - 2f, startRot.y + 18f, startRot.z), 0.2f).SetEase(Ease.InOutSine).SetDelay(0.12f);
        transform.DOLocalRotate(new Vector3(startRot.x + 1f, startRot.y - 8f, startRot.z), 0.25f).SetEase(Ease.InOutSine).SetDelay(0.32f);
        transform.DOLocalRotate(startRot, 0.18f).SetEase(Ease.InOutSine).SetDelay(0.57f);
    }

    void Zoom()
    {
        // okClick is cleared so that further clicks are ignored while zoomed.
        okClick = false;
        transform.DOLocalMove(new Vector3(95f, 30f, -192f), 0.35f).SetEase(Ease.OutSine);
        transform.DOLocalRotate(new Vector3(9.9f, 11.7f, 6.7f), 0.45f).SetEase(Ease.OutQuart);
        transform.DOScale(2.25f, 0.4f).SetEase(Ease.OutQuart);
        // Zoom turns the lid a further 32 degrees and QuitZoom subtracts the same 32, so the two
        // must stay paired.
        front.DOLocalRotate(new Vector3(0f,32f,0f), 0.3f, RotateMode.LocalAxisAdd).SetEase(Ease.OutSine);
    }

    public void QuitZoom()
    {
        front.DOLocalRotate(new Vector3(0f, -32f, 0f), 0.24f, RotateMode.LocalAxisAdd).SetEase(Ease.OutSine);
        base.QuitZoom();
    }
}
