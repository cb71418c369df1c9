/*
 * Drives a microscope that zooms in on click and shows a spider view through a peephole. A click
 * that is not focused and not scaling focuses, freezes focus, and tweens the model toward the
 * zoominRef transform. When the scale tween ends, activatePeep enables the spider camera, opens
 * the peephole blend shape over 0.4 s, swaps the loop and frees focus. QuitFocus reverses these
 * steps, and scaling blocks a new zoom until the last rotation ends. When spiderFound is set, the
 * small spider is shown and its movement and legs are turned off during the zoom, the map and
 * removal, then back on.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MicroscopeRuin : ObjectBase {
   
    SkinnedMeshRenderer spiderwebMesh;
    Material spiderwebMat;

    Transform scalePosRef;
    Transform visu;

    Vector3 iniVisuRot;

    /// <summary>
    /// True from QuitFocus until the zoom-out rotation completes, so OnClick ignores clicks during
    /// that time.
    /// </summary>
    bool scaling;

    /// <summary>
    /// When false, OnStart hides the small spider's parent and none of the spider toggling in the
    /// other methods runs.
    /// </summary>
    public bool spiderFound;
    SpiderMovement smallspider;
    SpiderLeg[] smallspiderlegs;

    Transform lookHole;
    Vector3 baseLookholeScale;

    Camera spiderCam;

    SkinnedMeshRenderer peepHole;

    AudioSource loopSpider;

    AudioSource interactionClipZoomin;
    AudioSource interactionClipZoomout;
    AudioSource interactionClipWakey;
    AudioSource interactionClipPoke;

    public override void Init(ObjectData _objectData){
        base.Init(_objectData);

        listFocusAngles = new List<Vector3>();
        listFocusAngles.Add(new Vector3(55, -180, 0));

        scalePosRef = transform.Find("zoominRef");
        visu = transform.Find("microscope");
        iniVisuRot = visu.localEulerAngles;
        

        spiderwebMesh = visu.Find("microscope_spiderweb").GetComponent<SkinnedMeshRenderer>();
        spiderwebMat = spiderwebMesh.sharedMaterial;

        lookHole = visu.Find("lookHole");
        baseLookholeScale = lookHole.localScale;
        // The look hole starts at zero scale and only grows during zoom-in.
        lookHole.localScale = Vector3.zero;

        smallspider = GetComponentInChildren<SpiderMovement>();
        smallspiderlegs = GetComponentsInChildren<SpiderLeg>();
        peepHole = GameObject.Find("spiderWatch").GetComponentInChildren<SkinnedMeshRenderer>();
        // The peephole starts at weight 100. openPeepHole drives it to 0 and closePeepHole brings
        // it back.
        peepHole.SetBlendShapeWeight(0,100);
        spiderCam = GameObject.Find("spiderWatch").GetComponentInChildren<Camera>();

        loopSpider = R.get.sound.Get(name, 3);
        loopSpider.loop = true;
        interactionClipZoomin = R.get.sound.Get(name, 4);
        interactionClipZoomout = R.get.sound.Get(name, 5);
        interactionClipWakey = R.get.sound.Get(name, 6);
        interactionClipPoke = R.get.sound.Get(name, 7);
    }

    

    protected override void OnClick() {
        base.OnClick();

        if (!onFocus && !scaling) {

            SetFocus(1);

            R.get.objHolder.FreezeFocus();

            lookHole.DOScale(baseLookholeScale, 0.7f).SetEase(Ease.OutQuad);
            // Only this tween has a completion callback. The move tween also lasts 1.6 s, while
            // the rotation finishes earlier, at 0.8 s.
            visu.DOScale(scalePosRef.localScale, 1.6f).SetEase(Ease.InExpo).OnComplete(activatePeep);
            visu.DOLocalMove(scalePosRef.localPosition, 1.6f).SetEase(Ease.InExpo);
            visu.DOLocalRotate(scalePosRef.localEulerAngles, 0.8f).SetEase(Ease.InOutQuad);

            interactionClipZoomin.Play();

            if (spiderFound) {

                // Spider motion is paused while zoomed in. setScalingFalse turns it back on after
                // zooming out.
                foreach (SpiderLeg sl in smallspiderlegs) {
                    sl.enabled = false;
                }
                smallspider.enabled = false;

            }
        }
    }

    void activatePeep() {
        spiderCam.enabled = true;
        // The coroutine is started by its name string, so renaming openPeepHole breaks this call.
        StartCoroutine("openPeepHole");
        currentLoop.Stop();
        currentLoop = loopSpider;
        currentLoop.Play();

        // Releases the FreezeFocus applied in OnClick, once the zoom has fully landed.
        R.get.objHolder.AllowFocus();
    }

    public override void QuitFocus() {

        // Assigned before base.QuitFocus so that the call sees this value.
        saveAngleBeforeFocus = new Vector3(55, -180, 2);

        base.QuitFocus();

        StartCoroutine("closePeepHole");
        currentLoop.Stop();
        currentLoop = loopClip;
        currentLoop.Play();
        interactionClipZoomout.Play();

        scaling = true;


        // With these delays, the look hole shrinks from 0.8 s to 1.5 s, and the scale and move run
        // from 0.5 s to 1.4 s. The rotation runs from 0.8 s to 3.5 s, and scaling stays true until
        // then.
        lookHole.DOScale(Vector3.zero, 0.7f).SetEase(Ease.InQuad).SetDelay(0.8f);
        visu.DOScale(1f, 0.9f).SetEase(Ease.InOutSine).SetDelay(0.5f);
        visu.DOLocalMove(Vector3.zero, 0.9f).SetEase(Ease.InOutSine).SetDelay(0.5f);
        visu.DOLocalRotate(iniVisuRot, 2.7f).SetEase(Ease.InOutSine).SetDelay(0.8f).OnComplete(setScalingFalse);

        if (spiderFound) {

            smallspider.transform.parent.gameObject.SetActive(true);

            // Only raises the secret to 99 and never lowers a higher stored value.
            if (R.get.saveManager.listSecrets["Spider"] < 99) {
                R.get.saveManager.UpdateSecret("Spider", 99);
            }
        }
    }

    void setScalingFalse() {

        scaling = false;

        if (spiderFound) {

            foreach (SpiderLeg sl in smallspiderlegs) {
                sl.enabled = true;
            }
            smallspider.enabled = true;

        }
    }

    public override void OnStart(){
        base.OnStart();

        // The web colour is set to alpha 0, then fades to white over 0.3 s after a 0.3 s delay.
        spiderwebMat.SetColor("_additionalColor", new Color(1, 1, 1, 0));
        spiderwebMat.DOColor(Color.white, "_additionalColor", 0.3f).SetEase(Ease.InOutSine).SetDelay(0.3f);

        if(spiderFound){

            smallspider.transform.parent.gameObject.SetActive(true);
            foreach (SpiderLeg sl in smallspiderlegs) {
                sl.enabled = true;
            }
            smallspider.enabled = true;


        }else{


            smallspider.transform.parent.gameObject.SetActive(false);
        }
    }

    public override void OnRemove(){
        base.OnRemove();

        if (spiderFound) {

            foreach (SpiderLeg sl in smallspiderlegs) {
                sl.enabled = false;
            }
            smallspider.enabled = false;


        }
    }

    public override void GoMap(){
        base.GoMap();

        spiderwebMesh.enabled = false;

        if (spiderFound) {

            foreach (SpiderLeg sl in smallspiderlegs) {
                sl.enabled = false;
            }
            smallspider.enabled = false;

        }
    }

    public override void LeaveMap(){
        base.LeaveMap();

        spiderwebMesh.enabled = true;

        if (spiderFound) {

            foreach (SpiderLeg sl in smallspiderlegs) {
                sl.enabled = true;
            }
            smallspider.enabled = true;

        }
    }

    public void PlaySoundWakey() {
        interactionClipWakey.Play();
    }

    public void PlaySoundPoke() {
        // PlayOneShot lets rapid pokes overlap, whereas the wakey sound uses Play and restarts.
        interactionClipPoke.PlayOneShot(interactionClipPoke.clip);
    }

    IEnumerator openPeepHole() {

        float temp = Time.time;

        while (Time.time - temp < 0.4f) {

            // The weight is 100 × (1 − t/0.4). For example, t = 0.1 s gives 75 and t = 0.3 s gives
            // 25. The loop exits once 0.4 s have passed.
            peepHole.SetBlendShapeWeight(0, 100f * (1 -(Time.time - temp) / 0.4f));

            yield return null;
        }

        // Forces an exact 0, since the last frame inside the loop usually stops short of it.
        peepHole.SetBlendShapeWeight(0, 0);
    }

    IEnumerator closePeepHole() {

        float temp = Time.time;

        while (Time.time - temp < 0.4f) {

            // The mirror of openPeepHole. For example, t = 0.1 s gives 25.
            peepHole.SetBlendShapeWeight(0, 100f * ((Time.time - temp) / 0.4f));

            yield return null;
        }

        peepHole.SetBlendShapeWeight(0, 100);
        // The camera is disabled only after the hole is fully closed, then the
        // BigSpiderInputDetect under the camera's parent is reset.
        spiderCam.enabled = false;
        spiderCam.transform.parent.GetComponentInChildren<BigSpiderInputDetect>().reset();
    }

    protected override void MouseEnter(){
        R.get.SetCursorFocus();
    }

    protected override void MouseExit(){
        R.get.SetCursorNormal();
    }
}
