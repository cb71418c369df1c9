/*
 * Horizontal swipe carousel across three zoom levels, seen through its own camera. Update drags
 * this transform's x with touch or mouse; with the mouse, the pull around x 600 goes through an
 * animation curve with a shorter range toward a missing neighbour. On release, a position beyond
 * 3.6 local units or a fast enough flick starts a 0.2 s slide out. zoomTR then switches the active
 * zoom and places the object on the opposite side, from where it eases back to 0. The shown zoom
 * is shifted against the drag.
 */
using UnityEngine;
using DG.Tweening;

public class VirusWatchManager : MonoBehaviour {

	public AnimationCurve curve;

	private Vector3 lastFingerPos, offset;
	private Camera virusCam;
	private Transform[] zooms;
	private Vector3 thPos;

	private bool wasHeld;
	private bool transition;
	private int currentZoom;
	private int dir;

	private float deltaX, previousX;
	
	void Start () {
		virusCam = transform.parent.GetComponentInChildren<Camera>();
		// Zooms are found by name and all start hidden. The component also starts disabled, and
		// activate only shows the current zoom.
		zooms = new Transform[]{transform.parent.Find("zoom1"), transform.parent.Find("zoom2"), transform.parent.Find("zoom3")};
		foreach(Virus_bacteria vb in transform.parent.GetComponentsInChildren<Virus_bacteria>()){
			vb.Init ();
		}

		for (int i = 0; i < zooms.Length; i++) {
			zooms[i].gameObject.SetActive(false);
		}
		enabled = false;
	}

	void Update () {
		if (!transition) {
			if (Input.touchCount == 1) {
				lastFingerPos = calculateFingerPos ();
				
				if (Input.touches[0].phase == TouchPhase.Began) {
					// The offset keeps the grab point fixed on the object, so it does not jump to
					// the finger.
					offset = transform.position - lastFingerPos;
					wasHeld = true;
				}
				thPos = lastFingerPos + offset;
				thPos = new Vector3(thPos.x, transform.position.y, transform.position.z);
				transform.position = Vector3.Lerp (transform.position, thPos, Time.deltaTime * 10);
				// deltaX is this frame's movement, used on release to detect a flick.
				deltaX = transform.position.x - previousX;
				previousX = transform.position.x;
			}
			else if (Input.GetMouseButton(0)) {
				lastFingerPos = calculateFingerPos ();
				
				if (Input.GetMouseButtonDown(0)) {
					offset = transform.position - lastFingerPos;
					wasHeld = true;
				}
				thPos = lastFingerPos + offset;
				// The pull is divided by maxdist, reshaped by the curve and scaled back: with
				// maxdist 5 and a pull of 2.5, the curve is read at 0.5. The 1.5 range applies
				// toward a side with no zoom: leftward on the last zoom, rightward on the first.
				float dist = 600 - thPos.x;
				float absDist = Mathf.Abs(dist);
				float maxdist;
				if (currentZoom == zooms.Length -1 && Mathf.Sign(dist) > 0) {
					maxdist = 1.5f;
				} else if (currentZoom == zooms.Length -1 && Mathf.Sign(dist) < 0) {
					maxdist = 5;
				} else if (currentZoom == 0 && Mathf.Sign(dist) < 0) {
					maxdist = 1.5f;
				} else {
					maxdist = 5;
				}
				absDist = absDist / maxdist;
				absDist = curve.Evaluate(absDist);
				absDist = absDist * maxdist;
				// The reshaped distance is put back on the pull's side of 600, keeping y and z.
				thPos = new Vector3(600 + absDist * Mathf.Sign(-dist), transform.position.y, transform.position.z);
				transform.position = Vector3.Lerp (transform.position, thPos, Time.deltaTime * 10);
				deltaX = transform.position.x - previousX;
				previousX = transform.position.x;
			} else {
				float dist;
				if (R.get.mobile) {
					dist = 10;
				} else {
					dist = 20;
				}
				// Runs once per release. Left of -3.6, or a leftward flick faster than 5 units per
				// second, goes to the next zoom with dir 1. The mirrored cases go back with dir
				// -1.
				if (wasHeld) {
					if (transform.localPosition.x < -3.6f && currentZoom < zooms.Length-1) {
						dir = 1;
						transform.DOLocalMoveX (-dist, .2f, false).SetEase(Ease.OutQuad).OnComplete(zoomTR);
						transition = true;
					} 
					else if (transform.localPosition.x > 3.6f && currentZoom > 0) {
						dir = -1;
						transform.DOLocalMoveX (dist, .2f, false).SetEase(Ease.OutQuad).OnComplete(zoomTR);
						transition = true;
					}
					else if (deltaX < -5 * Time.deltaTime && currentZoom < zooms.Length-1) {
						dir = 1;
						transform.DOLocalMoveX (-dist, .2f, false).SetEase(Ease.OutQuad).OnComplete(zoomTR);
						transition = true;
					}
					else if (deltaX > 5 * Time.deltaTime && currentZoom > 0) {
						dir = -1;
						transform.DOLocalMoveX (dist, .2f, false).SetEase(Ease.OutQuad).OnComplete(zoomTR);
						transition = true;
					}
					else {
						thPos = new Vector3(0, 0, transform.localPosition.z);
						transform.localPosition = Vector3.Lerp(transform.localPosition, thPos, Time.deltaTime * 7);
					}
					wasHeld = false;
				}
				thPos = new Vector3(0, 0, transform.localPosition.z);
				// With no input, this eases the object back toward local x 0 every frame.
				transform.localPosition = Vector3.Lerp(transform.localPosition, thPos, Time.deltaTime * 7);
			}
		}
		// The shown zoom moves at -0.15 times the object's x, so x 10 shifts it to -1.5.
		zooms[currentZoom].localPosition = new Vector3(-.15f * transform.localPosition.x, zooms[currentZoom].localPosition.y, zooms[currentZoom].localPosition.z);
	}

	void zoomTR () {
		currentZoom+= dir;
		for (int i = 0; i < zooms.Length; i++) {
			if (i == currentZoom) zooms[i].gameObject.SetActive(true);
			else zooms[i].gameObject.SetActive(false);
		}
		float pos;
		if (R.get.mobile) {
			pos = 10;
		} else {
			pos = 20;
		}
		// The object reappears on the side it left from: after sliding to -20 with dir 1, it lands
		// at +20 on the next zoom, and Update eases it back to 0.
		transform.localPosition = new Vector3(pos*dir, transform.localPosition.y, transform.localPosition.z);
		transition = false;
	}

	Vector3 calculateFingerPos () {
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			return virusCam.ScreenToWorldPoint(new Vector3(Input.touches[0].position.x, Input.touches[0].position.y, Vector3.Distance(transform.position, virusCam.transform.position)));
		} else {
			return virusCam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Vector3.Distance(transform.position, virusCam.transform.position)));
		}
	}

	public void activate (){
		for (int i = 0; i < zooms.Length; i++) {
			if (i == currentZoom) zooms[i].gameObject.SetActive(true);
			else zooms[i].gameObject.SetActive(false);
		}
	}

	public void disactivate () {
		for (int i = 0; i < zooms.Length; i++) {
			zooms[i].gameObject.SetActive(false);
		}
		enabled = false;
	}
}
