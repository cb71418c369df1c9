/*
 * Turns circular drag gestures into spin progress for a crystal ball. DetectTouchInput feeds touch
 * or mouse positions to HandleSpinning, which tracks an angle and stores the change since the last
 * move. Update smooths that change, spins a stack of cloud layers with it, adds its magnitude to
 * progress and particle emission, then zeroes it. Each step of totalProgression/11 tints the next
 * cloud toward finalColor, and near totalProgression the orbit rings scale in and the ball's
 * OkSecret is called. Init and Activate must both run before Update, which reads the line
 * transforms every frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class SpinningInput : MonoBehaviour {

    private Camera cam;

    private Touch t;
    private Touch t2;

    private Vector2 baseDirection;
    private Vector2 currentDirection;

    private float baseAngle;

    private float currentAngle;
    private float lastAngle;
    private float currentAngularSpeed;

    private float currentAngularSpeedSmoothed;

    private Transform cloudElement;
    private List<MeshRenderer> clouds = new List<MeshRenderer>();
    /// <summary>
    /// Total spin, summed from the absolute smoothed speed each frame, needed to reveal the secret.
    /// </summary>
    public float totalProgression = 7200f;
    private float currentProgression;
    /// <summary>
    /// Starts at 10, the number of cloud layers created; Init then raises it to 11, so each step is
    /// totalProgression/11, about 654.5 with the default 7200.
    /// </summary>
    private float nbClouds = 10;

    /// <summary>
    /// Index of the cloud being filled, held as a float, compared with nbClouds and cast to int for
    /// list access.
    /// </summary>
    float currentActiveCloud;

    public Color initialColor;
    public Color finalColor;

    /// <summary>
    /// Smoothing rate per second, so clouds keep turning and slow gradually after input stops.
    /// </summary>
    float reactivity = 0.5f;

    private bool secretRevealed;

    List<Transform> orbits = new List<Transform>();
    List<float> orbitsScale = new List<float>();

    public bool catchInput;

    Transform parentSpinParticles;

    ParticleSystem blips;
    ParticleSystem blops;

    Transform line1;
    Transform line2;
    Transform line3;

    public void Init(Crystalball _ball) {

        ball = _ball;

        cam = Camera.main;

        cloudElement = transform.Find("cloud");
        
        // Template for the cloud stack, destroyed after the loop; the original cloud's renderer is
        // hidden so only the copies show.
        Transform originCloud = (Transform)GameObject.Instantiate(cloudElement, cloudElement.position, cloudElement.rotation);

        cloudElement.GetComponent<MeshRenderer>().enabled = false;
        parentSpinParticles = transform.Find("spinParticles");

        for(int i = 0; i < transform.Find("secret/orbits").childCount; i++) {
            orbits.Add(transform.Find("secret/orbits").GetChild(i));
            orbitsScale.Add(transform.Find("secret/orbits").GetChild(i).localScale.x);
        }

        // Scales are saved before being zeroed so the reveal can tween each ring back to its own
        // size.
        for(int i = 0; i < orbits.Count; i++) {
            orbits[i].localScale = Vector3.zero;
        }

        //create clouds
        for(int i = 0; i < nbClouds; i++) {
            Transform cloud = (Transform)GameObject.Instantiate(originCloud, cloudElement.position, cloudElement.rotation);
            cloud.parent = cloudElement;
            // Each layer sits 0.01 further along world forward and is 2% smaller than the
            // previous, with a random roll so the layers do not line up.
            cloud.Translate(Vector3.forward * 0.01f * i, Space.World);
            cloud.localScale = Vector3.one * (1f - 0.02f * i);
            cloud.Rotate(Vector3.forward * UnityEngine.Random.Range(0f,360f),Space.Self);

            clouds.Add(cloud.GetComponent<MeshRenderer>());
        }
        nbClouds ++;
        Destroy(originCloud.gameObject);

        clouds[0].material.SetColor("_Color",initialColor);
        clouds[1].material.SetColor("_Color",Color.Lerp(initialColor,finalColor,.1f));
        currentActiveCloud ++;

        // Progress starts 1.5 steps in: 1.5 × 7200/11 ≈ 981.8, already past the first step
        // threshold of about 654.5.
        startingProgression = 1.5f * (totalProgression / nbClouds);
        currentProgression = startingProgression;

    }

    public void Activate() {
        // Particles and lines are looked up under the currently held object at activation, not in
        // Init.
        blips = R.get.objHolder.currentObject.transform.Find("renderTexture/blips").GetComponent<ParticleSystem>();
        blops = R.get.objHolder.currentObject.transform.Find("renderTexture/blops").GetComponent<ParticleSystem>();

        line1 = R.get.objHolder.currentObject.transform.Find("renderTexture/line1");
        line2 = R.get.objHolder.currentObject.transform.Find("renderTexture/line2");
        line3 = R.get.objHolder.currentObject.transform.Find("renderTexture/line3");
        // Zero emission followed by Play and Clear leaves the systems running but empty until
        // Update drives their emission.
        blips.emissionRate = 0f;
        blops.emissionRate = 0f;

        blips.Play();
        blops.Play();

        blips.Clear();
        blops.Clear();

        if(parentSpinParticles) foreach(ParticleSystem p in parentSpinParticles.GetComponentsInChildren<ParticleSystem>()) p.Play();
    }

    private void Update() {

        parentSpinParticles.Rotate(Vector3.forward * -20f * Time.deltaTime);

        if(catchInput) {
            DetectTouchInput();
        }

        // currentAngularSpeed holds only this frame's input and is zeroed below, so without input
        // the smoothed value eases toward zero.
        currentAngularSpeedSmoothed = Mathf.Lerp(currentAngularSpeedSmoothed, currentAngularSpeed, Time.deltaTime * reactivity);

        // Cloud k turns by the smoothed speed times 1.5 − k/11, from 1.5 for cloud 0 down to about
        // 0.68 for cloud 9; the amount is per frame, not scaled by deltaTime.
        float angleDiff = 1.5f;

        foreach(MeshRenderer i in clouds) {
            i.transform.Rotate(Vector3.forward, currentAngularSpeedSmoothed * angleDiff, Space.World);
            angleDiff -= 1f/nbClouds;
        }

        currentAngularSpeed = 0f;

        if(blips) blips.emissionRate = Mathf.Abs(currentAngularSpeedSmoothed);
        if(blops) blops.emissionRate = Mathf.Abs(currentAngularSpeedSmoothed);

        if(catchInput) currentProgression += Mathf.Abs(currentAngularSpeedSmoothed);

        if(!secretRevealed) {
            // Fires once at 99% (7128 of 7200), scaling the orbits in 0.3 s apart.
            if(currentProgression >= totalProgression * 0.99f) {
                secretRevealed = true;

                for(int i = 0; i < orbits.Count; i++) {
                    orbits[i].DOScale(orbitsScale[i],0.7f).SetEase(Ease.OutBack).SetDelay(0.3f * i);
                }

                ball.OkSecret();
            }
            else if(currentProgression > currentActiveCloud * (totalProgression/nbClouds) && currentActiveCloud < nbClouds) {
                
                currentActiveCloud ++;

                if(currentActiveCloud < nbClouds - 1f) {
                    Color newCol = Color.Lerp(initialColor,finalColor, currentActiveCloud/nbClouds);
                    clouds[(int)currentActiveCloud].material.SetColor("_Color",newCol);
                }
                
            }

            // Fraction of the current step covered: progress 1000 with currentActiveCloud 2 gives
            // (1000 − 654.5)/654.5 ≈ 0.53. Each cloud's _Progression climbs 0 to 0.5 while it is
            // active and 0.5 to 1 during the next step.
            float sameColorScore = (currentProgression - (currentActiveCloud - 1f) * (totalProgression/nbClouds)) / (totalProgression/nbClouds);

            if(currentActiveCloud < nbClouds) clouds[(int)currentActiveCloud - 1].material.SetFloat("_Progression",sameColorScore * 0.5f);
            if(currentActiveCloud > 1f) clouds[(int)currentActiveCloud - 2].material.SetFloat("_Progression",sameColorScore * 0.5f + 0.5f);
        }

        if(catchInput) {
            // Each scale follows sin of progress since startingProgression, wrapped into [0, π/2):
            // it grows toward 0.25 and drops to 0 at the wrap, for line1 every π/4 × 7200 ≈ 5655
            // units.
            line1.localScale = Vector3.Lerp(Vector3.zero,Vector3.one * 0.25f, Mathf.Sin( nfmod((currentProgression - startingProgression) * 2f/totalProgression, Mathf.PI/2)));
            line2.localScale = Vector3.Lerp(Vector3.zero,Vector3.one * 0.25f, Mathf.Sin( nfmod((currentProgression - startingProgression) * 1.2f/totalProgression, Mathf.PI/2)));
            line3.localScale = Vector3.Lerp(Vector3.zero,Vector3.one * 0.25f, Mathf.Sin( nfmod((currentProgression - startingProgression) * 0.6f/totalProgression, Mathf.PI/2)));
        }

        line1.Rotate(Vector3.forward * 60f * Time.deltaTime,Space.Self);
        line2.Rotate(Vector3.forward * 100f * Time.deltaTime,Space.Self);
        line3.Rotate(Vector3.forward * 140f * Time.deltaTime,Space.Self);

        for(int i = 0; i < orbits.Count; i++){
            
            orbits[i].Rotate(Vector3.up * Time.deltaTime * (i*10f + 30f),Space.World);
        }

        // The orbit group's yaw is kept at twice the holder's world yaw; this indexes orbits[0],
        // so orbits must not be empty.
        orbits[0].parent.localEulerAngles = new Vector3(0f,R.get.objHolder.transform.eulerAngles.y * 2f,0f);

    }

    public void DetectTouchInput() {
		if(Input.touches.Length > 0) {
			t = Input.GetTouch(0);
            // Touch takes precedence over the mouse. The pointer, projected at depth 1, is
            // compared with a point one unit ahead of the camera to get an XY direction.
            HandleSpinning(cam.transform.position + Vector3.forward, cam.ScreenToWorldPoint((Vector3)t.position + Vector3.forward),t.phase);
		} else {
            // GetMouseButton is also true on the press frame, so that frame sends Began and then
            // Moved.
            if(Input.GetMouseButtonDown(0)) {
            	HandleSpinning(cam.transform.position + Vector3.forward, cam.ScreenToWorldPoint(Input.mousePosition + Vector3.forward),TouchPhase.Began);
            }
            if(Input.GetMouseButton(0)) {
            	HandleSpinning(cam.transform.position + Vector3.forward, cam.ScreenToWorldPoint(Input.mousePosition + Vector3.forward),TouchPhase.Moved);
            }
            if(Input.GetMouseButtonUp(0)) {
                HandleSpinning(cam.transform.position + Vector3.forward, cam.ScreenToWorldPoint(Input.mousePosition + Vector3.forward),TouchPhase.Ended);
            }
		}
    }

    private void HandleSpinning(Vector3 worldPos, Vector3 worldPos2, TouchPhase phase) {
        worldPos = new Vector3(worldPos.x, worldPos.y, 0f);
        worldPos2 = new Vector3(worldPos2.x, worldPos2.y, 0f);

        // Began only records a reference direction and angle; Ended and other phases change
        // nothing.
        if(phase == TouchPhase.Began) {
            baseDirection = worldPos2 - worldPos;
            baseAngle = currentAngle;
        }
        else if(phase == TouchPhase.Moved) {
            currentDirection = (worldPos2 - worldPos);
            // Angle at press plus the signed angle swept since, kept in [0, 360).
            currentAngle = (baseAngle + GetAngleIgnoreZ(baseDirection, currentDirection) + 360.0f) % 360.0f;

            // Shortest signed change in [−180, 180): from 350 to 10 gives nfmod(−160, 360) − 180 =
            // 20, not −340.
            currentAngularSpeed = nfmod( (currentAngle - lastAngle + 180.0f), 360.0f) - 180.0f;
            lastAngle = currentAngle;
        }
    }

    /// <summary>
    /// Lets the system run for one second and up to the next physics step before pausing it.
    /// </summary>
    private IEnumerator pauseParticlesAfterTime(ParticleSystem part) {
        yield return new WaitForSeconds(1f);
        yield return new WaitForFixedUpdate();
        part.Pause();
    }

    /// <summary>
    /// Makes the line scales restart from 0 at the current progress.
    /// </summary>
    public void resetStartingProgression() {
        startingProgression = currentProgression;
    }

    float startingProgression;

    static float GetAngleIgnoreZ(Vector3 v1, Vector3 v2)
    {
        // Sign of the 2D cross product: positive when v2 is anticlockwise of v1, turning the
        // unsigned 0–180 angle into a signed one.
        float sign = Mathf.Sign(v1.x * v2.y - v1.y * v2.x);
        return Vector3.Angle(v1, v2) * sign;
    }

    /// <summary>
    /// Floored modulo whose result takes the sign of b, unlike %: nfmod(−30, 360) = 330.
    /// </summary>
    private float nfmod(float a,float b) {
        return a - b * Mathf.Floor(a / b);
    }

    Crystalball ball;
}
