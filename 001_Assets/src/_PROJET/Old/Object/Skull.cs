/*
 * Drives a clickable skull object whose face, jaw and two eye jewels react to game state and
 * clicks. Init caches the child renderers, eye and jaw transforms and four sound sources. OnStart
 * then picks which face to show from the active potion, and if the saved "Skull" secret is 99 it
 * pops both jewels in. A click first places a missing jewel when its matching item flag (or
 * okCheat) is set; otherwise it toggles the jaw and its two links, and once both jewels are in it
 * plays a laugh sequence that saves the secret. okAnim gates clicks: each coroutine clears it,
 * freezes the holder's rotation, switching and menu, and restores all of them at its end.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Skull : ObjectBase
{
	
	/// <summary>
	/// Face variants; the OnStart switch enables exactly one of them.
	/// </summary>
	MeshRenderer skullNormal;
	MeshRenderer skullSad;
	MeshRenderer skullEvil;

	Transform maw;
	/// <summary>
	/// True after a click has dropped the jaw; it flips on every plain jaw click.
	/// </summary>
	bool mawOpen;

	MeshRenderer jewelLeft;
	MeshRenderer jewelRight;
	Transform eyeLeft;
	Transform eyeRight;

	/// <summary>
	/// Stays false until OnStart has run and while any coroutine runs, so OnClick ignores clicks
	/// during those times.
	/// </summary>
	bool okAnim;
	/// <summary>
	/// Set once the jewel is in its socket, either by OnStart from the save or at the end of its
	/// coroutine.
	/// </summary>
	bool okJewelRight;
	bool okJewelLeft;

	AudioSource mawDownClip;
	AudioSource mawUpClip;
	AudioSource jewelClip;
	AudioSource laughClip;
	
	bool okCheat;

	public override void Init(ObjectData _objectData)
	{
		base.Init(_objectData);

		// Sounds are looked up by this object's name and indices 3 to 6; every Play call below
		// checks for null first.
		mawDownClip = R.get.sound.Get(name, 3);
		mawUpClip = R.get.sound.Get(name, 4);
		jewelClip = R.get.sound.Get(name, 5);
		laughClip = R.get.sound.Get(name, 6);

		skullNormal = transform.Find("skull_normal").transform.GetComponent<MeshRenderer>();
		skullSad = transform.Find("skull_sad").transform.GetComponent<MeshRenderer>();
		skullEvil = transform.Find("skull_evil").transform.GetComponent<MeshRenderer>();
		
		eyeLeft = transform.Find("leftEye").transform;
		eyeRight = transform.Find("rightEye").transform;

		jewelLeft = transform.Find("jewelLeft").transform.GetComponentInChildren<MeshRenderer>();
		jewelRight = transform.Find("jewelRight").transform.GetComponentInChildren<MeshRenderer>();

		// Both jewels stay hidden until the save or a placing coroutine shows them.
		jewelLeft.enabled = false;
		jewelRight.enabled = false;

		maw = transform.Find("maw").transform;
	}

	public override void OnStart()
	{
		base.OnStart();
		
		skullNormal.enabled = false;
		skullSad.enabled = false;
		skullEvil.enabled = false;

		// Values 0, 2 and any unlisted value show the normal face, 1 shows the sad face and 3
		// shows the evil face.
		switch (R.get.eventManager.activePotion)
		{
			case 0:
				skullNormal.enabled = true;
				break;
			case 1:
				skullSad.enabled = true;
				break;
			case 2:
				skullNormal.enabled = true;
				break;
			case 3:
				skullEvil.enabled = true;
				break;
			default:
				skullNormal.enabled = true;
				break;
		}

		if (R.get.saveManager.listSecrets["Skull"] == 99)
		{
			jewelLeft.enabled = true;
			jewelRight.enabled = true;

			// The left jewel's parent scale is the target for both jewels. The left jewel scales
			// its parent and the right one scales its own transform, popping in after 0.45 s and
			// 0.55 s.
			float tmpScaleJewel = jewelLeft.transform.parent.localScale.x;
			jewelLeft.transform.parent.localScale = Vector3.zero;
			jewelRight.transform.localScale = Vector3.zero;

			jewelLeft.transform.parent.DOScale(tmpScaleJewel, 0.5f).SetEase(Ease.OutBounce).SetDelay(0.45f);
			jewelRight.transform.DOScale(tmpScaleJewel, 0.48f).SetEase(Ease.OutBounce).SetDelay(0.55f);


			okJewelLeft = true;
			okJewelRight = true;
		}

		okAnim = true;
	}

	protected override void OnClick()
	{
		base.OnClick();
		if (okAnim)
		{
			// The left jewel is checked first, so when both items are held one click places only
			// the left jewel, and the return skips the jaw toggle.
			if (!okJewelLeft)
			{
				if (R.get.eventManager.hasJewelCrown || okCheat)
				{
					okAnim = false;
					StartCoroutine(AnimJewelLeft());
					return;
				}
			}

			if (!okJewelRight)
			{
				if (R.get.eventManager.hasJewelMicroscope || okCheat)
				{
					okAnim = false;
					StartCoroutine(AnimJewelRight());
					return;
				}
			}

			// Once both jewels are in place, every later click plays the laugh sequence instead of
			// moving the jaw.
			if (okJewelRight && okJewelLeft)
			{
				okAnim = false;
				StartCoroutine(AnimFinSecret());
			}
			else
			{
				// Closing the jaw back to 0° activates the first two links and opening it to 23°
				// deactivates them, so listLinks needs at least two entries.
				if (mawOpen)
				{
					if (mawUpClip != null) mawUpClip.Play();
					maw.DOLocalRotate(new Vector3(0, 0, 0), 0.13f).SetEase(Ease.InQuad);
					listLinks[0].Activate();
					listLinks[1].Activate();
				}
				else
				{
					if (mawDownClip != null) mawDownClip.Play();
					maw.DOLocalRotate(new Vector3(23f, 0, 0), 0.35f).SetEase(Ease.OutBounce);
					listLinks[0].Deactivate();
					listLinks[1].Deactivate();
				}

				mawOpen = !mawOpen;
			}
		}
	}


	IEnumerator AnimJewelLeft()
	{
		R.get.objHolder.FreezeRotation();
		R.get.objHolder.FreezeSwitch();
		R.get.objHolder.FreezeGoMenu();
		// Turns the whole skull to a fixed angle before the jewel appears 0.55 s later.
		transform.DORotate(new Vector3(-80.1f, 130.9f, 37.8f), 0.35f).SetEase(Ease.OutQuad);

		yield return new WaitForSeconds(0.55f);

		if (jewelClip != null) jewelClip.Play();
		// After this fixed start pose, X and Z tween to a midpoint in 1.1 s and then to the eye in
		// 0.85 s, ending at 1.95 s. Y ends at 0.2 + 1.75 = 1.95 s, and the final rotation ends at
		// 1.65 + 0.3 = 1.95 s.
		jewelLeft.transform.parent.localScale = new Vector3(2.75f, 2.75f, 2.75f);
		jewelLeft.transform.parent.localPosition = new Vector3(1.41f, -13.33f, -8.21f);
		jewelLeft.transform.parent.localRotation = Quaternion.identity;
		jewelLeft.enabled = true;

		jewelLeft.transform.parent.DOLocalMoveX(-0.45f, 1.1f).SetEase(Ease.InOutQuad);
		jewelLeft.transform.parent.DOLocalMoveX(eyeLeft.localPosition.x, 0.85f).SetEase(Ease.InOutQuad).SetDelay(1.1f);

		jewelLeft.transform.parent.DOLocalMoveZ(3.1f, 1.1f).SetEase(Ease.InOutQuad);
		jewelLeft.transform.parent.DOLocalMoveZ(eyeLeft.localPosition.z, 0.85f).SetEase(Ease.InOutQuad).SetDelay(1.1f);

		jewelLeft.transform.parent.DOLocalMoveY(eyeLeft.localPosition.y, 1.75f).SetEase(Ease.InQuad).SetDelay(0.2f);
		jewelLeft.transform.parent.DOScale(eyeLeft.localScale.x, 1.55f).SetEase(Ease.InQuad);

		jewelLeft.transform.parent.DOLocalRotate(new Vector3(0, 720f, 0), 1.4f, RotateMode.LocalAxisAdd).SetEase(Ease.OutCubic).SetDelay(0.25f);
		jewelLeft.transform.parent.DOLocalRotate(eyeLeft.localRotation.eulerAngles, 0.3f).SetEase(Ease.InOutQuad).SetDelay(1.65f);

		// The 2 s wait outlasts every tween above before the controls are released.
		yield return new WaitForSeconds(2f);
		okJewelLeft = true;
		R.get.objHolder.AllowRotation();
		R.get.objHolder.AllowSwitch();
		R.get.objHolder.AllowGoMenu();
		okAnim = true;
	}

	IEnumerator AnimJewelRight()
	{
		R.get.objHolder.FreezeRotation();
		R.get.objHolder.FreezeSwitch();
		R.get.objHolder.FreezeGoMenu();
		transform.DORotate(new Vector3(-80.1f, 130.9f, 37.8f), 0.35f).SetEase(Ease.OutQuad);

		yield return new WaitForSeconds(0.55f);

		if (jewelClip != null) jewelClip.Play();
		jewelRight.transform.localScale = new Vector3(2.75f, 2.75f, 2.75f);
		jewelRight.transform.localPosition = new Vector3(1.41f, -13.33f, -8.21f);
		jewelRight.transform.localRotation = Quaternion.identity;
		jewelRight.enabled = true;

		jewelRight.transform.DOLocalMoveX(4.6f, 1.1f).SetEase(Ease.InOutQuad);
		jewelRight.transform.DOLocalMoveX(eyeRight.localPosition.x, 0.85f).SetEase(Ease.InOutQuad).SetDelay(1.1f);

		jewelRight.transform.DOLocalMoveZ(3.1f, 1.1f).SetEase(Ease.InOutQuad);
		jewelRight.transform.DOLocalMoveZ(eyeRight.localPosition.z, 0.85f).SetEase(Ease.InOutQuad).SetDelay(1.1f);

		// Y lands at 0.2 + 1.45 = 1.65 s; the settling rotation starts at 0.9 s and ends at 1.95
		// s.
		jewelRight.transform.DOLocalMoveY(eyeRight.localPosition.y, 1.45f).SetEase(Ease.InQuad).SetDelay(0.2f);
		jewelRight.transform.DOScale(eyeRight.localScale.x, 1.55f).SetEase(Ease.InQuad);

		jewelRight.transform.DOLocalRotate(new Vector3(0, 400f, 0), 0.9f, RotateMode.LocalAxisAdd).SetEase(Ease.OutCubic).SetDelay(0.25f);
		jewelRight.transform.DOLocalRotate(eyeRight.localRotation.eulerAngles, 1.05f).SetEase(Ease.InOutQuad).SetDelay(0.9f);

		yield return new WaitForSeconds(2f);
		okJewelRight = true;
		R.get.objHolder.AllowRotation();
		R.get.objHolder.AllowSwitch();
		R.get.objHolder.AllowGoMenu();
		okAnim = true;
	}


	void Update()
	{
		base.Update();
	}


	IEnumerator AnimFinSecret()
	{
		R.get.objHolder.FreezeRotation();
		R.get.objHolder.FreezeSwitch();
		R.get.objHolder.FreezeGoMenu();
		// Saved so the skull can turn back to its earlier rotation after the laugh.
		Vector3 saveAngle = transform.localRotation.eulerAngles;
		if (laughClip != null) laughClip.Play();
		transform.DORotate(new Vector3(-79.8f, -58.8f, -106.6f), 0.35f).SetEase(Ease.OutQuad);
		transform.DOScale(1.95f, 0.4f).SetEase(Ease.OutCubic);

		yield return new WaitForSeconds(0.4f);
		// Twelve yoyo loops of 0.13 s take 1.56 s, which fits inside the 1.75 s wait; an even loop
		// count ends at the start rotation.
		maw.DOLocalRotate(new Vector3(23f, 0, 0), 0.13f).SetEase(Ease.OutSine).SetLoops(12, LoopType.Yoyo);
		yield return new WaitForSeconds(1.75f);
		transform.DOLocalRotate(saveAngle, 0.25f).SetEase(Ease.InOutQuad);
		transform.DOScale(1f, 0.25f).SetEase(Ease.InOutQuad);

		yield return new WaitForSeconds(0.25f);
		// The write happens only when the value is not already 99, so repeat runs do not save
		// again.
		if (R.get.saveManager.listSecrets["Skull"] != 99)
		{
			R.get.saveManager.UpdateSecret("Skull", 99);
		}

		R.get.objHolder.AllowRotation();
		R.get.objHolder.AllowSwitch();
		R.get.objHolder.AllowGoMenu();
		okAnim = true;
	}

	public override void InitFromShortcut()
	{
		// Resets the potion to 0, which selects the normal face in OnStart, and then shows the
		// in-game menu.
		R.get.eventManager.activePotion = 0;
		R.get.uiManager.ShowIngMenu();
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
