/*
 * Shows one of five static butterfly meshes behind the frame's glass and swaps to a different
 * random one each time the frame is turned to face roughly world forward after being turned away.
 * Every third swap shows the animated butterfly instead, and only then can it be clicked. A click
 * freezes the holder, rotates the frame and runs a chain of tweens and delayed calls (OnClick →
 * OpenAnim → OpenAnim2 → OpenAnim3 → EndAnim). That chain slides out the nail and glass, makes the
 * butterfly fly, and after 3.6 s hides everything. It also sets animDone so no further swaps
 * happen until OnStart resets the state.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class Frame : ObjectBase 
{
	/// <summary>
	/// Latch that allows one swap per facing; it is cleared on each swap and set again only once
	/// the frame has turned 100° or more away.
	/// </summary>
	bool okChange;
	MeshRenderer butterfly1, butterfly2, butterfly3, butterfly4, butterfly5, butterflyAnimMergedmesh;
	/// <summary>
	/// The separate parts of the animated butterfly; the merged mesh is shown while it sits still,
	/// and these replace it only for the flight.
	/// </summary>
	List<MeshRenderer> butterflyAnimMeshes = new List<MeshRenderer>();
	GameObject butterflyAnim;

	Transform nail, glass;

	/// <summary>
	/// nbChange counts the random swaps since the last animated one; lastRandom keeps the previous
	/// pick so the same butterfly is not shown twice in a row.
	/// </summary>
	int lastRandom, nbChange;
	bool okAnim, freezeChange;
	AudioSource interactionClip1, loopButterfly;

	bool animDone;

	public override void Init(ObjectData _objectData)
	{
		base.Init(_objectData);

		butterfly1 = transform.Find("butterfly1").GetComponent<MeshRenderer>();
		butterfly2 = transform.Find("butterfly2").GetComponent<MeshRenderer>();
		butterfly3 = transform.Find("butterfly3").GetComponent<MeshRenderer>();
		butterfly4 = transform.Find("butterfly4").GetComponent<MeshRenderer>();
		butterfly5 = transform.Find("butterfly5").GetComponent<MeshRenderer>();
		butterflyAnim = transform.Find("butterflyAnim").gameObject;
		foreach (MeshRenderer mesh in butterflyAnim.GetComponentsInChildren<MeshRenderer>())
		{
			// The child named butterflyAnim_fullModel is the merged mesh; every other renderer
			// under butterflyAnim counts as a flight part.
			if (mesh.transform.name == "butterflyAnim_fullModel")
				butterflyAnimMergedmesh = mesh;
			else
				butterflyAnimMeshes.Add(mesh);
		}
		nail = transform.Find("butterfly_nail");
		glass = transform.Find("butterfly_glass");

		foreach (MeshRenderer mesh in butterflyAnimMeshes)
		{
			mesh.enabled = false;
		}
		butterflyAnimMergedmesh.enabled = true;

		butterfly1.enabled = true;
		butterfly2.enabled = false;
		butterfly3.enabled = false;
		butterfly4.enabled = false;
		butterfly5.enabled = false;
		butterflyAnim.SetActive(false);


		interactionClip1 = R.get.sound.Get(this.name, 3);
		loopButterfly = R.get.sound.Get(this.name, 4);
		loopButterfly.loop = true;

		okChange = true;
	}

	protected override void Update()
	{
		base.Update();
		if (onMap)
			return;
		// The gap between ≤90° here and ≥100° below is a dead zone: between 90° and 100° the latch
		// keeps its state, so small wobbles near the edge cannot trigger repeated swaps.
		if (Vector3.Angle(transform.forward, Vector3.forward) <= 90 && okChange && !freezeChange && !animDone && !onMap)
		{
			okChange = false;
			okAnim = false;
			butterfly1.enabled = false;
			butterfly2.enabled = false;
			butterfly3.enabled = false;
			butterfly4.enabled = false;
			butterfly5.enabled = false;
			butterflyAnim.SetActive(false);
			// Counter trace: swap 1 takes a random pick and nbChange becomes 1, swap 2 makes it 2,
			// and swap 3 shows the animated butterfly and resets it to 0.
			if (nbChange == 2)
			{
				butterflyAnim.SetActive(true);
				nbChange = 0;
				okAnim = true;
			}
			else
			{
				int current = Random.Range(0, 5);
				// Rerolls at most 10 times to avoid repeating lastRandom; if all rerolls match,
				// the repeat is kept.
				for (int i = 0; current == lastRandom && i < 10; i++)
					current = Random.Range(0, 5);

				switch (current)
				{
					case 0:
						butterfly1.enabled = true;
						break;
					case 1:
						butterfly2.enabled = true;
						break;
					case 2:
						butterfly3.enabled = true;
						break;
					case 3:
						butterfly4.enabled = true;
						break;
					case 4:
						butterfly5.enabled = true;
						break;
				}
				lastRandom = current;
				nbChange++;
			}
		}
		else if (Vector3.Angle(transform.forward, Vector3.forward) >= 100)
		{
			okChange = true;
		}
	}

	protected override void OnClick()
	{
		base.OnClick();
		if (onMap)
			return;
		if (okAnim)
		{
			okAnim = false;
			DOVirtual.DelayedCall(0.05f, () => PlayInteractionClip(), true);

			// Swaps the running ambient loop for the butterfly loop; OnStart sets it back to
			// loopClip.
			currentLoop.Stop();
			currentLoop = loopButterfly;
			currentLoop.Play();

			freezeChange = true;
			R.get.objHolder.FreezeSwitch();
			R.get.objHolder.FreezeRotation();
			listLinks[0].Deactivate();
			listLinks[1].Activate();
			// OpenAnim starts only after this 0.3 s rotation has finished.
			transform.DORotate(new Vector3(-19, 158, -97), 0.3f).SetEase(Ease.OutSine).OnComplete(() => OpenAnim());

			R.get.eventManager.FadeColorBackground();
			R.get.paletteManager.SetPalette(5);
		}
	}

	void OpenAnim()
	{
		// Staggered starts: the glass moves at 0.25 s, the nail at 0.4 s and the butterfly at 0.55
		// s, each for 1 s. OpenAnim2 fires when the nail finishes, about 1.4 s in.
		nail.DOLocalMoveZ(1.5f, 1f).SetEase(Ease.InOutQuart).SetDelay(0.4f).OnComplete(() => OpenAnim2());
		glass.DOLocalMoveZ(2.1f, 1f).SetEase(Ease.InOutQuart).SetDelay(0.25f);
		butterflyAnim.transform.DOLocalMoveZ(0.8f, 1f).SetEase(Ease.InOutQuart).SetDelay(0.55f);
	}
	void OpenAnim2()
	{
		nail.DOLocalMoveZ(20, 0.7f).SetEase(Ease.InQuint);
		glass.DOLocalMoveZ(20, 0.7f).SetEase(Ease.InQuint);
		DOVirtual.DelayedCall(0.4f, () => OpenAnim3(), true);
	}
	void OpenAnim3()
	{
		foreach (MeshRenderer mesh in butterflyAnimMeshes)
		{
			mesh.enabled = true;
		}
		// The merged mesh is hidden before the fly trigger so that the parts the Animator moves
		// are the ones on screen.
		butterflyAnimMergedmesh.enabled = false;

		butterflyAnim.GetComponent<Animator>().SetTrigger("fly");
		DOVirtual.DelayedCall(3.6f, () => EndAnim(), true);
		MoveAnim();
		// Switching is allowed again here, but rotation stays frozen until EndAnim runs 3.6 s
		// later.
		R.get.objHolder.AllowSwitch();
	}

	void PlayInteractionClip()
	{
		interactionClip1.Play();
	}

	void MoveAnim()
	{
		// The tween id lets EndAnim and OnRemove kill this rise if it is still running.
		butterflyAnim.transform.DOLocalMoveY(butterflyAnim.transform.localPosition.y + 1.1f, 0.25f).SetEase(Ease.OutSine).SetId("animButterfly");
	}

	void EndAnim()
	{
		R.get.objHolder.AllowRotation();
		// Setting animDone stops Update from swapping any more butterflies for the rest of this
		// placement.
		animDone = true;
		DOTween.Kill("animButterfly");
		// Restores the parent and local pose of the butterfly, glass and nail so that the next
		// OnStart begins from their resting positions.
		butterflyAnim.transform.parent = transform;
		butterflyAnim.transform.localRotation = Quaternion.identity;
		butterflyAnim.transform.localPosition = Vector3.zero;
		glass.localPosition = Vector3.zero;
		nail.localPosition = Vector3.zero;
		butterflyAnim.SetActive(false);
		glass.gameObject.SetActive(false);
		nail.gameObject.SetActive(false);
	}

	public override void OnStart()
	{
		base.OnStart();
		animDone = false;
		nbChange = 0;
		freezeChange = false;
		okAnim = false;
		butterflyAnim.SetActive(false);
		glass.gameObject.SetActive(true);
		nail.gameObject.SetActive(true);
		listLinks[0].Activate();
		listLinks[1].Deactivate();

		foreach(MeshRenderer mesh in butterflyAnimMeshes)
		{
			mesh.enabled = false;
		}
		butterflyAnimMergedmesh.enabled = true;

		currentLoop = loopClip;
	}

	/// <summary>
	/// Does the same reset as EndAnim, and also resets the Animator and releases both holder
	/// freezes, so removing the frame mid-sequence does not leave the holder locked.
	/// </summary>
	public override void OnRemove()
	{
		base.OnRemove();
		butterflyAnim.GetComponent<Animator>().SetTrigger("reset");
		foreach (MeshRenderer mesh in butterflyAnimMeshes)
		{
			mesh.enabled = false;
		}
		butterflyAnimMergedmesh.enabled = true;
		R.get.objHolder.AllowRotation();
		R.get.objHolder.AllowSwitch();
		DOTween.Kill("animButterfly");
		butterflyAnim.transform.parent = transform;
		butterflyAnim.transform.localRotation = Quaternion.identity;
		butterflyAnim.transform.localPosition = Vector3.zero;
		glass.localPosition = Vector3.zero;
		nail.localPosition = Vector3.zero;
		butterflyAnim.SetActive(false);
		glass.gameObject.SetActive(false);
		nail.gameObject.SetActive(false);
	}

	protected override void MouseEnter()
	{
		// The click cursor appears only while the animated butterfly is showing and waiting for a
		// click.
		if (okAnim)
			R.get.SetCursorClick();
	}

	protected override void MouseExit()
	{
		R.get.SetCursorNormal();
	}
}
