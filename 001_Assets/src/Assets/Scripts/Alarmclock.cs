/*
 * Alarm clock object whose digits blink every quarter second from OnStart until the first click.
 * That click stops the blinking, leaves the digits on, activates the first link, has the event
 * manager set day and reset, and swaps the current sound loop for a looping day clip. Later clicks
 * do nothing until OnStart clears the flag again.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Alarmclock : ObjectBase {

	private AudioSource interactionClip;
	private AudioSource loopDay;
	private MeshRenderer digits;
	private bool hasBeenClicked;

	public override void Init(ObjectData _objectData) {
		base.Init (_objectData);
		digits = transform.Find("digits").GetComponent<MeshRenderer>();
		interactionClip = R.get.sound.Get(name, 3);
		loopDay = R.get.sound.Get(name, 4);
		loopDay.loop = true;
	}

	protected override void OnClick() {
		base.OnClick();
		if (!hasBeenClicked) {
			hasBeenClicked = true;
			// Stopping by name works only because OnStart started blink with the same string.
			StopCoroutine("blink");
			digits.enabled = true;
			listLinks[0].Activate();
			R.get.eventManager.SetDayAndReset();
			currentLoop.Stop();
			currentLoop = loopDay;
			currentLoop.Play();
			interactionClip.Play();
		}
	}

	// GLOBAL

	public override void OnStart() {
		base.OnStart();
		hasBeenClicked = false;
		listLinks[0].Deactivate();
		StartCoroutine("blink");
	}

	public override void OnRemove() {
		base.OnRemove();
		StopCoroutine("blink");
	}

	IEnumerator blink () {
		while (true) {
			// Each toggle lasts 0.25 s, so one on-off cycle takes half a second.
			digits.enabled = !digits.enabled;
			yield return new WaitForSeconds(.25f);
		}
	}

	protected override void MouseEnter() {
		if (!hasBeenClicked) R.get.SetCursorClick();
	}

	protected override void MouseExit() {
		R.get.SetCursorNormal();
	}
}
