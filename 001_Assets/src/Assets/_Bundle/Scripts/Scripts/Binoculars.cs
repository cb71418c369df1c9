/*
 * A focusable object whose click zooms the model into a peephole view of a moon-landing scene.
 * OnClick focuses, freezes focus and switching, disables colliders and tweens the model toward
 * scalePosRef. When that tween ends, animRocket enables the moon camera, opens the peephole and
 * switches to the space loop, and focus is allowed again once the hole is open. The public landing
 * method flies the rocket in, and endlanding turns the flag and records the "Rocket" secret.
 * QuitFocus closes the peephole and scales the model back, then re-enables colliders and switching
 * when the tween completes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Binoculars : ObjectBase
{
    /* -------------------- */
    /* Private Var          */
    /* -------------------- */
    private Transform scalePosRef;
    private Transform visu;
    /// <summary>
    /// True from QuitFocus until the shrink-back tween completes, and blocks OnClick while set.
    /// </summary>
    private bool scaling;
    private Transform moonLandingAnim;
    private SkinnedMeshRenderer peepHole;
    private Transform rocket;
    private Camera moonCam;
    private bool hasLanded;
    /// <summary>
    /// Every SphereCollider under this object; they are disabled during the zoom.
    /// </summary>
    private SphereCollider[] colliders;

    private AudioSource interactionClip1;
    private AudioSource loopSpace;
    private AudioSource interactionClip2;
    private AudioSource interactionClip2bis;
    private AudioSource interactionClip3;
    
    public override void Init(ObjectData _objectData)
    {
        base.Init(_objectData);

        listFocusAngles = new List<Vector3>();
        listFocusAngles.Add(new Vector3(55.3f, -88.3f, 94f));

        scalePosRef = transform.Find("scalePosRef");
        visu = transform.Find("binocularModel");
        // Looked up by name, so a "MoonLandingAnim" object with a "rocket" child must exist when
        // Init runs.
        moonLandingAnim = GameObject.Find("MoonLandingAnim").transform;
        rocket = moonLandingAnim.Find("rocket");
        moonCam = moonLandingAnim.GetComponentInChildren<Camera>();
        peepHole = moonLandingAnim.GetComponentInChildren<SkinnedMeshRenderer>();
        colliders = transform.GetComponentsInChildren<SphereCollider>();

        interactionClip1 = R.get.sound.Get(this.name, 3);
        loopSpace = R.get.sound.Get(this.name, 4);
        loopSpace.loop = true;
        interactionClip2 = R.get.sound.Get(this.name, 5);
        interactionClip2bis = R.get.sound.Get(this.name, 6);
        interactionClip3 = R.get.sound.Get(this.name, 7);
    }

    /* -------------------- */
    /* Main                 */
    /* -------------------- */
    protected override void OnClick()
    {
        base.OnClick();

        if (!onFocus && !scaling)
        {
            SetFocus(1f);
            R.get.objHolder.FreezeFocus();
            R.get.objHolder.FreezeSwitch();

            // Scale and move share 1.3 s InExpo timing; only the scale tween carries the
            // OnComplete, so animRocket fires once.
            visu.DOScale(scalePosRef.localScale, 1.3f).SetEase(Ease.InExpo).OnComplete(animRocket);
            visu.DOLocalMove(scalePosRef.localPosition, 1.3f).SetEase(Ease.InExpo);

            foreach (SphereCollider col in colliders)
            {
                col.enabled = false;
            }

            interactionClip1.Play();
        }
    }

    public override void QuitFocus()
    {
        // The peephole closes over 0.4 s alongside base.QuitFocus; rotation and
        // saveAngleBeforeFocus are set to fixed values before the base call.
        StartCoroutine("closePeepHole");
        transform.rotation = Quaternion.Euler(new Vector3(61f, -79f, 95f));
        saveAngleBeforeFocus = new Vector3(50, -49, 112);

        base.QuitFocus();

        scaling = true;
        // After a 0.2 s delay, the model returns to unit scale and origin over 0.7 s;
        // setScalingFalse then re-enables colliders and switching.
        visu.DOScale(1f, 0.7f).SetEase(Ease.InOutSine).SetDelay(0.2f).OnComplete(setScalingFalse);
        visu.DOLocalMove(Vector3.zero, 0.7f).SetEase(Ease.InOutSine).SetDelay(0.2f);

        currentLoop.Stop();
        currentLoop = loopClip;
        currentLoop.Play();

        interactionClip3.Play();
    }
    private void setScalingFalse()
    {
        scaling = false;
        foreach (SphereCollider col in colliders)
        {
            col.enabled = true;
        }
        R.get.objHolder.AllowSwitch();
    }


    private void animRocket()
    {
        // A weight of 100 is the closed state; it is set before enabling the camera, then
        // openPeepHole lowers it.
        peepHole.SetBlendShapeWeight(0, 100);
        moonCam.enabled = true;
        StartCoroutine("openPeepHole");

        currentLoop.Stop();
        currentLoop = loopSpace;
        currentLoop.Play();
    }

    private IEnumerator openPeepHole()
    {
        float temp = Time.time;

        while (Time.time - temp < 0.4f)
        {
            // The weight falls linearly from 100 to 0 over 0.4 s, for example 75 at 0.1 s; the
            // line after the loop sets exactly 0.
            peepHole.SetBlendShapeWeight(0, 100 * (1 - ((Time.time - temp) / 0.4f)));
            yield return null;
        }
        peepHole.SetBlendShapeWeight(0, 0);

        // Focus is unfrozen only once the hole is fully open.
        R.get.objHolder.AllowFocus();
    }

    public void landing()
    {
        R.get.objHolder.FreezeFocus();

        interactionClip2.Play();

        rocket.GetComponentInChildren<MeshRenderer>().enabled = true;
        // Rotates 990°, which is 2.75 turns, about the local axis over 8 s while shrinking to
        // 0.28.
        rocket.DORotate(new Vector3(990, 0, 0), 8f, RotateMode.LocalAxisAdd).OnComplete(endlanding);
        rocket.DOScale(0.28f, 8f).SetEase(Ease.OutSine);
    }

    private void endlanding()
    {
        moonLandingAnim.Find("flag").DORotate(new Vector3(0, 90, 0), 0.7f, RotateMode.LocalAxisAdd).SetEase(Ease.OutBounce);
        interactionClip2bis.Play();

        // The secret is recorded only the first time; afterwards its value stays 1.
        if (R.get.saveManager.listSecrets["Rocket"] == 0)
        {
            R.get.saveManager.UpdateSecret("Rocket", 1);
        }

        R.get.objHolder.AllowFocus();
    }

    IEnumerator closePeepHole()
    {
        float temp = Time.time;

        while (Time.time - temp < 0.4f)
        {
            // The inverse of openPeepHole, rising from 0 to 100; the camera is disabled once the
            // hole is closed.
            peepHole.SetBlendShapeWeight(0, 100 * ((Time.time - temp) / 0.4f));
            yield return null;
        }
        peepHole.SetBlendShapeWeight(0, 100);
        moonCam.enabled = false;
    }
    protected override void MouseEnter()
    {
        R.get.SetCursorFocus();

    }

    protected override void MouseExit()
    {
        R.get.SetCursorNormal();
    }
}
