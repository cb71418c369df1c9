/*
 * Runs a camera that takes one picture per click and animates the printed photo. A click is
 * accepted only when okPhoto is set and the camera is not focused. It locks menu, rotation and
 * focus, chooses selfie or landscape from the camera's orientation, and starts TakePicture: the
 * lenses extend, the flash fires, a texture is loaded from Resources, and the photo is ejected and
 * presented. QuitFocus sends the photo away through QuitSelfie or QuitPhoto. Both of those finish
 * a tween with EndQuitPhoto, which retracts the lenses, resets the photo, and reopens clicks,
 * rotation and the menu.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(Collider))]
public class PhotoCamera : ObjectBase
{
	private Transform obj1;
	private Transform obj2;
	private Transform photo;

	/// <summary>
	/// These are the local Y and Z targets for extending the lenses; the base positions saved in
	/// Init are used to retract them.
	/// </summary>
	private float obj1TargetY;
	private float obj2TargetZ;

	private Vector3 obj1BasePos;
	private Vector3 obj2BasePos;

	/// <summary>
	/// Captured in Init before any tween runs, and restored by ResetPhoto.
	/// </summary>
	private Vector3 photoBaseRotation;
	private Vector3 photoBasePosition;

	/// <summary>
	/// okPhoto is false from the click until EndQuitPhoto, which blocks a second capture while the
	/// photo is still animating.
	/// </summary>
	private bool okPhoto;
	private bool okQuitPhoto;

	private bool selfieOk;

	private ParticleSystem[] flash;

	private Collider col;

	private AudioSource interactionClip1;
	private AudioSource interactionClip2;
	private AudioSource interactionClip3;
	private AudioSource interactionClip4;
	private AudioSource interactionClip5;

	public override void Init(ObjectData _objectData)
	{
		base.Init(_objectData);

		obj1 = transform.Find("camera_objectif1");
		obj2 = obj1.Find("camera_objectif2");
		photo = transform.Find("Photo");

		col = transform.GetComponent<Collider>();

		photoBasePosition = photo.localPosition;
		photoBaseRotation = photo.localRotation.eulerAngles;

		obj1BasePos = obj1.localPosition;
		obj2BasePos = obj2.localPosition;

		obj1TargetY = -.13f;
		obj2TargetZ = -.04f;

		flash = GetComponentsInChildren<ParticleSystem>();

		interactionClip1 = R.get.sound.Get(name, 3);
		interactionClip2 = R.get.sound.Get(name, 4);
		interactionClip3 = R.get.sound.Get(name, 5);
		interactionClip4 = R.get.sound.Get(name, 6);
		interactionClip5 = R.get.sound.Get(name, 7);
	}		

	public override void OnStart()
	{
		base.OnStart();
		okPhoto = true;
		R.get.eventManager.onAventure = 2;
	}

	protected override void OnClick()
	{
		base.OnClick();

		if (okPhoto && !onFocus)
		{
			col.enabled = false;

			R.get.objHolder.FreezeGoMenu();
			R.get.objHolder.FreezeRotation();

			// The test uses the angle between the camera's down vector and world forward. For
			// example, down pointing along -forward gives 180° (selfie), while pointing along
			// forward (0°) or sideways (90°) gives landscape.
			if (Vector3.Angle(transform.up * -1f, Vector3.forward) >= 120f)
			{
				selfieOk = true;
			}
			else
			{
				selfieOk = false;
			}

			listFocusAngles = new List<Vector3>();
			// Focusing on the current rotation keeps the camera in the orientation the player left
			// it.
			listFocusAngles.Add(transform.rotation.eulerAngles);

			SetFocus(1f);
			R.get.objHolder.FreezeFocus();

			okPhoto = false;
			StartCoroutine(TakePicture());
		}
	}

	IEnumerator TakePicture()
	{
		interactionClip1.Play();
		obj1.DOLocalMoveY(obj1TargetY, .4f).SetEase(Ease.InOutQuad);
		obj2.DOLocalMoveZ(obj2TargetZ, .4f).SetEase(Ease.InOutQuad).SetDelay(.15f);
		yield return new WaitForSeconds(.6f);
		interactionClip2.Play();
		foreach (ParticleSystem p in flash)
		{
			p.Play();
		}
		// The resource name is the adventure name plus the suffix; for example, "spooky" with a
		// selfie loads "spookySelfie".
		photo.GetChild(0).GetComponent<MeshRenderer>().material.mainTexture = (Texture2D)Resources.Load(R.get.eventManager.currentAventureName + string.Empty + (!selfieOk ? "Landscape" : "Selfie"));
		yield return new WaitForSeconds(.6f);
		interactionClip3.Play();
		photo.DOLocalMoveZ(-4.75f, .4f).SetEase(Ease.OutQuad);

		yield return new WaitForSeconds(.4f);
		photo.DOMove(new Vector3(-.0f, -.6f, -7.6f), .7f).SetEase(Ease.InOutQuad);
		photo.DORotate(new Vector3(3.4f, -89.7f, -89.6f), .7f).SetEase(Ease.InOutQuad);

		// The second scale tween starts at 0.87 s, just as the first one ends (0.12 + 0.75), so
		// the photo settles from 2.5 down to 2.4.
		photo.DOScale(2.5f, .75f).SetEase(Ease.InOutQuad).SetDelay(.12f);
		photo.DOScale(2.4f, .2f).SetEase(Ease.InOutQuad).SetDelay(.87f);

		// The achievement unlocks only when neither R.get.mobile nor R.get.itch is set, on the
		// "spooky" adventure, and only for a selfie.
		if (! R.get.mobile && !R.get.itch && R.get.eventManager.currentAventureName == "spooky" && selfieOk)
		{
			R.get.steamManager.UnlockAchievement("Ghost");
		}

		yield return new WaitForSeconds(1f);
		R.get.objHolder.AllowFocus();

		okQuitPhoto = true;
		yield return null;
	}	

	public override void QuitFocus()
	{
		base.QuitFocus();
		okQuitPhoto = false;

		// On "spooky" a selfie still leaves through QuitPhoto, so it is not recorded in
		// saveSelfie.
		if (selfieOk && R.get.eventManager.currentAventureName != "spooky")
		{
			QuitSelfie();
		}
		else
		{
			QuitPhoto();
		}

		col.enabled = true;
	}

	private void QuitSelfie()
	{
		interactionClip4.Play();
		photo.DOMoveY(.5f, .4f).SetEase(Ease.OutQuad);

		photo.DOMoveY(- 14.5f, .4f).SetEase(Ease.InOutQuad).SetDelay(.4f);
		// The OnComplete hangs on the 0.81 s scale tween, which outlasts the two chained 0.4 s
		// moves.
		photo.DOScale(6f, .81f).SetEase(Ease.InQuart).OnComplete(EndQuitPhoto);
		photo.DORotate(new Vector3(3.4f, -90.9f, -124), .65f).SetEase(Ease.InOutQuad);

		// Records that a selfie was taken for the current adventure name.
		R.get.saveManager.saveSelfie[string.Empty + R.get.eventManager.currentAventureName] = true;
    }

	private void QuitPhoto()
	{
		interactionClip5.Play();
		photo.DOMoveY(3.4f, .75f).SetEase(Ease.OutQuart);
		photo.DOMoveX(1.7f, .75f).SetEase(Ease.OutQuart);
		photo.DOMoveY(2.65f, .35f).SetEase(Ease.InQuad).SetDelay(.75f);
		photo.DOMoveX(2f, .35f).SetEase(Ease.OutQuad).SetDelay(.75f);
		// The scale tween ends at 1.2 s, after the chained moves (0.75 + 0.35), so EndQuitPhoto
		// runs last.
		photo.DOScale(0f, 1.1f).SetEase(Ease.OutSine).SetDelay(.1f).OnComplete(EndQuitPhoto);
		photo.DORotate(new Vector3(172, 142, -221), .95f, RotateMode.FastBeyond360).SetEase(Ease.InOutQuad);
	}

	private void EndQuitPhoto()
	{
		obj1.DOLocalMove(obj1BasePos, .25f).SetEase(Ease.InOutQuad).SetDelay(.09f);
		obj2.DOLocalMove(obj2BasePos, .25f).SetEase(Ease.InOutQuad);

		// The photo is reset only after the exit tween completes, so clicks stay blocked until
		// then.
		ResetPhoto();

		okPhoto = true;
		R.get.objHolder.AllowRotation();
		R.get.objHolder.AllowGoMenu();
	}

	private void ResetPhoto()
	{
		photo.localPosition = photoBasePosition;
		photo.localRotation = Quaternion.Euler(photoBaseRotation);
		photo.localScale = new Vector3(1f, 1f, 1f);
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
