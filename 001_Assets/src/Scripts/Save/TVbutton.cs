/*
 * Sends the button's id to the TV on a press and plays a press animation: 0.05 into local z over
 * 0.15 s, then back. Killing the tweens by id first restarts the animation cleanly on fast
 * presses.
 */
using UnityEngine;
using DG.Tweening;

// a button of the TV (ButtonCont) : pressed, it tries its channel
public class TVbutton : MonoBehaviour {

	TV tv;
	int buttonID;
	float baseZ;

	public void Init(TV _tv, int _id) {
		tv = _tv;
		buttonID = _id;
		baseZ = transform.localPosition.z;
	}

	void OnMouseDown() {
		tv.ButtonPressed(buttonID);

		DOTween.Kill("TVbutton" + buttonID);
		transform.DOLocalMoveZ(baseZ - 0.05f, 0.15f).SetEase(Ease.OutCubic).SetId("TVbutton" + buttonID);
		transform.DOLocalMoveZ(baseZ, 0.1f).SetEase(Ease.InQuad).SetDelay(0.15f).SetId("TVbutton" + buttonID);
		tv.PlayKeySound();
	}
}
