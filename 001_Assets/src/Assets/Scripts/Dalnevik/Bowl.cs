/*
 * Shows tutorial help for this object based on the saved seenTuto value. Below 2, starting opens
 * the tutorial menu and freezes object switching. Below 4, a BowlHint coroutine plays the
 * swipe-with-bowl animation every 3.6 seconds until the object is removed. GoMap stops the hint
 * and EndMap restarts it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using static R;

public class Bowl : ObjectBase
{
    bool removed;

    public override void Init(ObjectData _objectData)
    {
        base.Init(_objectData);
    }
    public override void OnStart()
    {
        base.OnStart();
        if (R.get.saveManager.seenTuto < 2)
        {
            R.get.uiManager.TutoShowMenu();
            R.get.objHolder.FreezeSwitch();
        }
        else if (R.get.saveManager.seenTuto < 4)
        {
            // The coroutine is started by name so that the StopCoroutine(string) calls in OnRemove
            // and GoMap can stop it.
            StartCoroutine("BowlHint");
        }
        removed = false;
    }

    public override void OnRemove()
    {
        base.OnRemove();
        R.get.tutoHelpers.reset();
        removed = true;
        StopCoroutine("BowlHint");
    }

    IEnumerator BowlHint() 
    {
        yield return new WaitForSeconds(3.6f);
        // Setting removed in OnRemove also ends this loop at the next 3.6 s wake-up.
        while (!removed)
        {
            R.get.tutoHelpers.swipeWithBowlAnim();
            yield return new WaitForSeconds(3.6f);
        }
    }

    public override void EndMap()
    {
        base.EndMap();
        if (R.get.saveManager.seenTuto < 4)
        {
            StartCoroutine("BowlHint");
        }
    }
    public override void GoMap()
    {
        base.GoMap();
        StopCoroutine("BowlHint");
    }
}
