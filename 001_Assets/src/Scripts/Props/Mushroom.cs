/*
 * Plays a scripted knife-cutting animation on the mushroom when it is clicked, and produces a
 * mushroom slice that is handed to the event manager as an ingredient. `Init` caches the child
 * transforms and the slice template, and it must run before any click. `okAnim` lets only one
 * `AnimKnife` coroutine run at a time. It is set on `OnStart`, cleared on click and restored once
 * player controls are allowed again. `MouseEnter` reads the same flag to choose the cursor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Mushroom : ObjectBase
{
	private Transform knife;
	private Transform insideKnife;
	private Transform mushroomMesh;
	private GameObject mushPartPrefab;
	private bool okAnim;

	private AudioSource interactionClip1;

	public override void Init (ObjectData _objectData)
	{
		base.Init (_objectData);

		// May be null. `AnimKnife` checks it before playing.
		interactionClip1 = R.get.sound.Get(name, 3);

		knife = transform.Find ("KnifeCont").transform;
		mushroomMesh = transform.Find ("MushroomMesh").transform;
		insideKnife = knife.Find ("Knife").transform;
		mushPartPrefab = mushroomMesh.Find ("MushPart").gameObject;
		// The knife stays hidden until the cutting animation shows it and grows it from zero
		// scale.
		knife.gameObject.SetActive (false);
	}

	//---------------

	public override void OnStart ()
	{
		base.OnStart ();
		// Each new start re-enables clicking, even if an earlier animation left the flag false.
		okAnim = true;
	}

	//------------------------------------------

	protected override void OnClick ()
	{
		base.OnClick ();

		// Clicks made while an animation runs are ignored, so cutting coroutines never overlap.
		if (okAnim)
		{
			okAnim = false;
			StartCoroutine (AnimKnife ());
		}
	}
		
	//--------------

	private IEnumerator AnimKnife()
	{
		// Rotation, object switching and the menu stay frozen until the matching `Allow` calls
		// near the end of the coroutine.
		R.get.objHolder.FreezeRotation();
		R.get.objHolder.FreezeSwitch();
		R.get.objHolder.FreezeGoMenu();

		if (interactionClip1 != null)
		{
			interactionClip1.Play();
		}

		bool canAddIng = false;

		Vector3 posIng = Vector3.zero;

		// The slice is a hidden clone of the `MushPart` child. It copies the template's world pose
		// and stays inactive until the cut finishes.
		IngredientSpooky mushPart = GameObject.Instantiate(mushPartPrefab).GetComponent<IngredientSpooky>();
		mushPart.transform.parent = mushroomMesh;
		mushPart.transform.position = mushPartPrefab.transform.position;
		mushPart.transform.rotation = mushPartPrefab.transform.rotation;
		mushPart.Init("M");
		mushPart.gameObject.SetActive (false);

		// The mesh pose is saved before being zeroed so it can tween back to it after the cut.
		Vector3 mushroomMeshBasePos = mushroomMesh.localPosition;
		Vector3 mushroomMeshBaseRot = mushroomMesh.localRotation.eulerAngles;
		mushroomMesh.localPosition = Vector3.zero;
		mushroomMesh.localRotation = Quaternion.identity;

		knife.localPosition = new Vector3 (0.17f, 0.76f, -2.23f);
		knife.localScale = new Vector3 (0, 0, 0);
		knife.localRotation = Quaternion.Euler (new Vector3 (22.4f, 28.6f, 146.6f));
		knife.gameObject.SetActive (true);

		transform.DORotate(new Vector3(68, -160f, 29f), 0.5f).SetEase(Ease.OutQuad);
		// Waits overlap the tweens. Here the knife move starts after a 0.1 s delay and lasts 0.2
		// s, ending at 0.3 s, inside the following 0.4 s wait.
		yield return new WaitForSeconds (0.2f);

		knife.DOLocalMove (new Vector3(-0.12f, 0.96f, -2.64f), 0.2f).SetEase(Ease.OutSine).SetDelay(0.1f);
		knife.DOScale (new Vector3(1.5f, 1.5f, 1.5f), 0.2f).SetEase (Ease.OutQuad);
		yield return new WaitForSeconds (0.4f);


		knife.DOLocalMove (new Vector3(-0.49f, 0.19f, -0.42f), 0.6f).SetEase(Ease.OutQuad);

		// This move is chained by delay. It starts at 0.6 s, when the previous 0.6 s move ends,
		// and finishes at 1.0 s, before the 1.1 s wait is over.
		knife.DOLocalMove (new Vector3(-0.1f, -0.13f, -0.54f), 0.4f).SetEase(Ease.InOutSine).SetDelay(0.6f);

		knife.DOLocalRotate(new Vector3(34.7f, 119f, -164f), 0.85f).SetEase(Ease.InOutQuad).SetDelay(0.3f);

		mushroomMesh.DOLocalMove (new Vector3 (-0.03f, -0.04f, 0.1f), 0.85f).SetEase (Ease.OutQuart).SetDelay (0.15f);
		mushroomMesh.DOLocalRotate (new Vector3 (0.48f, 4.08f, 1.5f), 0.75f).SetEase (Ease.OutQuart).SetDelay (0.15f);

		yield return new WaitForSeconds (1.1f);


		knife.DOLocalMove (new Vector3(-0.72f, 0.36f, -0.36f), 0.8f).SetEase (Ease.InOutSine).SetDelay(0.05f);

		// Three yoyo loops of 0.23 s rock the knife back and forth for about 0.69 s.
		knife.DOLocalRotate(new Vector3(37, 106, -172f), 0.23f).SetEase(Ease.InOutQuad).SetLoops(3, LoopType.Yoyo);
		// When no ingredient can be added, `RemoveLeftIngredient` is called before the new slice
		// is registered.
		canAddIng = R.get.eventManager.CanAddIngredient ();
		if (!canAddIng) {
			R.get.eventManager.RemoveLeftIngredient ();
		}
		yield return new WaitForSeconds (0.85f);
		mushPart.gameObject.SetActive (true);
		// The returned position is kept for the final fly-in tween.
		posIng =  R.get.eventManager.NewIngredient (mushPart);
		// `TransformPoint` turns the offset, given in the mushroom's local space, into a world
		// target.
		mushPart.transform.DOMove(transform.TransformPoint(new Vector3(-2.54f, 1.63f, -0.47f)), 0.65f).SetEase (Ease.InOutQuad).SetDelay(0.05f);

		knife.DOLocalMove (new Vector3 (-3.99f, 2.93f, 0.58f), 0.4f).SetEase (Ease.InQuad);
		knife.DOScale (new Vector3 (0, 0, 0), 0.2f).SetEase (Ease.InQuad).SetDelay(0.2f);

		mushroomMesh.DOLocalMove (mushroomMeshBasePos, 0.2f).SetEase (Ease.InOutQuad);
		mushroomMesh.DOLocalRotate(mushroomMeshBaseRot, 0.2f).SetEase (Ease.InOutQuad);
		
		yield return new WaitForSeconds (0.4f);
		R.get.objHolder.AllowRotation();
		R.get.objHolder.AllowSwitch();
		R.get.objHolder.AllowGoMenu();
		// Clicking is re-enabled before the slice finishes moving. A new cut can therefore start
		// while the previous slice is still flying.
		okAnim = true;

		yield return new WaitForSeconds (0.5f);
		// `posIng` is used as a local position. `SetOnMenu` runs only after this move completes.
		mushPart.transform.DOLocalMove(posIng, 0.5f).SetEase(Ease.OutSine).OnComplete(mushPart.SetOnMenu);
		// Shrinks to 65 % of the current scale. For example, a scale of 1 becomes 0.65 over 0.35
		// s.
		mushPart.transform.DOScale (new Vector3 (mushPart.transform.localScale.x * 0.65f, mushPart.transform.localScale.y * 0.65f, mushPart.transform.localScale.z * 0.65f), 0.35f);
	}

	//-----------

	protected override void MouseEnter ()
	{
		// The click cursor is shown only while a cut can start.
		if (okAnim)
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
