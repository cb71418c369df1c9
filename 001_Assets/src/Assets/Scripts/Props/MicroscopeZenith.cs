/*
 * Drives a microscope that shows a virus view once zoomed in. On the first click after OnStart, a
 * petri dish pops in before the zoom, and later clicks zoom straight away. Reaching the zoom
 * enables the virus camera and the VirusWatchManager, then opens the peephole blend shape.
 * QuitFocus closes the peephole, disables both, and tweens the model back. The scaling flag is set
 * on click and cleared only by the zoom-out tween, which blocks repeat clicks throughout. Three
 * poke methods play their clips with a slightly random pitch.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MicroscopeZenith : ObjectBase {
    
    Transform petri;
    /// <summary>
    /// False after each OnStart and set on the first click, so the petri pop plays once per start.
    /// </summary>
    bool okPetri;

    Transform scalePosRef;
    Transform visu;

    Vector3 iniVisuRot;

    bool scaling;



    Transform lookHole;
    Vector3 baseLookholeScale;

    Camera virusCam;

    SkinnedMeshRenderer peepHole;

    VirusWatchManager virusWatch;

    AudioSource loopZoomedin;

    AudioSource interactionClipZoomin;
    AudioSource interactionClipZoomout;
    AudioSource pokeZoom1;
    AudioSource pokeZoom2;
    AudioSource pokeZoom3;

    public override void Init(ObjectData _objectData){
        base.Init(_objectData);

        listFocusAngles = new List<Vector3>();
        listFocusAngles.Add(new Vector3(55, -180, 0));

        scalePosRef = transform.Find("zoominRef");
        visu = transform.Find("microscope");
        iniVisuRot = visu.localEulerAngles;
        
        lookHole = visu.Find("lookHole");
        baseLookholeScale = lookHole.localScale;
        lookHole.localScale = Vector3.zero;

        peepHole = GameObject.Find("virusWatch").GetComponentInChildren<SkinnedMeshRenderer>();
        peepHole.SetBlendShapeWeight(0, 100);
        virusCam = GameObject.Find("virusWatch").GetComponentInChildren<Camera>();
        virusWatch = FindObjectOfType<VirusWatchManager>();

        petri = transform.Find("microscope/microscope_petri");
        petri.localScale = Vector3.zero;


        loopZoomedin = R.get.sound.Get(name, 3);
        loopZoomedin.loop = true;
        interactionClipZoomin = R.get.sound.Get(name, 4);
        interactionClipZoomout = R.get.sound.Get(name, 5);
        pokeZoom1 = R.get.sound.Get(name, 6);
        pokeZoom2 = R.get.sound.Get(name, 7);
        pokeZoom3 = R.get.sound.Get(name, 8);
    }



    protected override void OnClick(){
        base.OnClick();

        if (!onFocus && !scaling) {

            // Stays true through the whole focus and is cleared by setScalingFalse when the
            // zoom-out scale tween ends.
            scaling = true;
            interactionClipZoomin.Play();


            if (!okPetri) {

                R.get.objHolder.FreezeFocus();

                okPetri = true;
                // Both scale tweens target petri. The second is delayed 0.4 s to begin as the
                // first ends, making a 0.5 s overshoot from 0 to 1.15 to 1 before triggerZoomin.
                // The shared id lets DOTween address both as a group.
                petri.DOScale(1.15f, 0.4f).SetEase(Ease.InOutQuad).SetId("microscopeAnim");
                petri.DOScale(1f, 0.1f).SetEase(Ease.InQuad).SetId("microscopeAnim").SetDelay(0.4f).OnComplete(triggerZoomin);
            } else {

                R.get.objHolder.FreezeFocus();

                // The petri dish is already at full scale, so zoom-in starts at once.
                triggerZoomin();
            }
        }
    }

    void triggerZoomin() {

        SetFocus(1);

        lookHole.DOScale(baseLookholeScale, 0.7f).SetEase(Ease.OutQuad);
        visu.DOScale(scalePosRef.localScale, 1.6f).SetEase(Ease.InExpo).OnComplete(activatePeep); ;
        visu.DOLocalMove(scalePosRef.localPosition, 1.6f).SetEase(Ease.InExpo);
        // Unlike the scale tween, the rotation has no callback. activatePeep runs when the 1.6 s
        // scale tween finishes.
        visu.DOLocalRotate(scalePosRef.localEulerAngles, 1.6f).SetEase(Ease.InOutQuad);
    }

    void activatePeep() {

        virusCam.enabled = true;
        StartCoroutine("openPeepHole");

        currentLoop.Stop();
        currentLoop = loopZoomedin;
        currentLoop.Play();

        R.get.objHolder.AllowFocus();
    }

    public override void QuitFocus() {

        // Started before base.QuitFocus, so the peephole starts closing in the same frame as the
        // focus exit.
        StartCoroutine("closePeepHole");

        saveAngleBeforeFocus = new Vector3(55, -180, 2);

        base.QuitFocus();

        currentLoop.Stop();
        currentLoop = loopClip;
        currentLoop.Play();
        interactionClipZoomout.Play();

        scaling = true;


        lookHole.DOScale(Vector3.zero, 0.7f).SetEase(Ease.InQuad).SetDelay(0.5f);
        // The callback fires at 0.2 + 0.9 = 1.1 s and clears scaling, before the rotation ends at
        // 0.5 + 2.7 = 3.2 s.
        visu.DOScale(1f, 0.9f).SetEase(Ease.InOutSine).SetDelay(0.2f).OnComplete(setScalingFalse);
        visu.DOLocalMove(Vector3.zero, 0.9f).SetEase(Ease.InOutSine).SetDelay(0.2f);
        visu.DOLocalRotate(iniVisuRot, 2.7f).SetEase(Ease.InOutSine).SetDelay(0.5f);
    }

    void setScalingFalse() {

        scaling = false;
    }

    public override void OnStart(){
        base.OnStart();

        // Hides the dish and re-arms the petri pop for the next click.
        petri.localScale = Vector3.zero;
        okPetri = false;
    }

    public override void OnRemove(){
        base.OnRemove();


    }


    IEnumerator openPeepHole() {

        // The manager is enabled and activated before the hole opens, and it is only deactivated
        // after the hole has fully closed.
        virusWatch.enabled = true;
        virusWatch.activate();

        float temp = Time.time;

        while (Time.time - temp < 0.4f) {

            peepHole.SetBlendShapeWeight(0, 100f * (1 -(Time.time - temp) / 0.4f));

            yield return null;
        }

        // Sets an exact 0 after the loop, since the last loop frame usually ends short of 0.4 s.
        peepHole.SetBlendShapeWeight(0, 0);
    }

    IEnumerator closePeepHole() {

        float temp = Time.time;

        while (Time.time - temp < 0.4f) {

            peepHole.SetBlendShapeWeight(0, 100f * ((Time.time - temp) / 0.4f));

            yield return null;
        }

        // Restores the full 100 weight, then turns off the virus manager and the camera.
        peepHole.SetBlendShapeWeight(0, 100);
        virusWatch.disactivate();
        virusCam.enabled = false;
    }

    public void pokeSound1() {
        // Each call picks a new pitch between 0.95 and 1.05 on the shared source. PlayOneShot lets
        // repeated pokes overlap.
        pokeZoom1.pitch = Random.Range(0.95f, 1.05f);
        pokeZoom1.PlayOneShot(pokeZoom1.clip);
    }

    public void pokeSound2() {
        pokeZoom2.pitch = Random.Range(0.95f, 1.05f);
        pokeZoom2.PlayOneShot(pokeZoom2.clip);
    }

    public void pokeSound3() {
        pokeZoom3.pitch = Random.Range(0.95f, 1.05f);
        pokeZoom3.PlayOneShot(pokeZoom3.clip);
    }

    protected override void MouseEnter(){
        R.get.SetCursorFocus();
    }

    protected override void MouseExit(){
        R.get.SetCursorNormal();
    }
}
