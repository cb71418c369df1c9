/*
 * Drives a clickable sphinx prop whose reaction depends on the active potion: potion 3 plays an
 * arm reach, potion 1 pulls out a tooth ingredient, and potions 0 or 2 toggle the cap open with a
 * burst of bats. Init caches child transforms and sounds, and it must run before any click or
 * OnStart. The opening paths set isOpen and deactivate listLinks[0], and resetSwitchs undoes both
 * once the closing tween or the arm sequence completes. okAnim gates the tooth coroutine so that
 * only one runs at a time.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class Sphinx : ObjectBase {

	private Transform cap;

	private Transform arm0;
	private Transform arm1;
	private Transform arm2;
	private Transform armMove;
	private ParticleSystem bats;
	private MeshRenderer creatureBod;
	private GameObject toothPartPrefab;
	public int currentPotion;
	private bool isOpen;

	#region audio
	AudioSource interactionBats;
	AudioSource interactionHand;
	AudioSource interactionTooth;
	AudioSource interactionClose;
	#endregion audio

	public override void Init (ObjectData _objectData) {
		base.Init(_objectData);

		// Sound slots 3 to 6 for this object's name; each may be null, which is why every Play
		// call below is guarded.
		interactionBats = R.get.sound.Get(name,3);
		interactionHand = R.get.sound.Get(name,4);
		interactionTooth = R.get.sound.Get(name,5);
		interactionClose = R.get.sound.Get(name,6);

		cap = transform.Find("sphinx_cap");
		arm0 = transform.Find("sphinx_cap/sphinx_arm0");
		arm1 = transform.Find("sphinx_cap/sphinx_arm1");
		arm2 = transform.Find("sphinx_cap/sphinx_arm2");
		// The moving arm is a copy parented next to arm0, so arm0, arm1 and arm2 stay fixed as
		// start, middle and end poses that animArm reads from.
		armMove = GameObject.Instantiate(arm0, arm0.position, arm0.rotation);
		armMove.parent = arm0.parent;
		bats = transform.Find("batsPoof").GetComponent<ParticleSystem>();
		creatureBod = transform.Find("sphinx_creatureBody").GetComponent<MeshRenderer>();
		// The creature body is shown only while the arm sequence runs; resetSwitchs hides it
		// again.
		creatureBod.enabled = false;
		// The toothPart child is a hidden template that GetTooth copies on each tooth click.
		toothPartPrefab = transform.Find("toothPart").gameObject;
		toothPartPrefab.SetActive(false);
	
	}

	bool okCheat;

	bool okAnim;

	protected override void OnClick (){
		base.OnClick();

		// Potion 3 and the cap toggle share isOpen, so the arm cannot start while the cap is open.
		if(R.get.eventManager.activePotion == 3) {
			if(!isOpen) {
				isOpen = true;
				// Halts any coroutine on this component before the arm sequence starts.
				StopAllCoroutines();
				StartCoroutine("animArm");
				listLinks[0].Deactivate();
				if(interactionHand != null) interactionHand.Play();
			}
		} else if(R.get.eventManager.activePotion == 1) {
			// okAnim is false while GetTooth runs, so clicks during its 2.8 s (0.6 + 0.3 + 1.3 +
			// 0.3 + 0.3) are ignored.
			if(okAnim) {
				okAnim = false;
				StartCoroutine(GetTooth());
			}
		} else if(R.get.eventManager.activePotion == 0 || R.get.eventManager.activePotion == 2) {
			if(!isOpen) {
				isOpen = true;
				cap.DOLocalRotate(new Vector3(-30f,0f,0f),0.2f).SetEase(Ease.OutBounce);
				listLinks[0].Deactivate();
				bats.Play();
				if(interactionBats != null) interactionBats.Play();
			} else {
				// isOpen stays true until this 0.2 s tween finishes and resetSwitchs clears it, so
				// a click during the close repeats the close instead of reopening.
				cap.DOLocalRotate(Vector3.zero,0.2f).SetEase(Ease.OutBounce).OnComplete(resetSwitchs);
				bats.Stop();
				if(interactionClose != null) interactionClose.Play();
			}
		}

	}	

	IEnumerator animArm() {
		creatureBod.enabled = true;
		armMove.GetComponent<MeshRenderer>().enabled = true;

		armMove.localPosition = arm0.localPosition;
		armMove.localRotation = arm0.localRotation;
		
		cap.DOLocalRotate(new Vector3(-10f,0f,0f),0.2f).SetEase(Ease.OutSine);
		armMove.DOLocalMove(arm1.localPosition, 0.17f).SetEase(Ease.OutSine);
		armMove.DOLocalRotateQuaternion(arm1.localRotation, 0.1f).SetEase(Ease.OutSine);

		// The arm holds at the arm1 pose with the cap slightly raised for 0.7 s, then pulls
		// through to arm2; the last tween's completion ends the sequence.
		yield return new WaitForSeconds(0.7f);

		cap.DOLocalRotate(Vector3.zero,0.1f).SetEase(Ease.InOutSine);
		armMove.DOLocalMove(arm2.localPosition, 0.1f).SetEase(Ease.InOutSine);
		armMove.DOLocalRotateQuaternion(arm2.localRotation, 0.1f).SetEase(Ease.InOutSine).OnComplete(resetSwitchs);

	}

	IEnumerator GetTooth() {

		// Rotation, object switching and menu navigation stay locked until the matching Allow
		// calls at the end.
		R.get.objHolder.FreezeRotation();
		R.get.objHolder.FreezeSwitch();
		R.get.objHolder.FreezeGoMenu();

		if(interactionTooth != null) interactionTooth.Play();

		bool canAddIng = false;

		Vector3 posIng = Vector3.zero;

		IngredientSpooky toothPart = GameObject.Instantiate(toothPartPrefab).GetComponent<IngredientSpooky>();
		toothPart.transform.parent = this.transform;
		toothPart.transform.position = toothPartPrefab.transform.position;
		toothPart.transform.rotation = toothPartPrefab.transform.rotation;
		toothPart.transform.localScale = toothPartPrefab.transform.localScale;
		toothPart.Init("T");
		// This scale overrides the template scale copied above; later tweens grow it to 0.9, then
		// shrink it by 0.65 to about 0.59 on the way to its slot.
		toothPart.transform.localScale = Vector3.one * 0.8f;

		toothPart.gameObject.SetActive(false);
		
		transform.DORotate(new Vector3(-58.6f,-175.5f,-28.5f),0.4f).SetEase(Ease.OutQuad);

		yield return new WaitForSeconds(0.6f);

		toothPart.gameObject.SetActive(true);

		cap.DOLocalRotate(new Vector3(-30f,0f,0f),0.2f).SetEase(Ease.OutBounce);

		yield return new WaitForSeconds(0.3f);

		toothPart.transform.DOLocalMoveX(-2.14f, 0.8f).SetEase(Ease.InOutCubic).SetDelay(0.2f);
		toothPart.transform.DOLocalMoveY(-2.18f, 1f).SetEase(Ease.OutQuad);
		toothPart.transform.DOLocalMoveZ(0.76f, 1f).SetEase(Ease.OutQuad);
		toothPart.transform.DOScale(0.9f, 0.75f).SetEase(Ease.InSine).SetDelay(0.25f);
		toothPart.transform.DOLocalRotate(new Vector3(-12.5f,11.1f,35.7f),1f).SetEase(Ease.InOutQuad);
		// RemoveLeftIngredient runs now when no ingredient can be added, before NewIngredient is
		// asked for a position 1.3 s later.
		canAddIng = R.get.eventManager.CanAddIngredient();
		if(!canAddIng) {
			R.get.eventManager.RemoveLeftIngredient();
		}

		yield return new WaitForSeconds(1.3f);

		// NewIngredient returns the local position the tooth flies to; SetOnMenu runs only once it
		// arrives.
		posIng = R.get.eventManager.NewIngredient(toothPart);
		toothPart.transform.DOLocalMove(posIng, 0.5f).SetEase(Ease.OutSine).SetDelay(0.3f).OnComplete(toothPart.SetOnMenu);
		toothPart.transform.DOScale(new Vector3(toothPart.transform.localScale.x * 0.65f, toothPart.transform.localScale.y * 0.65f, toothPart.transform.localScale.z * 0.65f), 0.35f).SetDelay(0.3f);

		yield return new WaitForSeconds(0.3f);

		cap.DOLocalRotate(Vector3.zero,0.2f).SetEase(Ease.OutBounce);

		yield return new WaitForSeconds(0.3f);

		R.get.objHolder.AllowRotation();
		R.get.objHolder.AllowSwitch();
		R.get.objHolder.AllowGoMenu();

		okAnim = true;

	}

	/// <summary>
	/// Completion callback for both the cap close and the arm sequence.
	/// </summary>
	void resetSwitchs() {
		listLinks[0].Activate();

		isOpen = false;

		creatureBod.enabled = false;
		armMove.GetComponent<MeshRenderer>().enabled = false;
	}

	public override void OnStart (){
		base.OnStart();

		// Each start puts the moving arm back on its start pose and allows the tooth sequence
		// again.
		armMove.localPosition = arm0.localPosition;
		armMove.localRotation = arm0.localRotation;
		okAnim = true;

	}
	public override void OnRemove (){
		base.OnRemove();

	}
	private void Update (){
		base.Update();

		if(Input.GetKeyDown(KeyCode.C)) {

		}
		
	}

	protected override void MouseEnter (){
		
		R.get.SetCursorClick();
	}
	protected override void MouseExit (){
		
		R.get.SetCursorNormal();
	}

}
