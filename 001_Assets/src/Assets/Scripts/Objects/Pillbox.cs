/*
 * Runs a pillbox whose child rigidbodies start kinematic and are released on the first click.
 * Every click also fires the Animator's "poot" trigger, punches the button, and plays the
 * first-open clip once and a repeat clip after that. Update detaches pills that move far from the
 * box. OnRemove puts every pill back under the box at its saved position and makes it kinematic
 * again.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class Pillbox : ObjectBase
{
	private List<Rigidbody> listPills;
	/// <summary>
	/// Holds each pill's starting local position, in the same order as listPills, for OnRemove.
	/// </summary>
	private List<Vector3> listPosition;

	private bool hasActivatedPills;

	private AudioSource interactionClip;
	private AudioSource interactionClipFirst;
	private AudioSource loopNight;

	private Transform button;

	private bool firstOpen;

	public override void Init(ObjectData _objectData)
	{
		base.Init(_objectData);

		listPills = new List<Rigidbody>(GetComponentsInChildren<Rigidbody>());

		listPosition = new List<Vector3>();
		for(int i = 0; i < listPills.Count; i++)
		{
			listPosition.Add(listPills[i].transform.localPosition);
		}

		interactionClip = R.get.sound.Get(name, 3);
		interactionClipFirst = R.get.sound.Get(name, 5);
		loopNight = R.get.sound.Get(name, 4);

		loopNight.loop = true;

		button = transform.Find("pillbox_base/pillbox_button");

		firstOpen = true;
	}

	protected override void Update()
	{
		base.Update();
		if (hasActivatedPills)
		{
			for (int i = 0; i < listPills.Count; i++)
			{
				// The distance is from the local origin; for example, a pill at local (2, 0, 2) is
				// about 2.83 away and is detached. After that its local position is its world
				// position.
				if (Vector3.Distance(Vector3.zero, listPills[i].transform.localPosition) > 2.5f)
				{
					listPills[i].transform.parent = null;
				}
			}
		}
	}

	protected override void OnClick()
	{
		base.OnClick();

		if (!hasActivatedPills)
		{
			hasActivatedPills = true;
			for(int i = 0; i < listPills.Count; i++)
			{
				listPills[i].isKinematic = false;
			}
		}
		GetComponent<Animator>().SetTrigger("poot");
		// Punches the button 0.05 downward over 0.7 s with vibrato 10 and elasticity 1.
		button.DOPunchPosition(-.05f * Vector3.up, .7f, 10, 1, false);
		// firstOpen is set only in Init, so the first-open clip plays once per Init and not once
		// per OnStart.
		if (firstOpen)
		{
			firstOpen = false;
			interactionClipFirst.Play();
		}
		else
		{
			interactionClip.Play();
		}
	}

	public override void OnStart()
	{
		base.OnStart();
		// This needs listLinks to hold at least two entries.
		listLinks[0].Activate();
		listLinks[1].Activate();
		currentLoop = loopClip;
	}

	public override void OnRemove()
	{
		base.OnRemove();
		for (int i = 0; i < listPills.Count; i++)
		{
			listPills[i].isKinematic = true;
			// Re-parenting has to come before setting localPosition, so the saved value applies
			// relative to the pillbox.
			listPills[i].transform.parent = transform;
			listPills[i].transform.localPosition = listPosition[i];
		}
		hasActivatedPills = false;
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
