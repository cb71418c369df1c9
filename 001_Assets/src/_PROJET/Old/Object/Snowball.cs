/*
 * Makes three snow-flake layers inside a globe lag behind the globe's own turning and tints the
 * front glass by tilt. Each frame, Update takes the rotation since the last frame, scales its
 * Euler angles and eases three accumulated rotations toward it at different rates. It then applies
 * them to the flake layers in world space. Init must run first, because Update uses the children
 * and material it finds.
 */
using UnityEngine;

public class Snowball : ObjectBase
{

	private Transform snow1;
	private Transform snow2;
	private Transform snow3;

	private Material glassmat;

	private Quaternion additionalRotation = Quaternion.identity;
	private Quaternion rotationLastFrame = Quaternion.identity;

	private Quaternion additionalRotation2 = Quaternion.identity;
	private Quaternion additionalRotation3 = Quaternion.identity;

	/// <summary>
	/// Lerp rates are multiplied by deltaTime, so the first layer follows most closely and the
	/// third lags most.
	/// </summary>
	float reactivity = 0.7f;
	float reactivity2 = 0.5f;
	float reactivity3 = 0.1f;
	float multiplier = 2;

	public override void Init(ObjectData _objectData)
	{
		base.Init(_objectData);

		snow1 = transform.Find("snowball_flakes1");
		snow2 = transform.Find("snowball_flakes2");
		snow3 = transform.Find("snowball_flakes3");
		glassmat = transform.Find("snowball_sphereFront").GetComponent<MeshRenderer>().sharedMaterial;
	}

	protected override void Update()
	{
		base.Update();

		// Rotation since last frame; because rotationLastFrame starts at identity, the first frame
		// treats the whole current rotation as change.
		Quaternion diff = Quaternion.Inverse(rotationLastFrame) * transform.rotation;

		diff = Quaternion.Euler(diff.eulerAngles * (multiplier));


		additionalRotation = Quaternion.Lerp(additionalRotation, diff, Time.deltaTime * reactivity);
		additionalRotation2 = Quaternion.Lerp(additionalRotation2, diff, Time.deltaTime * reactivity2);
		additionalRotation3 = Quaternion.Lerp(additionalRotation3, diff, Time.deltaTime * reactivity3);

		rotationLastFrame = transform.rotation;

		snow1.Rotate(additionalRotation.eulerAngles, Space.World);
		snow2.Rotate(additionalRotation2.eulerAngles, Space.World);
		snow3.Rotate(additionalRotation3.eulerAngles, Space.World);

		// Sets the shared material, so every renderer using it changes. The value is the angle
		// between up and world forward over 90, clamped: 45° gives 0.5 and 90° or more gives 1.
		glassmat.SetFloat("_progGradient", Mathf.Clamp01(Vector3.Angle(transform.up, Vector3.forward) / 90f));
	}

}
