/*
 * A fire hydrant that, while the mouse button is held on it, sets the Animator's "poot" bool,
 * plays every child particle system and a looping sound; releasing the button undoes all three. On
 * start it calls the event manager's chill-night setup. When placed from a shortcut it turns off
 * the pooled Lamp and Bulb.
 */
using UnityEngine;

public class Hydrant : ObjectBase 
{
	Animator animator;
	ParticleSystem[] particles;

	AudioSource interactionClip;

	public override void Init(ObjectData _objectData)
	{
		base.Init(_objectData);

		animator = GetComponentInChildren<Animator>();
		particles = GetComponentsInChildren<ParticleSystem>();

		interactionClip = R.get.sound.Get(this.name, 3);
		// Looping keeps the sound going for as long as the button is held; OnMouseUp stops it.
		interactionClip.loop = true;
	}

	public override void OnStart()
	{
		base.OnStart();
		R.get.eventManager.SetChillNight();
	}

	public override void OnRemove()
	{
		base.OnRemove();
	}

	public override void InitFromShortcut()
	{
		(R.get.pool.listObjects[R.get.getID["Lamp"]] as Lamp).UnlitLamp();
		(R.get.pool.listObjects[R.get.getID["Bulb"]] as Bulb).UnlitBulb();
	}

	protected override void OnMouseDown()
	{
		base.OnMouseDown();
		animator.SetBool("poot", true);
		foreach (ParticleSystem part in particles)
		{
			part.Play();
		}
		interactionClip.Play();
	}

	protected override void OnMouseUp()
	{
		base.OnMouseUp();
		animator.SetBool("poot", false);
		foreach (ParticleSystem part in particles)
		{
			part.Stop();
		}
		interactionClip.Stop();
	}

	protected override void MouseEnter()
	{
		R.get.SetCursorClick();
	}

	protected override void MouseExit()
	{
		R.get.SetCursorNormal();
	}

}
