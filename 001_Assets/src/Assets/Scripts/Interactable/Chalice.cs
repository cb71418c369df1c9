/*
 * Chalice makes its two jewel parts twist and pulse on each click. When the Trumpet secret holds
 * 99, it also tips over once per start to spawn a snake from its snakeSpawner child. The object
 * holder is frozen for the tip, and control only comes back five seconds after the snake spawns.
 */
using DG.Tweening;
using UnityEngine;

public class Chalice : ObjectBase
{

    private Transform jewels0;
    private Vector3 baseScale0;
    private Transform jewels1;
    private Vector3 baseScale1;

    private AudioSource interactionClip;

    private bool snakeout;

    public override void Init(ObjectData _objectData)
    {
        base.Init(_objectData);

        jewels0 = transform.Find("chalice_jewels0");
        jewels1 = transform.Find("chalice_jewels1");
        baseScale0 = jewels0.localScale;
        // The base scales are captured once so every pulse returns to the same size instead of
        // growing across clicks. Example: a base of (1,1,1) for jewels0 goes to (1,1.5,1.5) and
        // back.
        baseScale1 = jewels1.localScale;        

        interactionClip = R.get.sound.Get(name, 3);
        snakeout = false;
    }

    override public void OnStart()
    {
        base.OnStart();
        snakeout = false;
    }
   

    override protected void OnClick()
    {
        base.OnClick();

        interactionClip.Play();

        // The rotation is added around world axes, so each click turns the jewels a further 90 and
        // -45 degrees.
        jewels0.DOLocalRotate(new Vector3(90, 0, 0), 0.5f, RotateMode.WorldAxisAdd);
        jewels0.DOScale(new Vector3(baseScale0.x, baseScale0.y * 1.5f, baseScale0.z * 1.5f), 0.5f);
        jewels0.DOScale(baseScale0 * 1.0f, 0.7f).SetDelay(0.5f);

        jewels1.DOLocalRotate(new Vector3(-45, 0, 0), 0.5f, RotateMode.WorldAxisAdd);
        jewels1.DOScale(new Vector3(baseScale1.x, baseScale1.y * 1.3f, baseScale1.z * 1.3f), 0.5f);
        jewels1.DOScale(baseScale1 * 1.0f, 0.7f).SetDelay(0.5f);        

        //! SNAKE EASTER EGG
        if (R.get.saveManager.listSecrets["Trumpet"]==99 && !snakeout)
        {
            R.get.objHolder.FreezeRotation();
            R.get.objHolder.FreezeSwitch();
            R.get.objHolder.FreezeGoMenu();

            transform.DORotate(new Vector3(62f, 35, -22f), 0.25f, RotateMode.Fast).SetEase(Ease.OutBack).OnComplete(SNAKESOUT);
            snakeout = true;
        }

    }

    private void SNAKESOUT()
    {
        R.get.freesnake.SpawnSnake(transform.Find("snakeSpawner").position, transform.Find("snakeSpawner").forward);
        // ignoreTimeScale makes the five-second delay run in real time, even if the game's time
        // scale is changed.
        DOVirtual.DelayedCall(5f, okMove, ignoreTimeScale: true);        
    }

    private void okMove()
    {
        R.get.objHolder.AllowRotation();
        R.get.objHolder.AllowSwitch();
        R.get.objHolder.AllowGoMenu();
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
