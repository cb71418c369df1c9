/*
 * A phone keypad key whose collider stays off until Enable. A click, ignored while the phone
 * animates, sends its digit or, for ID 99, validation, then plays a press-in tween and the key
 * sound.
 */
using UnityEngine;
using DG.Tweening;

// classe des boutons du téléphone
public class PhoneButton : MonoBehaviour 
{
	public int buttonID;
	private Phone phone;
	private Collider col;

	// Init le bouton
	public void Init(Phone _phone) {
		phone		= _phone;
		col 		= transform.GetComponent<Collider>();
		col.enabled	= false;
	}

	void OnMouseDown() {
		if(phone.playingAnim)
			return;

		// ID 99 is reserved for the validation key; every other ID is passed on as a digit.
		if(buttonID != 99) {
			phone.AddNumber(buttonID);
		} else {
			phone.Validation();
		}

		transform.DOLocalMoveZ(-0.05f,0.15f).SetEase(Ease.OutCubic);
		transform.DOLocalMoveZ(0,0.1f).SetEase(Ease.InQuad).SetDelay(0.15f);
		phone.PlayKeySound();
	}

	void OnMouseEnter() {
		R.get.SetCursorClick();
	}

	void OnMouseExit() {
		R.get.SetCursorNormal();
	}

	// enable
	public void Enable() {
		col.enabled = true;
	}

	// Désactiver
	public void Disable() {
		col.enabled = false;
	}
}
