/*
 * Trumpet whose three pistons hide a secret melody. Clicking the trumpet focuses it. PlayPiston
 * takes a piston id from 1 to 3, plays that piston's sound and, once the Trumpet secret is at 1 or
 * more, advances the okPlay flags. The sequence 1, 3, 1, 2, 1 turns the trumpet and spawns the
 * snake. Six seconds later QuitFocusSnake leaves focus and records the secret as 99.
 */
using UnityEngine;
using DG.Tweening;

public class Trumpet : ObjectBase {
	public Animator anim;
	PistonTrumpet piston1;
	PistonTrumpet piston2;
	PistonTrumpet piston3;
	Collider collider;
	bool okPlay1;
	bool okPlay2;
	bool okPlay3;
	bool okPlay4;
	bool okPlay5 = false;
	AudioSource clipPiston1;
	AudioSource clipPiston2;
	AudioSource clipPiston3;
	AudioSource snakeoutSound;
	/// <summary>
	/// Guards the snake spawn; nothing in this class clears it, so the snake spawns at most once
	/// from this instance.
	/// </summary>
	bool snakeOut;
	public AnimationCurve snakeMoveCurve;

	public override void Init(ObjectData _objectData){
		base.Init (_objectData);
		listFocusAngles = new System.Collections.Generic.List<Vector3> ();
		listFocusAngles.Add (new Vector3 (22.0f, -135, -151.0f));
		piston1 = transform.Find ("trumpet_body/trumpet_piston1").GetComponent<PistonTrumpet> ();
		piston2 = transform.Find ("trumpet_body/trumpet_piston2").GetComponent<PistonTrumpet> ();
		piston3 = transform.Find ("trumpet_body/trumpet_piston3").GetComponent<PistonTrumpet> ();
		piston1.Init (1);
		piston2.Init (2);
		piston3.Init (3);
		collider = transform.GetComponent<Collider> ();
		anim = transform.GetComponent<Animator> ();

		clipPiston1 = R.get.sound.Get (name, 3);
		clipPiston2 = R.get.sound.Get (name, 4);
		clipPiston3 = R.get.sound.Get (name, 5);
		snakeoutSound = R.get.sound.Get (name, 6);
	}

	protected override void OnClick ()
	{
		base.OnClick ();
		if (!onFocus) {
			SetFocus (2.6f);
			collider.enabled = false;
		}
	}

	public override void QuitFocus ()
	{
		// The angle is stored before base.QuitFocus runs, so that call sees the holder's rotation
		// at the moment of exit.
		saveAngleBeforeFocus = R.get.objHolder.transform.eulerAngles;
		base.QuitFocus ();
		collider.enabled = true;
	}
		

	public void PlayPiston(int id){
		if (id == 1) {
			clipPiston1.Play ();
		}else if (id == 2) {
			clipPiston2.Play ();
		}else if (id == 3) {
			clipPiston3.Play ();
		}
		if (R.get.saveManager.listSecrets ["Trumpet"] >= 1) {
			if (id == 1) {
				// Each branch accepts only the next note of 1, 3, 1, 2, 1. For example, after 1,
				// 3, 1 the flags okPlay1 to okPlay3 are set, a 2 sets okPlay4, and the final 1
				// fires the snake.
				if (okPlay1 && okPlay2 && okPlay3 && okPlay4 && !okPlay5) {
					if (!snakeOut) {
						StartAnimSnake ();
						snakeOut = true;
					}
				} else if (!okPlay1) {
					okPlay1 = true;
				} else if (okPlay1 && okPlay2 && !okPlay3) {
					okPlay3 = true;
				} else {
					ResetPlay ();
					okPlay1 = true;
				}
			} 
			if (id == 2) {
				if (okPlay1 && okPlay2 && okPlay3 && !okPlay4) {
					okPlay4 = true;
				} else {
					ResetPlay ();
				}
			} 
			if (id == 3) {
				if (okPlay1 && !okPlay2) {
					okPlay2 = true;
				} else {
					ResetPlay ();
				}
			} 
		}
	}
	void ResetPlay(){
		okPlay1 = false;
		okPlay2 = false;
		okPlay3 = false;
		okPlay4 = false;
		okPlay5 = false;
	}
	void StartAnimSnake(){
		Vector3 angleSnake = new Vector3 (1.0f, 143, -173.0f);
		transform.DORotate (angleSnake, 0.25f).SetEase (Ease.OutQuad).OnComplete(SNAKESOUT);
		transform.DOScale (1f, 0.25f).SetEase (Ease.OutQuad);
		R.get.objHolder.FreezeFocus ();
	}

	void SNAKESOUT(){
		R.get.freesnake.SpawnSnake (transform.Find ("snakeSpawner").position,transform.Find ("snakeSpawner").right);
		// The true argument makes the six-second delay ignore the time scale, so it counts in real
		// time.
		DOVirtual.DelayedCall (6f, QuitFocusSnake, true);
		R.get.eventManager.onSnake = true;
		R.get.objHolder.currentObject.MuteClipTemp ();
		R.get.sound.FadeLoopIn (R.get.sound.loopSnake);
	}

	void QuitFocusSnake(){
		R.get.uiManager.HideFocusMenu ();
		R.get.uiManager.ShowButtonMap ();
		onFocus = false;
		R.get.eventManager.QuitFocusEvent ();
		EndFocus ();
		R.get.objHolder.AllowFocus ();
		// Writes 99 only when the stored value differs, which avoids saving the same value again.
		if (R.get.saveManager.listSecrets ["Trumpet"] != 99) {
			R.get.saveManager.UpdateSecret ("Trumpet", 99);
		}
	}

	protected override void MouseEnter(){
		R.get.SetCursorFocus ();
	}

	protected override void MouseExit(){
		R.get.SetCursorNormal ();
	}
}
