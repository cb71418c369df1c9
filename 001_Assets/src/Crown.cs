/*
 * Plays a clickable animation on a crown and runs a one-time sequence that sends its skull jewel
 * flying off and then destroys it. Clicks only animate after OnStart has set okClickAnim, and
 * waitForEndAnim blocks repeat clicks for lengthAnim seconds. The JewelCrown child receives this
 * object in Init. GetJewel runs a coroutine that freezes rotation, switching and the menu while it
 * plays, and sets the event manager's hasJewelCrown flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Crown : ObjectBase {

    AudioSource interactionClip;
    Animator animator;

    float lengthAnim;
    bool playingAnim;

    JewelCrown skullJewel;
    bool okJewel = false;

    bool okClickAnim = false;

    public override void Init(ObjectData _objectData)
    {
        base.Init(_objectData);

        interactionClip = R.get.sound.Get (name, 3);
        animator = GetComponentInChildren<Animator> ();

        // Seconds that waitForEndAnim keeps playingAnim true after each click.
        lengthAnim = 1.2f;
        playingAnim = false;

        skullJewel = transform.Find ("crown").transform.Find ("skull_jewel").GetComponent<JewelCrown>();
        skullJewel.Init (this);

        okClickAnim = false;
    }

    public override void OnStart()
    {
        base.OnStart ();

        R.get.eventManager.StartKalei (0);
        okClickAnim = true;
    }

    protected override void OnClick()
    {
        base.OnClick ();

        if (!playingAnim && okClickAnim) {
            interactionClip.Play ();
            animator.SetTrigger ("poot");

            // Started by name. It raises playingAnim for lengthAnim seconds, so the trigger cannot
            // fire again mid-animation.
            StartCoroutine ("waitForEndAnim");
        }
    }

    public void GetJewel()
    {
        if (!okJewel) {
            StartCoroutine ("AnimGetJewel");
        }
    }

    IEnumerator AnimGetJewel()
    {
        R.get.objHolder.FreezeRotation ();
        R.get.objHolder.FreezeSwitch ();
        R.get.objHolder.FreezeGoMenu ();

        // Crown clicks stay disabled from here on until OnStart runs again.
        okClickAnim = false;

        transform.DORotate (new Vector3 (-87, -152, -120), 0.4f).SetEase (Ease.OutQuad);

        yield return new WaitForSeconds (0.52f);

        Vector3 angleDest1 = new Vector3 (-15.8f, -173.8f, 161.4f);
        skullJewel.transform.GetChild (0).DOLocalRotate (new Vector3 (25, 0, 0), 0.3f, RotateMode.LocalAxisAdd).SetEase (Ease.OutCubic);

        Vector3 angleDest2 = new Vector3 (25.5f, 171.3f, 160.5f);
        // The 0.32-second delay lets the 0.3-second, 25-degree tilt finish before this tween turns
        // the jewel back by 70 degrees.
        skullJewel.transform.GetChild (0).DOLocalRotate (new Vector3 (-70, 0, 0), 0.62f, RotateMode.LocalAxisAdd).SetEase (Ease.InOutCubic).SetDelay (0.32f);

        yield return new WaitForSeconds (0.99f);


        R.get.sound.Get ("Skull", 5).Play();

        skullJewel.transform.GetChild (0).DOLocalRotate (new Vector3 (500, 0, 0), 2, RotateMode.LocalAxisAdd).SetEase (Ease.OutQuad);
        skullJewel.transform.DOMoveZ (-2, 0.5f).SetEase (Ease.OutQuad);

        // The two X tweens run back to back. The jewel moves out to 2 over the first second, then,
        // after a 1-second delay, to -0.8.
        skullJewel.transform.DOMoveX (2f, 1f).SetEase (Ease.InOutQuad);
        skullJewel.transform.DOMoveX (-0.8f, 1).SetEase (Ease.InQuad).SetDelay (1);

        skullJewel.transform.DOMoveY (-8.1f, 2).SetEase (Ease.InCubic);

        skullJewel.transform.DOScale (5, 1.1f).SetEase (Ease.InQuart).SetDelay (0.8f);
        skullJewel.transform.DOLocalRotate (new Vector3 (0, 90, 0), 1.5f, RotateMode.LocalAxisAdd).SetEase (Ease.InOutQuad).SetDelay (0.9f);

        R.get.eventManager.hasJewelCrown = true;

        // Two seconds covers the 2-second Y drop and spin before the jewel is destroyed.
        yield return new WaitForSeconds (2);

        // Detaching first takes the jewel out of the crown's hierarchy at once, since Destroy only
        // takes effect at the end of the frame.
        skullJewel.transform.parent = null;
        Destroy (skullJewel.gameObject);
    
        R.get.objHolder.AllowRotation ();
        R.get.objHolder.AllowSwitch ();
        R.get.objHolder.AllowGoMenu ();
    }

    IEnumerator waitForEndAnim()
    {
        playingAnim = true;
        yield return new WaitForSeconds (lengthAnim);
        playingAnim = false;
    }

    protected override void MouseEnter ()
    {
        R.get.SetCursorClick ();
    }

    protected override void MouseExit ()
    {
        R.get.SetCursorNormal ();
    }
}
