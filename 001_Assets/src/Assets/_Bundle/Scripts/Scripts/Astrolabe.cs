/*
 * A focusable object whose horizontal drag scrubs an animation and blends colour palettes between
 * three settled states. While focused, Update turns mouse or touch drag into hardTickAnim, and
 * FixedUpdate turns the smoothed lerpTickAnim into a fixed animation pose, a mirrored or
 * unmirrored scale, and a palette lerp. On leaving focus, QuitFocus snaps the value to -1, 0 or +1
 * when it lies close enough to one of them, then sets the matching palette, active link and audio
 * loop. OnStart restores the state implied by the last visited object, and InitFromShortcut plays
 * a short tween back to 0.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Astrolabe : ObjectBase
{
    /* -------------------- */
    /* Public var           */
    /* -------------------- */
    public Animation anim;
    /// <summary>
    /// Raw drag accumulator, clamped to -1.1..1.1 in Update; lerpTickAnim follows it.
    /// </summary>
    public float hardTickAnim;
    /// <summary>
    /// Holds lerpTickAnim as it was before the latest focused Update, so FixedUpdate can skip
    /// palette lerps when nothing changed.
    /// </summary>
    public float lastLerpTickAnim;
    /// <summary>
    /// Smoothed position: its absolute value is the normalized time of "armillary1", its sign picks
    /// mirroring, and it also drives LerpPalette. The values -1, 0 and 1 are the settled states.
    /// </summary>
    public float lerpTickAnim;

    /* -------------------- */
    /* Private var          */
    /* -------------------- */
    private bool shouldTwenColorOnFocus;
    /// <summary>
    /// False only while the SetFocus tween back to 0 runs; meanwhile FixedUpdate keeps the
    /// animation stopped but still lerps the palette.
    /// </summary>
    private bool okLerpAnim; //linked to shouldTween, because can't play anim if don't stop OnComplete on focus first init
    /// <summary>
    /// True during the InitFromShortcut tween; FixedUpdate then reposes every step and OnClick
    /// ignores clicks.
    /// </summary>
    private bool onForceAnimShortcut;
    private AudioSource loopZenith;
    private AudioSource loopRuin;
    private AudioSource changePaletteClip;

    private Collider col;

    /* -------------------- */
    /* Init                 */
    /* -------------------- */
    public override void Init(ObjectData _objectData)
    {
        base.Init(_objectData);

        listFocusAngles = new List<Vector3>();
        listFocusAngles.Add(new Vector3(-76, 160, 140));
        listFocusAngles.Add(new Vector3(-75, 168, -40));

        anim = GetComponent<Animation>();
        col = transform.GetComponent<Collider>();

        
        // Sound indices 3, 4 and 5 for this object; both loops repeat, while the palette clip
        // plays once.
        changePaletteClip = R.get.sound.Get(this.name, 3);
        loopZenith = R.get.sound.Get(this.name, 4);
        loopZenith.loop = true;
        loopRuin = R.get.sound.Get(this.name, 5);
        loopRuin.loop = true;
    }

    protected override void Update()
    {
        base.Update();

        if (onFocus)
        {
            lastLerpTickAnim = lerpTickAnim;

            // Touch platforms read objHolder.deltaTouch with a negative factor of 3; other
            // platforms read mouse X, with a factor of 0.4, only while the left button is held.
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if(R.get.objHolder.deltaTouch.x != 0)
                    hardTickAnim += Time.deltaTime * -3f * R.get.objHolder.deltaTouch.x * R.get.objHolder.sensitivity;
            }
            else
            {
                if(Input.GetAxis("Mouse X") != 0 && Input.GetMouseButton(0))
                    hardTickAnim += Time.deltaTime * 0.4f * Input.GetAxis("Mouse X") * R.get.objHolder.sensitivity;
            }

            // The range goes slightly past ±1, so lerpTickAnim can reach 1.1 and normalizedTime
            // can then be 1.1 as well.
            hardTickAnim = Mathf.Clamp(hardTickAnim, -1.1f, 1.1f);

            // Exponential smoothing: at 60 fps the factor is 10/60 ≈ 0.167, so moving from 0
            // toward a target of 1 gives about 0.167 after the first frame.
            lerpTickAnim = Mathf.Lerp(lerpTickAnim, hardTickAnim, Time.deltaTime * 10f);
        }
    }

    public override void OnStart()
    {
        base.OnStart();

        col.enabled = true;

        lerpTickAnim = 0f;
        hardTickAnim = 0f;
        lastLerpTickAnim = 0f;

        // Palettes 5, 6 and 7 are the ones QuitFocus settles on at 0, +1 and -1.
        R.get.paletteManager.InitLerpPalette(5, 6, 7, 0f);

        // Returning from MicroscopeRuin starts at +1 and from MicroscopeZenith at -1, with every
        // link off; otherwise it starts centred with only link 2 active.
        if (R.get.map.lastVisitedObject1 == R.get.getID["MicroscopeRuin"])
        {
            lerpTickAnim = 1f;
            shouldTwenColorOnFocus = true;

            listLinks[0].Deactivate();
            listLinks[1].Deactivate();
            listLinks[2].Deactivate();

            currentLoop = loopRuin;
        }
        else if (R.get.map.lastVisitedObject1 == R.get.getID["MicroscopeZenith"])
        {
            lerpTickAnim = -1f;
            shouldTwenColorOnFocus = true;

            listLinks[0].Deactivate();
            listLinks[1].Deactivate();
            listLinks[2].Deactivate();

            currentLoop = loopZenith;
        }
        else
        {
            lerpTickAnim = 0f;
            shouldTwenColorOnFocus = false;

            listLinks[0].Deactivate();
            listLinks[1].Deactivate();
            listLinks[2].Activate();

            currentLoop = loopClip;
        }

        // Poses the animation and mirroring for the starting value before any focus, then applies
        // the matching palette.
        ForceAnim();

        R.get.paletteManager.LerpPalette(lerpTickAnim);
    }

    public override void OnRemove()
    {
        base.OnRemove();

        R.get.paletteManager.ResetLerpPalette();
    }

    /* -------------------- */
    /* Main                 */
    /* -------------------- */
    public override void SetFocus(float scaleFocus)
    {
        //PLEASE KEEP FIXED SCALE
        scaleFocus = 1.28f;

        // The scale argument is overwritten just above, so focus always uses 1.28; a second call
        // while already focused does nothing.
        if (onFocus)
            return;

        col.enabled = false;
        R.get.sound.focusObject.Play();

        // Picks the entry of listFocusAngles closest to the current Euler angles. Vector3.Angle
        // never exceeds 180, so keyFocusAngle is always set.
        float minAngle = 999f;
        int keyFocusAngle = - 1;

        for (int t = 0; t < listFocusAngles.Count; t++)
        {
            if (Vector3.Angle(transform.rotation.eulerAngles, listFocusAngles[t]) < minAngle)
            {
                minAngle = Vector3.Angle(transform.rotation.eulerAngles, listFocusAngles[t]);
                keyFocusAngle = t;
            }
        }

        R.get.objHolder.FreezeRotation();

        saveAngleBeforeFocus = transform.rotation.eulerAngles;
        transform.DORotate(listFocusAngles[keyFocusAngle], 0.4f, RotateMode.Fast).SetEase(Ease.OutQuad);

        // A negative x scale mirrors the model for the negative (zenith) side, matching
        // FixedUpdate's sign rule.
        if (lerpTickAnim < 0)
            transform.DOScale(new Vector3(- scaleFocus, scaleFocus, scaleFocus), 0.4f).SetEase(Ease.OutQuad);
        else
            transform.DOScale(new Vector3(scaleFocus, scaleFocus, scaleFocus), 0.4f).SetEase(Ease.OutQuad);

        onFocus = true;

        // When OnStart began at ±1, this tweens back to 0 over 0.3 s, and okLerpAnim turns true
        // only when the tween completes.
        if (shouldTwenColorOnFocus)
        {
            okLerpAnim = false;
            shouldTwenColorOnFocus = false;
            DOTween.To(() => lerpTickAnim, x => lerpTickAnim = x, 0f, 0.3f).SetEase(Ease.OutSine).OnComplete(SetLerpAnimOk);
        }
        else
            okLerpAnim = true;

        R.get.uiManager.ShowFocusMenu();
        R.get.uiManager.HideButtonMap();

        R.get.eventManager.FocusEvent();
    }
    void SetLerpAnimOk()
    {
        okLerpAnim = true;
    }

    void FixedUpdate()
    {
        // Stopping every physics step and replaying at a set normalizedTime makes the clip act as
        // a pose chosen by lerpTickAnim, not as a running animation.
        anim.Stop();

        if (onFocus)
        {
            if (okLerpAnim)
            {
                // Magnitude picks the frame and sign picks mirroring, so -0.5 and 0.5 show the
                // same frame, one of them mirrored.
                if (lerpTickAnim < 0)
                    transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x) * -1, transform.localScale.y, transform.localScale.z);
                else
                    transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);

                anim.Play();
                anim["armillary1"].normalizedTime = Mathf.Abs(lerpTickAnim);
            }

            // The palette is re-lerped only when Update changed the value.
            if (lerpTickAnim != lastLerpTickAnim)
            {
                R.get.paletteManager.LerpPalette(lerpTickAnim);
            }
        }

        if(onForceAnimShortcut)
        {
            ForceAnim();
        }
    }

    /// <summary>
    /// Applies the same pose as FixedUpdate without the focus checks; it is used by OnStart,
    /// QuitFocus and the shortcut tween.
    /// </summary>
    void ForceAnim()
    {
        anim.Stop();

        if (lerpTickAnim < 0)
            transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x) * -1, transform.localScale.y, transform.localScale.z);
        else
            transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);

        anim.Play();
        anim["armillary1"].normalizedTime = Mathf.Abs(lerpTickAnim);
    }

    public override void QuitFocus()
    {
        // Snap zones are ≤ -0.82 for zenith, ≥ 0.82 for ruin and within ±0.11 for neutral. A value
        // of 0.5 falls in none of them, so all three links stay off and the loop is left
        // unchanged.
        if (lerpTickAnim <= -0.82f)
        {
            lerpTickAnim = -1f;
            R.get.paletteManager.LerpPalette(-1f);

            R.get.paletteManager.SetPalette(7);
            ForceAnim();

            listLinks[0].Activate();
            listLinks[1].Deactivate();
            listLinks[2].Deactivate();

            changePaletteClip.Play();

            currentLoop.Stop();

            currentLoop = loopZenith;
            currentLoop.Play();
        }
        else if (lerpTickAnim >= 0.82f)
        {
            lerpTickAnim = 1f;
            R.get.paletteManager.LerpPalette(1f);

            R.get.paletteManager.SetPalette(6);
            ForceAnim();

            listLinks[0].Deactivate();
            listLinks[1].Activate();
            listLinks[2].Deactivate();

            changePaletteClip.Play();


            currentLoop.Stop();

            currentLoop = loopRuin;
            currentLoop.Play();
        }
        else if (lerpTickAnim >= -0.11f && lerpTickAnim <= 0.11f)
        {
            lerpTickAnim = 0f;
            R.get.paletteManager.LerpPalette(0f);

            R.get.paletteManager.SetPalette(5);
            ForceAnim();

            listLinks[0].Deactivate();
            listLinks[1].Deactivate();
            listLinks[2].Activate();

            changePaletteClip.Play();
            
            currentLoop.Stop();

            currentLoop = loopClip;
            currentLoop.Play();
        }
        else
        {
            listLinks[0].Deactivate();
            listLinks[1].Deactivate();
            listLinks[2].Deactivate();
        }

        // Re-enables the collider that SetFocus disabled, before base.QuitFocus runs.
        col.enabled = true;

        base.QuitFocus();
    }

    /* -------------------- */
    /* Interact             */
    /* -------------------- */
    protected override void OnClick()
    {
        base.OnClick();

        // Ignored while focused or during the shortcut tween; after focusing, both clip speeds are
        // zeroed so only normalizedTime moves them.
        if (!onFocus && !onForceAnimShortcut)
        {
            SetFocus(1.4f);
            anim["armillary1"].speed = 0f;
            anim["armillary2"].speed = 0f;
        }
    }

    public override void InitFromShortcut()
    {
        // Starts at 0.55 and tweens to 0 over 0.7 s while FixedUpdate reposes every step;
        // EndForceAnimShortcut then pins exactly 0. currentLoop is assigned here but not played.
        lerpTickAnim = 0.55f;
        ForceAnim();

        onForceAnimShortcut = true;
        DOTween.To(() => lerpTickAnim, x => lerpTickAnim = x, 0f, 0.7f).SetEase(Ease.InOutSine).OnComplete(EndForceAnimShortcut);

        currentLoop = loopClip;
    }

    void EndForceAnimShortcut()
    {
        onForceAnimShortcut = false;
        lerpTickAnim = 0;
        ForceAnim();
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
