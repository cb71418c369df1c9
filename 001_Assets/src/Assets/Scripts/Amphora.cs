/*
 * Amphora object that, on click, plays a morph animation and then hands the view over to the
 * Torchlight object. The coroutine freezes menu, switch and rotation on the object holder and
 * swaps the static mesh for a skinned one. Over 1.7 seconds it drives a blend shape weight from 0
 * to 100 while rotating the object and lerping the palette that OnStart set up. When it ends,
 * swapToTorchlight carries the orientation over to the holder, enters the adventure zone and
 * changes the current object to Torchlight.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Amphora : ObjectBase {
	
	private AudioSource interactionClip;
	private SkinnedMeshRenderer blendshapes;
	private MeshRenderer staticmesh;
	private Transform submeshFix;
	private Quaternion iniBlendshapesRot;

	private bool inTransition;

	public override void Init(ObjectData _objectData) {
		base.Init (_objectData);
		listLinks[1].Deactivate();
		staticmesh = GetComponentInChildren<MeshRenderer>();
		blendshapes = GetComponentInChildren<SkinnedMeshRenderer>();
		submeshFix = blendshapes.transform.GetChild(0);
		iniBlendshapesRot = blendshapes.transform.localRotation;
		interactionClip = R.get.sound.Get(name, 3);
	}

	protected override void OnClick ()
	{
		base.OnClick ();
		if (!inTransition) {
			interactionClip.Play();
			StartCoroutine(transitionToTorchlight());
		}
	}
	
	public override void OnStart() {
		base.OnStart();
		blendshapes.SetBlendShapeWeight(0, 0);
		blendshapes.enabled = false;
		staticmesh.enabled = true;
		// Scale zero hides the child submesh until the transition scales it to 1 after a one
		// second delay.
		submeshFix.localScale = Vector3.zero;
		R.get.paletteManager.InitLerpPalette(15, 8, 8, 0);
		// The palette starts at the beginning of the blend that UpdateGradientColor later runs
		// from 0 to 1.
		R.get.paletteManager.LerpPalette(0);
	}
	
	public override void OnRemove() {
		base.OnRemove();
	}

	protected override void MouseEnter() {
		if (!inTransition) R.get.SetCursorClick();
	}
	
	protected override void MouseExit() {
		R.get.SetCursorNormal();
	}

	void swapToTorchlight () {
		// The holder takes the amphora's world rotation, turned 90 degrees about its own x axis
		// and then 180 about its own z axis. The object's local rotation is then reset, so the
		// holder alone carries that orientation.
		R.get.objHolder.ForceRotation(transform.eulerAngles);
		R.get.objHolder.transform.Rotate(Vector3.right * 90, Space.Self);
		R.get.objHolder.transform.Rotate(Vector3.forward * 180, Space.Self);
		R.get.objHolder.ForceRotation(R.get.objHolder.transform.eulerAngles);
		transform.localRotation = Quaternion.identity;
		submeshFix.localScale = Vector3.zero;
		R.get.eventManager.ActivateAventureZone(R.get.eventManager.currentAventureName);
		R.get.eventManager.ShowAventure();
		R.get.paletteManager.SetPalette(8);
		R.get.eventManager.onAventure = 2;
		R.get.objHolder.AllowRotation();
		R.get.objHolder.AllowSwitch();
		R.get.objHolder.freezeGoMenu = false;
		R.get.map.SetLastVisitedObject(R.get.objHolder.currentObject.id);
		R.get.objHolder.ChangeObject(R.get.getID["Torchlight"], Vector3.zero);
	}

	IEnumerator transitionToTorchlight () {
		inTransition = true;
		R.get.objHolder.freezeGoMenu = true;
		R.get.objHolder.FreezeSwitch();
		R.get.objHolder.FreezeRotation();
		R.get.eventManager.HideUnderwater();
		R.get.eventManager.LeaveCarousel();
		blendshapes.enabled = true;
		staticmesh.enabled = false;
		blendshapes.transform.localRotation = iniBlendshapesRot;
		submeshFix.DOScale(1, .7f).SetDelay(1).SetEase(Ease.OutQuad);
		float temp = Time.time;
		var t = 0.0f;
		// Only t is tweened here; the loop below copies it into the blend shape weight each frame.
		DOTween.To(()=> t, x=> t = x, 100f, 1.7f).SetEase(Ease.InOutQuad);
		transform.DORotate(new Vector3(62, -16, 42), 1.7f).SetEase(Ease.InOutQuad);
		DOVirtual.Float(0, 1, 1.7f, UpdateGradientColor).SetEase(Ease.InOutQuad);
		blendshapes.transform.DOLocalRotate(Vector3.forward * 900, 1.7f, RotateMode.LocalAxisAdd).SetEase(Ease.InOutQuad);
		// The loop runs 0.1 s past the 1.7 s tweens. The weight is then set to exactly 100 in case
		// the last frame read t short of its end.
		while(Time.time - temp <= 1.8f) {
			blendshapes.SetBlendShapeWeight(0, t);
			yield return null;
		}
		blendshapes.SetBlendShapeWeight(0, 100);
		// Rotation stays frozen here; swapToTorchlight allows it again.
		inTransition = false;
		R.get.objHolder.freezeGoMenu = false;
		R.get.objHolder.AllowSwitch();
		swapToTorchlight ();
	}

	void UpdateGradientColor (float tick) {
		R.get.paletteManager.LerpPalette(tick);
	}
}
