/*
 * Runs one of two interactions on a ouija board, chosen by whether `activePotion` equals 2. In
 * that mode a click starts `Summon`, provided the player has a dagger and no invocation is active.
 * `Summon` flies knife copies in to points under `Knifes`, tweens the palette, shows ghosts and
 * records the `Summon` secret. Otherwise the first click focuses the board, and later clicks move
 * the pointer through a marker sequence picked by `currentRecette`. `okAnim` prevents overlapping
 * animations. `OnRemoveBeforeSwitch` scatters any summoned knives with physics.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Ouija : ObjectBase
{
	private Transform lens;

	private Transform leafMarker;
	private Transform eyeMarker;
	private Transform mushroomMarker;
	private Transform toothMarker;

	/// <summary>
	/// Starts at 0 and is advanced only in `PlayRecette`, whose modulo keeps it within 0 to 2.
	/// </summary>
	private int currentRecette;
	private List<Transform> recette;
	private KnifeDoll knifePrefab;

	private bool okAnim;

	private Transform knifesCont;
	private Transform symbols;
	private Transform symbols_knife;

	private List<Transform> startPointsKnife;
	private List<Transform> endPointsKnife;
	private List<KnifeDoll> listKnifes;

	private AudioSource movementClip;
	private AudioSource summonClip;

	private bool okCheat;

	public override void Init (ObjectData _objectData)
	{
		base.Init (_objectData);

		movementClip = R.get.sound.Get(name, 3);
		summonClip = R.get.sound.Get(name, 4);

		lens = transform.Find ("ouijaPointer").transform;
		Transform markers = transform.Find ("markers").transform;

		leafMarker = markers.Find ("leaf");
		eyeMarker = markers.Find ("eye");
		mushroomMarker = markers.Find ("mushroom");
		toothMarker = markers.Find ("tooth");

		symbols = transform.Find ("symbols").transform;
		symbols_knife = transform.Find ("symbols_knife").transform;
		symbols_knife.gameObject.SetActive (false);

		knifePrefab = transform.Find ("KnifePrefab").GetComponent<KnifeDoll> ();
		knifePrefab.gameObject.SetActive (false);

		knifesCont = transform.Find ("Knifes");
		startPointsKnife = new List<Transform> ();
		endPointsKnife = new List<Transform> ();
		// Each child of `Knifes` is an end point, and its first child is the matching start pose.
		// Every child therefore needs at least one child of its own.
		for (int i = 0; i < knifesCont.childCount; i++) {
			endPointsKnife.Add (knifesCont.GetChild (i));
			startPointsKnife.Add (knifesCont.GetChild (i).GetChild(0));
		}

		listFocusAngles = new List<Vector3> ();
		// Focus uses one fixed angle, set in the inherited `listFocusAngles` list.
		listFocusAngles.Add (new Vector3 (-12.5f, 166.7f, 85.8f));

		listKnifes = new List<KnifeDoll> ();
	}
	//-------------

	public override void OnStart ()
	{
		base.OnStart ();

		if (R.get.eventManager.activePotion == 2)
		{
			symbols.gameObject.SetActive (false);
			symbols_knife.gameObject.SetActive (true);
			// Sets up the palette lerp for the knife mode. `LerpPalette(0)` applies its starting
			// state immediately.
			R.get.paletteManager.InitLerpPalette(R.get.paletteManager.currentPalette, 11, 11);
			R.get.paletteManager.LerpPalette(0);
		}
		else
		{
			symbols.gameObject.SetActive (true);
			symbols_knife.gameObject.SetActive (false);
			// All three arguments are the current palette, so later lerps leave the colours
			// unchanged.
			R.get.paletteManager.InitLerpPalette(R.get.paletteManager.currentPalette, R.get.paletteManager.currentPalette, R.get.paletteManager.currentPalette);
			R.get.paletteManager.LerpPalette(0);
		}

		okAnim = true;
	}

	//--------------

	public override void OnRemoveBeforeSwitch ()
	{
		base.OnRemoveBeforeSwitch ();
		// Summoned knives are released and flung before the board is switched away.
		ExploKnife ();
	}

	//---------------------------------------------

	protected override void OnClick ()
	{
		base.OnClick ();

		if (R.get.eventManager.activePotion == 2)
		{
        	// `Summon` never sets `okAnim` back to true, so only one summon can happen per
        	// `OnStart`.
        	if (okAnim && R.get.eventManager.hasDagger && ! R.get.eventManager.onInvocation)
			{
				okAnim = false;
				StartCoroutine (Summon ());
			}
		}
		else
		{
			if (!onFocus)
			{
				// The first click only focuses the board. Pointer sequences need focus first.
				SetFocus (1.38f);
			}
			else if (okAnim)
			{
				okAnim = false;
				recette = new List<Transform> ();

				//place here recette
				switch (currentRecette)
				{
				case 0:

					recette.Add (leafMarker);
					recette.Add (eyeMarker);
					recette.Add (leafMarker);
					recette.Add (eyeMarker);

					break;

				case 1:

					recette.Add (eyeMarker);
					recette.Add (leafMarker);
					recette.Add (mushroomMarker);

					break;

				case 2:

					recette.Add (leafMarker);
					recette.Add (toothMarker);
					recette.Add (mushroomMarker);
					recette.Add (eyeMarker);
					recette.Add (mushroomMarker);

					break;

				default:

					recette.Add (eyeMarker);
					recette.Add (leafMarker);
					recette.Add (mushroomMarker);

					break;
				}			

				StartCoroutine (PlayRecette ());
			}
		}
	}

	//---------

	private IEnumerator Summon ()
	{

		R.get.objHolder.FreezeRotation ();
		R.get.objHolder.FreezeSwitch ();
		R.get.objHolder.FreezeGoMenu ();

		transform.DORotate(new Vector3(-57.7f, 161.8f, 90.7f), 0.35f).SetEase(Ease.OutQuad);

		yield return new WaitForSeconds (0.75f);

		if (summonClip != null)
		{
			summonClip.Play ();
		}

		// The list is rebuilt each summon, so `ExploKnife` acts only on knives from the latest
		// summon.
		listKnifes = new List<KnifeDoll> ();

		for (int i = 0; i < startPointsKnife.Count; i++)
		{
			KnifeDoll knife = GameObject.Instantiate (knifePrefab.gameObject).GetComponent<KnifeDoll> ();
			knife.gameObject.SetActive (true);
			knife.Init (true);
			// The start point is a child of the end point, so its local pose is also valid under
			// the end point. Tweening to zero then lands the knife exactly on the end point.
			knife.transform.parent = endPointsKnife [i];
			knife.transform.localPosition = startPointsKnife [i].localPosition;
			knife.transform.localRotation = startPointsKnife [i].localRotation;
			listKnifes.Add (knife);
			// The random delay of up to 0.28 s plus the 0.27 s move ends by 0.55 s, before the 0.9
			// s wait ends.
			knife.transform.DOLocalMove (Vector3.zero, 0.27f).SetEase (Ease.InSine).SetDelay(Random.Range(0f, 0.28f));
		}

		R.get.paletteManager.InitLerpPalette (14, 11, 11);
		R.get.paletteManager.LerpPalette (0);

		yield return new WaitForSeconds (0.9f);

		// Drives `UpdateGradientColor` with a tick from 0 to 1 over 2.2 s. The following wait
		// lasts exactly as long.
		DOVirtual.Float (0, 1, 2.2f, UpdateGradientColor).SetEase(Ease.OutSine);

		yield return new WaitForSeconds (2.2f);

		R.get.objHolder.AllowRotation ();
		R.get.objHolder.AllowSwitch();
		R.get.objHolder.AllowGoMenu ();

		R.get.eventManager.ShowGhosts ();

		// Sets palette 11 outright once the lerp has finished.
		R.get.paletteManager.SetPalette (11);

		// The secret is written only when its stored value is not already 99.
		if(R.get.saveManager.listSecrets["Summon"] != 99)
		{
			R.get.saveManager.UpdateSecret ("Summon", 99);
		}
	}

	//-------

	private void UpdateGradientColor(float tick)
	{
		R.get.paletteManager.LerpPalette (tick);
	}
		
	//------------

	private IEnumerator PlayRecette()
	{
	
		for (int i = 0; i < recette.Count; i++)
		{
			if (movementClip != null)
			{
				movementClip.Play ();
			}

			// The move lasts 0.4 s and the rotation (0.15 s delay + 0.25 s) also ends at 0.4 s.
			// The 0.7 s wait leaves a pause at each marker.
			lens.DOLocalMove (recette[i].localPosition, 0.4f).SetEase (Ease.InOutQuad);
			lens.DOLocalRotate (recette[i].localRotation.eulerAngles, 0.25f).SetEase (Ease.OutSine).SetDelay(0.15f);
			yield return new WaitForSeconds (0.7f);
		}

		lens.DOLocalMove (Vector3.zero, 0.4f).SetEase (Ease.InOutQuad);
		lens.DOLocalRotate (Vector3.zero, 0.25f).SetEase (Ease.OutSine).SetDelay(0.15f);

		if (movementClip != null)
		{
			movementClip.Play ();
		}
		yield return new WaitForSeconds (0.37f);

		// Cycles the sequence. For example, 2 becomes 3, and the modulo turns that into 0.
		currentRecette++;
		currentRecette %= 3;
		okAnim = true;
	}

	//----------

	private void ExploKnife()
	{
		for (int i = 0; i < listKnifes.Count; i++)
		{
			// Each knife is unparented and made non-kinematic, then pushed from the world origin
			// with random force and upward lift. Its collider is turned off.
			listKnifes [i].transform.parent = null;
			listKnifes [i].rig.isKinematic = false;
			listKnifes [i].rig.AddExplosionForce (400 + Random.Range (0f, 150f), new Vector3 (0, 0, 0), 20, 0.1f+Random.Range(0f,1.2f));
			listKnifes [i].rig.AddTorque (new Vector3 (100 + Random.Range (-40f, 40f), 30 + Random.Range (-10f, 30f), 35));
			listKnifes [i].col.enabled = false;
		}
		// Clearing the list makes a second call do nothing until the next summon.
		listKnifes = new List<KnifeDoll> ();
	}

	//----------------

	private void Update()
	{
		base.Update ();
	}

	//-----------------------------

	protected override void MouseEnter ()
	{
		// The cursor shows focus before the board is focused, click while a sequence can start,
		// and normal otherwise.
		if (!onFocus)
		{
			R.get.SetCursorFocus();
		}
		else if (okAnim)
		{
			R.get.SetCursorClick();
		}
		else
		{
			R.get.SetCursorNormal();
		}
	}

	//---------

	protected override void MouseExit ()
	{
		R.get.SetCursorNormal();
	}

	//------------
}
