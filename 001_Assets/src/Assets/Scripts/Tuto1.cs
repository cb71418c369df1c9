/*
 * Tutorial object that repeats a swipe hint and bounces its four plates when clicked. OnStart
 * launches Tuto1Hint, which waits 3.5 s and then shows the hint every 4.2 s until OnRemove sets
 * removed. Opening settings stops the hint, and closing them restarts it only while seenTuto is
 * below 2.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System;

public class Tuto1 : ObjectBase {
	bool removed;
	AudioSource interactionClip;
	List<Transform> plates = new List<Transform>(); 

	public override void Init(ObjectData _objectData){
		base.Init (_objectData);
		for (int i = 1; i <= 4; i++) {
			// Expects children named plate1 to plate4; Find stores null for any that is missing.
			plates.Add (transform.Find ("plate" + i));
		}
		interactionClip = R.get.sound.Get (name, 3);
	}

	public override void OnStart ()
	{
		base.OnStart ();
		removed = false;
		// Started by name so that GoSettings can stop it with StopCoroutine("Tuto1Hint").
		StartCoroutine ("Tuto1Hint");
	}
	public override void OnRemove ()
	{
		base.OnRemove ();
		removed = true;
		R.get.tutoHelpers.reset();
	}

	IEnumerator Tuto1Hint(){
		yield return new WaitForSeconds (3.5f);
		while (!removed) {
			R.get.tutoHelpers.swipeWithEyeAnim ();
			yield return new WaitForSeconds (4.2f);
		}
	}
		
	public override void GoSettings (){
		StopCoroutine ("Tuto1Hint");
	}
	public override void EndSettings(){
		if (R.get.saveManager.seenTuto < 2) {
			StartCoroutine ("Tuto1Hint");
		}
	}
	protected override void OnClick ()
	{
		base.OnClick ();
		interactionClip.Play ();
		// Kills earlier bounce tweens so that rapid clicks don't stack conflicting moves.
		DOTween.Kill ("bouncyy");
		for (int i = 0; i < plates.Count; i++) {
			float value = UnityEngine.Random.Range (0.3f, 0.5f);
			// The push depth shrinks with the index: with four plates, plate1 moves to -0.2 and
			// plate4 to -0.05. The return bounce starts at 0.48 of value, just before the
			// 0.5-of-value push ends.
			plates [i].DOLocalMoveZ (-0.2f * ((float)(plates.Count - i) / (float)plates.Count), value * 0.5f).SetEase (Ease.OutQuad).SetId("bouncyy");
			plates [i].DOLocalMoveZ (0, value,false).SetEase (Ease.OutBounce).SetDelay(value * 0.48f).SetId("bouncyy");
		}
	}
}
