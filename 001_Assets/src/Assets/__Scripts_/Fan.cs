/*
 * Toggles a fan on click. Switching on eases spinSpeed toward -450, swaps in the spinning loop
 * sound, starts the wind particles, and shows petals if the "Petals" secret is set. Switching off
 * eases spinSpeed back to 0 and restores the normal loop. Update turns the helix by spinSpeed each
 * frame while the object is not on the map, and GoMap and LeaveMap pause and resume the particles.
 * OnRemoveBeforeSwitch detaches and stops everything, and OnStart reparents the particles to the
 * local pose saved in Init.
 */
using DG.Tweening;
using UnityEngine;

public class Fan : ObjectBase
{
	#region Fields
	private AudioSource interactionClip;
	private AudioSource loopSpinning;

	private MeshRenderer digits;

	private bool isSpinning;
	private float spinSpeed;
	/// <summary>
	/// The value is negative, so spinning means a negative spinSpeed, which is what the sign check
	/// in Update relies on. It is applied in degrees per second about Vector3.forward.
	/// </summary>
	private float targetSpinSpeed;

	private Transform helix;
	private ParticleSystem petals;
	private ParticleSystem wind;
	private bool petalsPlaying;

	private Vector3 windPos;
	private Quaternion windRot;
	private Vector3 petalsPos;
	private Quaternion petalsRot;
	#endregion
	#region Init
	
	public override void Init(ObjectData _objectData)
	{
		base.Init(_objectData);
		
		interactionClip = R.get.sound.Get(name, 3);
		loopSpinning = R.get.sound.Get(name, 4);
		loopSpinning.loop = true;
		
		helix = transform.Find("fan/fan_helix");
		petals = transform.Find("petals").GetComponent<ParticleSystem>();
		wind = transform.Find("wind").GetComponent<ParticleSystem>();

		targetSpinSpeed = -450;

		windPos = wind.transform.localPosition;
		windRot = wind.transform.localRotation;
		petalsPos = petals.transform.localPosition;
		petalsRot = petals.transform.localRotation;
	}
	#endregion
	#region Events
	
	protected override void OnClick()
	{
		base.OnClick();
		// Killing any unfinished ramp first lets the new ramp start from whatever speed has been
		// reached.
		DOTween.Kill("spinSpeedChange");
		if (!isSpinning)
		{
			isSpinning = true;
			// The duration scales with the speed still to gain: 3 - spinSpeed*3/-450. From rest it
			// is 3s; if clicked at -225, it is 3 - 1.5 = 1.5s.
			DOTween.To(()=> spinSpeed, x=> spinSpeed = x, targetSpinSpeed, 3-spinSpeed*3/targetSpinSpeed).SetId("spinSpeedChange");
			if (loopSpinning != null)
			{
				currentLoop.Stop();
				currentLoop = loopSpinning;
				currentLoop.Play();
			}
			
			interactionClip.Play();
			wind.Play();
			// Any value of 1 or more shows the petals. A value of exactly 1 is saved as 99 the
			// first time they appear.
			if (R.get.saveManager.listSecrets["Petals"] >= 1)
			{
				petals.Play();
				petalsPlaying = true;
				if (R.get.saveManager.listSecrets["Petals"] == 1)
				{
					R.get.saveManager.UpdateSecret("Petals", 99);
				}
			}
		} else
		{
			isSpinning = false;
			petalsPlaying = false;
			petals.Stop();
			wind.Stop();
			// The duration scales with the current speed: spinSpeed*3/-450. At full speed it is
			// 3s; at -150 it is 1s.
			DOTween.To(()=> spinSpeed, x=> spinSpeed = x, 0, spinSpeed*3/targetSpinSpeed).SetId("spinSpeedChange");
			// The normal loop is restored only if the spinning loop is the one still playing.
			if (currentLoop == loopSpinning)
			{
				currentLoop.Stop();
				currentLoop = loopClip;
				currentLoop.Play();
			}
			interactionClip.Play();
		}
	}

	#endregion
	#region In&Out
	
	public override void OnStart()
	{
		base.OnStart();
		currentLoop = loopClip;

		wind.transform.parent = transform;
		wind.transform.localPosition = windPos;
		wind.transform.localRotation = windRot;
		petals.transform.parent = transform;
		petals.transform.localPosition = petalsPos;
		petals.transform.localRotation = petalsRot;
	}

	public override void OnRemoveBeforeSwitch()
	{
		base.OnRemoveBeforeSwitch();
		
		DOTween.Kill("spinSpeedChange");
		// Detached, the particles no longer follow the fan's transform. OnStart re-attaches them
		// and restores the saved positions and rotations.
		petals.transform.parent = null;
		wind.transform.parent = null;
		spinSpeed = 0;
		isSpinning = false;
		wind.Stop();
		petals.Stop();
		petalsPlaying = false;
	}
	#endregion
	#region Update
	
	protected override void Update()
	{
		base.Update();
		// The helix turns only while spinSpeed is below 0, including during the slowdown ramp, and
		// stays still while on the map.
		if (spinSpeed < 0 && !onMap)
		{
			helix.Rotate(Vector3.forward, spinSpeed*Time.deltaTime);
		}
	}
	#endregion
	#region Map
	public override void GoMap()
	{
		base.GoMap();
		// Only the systems that were running before are paused, so LeaveMap restarts exactly
		// those.
		if (petalsPlaying)
		{
			petals.Stop();
		}
		
		if (isSpinning)
		{
			wind.Stop();
		}
	}
	
	public override void LeaveMap()
	{
		base.LeaveMap();
		if (petalsPlaying)
		{
			petals.Play();
		}
		
		if (isSpinning)
		{
			wind.Play();
		}
	}
	#endregion
	#region Cursor
	protected override void MouseEnter()
	{
		R.get.SetCursorClick();
	}

	protected override void MouseExit()
	{
		R.get.SetCursorNormal();
	}
	#endregion
}
