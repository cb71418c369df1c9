/*
 * Runs a mantel clock that toggles between two states on each finished click, turning a palette
 * blend and swapping which of two links is active. A click rotates the clock, fires the child
 * animator, then tweens the palette lerp one way over 4.3 s. The end callback fixes the palette,
 * swaps the links and the sound loop, and arms the opposite click. While a transition runs, both
 * flags are false, so further clicks do nothing and the object holder's switch, rotation and menu
 * stay frozen.
 */
using DG.Tweening;
using UnityEngine;

public class Mantelclock : ObjectBase
{
    /// <summary>
    /// At most one flag is true at a time: okAnim arms the forward transition and okAnim2 the
    /// reverse one. Both are false from the click until its end callback.
    /// </summary>
    bool okAnim, okAnim2;

    AudioSource interactionClip1;
    AudioSource loopDay;

   

    public override void Init(ObjectData _objectData)
    {
        base.Init(_objectData);
        interactionClip1 = R.get.sound.Get(name, 3);

        loopDay = R.get.sound.Get(name, 4);
        loopDay.loop = true;
    }

    protected override void OnClick()
    {
        base.OnClick();

        if (okAnim)
        {
            interactionClip1.Play();
            currentLoop.Stop();
            okAnim = false;
            R.get.objHolder.FreezeSwitch();
            R.get.objHolder.FreezeRotation();
            R.get.objHolder.FreezeGoMenu();
            // Each Freeze call above is paired with an Allow call in EndClockAnim, which runs
            // after the 0.35 s rotation and then the 4.3 s palette tween.
            transform.DORotate(new Vector3(-13, 76, -9), 0.35f).SetEase(Ease.OutSine).OnComplete(ClockAnim);
        }
        else if (okAnim2)
        {
            interactionClip1.Play();
            currentLoop.Stop();
            okAnim2 = false;
            R.get.objHolder.FreezeSwitch();
            R.get.objHolder.FreezeRotation();
            R.get.objHolder.FreezeGoMenu();
            transform.DORotate(new Vector3(9.3f, 105.4f, -14.4f), 0.35f).SetEase(Ease.OutSine).OnComplete(ClockAnim2);
        }
    }

    void ClockAnim()
    {
        transform.GetChild(0).GetComponent<Animator>().SetTrigger("poot");
        // tick goes 0 to 1 over 4.3 s and each value goes to LerpPalette. ClockAnim2 runs the same
        // lerp back from 1 to 0, so both rely on the single InitLerpPalette call in OnStart.
        DOVirtual.Float(0f, 1f, 4.3f, UpdateGradientColor).SetEase(Ease.InSine).OnComplete(EndClockAnim);
    }
    void ClockAnim2()
    {
        transform.GetChild(0).GetComponent<Animator>().SetTrigger("poot");
        DOVirtual.Float(1f, 0f, 4.3f, UpdateGradientColor).SetEase(Ease.InSine).OnComplete(EndClockAnim2);
    }

    void EndClockAnim()
    {
        // Once the lerp reaches 1, palette 0 is set outright rather than left at the last tweened
        // value.
        R.get.paletteManager.SetPalette(0);
        R.get.objHolder.AllowSwitch();
        R.get.objHolder.AllowRotation();
        R.get.objHolder.AllowGoMenu();
        listLinks[0].Activate();
        listLinks[1].Deactivate();

        currentLoop = loopDay;
        currentLoop.Play();

        // Arms only the reverse branch, so the next click plays ClockAnim2.
        okAnim2 = true;
    }

    void EndClockAnim2()
    {
        R.get.paletteManager.SetPalette(5);
        R.get.objHolder.AllowSwitch();
        R.get.objHolder.AllowRotation();
        R.get.objHolder.AllowGoMenu();
        listLinks[0].Deactivate();
        listLinks[1].Activate();

        currentLoop = loopClip;
        currentLoop.Play();

        okAnim = true;
    }

    void UpdateGradientColor(float tick)
    {
        R.get.paletteManager.LerpPalette(tick);
    }

    public override void OnStart()
    {
        base.OnStart();
        okAnim = true;
        // Sets up the lerp once and places it at 0, which matches the starting state where okAnim
        // is armed and link 1 is active.
        R.get.paletteManager.InitLerpPalette(5, 0, 0, 0);
        R.get.paletteManager.LerpPalette(0);
        listLinks[0].Deactivate();
        listLinks[1].Activate();
    }

    protected override void MouseEnter()
    {
        // Shows the click cursor only when a transition can start, so never while one is running.
        if (okAnim || okAnim2)
        {
            R.get.SetCursorClick();
        }
    }

    protected override void MouseExit()
    {
        R.get.SetCursorNormal();
    }

}
