/*
 * Cat plays a sound and fires its Animator's poot trigger on click, and ignores clicks while the
 * animation runs. On start it turns on the night gradient through the event manager.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Cat : ObjectBase
{
    private Animator animator;

    //! AUDIO
    private AudioSource interactionClip;

    private float lengthAnim;
    private bool playingAnim;

    public override void Init(ObjectData _objectData)
    {
        base.Init(_objectData);

        interactionClip = R.get.sound.Get(name, 3);
        animator = GetComponentInChildren<Animator>();
        // The lock time is fixed at 0.7 s and is not read from the animation clip.
        lengthAnim = 0.7f;
        playingAnim = false;        

    }

    public override void OnStart()
    {
        base.OnStart();

        R.get.eventManager.SetNightGradientOn();
    }

    override protected void OnClick()
    {
        base.OnClick();

        if (!playingAnim)
        {
            interactionClip.Play();
            animator.SetTrigger("poot");
            StartCoroutine("waitForEndAnim");
        }

    }

    IEnumerator waitForEndAnim()
    {
        // StartCoroutine runs this up to the first yield straight away, so playingAnim is already
        // true for any later click in the same frame.
        playingAnim = true;
        yield return new WaitForSeconds(lengthAnim);
        playingAnim = false;
    }

    override protected void MouseEnter()
    {
        R.get.SetCursorClick();
    }
    override protected void MouseExit()
    {
        R.get.SetCursorNormal();
    }
}
