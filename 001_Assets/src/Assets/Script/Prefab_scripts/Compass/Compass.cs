/*
 * A compass prop: the first click focuses it and opens the lid, and each later click turns the
 * needle one eighth of a turn and reports the new direction to the event manager. QuitFocus closes
 * the lid, and the cursor shows focus or click depending on the state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class Compass : ObjectBase
{
    Transform lid;
    Transform needle;

    int compassDirection;
    AudioSource interactionClip1;
    AudioSource interactionClip2;
    AudioSource interactionClip3;

    public override void Init(ObjectData _objectData) {
        base.Init(_objectData);

        lid = transform.Find("compass_lid");
        needle = transform.Find("compass_needle");

        listFocusAngles = new List<Vector3>();
        listFocusAngles.Add(new Vector3(46f, 0f, 90f));

        compassDirection = 0;

        interactionClip1 = R.get.sound.Get(name, 3);
        interactionClip2 = R.get.sound.Get(name, 4);
        interactionClip3 = R.get.sound.Get(name, 5);
    }

    protected override void OnClick() {
        base.OnClick();

        if (!onFocus)
        {
            SetFocus(2.6f);

            if (!R.get.mobile)
            {
                transform.DOMoveY(-0.75f, 0.2f).SetEase(Ease.InOutQuad);
            }
            
            interactionClip1.Play();

            lid.DOLocalRotate(new Vector3(0f, -150f, 0f), 0.55f).SetEase(Ease.OutQuart).SetDelay(0.5f);

        }
        else
        {
            // Passing true completes the previous needle tween before killing it, so the angle
            // read below is the final angle and rapid clicks do not compound a half-finished turn.
            DOTween.Kill("CompassNeedleTween", true);

            // Wraps over eight steps: 7 becomes 8, then 0. Eight steps of -45° make one full turn.
            compassDirection++;
            compassDirection = compassDirection % 8;

            R.get.eventManager.ChangeCompassPosition(compassDirection);

            needle.DOLocalRotate(new Vector3(0, 0, needle.localRotation.eulerAngles.z - 45f), 0.15f).SetEase(Ease.InSine).SetId("CompassNeedleTween");

            interactionClip2.Play();

        }
    }


    public override void OnStart()
    {
        base.OnStart();
    }


    public override void QuitFocus()
    {
        base.QuitFocus();

        if (!R.get.mobile)
        {
            transform.DOMoveY(-0.2f, 0.15f).SetEase(Ease.InOutQuad);
        }
        

        interactionClip3.Play();

        lid.DOLocalRotate(Vector3.zero, 0.25f).SetEase(Ease.OutQuart);
    }

    /// <summary>
    /// Shows the focus cursor before focusing and the click cursor afterwards, since clicks then
    /// turn the needle.
    /// </summary>
    protected override void MouseEnter() {

        if(!onFocus)
        {
            R.get.SetCursorFocus();
        }
        else
        {
            R.get.SetCursorClick();
        }

    }

    protected override void MouseExit() {

        R.get.SetCursorNormal();

    }


   
}
