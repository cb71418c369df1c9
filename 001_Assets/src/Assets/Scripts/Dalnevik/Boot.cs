/*
 * After the base start logic runs, OnStart sets the event manager's onAventure value to 2.
 */
using UnityEngine;
using DG.Tweening;

public class Boot : ObjectBase
{
    public override void Init(ObjectData _objectData)
    {
        base.Init(_objectData);
    }
    public override void OnStart()
    {
        base.OnStart();
        R.get.eventManager.onAventure = 2;
    }
}
