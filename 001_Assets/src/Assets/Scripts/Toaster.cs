/*
 * Runs a two-click toaster. The first click pushes the handles down with a tween and a sound. The
 * second click launches both toast slices as free physics bodies and springs the handles back up.
 * Init caches each slice's local pose so that OnRemove can reparent, freeze and restore both
 * slices, and OnStart rewinds the click counter and resets each slice's ToasterToast component.
 */
using UnityEngine;
using DG.Tweening;

public class Toaster : ObjectBase {
	Rigidbody bread1;
	Rigidbody bread2;
	Vector3 bread1Position;
	Vector3 bread2Position;
	Quaternion bread1Rotation;
	Quaternion bread2Rotation;
	int jumpPhase;
	Transform handles;
	Vector3 handlesDownPos;
	Vector3 handlesUpPos;
	AudioSource interactionClip1;
	AudioSource interactionClip2;

	public override void Init(ObjectData _objectData){
		base.Init(_objectData);
		// The object must have at least two child rigidbodies; the first two that
		// GetComponentsInChildren returns become bread1 and bread2.
		bread1 = GetComponentsInChildren<Rigidbody>() [0];
		bread2 = GetComponentsInChildren<Rigidbody>() [1];
		bread1Position = bread1.transform.localPosition;
		bread2Position = bread2.transform.localPosition;
		bread1Rotation = bread1.transform.localRotation;
		bread2Rotation = bread2.transform.localRotation;
		handles=transform.Find("toaster/handles");
		handlesDownPos = new Vector3 (2f, 0, 0);
		handlesUpPos = new Vector3(0, 0, 0);
		// This sets gravity for the whole physics scene, not only for these slices.
		Physics.gravity = new Vector3 (0, -22f, 0);

		interactionClip1 = R.get.sound.Get (name, 3);
		interactionClip2 = R.get.sound.Get (name, 4);
	}

	protected override void OnClick ()
	{
		base.OnClick();
		// jumpPhase counts clicks. At 0 a click lowers the handles, at 1 it ejects the toast, and
		// from 2 on a click does nothing here until OnStart sets the counter back to 0.
		if (jumpPhase == 0) {
			handles.DOLocalMove (handlesDownPos, 0.25f).SetEase (Ease.OutSine);
			jumpPhase++;
			interactionClip1.Play ();
		} else if (jumpPhase == 1) {
			bread1.isKinematic = false;
			// Turning off kinematic and unparenting lets the slice fly in world space. Making its
			// collider a trigger lets it pass through other colliders instead of hitting them.
			bread1.transform.parent = null;
			bread1.AddForce (-bread1.transform.right * 7000);
			bread1.AddTorque (bread1.transform.forward * Random.Range (-800f, 800f));
			bread1.AddTorque (bread1.transform.up * Random.Range (-300f, 300f));
			bread1.GetComponent<BoxCollider>().isTrigger = true;

			bread2.isKinematic = false;
			bread2.transform.parent = null; ;
			bread2.AddForce (-bread2.transform.right * 7000);
			bread2.AddTorque (bread2.transform.forward * Random.Range (-800f, 800f));
			bread2.AddTorque (bread2.transform.up * Random.Range (-300f, 300f));
			bread2.GetComponent<BoxCollider>().isTrigger = true;
			handles.DOLocalMove (handlesUpPos, 0.12f).SetEase (Ease.OutSine);
			jumpPhase++;
			interactionClip2.Play ();
		}
	}

	public override void OnStart ()
	{
		base.OnStart ();
		jumpPhase = 0;
		bread1.transform.GetComponent<ToasterToast> ().Reset ();
		bread2.transform.GetComponent<ToasterToast> ().Reset ();

		if (R.get.saveManager.seenTuto < 4) {
			R.get.saveManager.TutoProgress (4);
		}
	}

	public override void OnRemove ()
	{
		base.OnRemove ();
		// Reparent first, because the cached local position and rotation were read relative to
		// this transform.
		bread1.transform.parent = transform;
		bread2.transform.parent = transform;
		bread1.isKinematic = true;
		bread2.isKinematic = true;

		bread1.transform.localPosition = bread1Position;
		bread2.transform.localPosition = bread2Position;
		bread1.transform.localRotation = bread1Rotation;
		bread2.transform.localRotation = bread2Rotation;

		bread1.GetComponent<BoxCollider>().isTrigger = false;
		bread2.GetComponent<BoxCollider>().isTrigger = false;

	}

	protected override void MouseEnter(){
		R.get.SetCursorClick();
	}

	protected override void MouseExit(){
		R.get.SetCursorNormal();
	}
}
