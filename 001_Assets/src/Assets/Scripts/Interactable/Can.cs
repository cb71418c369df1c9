/*
 * Can is a lid that opens and closes on each click, driving an Animator bool and the first two
 * entries of the base listLinks, so that list needs at least two items. The child rigidbodies,
 * taken as peas, get physics while the can is on stage. They are frozen as kinematic when it is
 * removed or the map is shown. OnStart always returns the can to closed with both links active.
 */
using UnityEngine;
using UnityEngine.UI;

public class Can : ObjectBase
{
    private Animator animator;
    private AudioSource interactionClipOpen;
    private AudioSource interactionClipClose;
    private bool open;
    private Rigidbody[] peas;

    public override void Init(ObjectData _objectData)
    {
        base.Init(_objectData);
        animator = GetComponentInChildren<Animator>();
        // GetComponentsInChildren also picks up a Rigidbody on this object itself, if it has one,
        // and treats it as a pea.
        peas = GetComponentsInChildren<Rigidbody>();
        open = false;
        
        //! AUDIO
        interactionClipOpen = R.get.sound.Get(name, 3);
        interactionClipClose = R.get.sound.Get(name, 4);
    }

    override public void OnStart()
    {
        base.OnStart();
        for (int i=0; i<peas.Length; i++)
        {
            peas[i].isKinematic = false;
        }

        listLinks[0].Activate();
        listLinks[1].Activate();

        open = false;
        animator.SetBool("open", open);
    }
    override public void OnRemove()
    {
        base.OnRemove();
        for (int i = 0; i < peas.Length; i++)
        {
            peas[i].isKinematic = true;
        }
    }

    override public void GoMap()
    {
        base.GoMap();
        for (int i = 0; i < peas.Length; i++)
        {
            peas[i].isKinematic = true;
        }

    }

    override public void LeaveMap()
    {
        base.LeaveMap();
        for (int i = 0; i < peas.Length; i++)
        {
            peas[i].isKinematic = false;
        }

    }

    override protected void OnClick()
    {
        base.OnClick();

        // Opening deactivates both links and closing activates them again, which matches the
        // closed state set in OnStart.
        open = !open;
        animator.SetBool("open", open);

        if (open)
        {
            interactionClipOpen.Play();
            listLinks[0].Deactivate();
            listLinks[1].Deactivate();
        }
        else
        {
            interactionClipClose.Play();
            listLinks[0].Activate();
            listLinks[1].Activate();
        }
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
