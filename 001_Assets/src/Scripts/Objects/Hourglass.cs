/*
 * A sand-timer whose grains are the SableHourglass children of the sand container; each grain gets
 * this object in Init and a kaleidoscope flag in OnStart. OnStart reads the current palette:
 * palette 0 takes the day setup and palette 3 the kaleidoscope setup, each with its own link
 * states, event-manager transition and ambient loop. The object also sets world gravity to -10
 * while placed and to -22 on removal. Update switches a central blocking collider on or off from
 * the object's tilt. GoMap and EndMap make the grain rigidbodies kinematic and then dynamic again.
 */
using UnityEngine;
using System.Collections.Generic;

public class Hourglass : ObjectBase 
{
	Transform sableContener;
	List<SableHourglass> listSable;
	Transform positionSable1, positionSable2;
	bool fromKalei;

	AudioSource loopKalei, changeClip, tickClip;

	BoxCollider centerBlocker;
	public override void Init(ObjectData _objectData)
	{
		base.Init(_objectData);

		sableContener = transform.Find("sablier_sableContener");
		centerBlocker = transform.Find("CenterBlocker").GetComponent<BoxCollider>();
		centerBlocker.enabled = false;
		positionSable1 = transform.Find("PositionSable1");
		positionSable2 = transform.Find("PositionSable2");

		listSable = new List<SableHourglass>();
		// List index i matches child index i, and every child of the container must have
		// SableHourglass.
		for (int i = 0; i < sableContener.childCount; i++)
		{
			listSable.Add(sableContener.GetChild(i).GetComponent<SableHourglass>());
			listSable[i].Init(this);
		}

		tickClip = R.get.sound.Get(this.name, 3);
		tickClip.volume = 0.2f;
		loopKalei = R.get.sound.Get(this.name, 4);
		loopKalei.loop = true;
		changeClip = R.get.sound.Get(this.name, 5);
	}

	public override void OnStart()
	{
		base.OnStart();

		// This changes Physics.gravity for the whole scene, not just this object; OnRemove sets a
		// different value.
		Physics.gravity = new Vector3(0, -10, 0);

		// With any palette other than 0 or 3, the links and loop stay as they were and fromKalei
		// keeps its last value.
		if (R.get.paletteManager.currentPalette == 0)
		{
			SetTransitionDay();
			fromKalei = false;
			R.get.eventManager.InitHourglassTransition(listSable.Count, false);
			currentLoop = loopClip;
		}
		if (R.get.paletteManager.currentPalette == 3)
		{
			SetTransitionKalei();
			fromKalei = true;
			R.get.eventManager.InitHourglassTransition(listSable.Count, true);
			currentLoop = loopKalei;
		}

		for (int i = 0; i < listSable.Count; i++)
		{
			listSable[i].OnStart(fromKalei);
		}
	}

	protected override void OnClick()
	{
		base.OnClick();
	}

	protected override void Update()
	{
		base.Update();
		// The blocker opens only when the axis is within 30° of straight up or straight down and
		// the holder is not freezed. For example, a 45° tilt keeps it enabled.
		if (Vector3.Angle(Vector3.up, transform.forward) < 30 || Vector3.Angle(-Vector3.up, transform.forward) < 30)
		{
			if (!R.get.objHolder.freezed)
				centerBlocker.enabled = false;
			else
				centerBlocker.enabled = true;
		}
		else
		{
			centerBlocker.enabled = true;
		}
	}
	/// <summary>
	/// Three-link states: the kaleidoscope setup enables links 0 and 1, the day setup enables only
	/// link 2, and BlockTransitions disables all three.
	/// </summary>
	public void SetTransitionKalei()
	{
		listLinks[0].Activate();
		listLinks[1].Activate();
		listLinks[2].Deactivate();
	}
	public void SetTransitionDay()
	{
		listLinks[0].Deactivate();
		listLinks[1].Deactivate();
		listLinks[2].Activate();
	}
	public void BlockTransitions()
	{
		listLinks[0].Deactivate();
		listLinks[1].Deactivate();
		listLinks[2].Deactivate();
	}

	public override void OnRemove()
	{
		base.OnRemove();

		Physics.gravity = new Vector3(0, -22, 0);

		for (int i = 0; i < listSable.Count; i++)
		{
			listSable[i].OnRemove();
		}

		R.get.eventManager.RemoveHourglassTransition();
	}

	public override void GoMap()
	{
		base.GoMap();
		for (int i = 0; i < listSable.Count; i++)
		{
			// Kinematic grains ignore gravity and collisions, so they stay put while the object is
			// on the map.
			listSable[i].rig.isKinematic = true;
		}
	}

	public override void EndMap()
	{
		base.EndMap();
		for (int i = 0; i < listSable.Count; i++)
		{
			listSable[i].rig.isKinematic = false;
		}
	}

	public void PlayChangeClip()
	{
		changeClip.Play();
	}
	public void PlayKaleiLoop()
	{
		currentLoop.Stop();
		currentLoop = loopKalei;
		currentLoop.Play();
	}
	public void PlayDayLoop()
	{
		currentLoop.Stop();
		currentLoop = loopClip;
		currentLoop.Play();
	}
	public void PlayTickClip()
	{
		tickClip.PlayOneShot(tickClip.clip);
	}
}
