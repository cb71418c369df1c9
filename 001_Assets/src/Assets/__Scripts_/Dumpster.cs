/*
 * Every click fires the Animator trigger "poot" and plays the interaction sound. The first click
 * after OnStart also activates link 0, which OnStart deactivates; isCat makes sure this happens
 * only once.
 */
using DG.Tweening;
using UnityEngine;

public class Dumpster : ObjectBase
{
	#region Fields
	private bool isCat;

	private AudioSource interactionClip;
	#endregion
	#region Init
	
	public override void Init(ObjectData _objectData)
	{
		base.Init(_objectData);
		interactionClip = R.get.sound.Get(name, 3);
	}
	
	public override void OnStart()
	{
		base.OnStart();
		isCat = false;
		listLinks[0].Deactivate();
	}
	#endregion
	#region Events
	protected override void OnClick()
	{
		base.OnClick();

		if (!isCat)
		{
			isCat = true;
			listLinks[0].Activate();
		}

		transform.GetComponent<Animator>().SetTrigger("poot");		
		interactionClip.Play();
	}
	#endregion
	#region Cursor
	protected override void MouseEnter()
	{
		R.get.SetCursorClick();
	}

	protected override void MouseExit()
	{
		R.get.SetCursorNormal();
	}
	#endregion
}
