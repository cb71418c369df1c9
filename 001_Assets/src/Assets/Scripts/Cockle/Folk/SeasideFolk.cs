/*
 * Drives one folk character with DOTween. It switches which head, eye and mouth renderers show,
 * and plays an intro: it scales in, walks to turnPoint, circles around a copy of spinCenter until
 * it nears its slot on the Cockle, then settles there. Afterwards it can dance or swim away. Init
 * must run first, because every other method uses the renderer lists and the starting scale and
 * rotation it captures. The intro is chained through OnComplete callbacks and coroutines, from
 * StartIntro through intro1, intro2, watchForArrival and introFinal to testConcert. Tween ids
 * include currentHead so that one phase's tweens can be killed by id.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SeasideFolk : MonoBehaviour {
    SkinnedMeshRenderer legs;
    Transform head;
    List<MeshRenderer> heads;
    List<MeshRenderer> eyes;
    List<MeshRenderer> mouths;
    MeshRenderer headMesh;

    public Transform turnPoint;
    public Transform spinCenter;
    /// <summary>
    /// Created once in StartIntro as a copy of spinCenter's pose. Rotating this copy for the
    /// circular walk leaves spinCenter itself unrotated.
    /// </summary>
    Transform spinCenterInstance;
    public float speedWobble = 0.7f;
    public float speedWalk = 1f;
    [HideInInspector]
    public Cockle refCockle;

    public int currentHead = 0;
    bool walking = false;
    bool dancing = false;
    bool swimming = false;
    /// <summary>
    /// Only the x component is kept, and it is later applied to all three axes as a uniform scale.
    /// </summary>
    float iniScale;
    Quaternion iniRot;

    int testIntro = 0;
    public bool ReadyToDance = false;

    public void Init() {
        legs = transform.Find("Legs").GetComponent<SkinnedMeshRenderer>();
        head = transform.Find("Head");
        headMesh = head.Find("Head").GetComponent<MeshRenderer>();

        heads = new List<MeshRenderer>();

        // The last two children of Head are excluded from the variants, so with 6 children,
        // indices 0 to 3 become heads. All of them start hidden until SetHead(0) shows one.
        for (int i = 0; i < head.childCount - 2; i++) {
            heads.Add(head.GetChild(i).GetComponent<MeshRenderer>());
            heads[i].enabled = false;
        }

        Transform faceObj = head.Find("Face");
        eyes = new List<MeshRenderer>();
        // Face must have at least seven children: the first three are eye variants and children 3
        // to 6 are mouth variants, or GetChild throws.
        for (int i = 0; i < 3; i++) {
            eyes.Add(faceObj.GetChild(i).GetComponent<MeshRenderer>());
        }

        mouths = new List<MeshRenderer>();
        for (int i = 3; i < 7; i++) {
            mouths.Add(faceObj.GetChild(i).GetComponent<MeshRenderer>());
        }

        SetHead(0);
        SetEyes(0);
        SetMouth(0);

        legs.enabled = true;

        // Captured after setup and used by intro2, walk and Swim1 to restore the pose.
        iniScale = transform.localScale.x;
        iniRot = transform.rotation;
    }

    /// <summary>
    /// Leaves exactly one head variant visible; an index outside heads throws. currentHead also
    /// selects this folk's reference slot and its tween ids.
    /// </summary>
    public void SetHead(int headType) {
        for (int i = 0; i < heads.Count; i++) {
            heads[i].enabled = false;
        }
        heads[headType].enabled = true;
        currentHead = headType;
    }

    public void SetEyes(int eyeType) {
        for (int i = 0; i < eyes.Count; i++) {
            eyes[i].enabled = false;
        }
        eyes[eyeType].enabled = true;

        // Also re-shows the base head mesh, which HideInstant and HideAllButHat turn off.
        headMesh.enabled = true;
    }

    public void SetMouth(int mouthType) {
        for (int i = 0; i < mouths.Count; i++) {
            mouths[i].enabled = false;
        }
        mouths[mouthType].enabled = true;

        headMesh.enabled = true;
    }

    public void StartIntro() {
        if (spinCenterInstance == null) {
            Debug.Log("instanciating spincenterinstance");
            GameObject spinInstanceGO = new GameObject("spinCenterInstance");
            spinCenterInstance = spinInstanceGO.transform;
            spinCenterInstance.parent = spinCenter.parent;
            spinCenterInstance.rotation = spinCenter.rotation;
            spinCenterInstance.position = spinCenter.position;
            spinCenterInstance.localScale = spinCenter.localScale;
        }

        heads[currentHead].enabled = true;
        legs.enabled = true;
        // From() grows the folk from zero to its current scale over 0.3 s, then intro1 begins the
        // walk.
        transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.OutSine).From().OnComplete(intro1);
    }

    void intro1() {
        // Duration is distance divided by speed, so for example 3 units at speedWalk 1 takes 3 s.
        // walk is started by name so that StopCoroutine("walk") can stop it.
        transform.DOMove(turnPoint.position, Vector3.Distance(transform.position, turnPoint.position) / speedWalk).SetEase(Ease.InSine).OnComplete(intro2);

        StartCoroutine("walk");
    }

    void intro2() {
        // Parenting to the spin copy makes rotating that copy carry the folk along a circle around
        // it.
        transform.parent = spinCenterInstance;
        StopCoroutine("walk");

        // The leftover wobble tweens are killed before the rotation and scale reset, or they would
        // keep adding tilt afterwards.
        DOTween.Kill("walking" + currentHead);

        transform.rotation = iniRot;
        transform.localScale = iniScale * Vector3.one;



        // Heads 0 and 1 face one way and circle in the positive Y direction; higher heads face the
        // other way and circle in reverse.
        if (currentHead <= 1) {
            transform.Rotate(Vector3.up * -90, Space.Self);
            // Linear speed divided by radius gives radians per second, converted here to degrees
            // per second. With speedWalk 1 and a radius of 2 this is about 28.6°/s, so the 180°
            // tween lasts about 6.3 s. watchForArrival kills it early once the folk is near its
            // slot.
            float angle = speedWalk / Vector3.Distance(spinCenterInstance.position, turnPoint.position) * Mathf.Rad2Deg;
            spinCenterInstance.DOLocalRotate(Vector3.up * 180f, 180f / angle, RotateMode.LocalAxisAdd).SetId("turning" + currentHead);
            StartCoroutine(watchForArrival());
        } else {
            transform.Rotate(Vector3.up * 90, Space.Self);
            float angle = speedWalk / Vector3.Distance(spinCenterInstance.position, turnPoint.position) * Mathf.Rad2Deg;
            spinCenterInstance.DOLocalRotate(-Vector3.up * 180f, 180f / angle, RotateMode.LocalAxisAdd).SetId("turning" + currentHead);
            StartCoroutine(watchForArrival());
        }

        StartCoroutine("walk");
    }

    IEnumerator watchForArrival() {
        // Polls once per frame until the folk is within 0.5 units of the slot for currentHead.
        while (Vector3.Distance(transform.position, refCockle.referenceFolkPos[currentHead].transform.position) > 0.5f) {
            yield return null;
        }
        DOTween.Kill("turning" + currentHead);
        DOTween.Kill("walking" + currentHead);
        walking = false;
        StopCoroutine("walk");

        // Takes on the slot's parent and scale, then waits one frame before snapping its rotation
        // and easing into place.
        transform.parent = refCockle.referenceFolkPos[currentHead].transform.parent;
        transform.localScale = refCockle.referenceFolkPos[currentHead].transform.localScale;

        yield return null;

        introFinal();
    }

    void introFinal() {
        
        transform.localEulerAngles = refCockle.referenceFolkPos[currentHead].transform.localEulerAngles;
        transform.DOLocalMove(refCockle.referenceFolkPos[currentHead].transform.localPosition, 0.2f).SetEase(Ease.OutQuint);
        // With two Yoyo loops the folk squashes to 70% and back over 0.4 s. It then asks the
        // Cockle to check for a concert.
        transform.DOScale(refCockle.referenceFolkPos[currentHead].transform.localScale * 0.7f, 0.2f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.InOutQuad).OnComplete(testConcert);

        // Clears the leg pose that walk left behind.
        legs.SetBlendShapeWeight(0, 0);
        ReadyToDance = true;
        R.get.saveManager.CockleProgress(currentHead, 2);
        R.get.objHolder.AllowFocus();
    }

    void testConcert() {
        refCockle.CheckForConcert();
    }

    IEnumerator walk() {
        walking = true;
        // wobbleState runs 0, 1, 0, -1, 0, 1 and so on. Each step adds 15° of tilt in the current
        // direction, so the lean swings between +15° and -15°.
        int wobbleState = 0;
        int direction = 1;

        yield return null;

        while (walking) {
            float temp = Time.time;

            transform.DOLocalRotate(Vector3.forward * 15 * direction, speedWobble * 0.9f, RotateMode.LocalAxisAdd).SetEase(wobbleState == 0 ? Ease.OutSine : Ease.InSine).SetId("walking" + currentHead);
            // When stepping from the upright state, the folk stretches to full height; otherwise
            // it squashes to 80%. The tweens take 90% of the step, so they end before the next
            // step starts.
            transform.DOScaleY(iniScale * (0.8f + 0.2f * (1 - Mathf.Abs(wobbleState))), speedWobble * 0.9f).SetEase(wobbleState == 0 ? Ease.OutSine : Ease.InSine).SetId("walking" + currentHead);

            float startBshape = legs.GetBlendShapeWeight(0);

            while (Time.time - temp < speedWobble) {
                // Legs blend to 100 on steps from state 0 and back to 0 on steps from ±1.
                legs.SetBlendShapeWeight(0, Mathf.Lerp(startBshape, (1 - Mathf.Abs(wobbleState)) * 100, (Time.time - temp) / speedWobble));
                yield return null;
            }
            // Direction flips only when leaving 0, so two steps go one way, then two steps go
            // back.
            wobbleState += direction;
            if (wobbleState != 0) {
                direction = -direction;
            }
        }
    }

    public void danceStart() {
        // The slot's x scale is the base for both dance axes.
        float iniY = refCockle.referenceFolkPos[currentHead].transform.localScale.x;

        transform.parent = refCockle.referenceFolkPos[0].parent;

        // First leans 15° and stretches once, then after a delay loops forever between ±15° with
        // opposite X/Y squash. These loops run until danceStop kills the id; note this id puts
        // currentHead before the text.
        transform.DOLocalRotate(Vector3.forward * (15f), speedWobble * 2f * 0.9f, RotateMode.LocalAxisAdd).SetEase(Ease.OutSine).SetId(currentHead + "dancing");
        transform.DOLocalRotate(-Vector3.forward * 30, speedWobble * 2f * 2f, RotateMode.LocalAxisAdd).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).SetDelay(speedWobble * 2f).SetId(currentHead + "dancing");

        transform.DOScaleY(iniY * 1.2f, speedWobble * 2f * 0.48f).SetEase(Ease.OutSine).SetId(currentHead + "dancing");
        transform.DOScaleY(iniY * 0.9f, speedWobble * 2f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).SetDelay(speedWobble * 2f * 0.5f).SetId(currentHead + "dancing");

        transform.DOScaleX(iniY * 0.9f, speedWobble * 2f * 0.48f).SetEase(Ease.OutSine).SetId(currentHead + "dancing");
        transform.DOScaleX(iniY * 1.2f, speedWobble * 2f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).SetDelay(speedWobble * 2f * 0.5f).SetId(currentHead + "dancing");
    }

    public void danceStop() {
        DOTween.Kill(currentHead + "dancing");
        // Snaps back exactly onto the slot's world pose.
        transform.localScale = refCockle.referenceFolkPos[currentHead].transform.localScale;
        transform.position = refCockle.referenceFolkPos[currentHead].transform.position;
        transform.rotation = refCockle.referenceFolkPos[currentHead].transform.rotation;
    }

    public void HideInstant() {
        for (int i = 0; i < heads.Count; i++) {
            heads[i].enabled = false;
        }
        for (int i = 0; i < eyes.Count; i++) {
            eyes[i].enabled = false;
        }
        for (int i = 0; i < mouths.Count; i++) {
            mouths[i].enabled = false;
        }
        headMesh.enabled = false;
        legs.enabled = false;
    }

    Vector3 swimStartPos;
    Quaternion swimStartRot;
    public void SwimStart(Vector3 startPos, Quaternion startOrientation) {
        swimStartPos = startPos;
        swimStartRot = startOrientation;
        // Shrinks away first; Swim1 then moves the folk to the given pose while it is invisible.
        transform.DOScale(0f, 0.25f).SetEase(Ease.InBack).OnComplete(Swim1).SetId("folkswim"+currentHead);
    }

    /// <summary>
    /// Skips the shrink and swims from the current pose.
    /// </summary>
    public void SwimStartQuick() {
        swimStartPos = transform.position;
        swimStartRot = transform.rotation;
        Swim1();
    }

    void Swim1() {
        transform.position = swimStartPos;
        transform.rotation = swimStartRot;

        transform.DOScale(iniScale, 0.3f).SetEase(Ease.OutQuad).SetId("folkswim" + currentHead);
        // Rises 1.8 units along its own up axis while spinning 360° and regrowing, then the stroke
        // loop starts.
        transform.DOMove(transform.position + transform.up * 1.8f, 1.7f).SetEase(Ease.OutCubic).OnComplete(Swim2).SetId("folkswim" + currentHead);
        transform.DORotate(Vector3.up*360f, 1.75f, RotateMode.LocalAxisAdd).SetEase(Ease.OutCubic).SetId("folkswim" + currentHead);
    }

    void Swim2() {
        swimming = true;
        StartCoroutine(swimCoroutine());
    }

    IEnumerator swimCoroutine() {
        int wobbleState = 1;

        yield return null;

        while (swimming) {
            float temp = Time.time;

            float startBshape = legs.GetBlendShapeWeight(0);
            if (wobbleState == 1) {
                // A stroke pushes up by speedWalk × speedWobble, for example 0.7 units with the
                // defaults. The legs kick to 100 in 30% of a beat, and the alternate phase relaxes
                // them over a full beat.
                transform.DOMove(transform.position + transform.up * (speedWalk * speedWobble), speedWobble*1.25f).SetEase(Ease.OutQuad).SetId("folkswim"+currentHead);
                while (Time.time - temp < speedWobble * 0.3f) {
                    legs.SetBlendShapeWeight(0, Mathf.Lerp(startBshape, 100, (Time.time - temp) / (speedWobble * 0.3f)));
                    transform.Rotate(Vector3.forward * Mathf.Sin(Time.time) * Time.deltaTime * 20);
                    yield return null;
                }
            } else {

                while (Time.time - temp < speedWobble) {
                    legs.SetBlendShapeWeight(0, Mathf.Lerp(startBshape, 0, (Time.time - temp) / speedWobble));
                    transform.Rotate(Vector3.forward * Mathf.Sin(Time.time) * Time.deltaTime * 20);
                    yield return null;
                }
            }
            wobbleState = -wobbleState;

            // Swimming stops past 8 units from the world origin. Kill with true jumps the
            // remaining swim tweens to their end.
            if (Vector3.Magnitude(transform.position) > 8) {
                swimming = false;

                DOTween.Kill("folkswim"+currentHead, true);
            }
        }
    }

    public void ShowLegs() {
        legs.enabled = true;
    }

    /// <summary>
    /// The selected head variant stays visible.
    /// </summary>
    public void HideAllButHat() {
        legs.enabled = false;
        headMesh.enabled = false;

        for (int i = 0; i < eyes.Count; i++) {
            eyes[i].enabled = false;
        }
        for (int i = 0; i < mouths.Count; i++) {
            mouths[i].enabled = false;
        }
    }

    public void EndSwim() {
        // The swim loop notices this only after its current phase finishes.
        swimming = false;
    }
}
