/*
 * Steps a paper boat through five mesh stages, one per click. Stages go up from 0 to 4, then down
 * from 4 to 0, and `fromBoat` records the direction. Going from 3 to 4 enters the adventure: it
 * activates the zone, switches palette and sets `onAventure` to 2. Going from 1 to 0 reverses this
 * and restores the base loop. `listLinks` entries 0 and 1 are exits that are active only at the
 * matching end stage. `OnStart` rebuilds the stage and loop from `onAventure`.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Paperboat : ObjectBase
{
	/// <summary>
	/// Indices 0 to 4 hold `paperboat_1` to `paperboat_5`. Only one is enabled at a time.
	/// </summary>
	private List<MeshRenderer> stages  = new List<MeshRenderer>();
	private ParticleSystem sparkles;
	public int currentStage;
	private bool fromBoat;

	private AudioSource interactionClip1;
	private AudioSource interactionClip2;
	private AudioSource interactionClip3;
	private AudioSource interactionClip4;
	private AudioSource loopAventure;

	/// <summary>
	/// Each click forces the holder to this orientation, so the boat is always seen from the same
	/// angle.
	/// </summary>
	private Vector3 orientationWhenClick = new Vector3(6f, -101f, -169f);



//-----------------

	public override void Init (ObjectData _objectData)
	{
		base.Init (_objectData);
		stages.Add (transform.Find ("paperboat_1").GetComponent<MeshRenderer> ());
		stages.Add (transform.Find ("paperboat_2").GetComponent<MeshRenderer> ());
		stages.Add (transform.Find ("paperboat_3").GetComponent<MeshRenderer> ());
		stages.Add (transform.Find ("paperboat_4").GetComponent<MeshRenderer> ());
		stages.Add (transform.Find ("paperboat_5").GetComponent<MeshRenderer>());

		sparkles = GetComponentInChildren<ParticleSystem>();
		HideAllStages ();
		stages [0].enabled = true;
		currentStage = 0;
		fromBoat = false;

		interactionClip1 = R.get.sound.Get(name, 3);
		interactionClip2 = R.get.sound.Get(name, 4);
		interactionClip3 = R.get.sound.Get(name, 5);
		interactionClip4 = R.get.sound.Get(name, 6);

		loopAventure = R.get.sound.Get (name, 7);

		// The adventure clip is set to loop because it replaces the base loop for as long as the
		// adventure lasts.
		loopAventure.loop = true;
	}

	//-------------------

	protected override void OnClick ()
	{
		base.OnClick ();
		NextStage ();
	}

	//-------------

	private void HideAllStages()
	{
		for (int i = 0; i < stages.Count; i++)
		{
			stages [i].enabled = false;
		}
	}

	//------------------------------------------

	private void NextStage()
	{
		R.get.objHolder.transform.eulerAngles = orientationWhenClick;
		R.get.objHolder.emptyTransform.eulerAngles = orientationWhenClick;
		// Clearing the local rotation leaves the holder's orientation as the only rotation.
		transform.localEulerAngles = Vector3.zero;

		if (!fromBoat)
		{
			// The check runs before the increment, so it fires on the 3 → 4 step.
			if (currentStage == 3)
			{
				R.get.eventManager.ActivateAventureZone (R.get.eventManager.currentAventureName);
				R.get.eventManager.ShowAventure ();
				R.get.paletteManager.SetPalette (8);
				R.get.eventManager.FadeColorBackground ();
				R.get.eventManager.onAventure = 2;

				PlayAventureLoop ();
            }
			
			currentStage++;
		} 
		else
		{
			// Checked before the decrement, so the adventure ends on the 1 → 0 step.
			if (currentStage == 1)
			{
				R.get.eventManager.HideAventure ();
				R.get.paletteManager.SetPalette (0);
				R.get.eventManager.FadeColorBackground ();
				R.get.eventManager.QuitAventure ();
				R.get.eventManager.onAventure = 0;

				PlayBaseLoop ();
            }
			currentStage--;
		}
		HideAllStages ();
		stages [currentStage].enabled = true;
        // Punches the scale toward half its size. For example, a scale of 1 dips toward 0.5 with
        // 10 vibrations over 0.4 s.
        stages[currentStage].transform.DOPunchScale(-stages[currentStage].transform.localScale*0.5f, 0.4f, 10, 0.5f);
		sparkles.Play ();

		// At stage 4 the direction flips to backward, and at stage 0 back to forward. For example,
		// after 0,1,2,3,4 the next clicks go 3,2,1,0.
		if (currentStage >= 4)
		{
			listLinks [1].Activate ();
			fromBoat = true;
		}
		else if (currentStage <= 0)
		{
			listLinks [0].Activate ();
			fromBoat = false;
		}
		else
		{
			// Middle stages close both exits.
			listLinks [0].Deactivate ();
			listLinks [1].Deactivate ();
		}

		// Stage 4 plays none of these clips.
		if (currentStage == 0)
		{
			interactionClip1.Play ();
		}
		else if (currentStage == 1)
		{
			interactionClip2.Play ();
		}
		else if (currentStage == 2)
		{
			interactionClip3.Play ();
		}
		else if (currentStage == 3)
		{
			interactionClip4.Play ();
		}
	}

	//-----------------

	public override void OnStart ()
	{
		base.OnStart ();

		// Values other than 0 and 2 leave the stage and loop unchanged.
		if(R.get.eventManager.onAventure == 0)
		{
			OpenExitBase ();
			CloseExitAventure ();
			currentStage = 0;
			HideAllStages ();
			stages [0].enabled = true;
			fromBoat = false;
			PlayBaseLoop ();
		}
		else if(R.get.eventManager.onAventure == 2)
		{
			CloseExitBase ();
			OpenExitAventure ();
			currentStage = 4;
			HideAllStages ();
			stages [4].enabled = true;
			fromBoat = true;
			PlayAventureLoop ();
		}
	}

	//---------------

	public void CloseExitAventure()
	{
		listLinks [1].Deactivate ();
	}

	//------------

	public void OpenExitAventure()
	{
		listLinks [1].Activate ();
	}

	//-----------

	public void CloseExitBase()
	{
		listLinks [0].Deactivate ();
	}

	//--------------

	public void OpenExitBase()
	{
		listLinks [0].Activate ();
	}


	//---------------

	public void PlayAventureLoop()
	{
		// The inherited `currentLoop` is stopped before being replaced, so only one loop plays.
		currentLoop.Stop ();
		currentLoop = loopAventure;
		currentLoop.Play ();

	}

	//---------

	public void PlayBaseLoop()
	{
		currentLoop.Stop ();
		currentLoop = loopClip;
		currentLoop.Play ();
	}

	//-------

	protected override void MouseEnter ()
	{
			R.get.SetCursorClick();
	}


	//-----------

	protected override void MouseExit ()
	{
		R.get.SetCursorNormal();
	}
}
