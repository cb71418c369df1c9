/*
 * A rotating ring of a FancyTray. Each accepted click turns it one sector and advances idSign
 * modulo its sector count. When the turn ends, the tray checks the combination. Init must set the
 * ring index and tray first.
 */
using UnityEngine;
using DG.Tweening;

public class TrayRing : MonoBehaviour {

	[HideInInspector]
	public int num;

	[HideInInspector]
	public bool okClick;
	private bool okAnyClick;
	private Vector3 mouseDownPosition;

	[HideInInspector]
	public int idSign;
	private FancyTray tray;

	public void Init (int _num, FancyTray _tray) {
		num = _num;
		okClick = true;
		idSign = 0;

		tray = _tray;
	}

	void OnMouseDown() {
		okAnyClick = true;
		mouseDownPosition = Input.mousePosition;
	}

	protected virtual void OnMouseUp() {

		// Ignores releases while currentObject.onMap is set or after a drag past 5 pixels.
		if (R.get.objHolder.currentObject.onMap || !okAnyClick) return;

		if (okClick) {
			OnClick();
		}
	}

	private void OnClick() {

		// Blocks clicks until the tween completes and ResetOkClick re-enables them.
		okClick = false;

		float rot = 0;
		idSign += 1;

		// E.g. ring 1 has 10 sectors of 36°, and idSign 9 wraps to 0. Other num values leave rot
		// at 0 and idSign unwrapped.
		if (num == 0) {
			idSign %= 6;
			rot = 360/6f;
		}

		if (num == 1) {
			idSign %= 10;
			rot = 360/10f;
		}
		if (num == 2) {
			idSign %= 12;
			rot = 360/12f;
		}

		tray.PlaySoundMove();
		transform.DOLocalRotate(new Vector3(0,0,rot), 0.25f, RotateMode.LocalAxisAdd).SetEase(Ease.OutQuad).OnComplete(ResetOkClick);
	
		Debug.Log("SIGN = " + idSign);
	}

	private void ResetOkClick () {
		okClick = true;
		tray.CheckForCode();
	}

	void Update() {
		
		if (Vector3.Distance(mouseDownPosition,Input.mousePosition) > 5) {
			okAnyClick = false;
		}

	}

	#region MOUSE FX

	void OnMouseEnter() {
		R.get.SetCursorClick();
	}

	void OnMouseExit() {
		R.get.SetCursorNormal();
	}

	#endregion

}
