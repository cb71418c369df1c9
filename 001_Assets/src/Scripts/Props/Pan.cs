/*
 * Toggles a pan between open and closed with Animator triggers, and swaps which of the first three
 * `listLinks` entries are active for each state. `isClosed` holds the state, and the lid renderer
 * is shown only while closing and hidden 0.6 s after opening. While `seenTuto` is below 4, a
 * `PanHint` coroutine repeats a swipe hint until the pan is removed, closed or the map opens.
 * `EndMap` restarts the hint if the pan is still open. The coroutine is started by name so the
 * string-based `StopCoroutine` calls can stop it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Pan : ObjectBase
{
	private bool isClosed;

	private MeshRenderer lid;

	private AudioSource interactionClip1;
	private AudioSource interactionClip2;

	private bool removed;

	public override void Init (ObjectData _objectData)
	{
		base.Init (_objectData);
		lid = transform.Find ("casserole_lid").GetComponent<MeshRenderer> ();
		interactionClip1 = R.get.sound.Get(name, 3);
		interactionClip2 = R.get.sound.Get(name, 4);
	}
	//---------------

	public override void OnStart ()
	{
		base.OnStart ();
		// The pan starts open: lid hidden, links 0 and 2 active, link 1 inactive. Closing reverses
		// all three.
		lid.enabled = false;
		isClosed = false;
		listLinks[0].Activate();
		listLinks[1].Deactivate();
		listLinks[2].Activate();

		// A `seenTuto` value of 0 or 1 shows the menu tutorial and locks switching. Values 2 and 3
		// start the repeating hint instead.
		if (R.get.saveManager.seenTuto < 2) {
			R.get.uiManager.TutoShowMenu ();
			R.get.objHolder.FreezeSwitch ();
		} else if (R.get.saveManager.seenTuto < 4) {
			StartCoroutine ("PanHint");
		}

		removed = false;
	}

	//-------------

	public override void OnRemove ()
	{
		base.OnRemove ();
		GetComponent<Animator> ().SetTrigger ("open");
		R.get.tutoHelpers.reset ();
		removed = true;
		// `removed` also ends the hint loop if the coroutine is still running.
		StopCoroutine ("PanHint");
	}

	//--------------

	private IEnumerator PanHint()
	{
		yield return new WaitForSeconds (3.6f);

		// Shows the hint every 3.6 s until `OnRemove` sets `removed`.
		while (!removed) {
			R.get.tutoHelpers.swipeWithPanAnim ();
			yield return new WaitForSeconds (3.6f);
		}
	}

	//---------------

	public override void EndMap ()
	{
		base.EndMap ();

		if (R.get.saveManager.seenTuto < 4 && !isClosed)
		{
			StartCoroutine ("PanHint");
		}
	}

	//------------

	public override void GoMap ()
	{
		base.GoMap ();
		StopCoroutine ("PanHint");
	}

	//----------

	protected override void OnClick ()
	{
		base.OnClick ();
		if (isClosed)
		{
			// Cancels a pending `HideLid` from an earlier open, so the lid isn't hidden while
			// closed.
			DOTween.Kill ("HideLidPan");
			interactionClip2.Play ();
			GetComponent<Animator> ().SetTrigger ("open");
			isClosed = false;
			listLinks[0].Activate();
			listLinks[1].Deactivate();
			listLinks[2].Activate();

			// Hiding the lid waits 0.6 s, giving the open animation time to play.
			DOVirtual.DelayedCall (0.6f, HideLid).SetId("HideLidPan");
		} 
		else
		{
			DOTween.Kill ("HideLidPan");
			interactionClip1.Play ();
			lid.enabled = true;
			// Clears a pending `open` trigger so it cannot fire after `close`.
			GetComponent<Animator> ().ResetTrigger ("open");
			GetComponent<Animator> ().SetTrigger ("close");
			isClosed = true;
			listLinks[0].Deactivate();
			listLinks[1].Activate();
			listLinks[2].Deactivate();
			StopCoroutine ("PanHint");
		}
	}
	//--

	private void HideLid()
	{
		lid.enabled = false;
	}

	//-----

	protected override void MouseEnter ()
	{
			R.get.SetCursorClick();
	}


	//-----------

	protected override void MouseExit ()
	{
		R.get.SetCursorNormal();
	}
}
