/*
 * Drives the title screen: its letters start hidden and offset, StartAnim brings them in with
 * staggered tweens, and Update stretches the whole title by how far it has turned. OnStart locks
 * vertical rotation and picks the active links from tutorial progress, while OnRemove, GoSettings
 * and EndSettings switch the letters' TapTitle components and the repeating swipe hint. The
 * ambient loop starts only through PlayLoop, and SaveScale pauses Update's scaling until the
 * SetSavedScale tween completes.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using System.Collections;

public class Title : ObjectBase {
	
	List<MeshRenderer> letters;
	List<float> listAlpha;
	bool onAnim;
	AudioSource introClip;
	bool removed = false;

	Vector3 saveScale;
	bool onTweenAfterSettings = false;

	public Title() {

    }

	public override void Init (ObjectData _objectData){
		base.Init (_objectData);
		letters = new List<MeshRenderer>();
		listAlpha = new List<float>();
		// Letters are the children of the first child, and listAlpha gets one entry per letter so
		// that the indices match.
		for (int i = 0; i < transform.GetChild(0).childCount; i++) {
			letters.Add (transform.GetChild(0).GetChild (i).GetComponent<MeshRenderer> ());
			letters[i].transform.GetComponent<TapTitle> ().Init ();
			listAlpha.Add (0);
		}
		introClip = R.get.sound.Get(name, 3);
	}

	public override void OnStart (){
		R.get.objHolder.verticalRotationLocked = true;
		removed = false;

		//Unlocked the good level for background to ensure a correct transition
		if (R.get.saveManager.seenTuto == 0) {
			// On a first run (seenTuto 0) links 2 and 3 are active and links 0 and 1 are not;
			// otherwise it is the reverse.
			listLinks [0].Deactivate ();
			listLinks [1].Deactivate ();

			listLinks [2].Activate ();
			listLinks [3].Activate ();
		} else {
			listLinks [0].Activate ();
			listLinks [1].Activate ();

			listLinks [2].Deactivate ();
			listLinks [3].Deactivate ();
		}

		HideLetters ();
	}

	public override void PlayLoopClip (){
		//The ambiance music needs to wait for anim complete for title screen only
	}

	public void PlayLoop () {
		if (currentLoop.clip != null) { 
			currentLoop.volume = 0;
			currentLoop.Play ();
			// Completing any earlier fade first means the new fade always starts cleanly from
			// volume 0.
			DOTween.Kill ("fadeEnter", true);
			currentLoop.DOFade (baseVolumeLoop, R.get.sound.lengthFade).SetEase (Ease.OutSine).SetId("fadeEnter");
		}
	}

	//After GetHit Anim
	public void SaveScale() {
		saveScale = transform.localScale;
		onTweenAfterSettings = true;
	}

	public void SetSavedScale() {
		transform.DOScale (saveScale, 0.3f).SetEase(Ease.OutBack).SetDelay(0.2f).OnComplete(EndTweenAfterSettings);
	}

	public void EndTweenAfterSettings() {
		onTweenAfterSettings = false;
	}

	void HideLetters () {
		for (int i = 0; i < letters.Count; i++) {
			// Even letters wait 1.2 above and odd ones 1.2 below, so ShowTitle brings neighbouring
			// letters in from opposite sides.
			if (i % 2 == 0)
				letters [i].transform.localPosition = new Vector3 (letters [i].transform.localPosition.x, 1.2f, letters [i].transform.localPosition.z);
			else
				letters [i].transform.localPosition = new Vector3 (letters [i].transform.localPosition.x, -1.2f, letters [i].transform.localPosition.z);
			listAlpha [i] = 0;
			letters [i].material.SetFloat ("_alpha", 0);
		}
	}

	//Anim when the scene Menu is ready
	public void StartAnim() {
		R.get.paletteManager.ForceBackgroundColor(U.HexToColor("001224"));
		R.get.eventManager.ShowMainMenuBg ();
		StartCoroutine ("ShowTitle");
	}

	IEnumerator ShowTitle() {
		introClip.Play ();
		onAnim = true;
		for (int i = 0; i < letters.Count; i++) {
			if (i % 2 == 0) {
				// Letter i starts at 0.5 + i × 0.08 s, so letter 2 dips toward -0.3 from 0.66 s
				// and settles back to 0 from 1.01 s.
				letters [i].transform.DOLocalMoveY (-0.3f, 0.45f).SetEase (Ease.OutQuad).SetDelay (0.5f + i * 0.08f);
				letters [i].transform.DOLocalMoveY (0, 0.27f).SetEase (Ease.InOutSine).SetDelay (0.85f + i * 0.08f);
			} else {
				letters [i].transform.DOLocalMoveY (0.3f, 0.45f).SetEase (Ease.OutQuad).SetDelay (0.5f + i * 0.08f);
				letters [i].transform.DOLocalMoveY (0, 0.27f).SetEase (Ease.InOutQuad).SetDelay (0.85f + i * 0.08f);
			}
			letters [i].material.DOFloat (1, "_alpha", 0.15f).SetDelay(0.5f + i * 0.08f).SetEase (Ease.InSine);
			letters [i].transform.GetComponent<TapTitle> ().enabled = true;
		}
		yield return new WaitForSeconds (1.92f);
		transform.DORotate (new Vector3 (0, 5.5f, 0), 0.38f, RotateMode.Fast).SetEase (Ease.OutCubic);
		yield return new WaitForSeconds (0.5f);
		if (!R.get.mobile) {
			R.get.uiManager.ShowQuitAndSettings ();
		}

		R.get.objHolder.AllowRotation();
		R.get.paletteManager.SetPalette (1);
		R.get.paletteManager.SetPaletteInterface (16);

		if (R.get.saveManager.seenTuto < 1) {
			StartCoroutine ("TitleHint");
		}

		yield return new WaitForSeconds (0.5f);
	}


	public override void OnRemove() {
		base.OnRemove ();
		removed = true;

		R.get.tutoHelpers.reset ();
		for (int i = 0; i < letters.Count; i++) {
			letters [i].transform.GetComponent<TapTitle> ().enabled = false;
		}
		R.get.objHolder.verticalRotationLocked = false;
	}

	IEnumerator TitleHint() {
		yield return new WaitForSeconds (4);
		// After a 4 s wait, the swipe hint repeats every 5 s until OnRemove sets removed.
		while(!removed) {
			R.get.tutoHelpers.swipeAnim();
			yield return new WaitForSeconds (5);
		}
	}

	void UpdateAlpha(float alpha) {
	}

	public override void GoSettings() {
		// Stopping by name works because the hint is always started with its string name.
		StopCoroutine ("TitleHint");
		for (int i = 0; i < letters.Count; i++) {
			letters [i].transform.GetComponent<TapTitle> ().Disable ();
		}
	}

	public override void EndSettings() {
		if (R.get.saveManager.seenTuto < 2) {
			StartCoroutine ("TitleHint");
		}
		for (int i = 0; i < letters.Count; i++) {
			letters [i].transform.GetComponent<TapTitle> ().Enable ();
		}
	}

    //Letters scale with the rotation (creates perspective effect)
	protected override void Update () {
		base.Update ();
		// While onTweenAfterSettings is set, the DOScale tween from SetSavedScale controls the
		// scale instead.
		if (!onTweenAfterSettings) {
			if (R.get.saveManager.seenTuto == 0) {
				// The blend input is 1 when the title is 90° from world forward and 0 when it
				// faces forward or back; at 45° it is 0.5, which gives a scale halfway between one
				// and the target.
				transform.localScale = Vector3.Lerp (Vector3.one, new Vector3 (1.1f, 1.46f, 1.1f), ParametricBlend (1-Mathf.Abs((Vector3.Angle (Vector3.forward, transform.forward)-90f)/90f)));
			} else {
				transform.localScale = Vector3.Lerp (Vector3.one, new Vector3 (1f, 1.46f, 1.575f), ParametricBlend (1-Mathf.Abs((Vector3.Angle (Vector3.forward, transform.forward)-90f)/90f)));
			}
		}
	}

	float ParametricBlend(float t) {
		float sqt = t * t;
		// An S-curve from 0 to 1: t = 0.25 gives 0.0625 / 0.625 = 0.1, and t = 0.5 gives 0.5.
		return sqt / (2.0f * (sqt - t) + 1.0f);
	}


    //+++TEMP FUNCTION+++
	void TempSetNewObject(){
		R.get.objHolder.ChangeObjectFromShortcut(R.get.getID["Plant"]);
		R.get.objHolder.currentObject.InitFromShortcut();
		R.get.objHolder.AllowRotation();
		R.get.uiManager.ShowMenu ();
	}


}
