/*
 * Turns a collider-bearing object into a clickable button. OnMouseDown records the pointer
 * position, Update cancels the click once the pointer moves more than 5 pixels, and OnMouseUp then
 * squashes the object, springs it back and plays one of four sounds at random. Init caches the
 * collider that Disable and Enable toggle, so it must run first.
 */
using UnityEngine;
using DG.Tweening;

public class TapTitle : MonoBehaviour {

	#region PUBLIC MEMBERS

	[HideInInspector]
	public bool canPulse;

	#endregion

	#region PRIVATE MEMBERS

	private Vector3 mouseDownPosition;
	private bool okClick;
	private Collider col;

	#endregion

	#region PUBLIC METHODS

	public void Init() {
		col = this.transform.GetComponent<Collider>();
	}

	#endregion

	#region EVENTS

	void OnMouseDown() {
		okClick = true;
		mouseDownPosition = Input.mousePosition;
	}

	void OnMouseUp() {
		if (okClick) {
			OnClick();
		}
	}

	#endregion

	#region CALLBACKS

	private void OnClick () {

		// Shrinks to 70% of the parent's y scale, e.g. parent y 2 gives 1.4, then Tween2 eases
		// back to 1 with an OutBack overshoot.
		transform.DOScale(0.7f * transform.parent.localScale.y,0.13f).SetEase(Ease.OutQuad).OnComplete(Tween2);
		// The integer maximum is exclusive, giving 0 to 3, one per case.
		switch(Random.Range(0,4))
		{
			case 0:
				R.get.sound.openLocket.Play(); 
				break;
			case 1:
				R.get.sound.closeLocket.Play(); 
				break;
			case 2:
				R.get.sound.zoomLocket.Play(); 
				break;
			case 3:
				R.get.sound.quitZoomLocket.Play(); 
				break;
		}

	}

	void Tween2() {
		transform.DOScale(1,0.22f).SetEase(Ease.OutBack);
	}

	#endregion

	void Update() {

		if (Vector3.Distance(mouseDownPosition,Input.mousePosition) > 5) {
			okClick = false;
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

	public void Disable() {
		col.enabled = false;
	}

	public void Enable() {
		col.enabled = true;
	}

}
