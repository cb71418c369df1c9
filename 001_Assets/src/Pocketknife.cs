using UnityEngine;
using DG.Tweening;

public class Pocketknife : ObjectBase
{
    private bool isOpen;
    private Transform blade;
    private Vector3 openAngle;
    private Vector3 closedAngle;
    public Mesh[] blades;
    int currentBlade;

    private AudioSource interactionClip1;
    private AudioSource interactionClip2;


    public override void Init(ObjectData _objectData)
    {
        base.Init(_objectData);
        blade = transform.Find("blade");

        // The open pose is the blade's starting rotation plus 1° on Y, and the closed pose is 181°
        // back from that. For example, a start Y of 0 gives open 1 and closed -180.
        openAngle = blade.localEulerAngles + new Vector3(0, 1, 0);
        closedAngle = openAngle + new Vector3(0, -181, 0);
        blade.localEulerAngles = closedAngle;

        currentBlade = 0;

        interactionClip1 = R.get.sound.Get(name, 3);
        interactionClip2 = R.get.sound.Get(name, 4);
    }

    public override void OnStart()
    {
        base.OnStart();
        // OnStart and OnRemove snap the blade shut without a tween and clear isOpen, so the next
        // click always opens it.
        blade.localEulerAngles = closedAngle;
        isOpen = false;
    }

    public override void OnRemove()
    {
        base.OnRemove();
        blade.localEulerAngles = closedAngle;
        isOpen = false;
    }

    protected override void OnClick()
    {
        base.OnClick();

        if (isOpen)
        {
            //close the pocketknife
            blade.DOLocalRotate(closedAngle, 0.2f);
            isOpen = false;
            R.get.objHolder.AllowSwitch();
            interactionClip2.Play();
        }
        else
        {
            //open the pocketknife
            blade.GetComponent<MeshFilter>().mesh = blades[currentBlade];
            currentBlade++;
            currentBlade = currentBlade % blades.Length; //loop it so no errors
            blade.DOLocalRotate(openAngle, 0.2f);
            isOpen = true;
            R.get.objHolder.FreezeSwitch();
            interactionClip1.Play();
        }
    }

    protected override void MouseEnter()
    {
        R.get.SetCursorClick();
    }

    protected override void MouseExit()
    {
        R.get.SetCursorNormal();
    }

}
