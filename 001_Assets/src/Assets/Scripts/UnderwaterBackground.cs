/*
 * Underwater backdrop that, while isOn is set, turns about the world up axis following horizontal
 * drag input and keeps growing and shrinking a set of light rays. Show starts the particles and
 * one scaleRay coroutine per ray. Hide stops them, shrinks the rays over one second and clears
 * isOn 1.25 seconds later, under a tween id that a new Show cancels. HideInstant does the same at
 * once.
 */
using System;
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class UnderwaterBackground : MonoBehaviour {
	
	public Transform[] lightrays;
	private Quaternion rayRot;
	[SerializeField]
	private Vector2 timeFadeRange = new Vector2(4, 8);
	[SerializeField]
	private float rotationSpeed = 160;
	[SerializeField]
	private float rotationSharpness = 2;
	private Vector3 rayScale;
	public ParticleSystem particles;
	private Transform objHolder;

	private float smoothAngle = 0;
	public bool isOn;
	
	void Start () {
		objHolder = R.get.objHolder.transform;
		// The first ray's rotation and scale serve as the template for every ray, and all rays
		// stay at zero scale until Show.
		rayRot = lightrays[0].rotation;
		rayScale = lightrays[0].localScale;
		for (int i = 0; i < lightrays.Length; i++) {
			lightrays[i].localScale = Vector3.zero;
		}
	}

	void Update () {
		if (isOn) {
			float tempAngle = 0;
			if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
				if (R.get.objHolder.deltaTouch.x != 0)
					tempAngle += Time.deltaTime * -3 * R.get.objHolder.deltaTouch.x;
			} else {
				if (Input.GetAxis("Mouse X") != 0 && Input.GetMouseButton(0))
					tempAngle += Time.deltaTime * 0.4f * Input.GetAxis("Mouse X");
			}
			// Smoothing towards the per-frame input makes the turning ease out after a drag stops
			// instead of halting.
			smoothAngle = Mathf.Lerp(smoothAngle, tempAngle, Time.deltaTime * rotationSharpness);
			transform.Rotate(Vector3.up * smoothAngle * rotationSpeed, Space.World);

			// Rays are put back to the stored world rotation each frame so they do not turn with
			// the backdrop.
			for (int i = 0; i < lightrays.Length; i++) {
				lightrays[i].rotation = rayRot;
			}
		}
	}

	[ContextMenu("show")]
	public void Show(){
		DG.Tweening.DOTween.Kill("underwaterOff");
		isOn = true;
		particles.Play();
		for (int i = 0; i < lightrays.Length; i++) {
			StartCoroutine(scaleRay(i));
		}
	}

	IEnumerator scaleRay(int i){
		while (isOn) {
			float rdt = UnityEngine.Random.Range(timeFadeRange.x, timeFadeRange.y);
			// Each axis of the base scale is multiplied by a random factor from 0.25 to 1.25,
			// because sphere components lie within ±0.5 of the 0.75 offset.
			Vector3 fscale = Vector3.Scale(rayScale, UnityEngine.Random.insideUnitSphere * 0.5f + 0.75f * Vector3.one);
			lightrays[i].localScale = new Vector3 (fscale.x, 0, fscale.z);
			lightrays[i].DOScaleY(fscale.y, rdt).SetEase(Ease.InOutQuad).SetId("lightrays");
			// After growing, a ray holds its height for 0.7 of its grow time. After shrinking, it
			// stays at zero for 0.1 of that time before the next cycle.
			yield return new WaitForSeconds (rdt * 1.7f);
			lightrays[i].DOScaleY(0, rdt).SetEase(Ease.InOutQuad).SetId("lightrays");
			yield return new WaitForSeconds (rdt * 1.1f);
		}
	}
	
	[ContextMenu("hide")]
	public void Hide(){
		particles.Stop();
		DG.Tweening.DOTween.Kill("lightrays");
		StopAllCoroutines();
		for (int i = 0; i < lightrays.Length; i++) {
			lightrays[i].DOScaleY(0, 1).SetEase(Ease.InOutQuad);
		}
		DG.Tweening.DOVirtual.DelayedCall(1.25f, setOff).SetId("underwaterOff");
	}

	public void HideInstant(){
		particles.Stop();
		DG.Tweening.DOTween.Kill("lightrays");
		StopAllCoroutines();
		for (int i = 0; i < lightrays.Length; i++) {
			lightrays[i].localScale = new Vector3(lightrays[i].localScale.x, 0, lightrays[i].localScale.z);
		}
		setOff();
	}

	void setOff(){
		isOn = false;
	}
}
