/*
 * Makes the leaf meshes sway against the statue's own rotation and bursts leaf particles with a
 * sound where the statue is clicked. Init collects the leaves and components once, Update turns
 * each frame's rotation change into an eased, exaggerated opposite tilt and records the latest
 * touch, and OnClick raycasts from that touch on mobile or from the mouse elsewhere.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class StatueRuin : ObjectBase {

	MeshCollider col;
	List<Transform> leaves = new List<Transform>();
	ParticleSystem leafParticles;
	Quaternion additionalRotation = Quaternion.identity;
	Quaternion rotationLastFrame = Quaternion.identity;
	float reactivity = 5f;
	float multiplier = 15f;
	RaycastHit hit;
	Vector2 lastTouchPos;
	AudioSource interactionClip;

	public StatueRuin() {

    }

	public override void Init (ObjectData _objectData){
		base.Init (_objectData);

		for(int i = 0; i < transform.childCount; i++) {
			// A leaf is any child not sitting at the local origin, except the particle holder, so
			// a child placed exactly at the origin is left out.
			if(transform.GetChild(i).localPosition != Vector3.zero && transform.GetChild(i).name != "leafParticles") {
				leaves.Add(transform.GetChild(i));
			}
		}
		leafParticles = GetComponentInChildren<ParticleSystem>();
		col = GetComponent<MeshCollider>();
		interactionClip = R.get.sound.Get(name, 3);
	}


	protected override void Update () {
		base.Update ();

		Quaternion deltaRotation= Quaternion.Inverse(rotationLastFrame) * transform.rotation;

		// The inverse delta's angles are scaled by multiplier and Euler wraps them: a 1° turn
		// gives 359 × 15 = 5385, which wraps to 345, a 15° tilt the other way; the lerp at 5 ×
		// deltaTime eases toward it.
		additionalRotation = Quaternion.Lerp(additionalRotation, Quaternion.Euler(Quaternion.Inverse(deltaRotation).eulerAngles * multiplier), reactivity * Time.deltaTime);
		rotationLastFrame = transform.rotation;

		for(int i = 0; i < leaves.Count; i++) {
			leaves[i].localRotation = Quaternion.identity * additionalRotation;
		}

		if(Input.touchCount > 0) {
			lastTouchPos = Input.touches[0].position;
		}
	}

	protected override void OnClick (){
		base.OnClick ();
		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android){
			// On touch devices the ray starts at the touch position stored in Update, and only
			// hits within 20 units of the camera count.
			if (col.Raycast (Camera.main.ScreenPointToRay (lastTouchPos), out hit, 20)) {
				leafParticles.transform.position = hit.point - Vector3.forward;
				leafParticles.transform.LookAt(-Vector3.forward * 100f);
				leafParticles.Play ();
				interactionClip.Play();
			}
		} else {
			if (col.Raycast (Camera.main.ScreenPointToRay (Input.mousePosition), out hit, 20)) {
				leafParticles.transform.position = hit.point - Vector3.forward;
				leafParticles.transform.LookAt(-Vector3.forward * 100f);
				leafParticles.Play ();
				interactionClip.Play();
			}
		}
	}
}
