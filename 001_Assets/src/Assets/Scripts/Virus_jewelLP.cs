/*
 * Jewel that spins while rotate is set. On any new touch or mouse press anywhere, it punches
 * itself away from the pressed point, and it plays a poke sound only when not rotating.
 */
using UnityEngine;
using DG.Tweening;

public class Virus_jewelLP : MonoBehaviour {

	private Vector3 lastFingerPos;
	private Camera virusCam;
	public bool rotate = true;

	void Start () {
		virusCam = transform.parent.parent.GetComponentInChildren<Camera>();
	}

	void Update () {
		if (rotate) {
			transform.Rotate(Vector3.up + Vector3.right, 20 * Time.deltaTime);
		}

		if ((Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Began) || Input.GetMouseButtonDown(0)) {
			lastFingerPos = calculateFingerPos ();
			// Push strength falls linearly to zero at 2 units of distance. A press 0.5 units away
			// gives a vector of length 1.5, punched 0.45 units away from the press.
			Vector3 dir = (lastFingerPos - transform.position).normalized * (2 - Mathf.Clamp(Vector3.Distance(lastFingerPos, transform.position), 0, 2));
			transform.DOPunchPosition(- 0.3f * dir, 0.4f, 20, 1);
			if (!rotate) {
				MicroscopeZenith mic = (MicroscopeZenith)R.get.objHolder.currentObject;
				mic.pokeSound2();
			}
		}
	}

	Vector3 calculateFingerPos () {
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			return virusCam.ScreenToWorldPoint(new Vector3(Input.touches[0].position.x, Input.touches[0].position.y, Vector3.Distance(transform.position, virusCam.transform.position)));
		} else {
			return virusCam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Vector3.Distance(transform.position, virusCam.transform.position)));
		}
	}
}
