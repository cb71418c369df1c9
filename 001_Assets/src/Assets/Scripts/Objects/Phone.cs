/*
 * Runs a phone object with a numpad that checks a dialled code and plays tweened reactions. Init
 * wires every PhoneButton child of "Numpad" to this phone. AddNumber and Validation are public
 * entry points that append digits and then check them. A correct code together with
 * DidGetAllSecretsBase runs PlayAnimYes, which detaches combi and sets onCombi, so the next
 * QuitFocus goes through LeaveCombiFocus. Any other input runs PlayAnimNo, which returns the phone
 * to its focus pose. PhoneHint runs only while seenTuto is below 4, and each animation brackets
 * its work with objHolder FreezeFocus and AllowFocus.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(Collider))]
[RequireComponent(typeof(Animator))]
public class Phone : ObjectBase
{
	/// <summary>
	/// The three clips come from sound indices 3, 4 and 5 for this object's name: key press
	/// (PlayKeySound), wrong code (PlayAnimNo) and right code (PlayAnimYes).
	/// </summary>
	private AudioSource interactionClip1;
	private AudioSource interactionClip2;
	private AudioSource interactionClip3;

	private Animator animator;
	private float lengthAnim;
	/// <summary>
	/// Set true at the start of PlayAnimNo and PlayAnimYes, and cleared at the end of PlayAnimNo or
	/// by LeaveCombiFocus after a success.
	/// </summary>
	public bool playingAnim;

	/// <summary>
	/// Ends the PhoneHint loop; OnRemove also stops the coroutine directly.
	/// </summary>
	private bool removed;

	private Collider col;

	/// <summary>
	/// Accumulated digits, cleared in OnStart and after every Validation, so each attempt starts
	/// empty.
	/// </summary>
	private string fullNumber;
	private string goalNumber = "530438617";

	private List<PhoneButton> listButtons;

	private Transform combi;
	private Transform handle;

	private Transform comicBubble;

	/// <summary>
	/// Set by PlayAnimYes so that QuitFocus reassembles the phone through LeaveCombiFocus instead
	/// of a plain quit.
	/// </summary>
	private bool onCombi;

	public override void Init(ObjectData _objectData)
	{
		base.Init(_objectData);

		interactionClip1 = R.get.sound.Get(name, 3);
		interactionClip2 = R.get.sound.Get(name, 4);
		interactionClip3 = R.get.sound.Get(name, 5);

		lengthAnim = .85f;

		playingAnim = false;

		listFocusAngles = new List<Vector3>();
		// PlayAnimNo reuses this single angle as listFocusAngles[0] to restore the focus pose.
		listFocusAngles.Add(new Vector3(9, 172, -95));

		col = transform.GetComponent<Collider>();

		fullNumber = string.Empty;

		listButtons = new List<PhoneButton>();
		Transform buttonContainer = transform.Find("Numpad");
		// Children without a PhoneButton are skipped, and each kept button is given this phone
		// through Init.
		for (int i = 0; i < buttonContainer.GetChildCount(); i++)
		{
			if (buttonContainer.GetChild(i).GetComponent<PhoneButton>())
			{
				PhoneButton b = buttonContainer.GetChild(i).GetComponent<PhoneButton>();
				b.Init(this);
				listButtons.Add(b);
			}
		}

		combi = transform.Find("phone_combi");
		handle = transform.Find("phone_handle");

		// The bubble is combi's first child and stays hidden until PlayAnimYes shows it.
		comicBubble = combi.GetChild(0);
		comicBubble.GetComponent<MeshRenderer>().enabled = false;

		baseVolumeLoop = .8f;
	}
				
	protected override void OnClick()
	{
		base.OnClick();

		if (!onFocus)
		{
			for (int i = 0; i < listButtons.Count; i++)
			{
				listButtons[i].Enable();
			}

			// The collider stays off while focused and is switched back on by QuitFocus or
			// LeaveCombiFocus.
			col.enabled = false;

			transform.DOMove(new Vector3(-.42f, .3f, -.2f), .01f);
			// Mobile uses a focus scale of 6.3 instead of 4.7, and PlayAnimNo repeats the same
			// pair to restore it.
			if (R.get.mobile)
			{
				SetFocus(6.3f);
			}
			else
			{
				SetFocus(4.7f);
			}

			// The hint is suspended during focus; QuitFocus restarts it if the tutorial counter is
			// still below 4.
			StopCoroutine("PhoneHint");
		}
	}

	public override void QuitFocus()
	{
		// After a correct code the phone body has been scaled to zero and moved away, so the combi
		// must be brought back before the base quit runs.
		if (onCombi)
		{
			for (int i = 0; i < listButtons.Count; i++)
			{
				listButtons[i].Disable();
			}

			StartCoroutine("LeaveCombiFocus");
		}
		else
		{
			base.QuitFocus();

			for (int i = 0; i < listButtons.Count; i++)
			{
				listButtons[i].Disable();
			}

			if (R.get.saveManager.seenTuto < 4)
			{
				StartCoroutine("PhoneHint");
			}
			transform.DOLocalMove(Vector3.zero, .10f).SetEase(Ease.InOutSine);
			col.enabled = true;
		}
	}

	public override void OnStart()
	{
		base.OnStart();

		R.get.uiManager.ResetPulseFocus();
		removed = false;

		fullNumber = string.Empty;

		// While the tutorial counter is below 4, the phone starts unclickable with the hint
		// running.
		if (R.get.saveManager.seenTuto < 4)
		{
			StartCoroutine("PhoneHint");
			col.enabled = false;
		}
		else
		{
			col.enabled = true;
		}
	}

	public override void OnRemove()
	{
		base.OnRemove();
		R.get.tutoHelpers.reset();

		removed = true;
		StopCoroutine("PhoneHint");
	}

	private IEnumerator PhoneHint()
	{
		yield return new WaitForSeconds(3.4f);
		// The removed flag is only checked every 4 seconds, which is why OnRemove also stops the
		// coroutine by name.
		while (!removed)
		{
			R.get.tutoHelpers.swipeWithPhoneAnim();
			yield return new WaitForSeconds(4f);
		}
	}

	public void AddNumber(int buttonID)
	{
		// Concatenating with a string turns the id into its decimal text, so pressing 5 then 3
		// gives "53".
		fullNumber += string.Empty + buttonID;
	}

	public override void GoMap()
	{
		base.GoMap();
		StopCoroutine("PhoneHint");
	}

	public override void EndMap()
	{
		base.EndMap();
		if (R.get.saveManager.seenTuto < 4)
		{
			StartCoroutine("PhoneHint");
		}
	}


	public void Validation()
	{
		// Both an exact string match and all base secrets are required; otherwise the wrong-code
		// animation plays.
		if (fullNumber == goalNumber && R.get.saveManager.DidGetAllSecretsBase())
		{
			StartCoroutine("PlayAnimYes");
		}
		else
		{
			StartCoroutine("PlayAnimNo");
		}

		fullNumber = string.Empty;
	}

	void Update()
	{
		base.Update();
	}

	private IEnumerator LeaveCombiFocus()
	{
		R.get.objHolder.FreezeFocus();
		transform.DOScale(1.7f, .42f).SetEase(Ease.OutQuad);
		transform.DOLocalMove(Vector3.zero, .42f).SetEase(Ease.InOutSine);
		onCombi = false;
		col.enabled = true;

		// The original bubble scale is saved before the bubble shrinks to zero and is restored
		// after it is hidden, because PlayAnimYes reads localScale.x as its target.
		float bubbleScale = comicBubble.localScale.x;
		comicBubble.DOScale(0f, .35f).SetEase(Ease.InOutQuad);

		yield return new WaitForSeconds(.1f);

		// Re-parenting has to come before the local tweens, since PlayAnimYes detached combi and
		// zero local values would otherwise mean the world origin.
		combi.parent = transform;

		combi.DOLocalRotate(Vector3.zero, .35f).SetEase(Ease.InOutQuad);
		combi.DOLocalMove(Vector3.zero, .35f).SetEase(Ease.InOutQuad);
		combi.DOScale(1f, .35f).SetEase(Ease.OutSine);

		yield return new WaitForSeconds(.4f);

		comicBubble.GetComponent<MeshRenderer>().enabled = false;
		comicBubble.localScale = Vector3.one * bubbleScale;

		playingAnim = false;

		R.get.objHolder.AllowFocus();

		saveAngleBeforeFocus = new Vector3(44, -156, -93);
		base.QuitFocus();
	}

	private IEnumerator PlayAnimNo()
	{
		R.get.objHolder.FreezeFocus();
		transform.DORotate(new Vector3(16.3f, -168.2f, -90.6f), .27f).SetEase(Ease.InOutQuad).SetDelay(.1f);
		transform.DOScale(1.7f, .23f).SetEase(Ease.InOutSine).SetDelay(.1f);
		playingAnim = true;

		yield return new WaitForSeconds(.6f);
		interactionClip2.Play();

		// Lifts the receiver by -0.8 here, against -1.3 in PlayAnimYes.
		combi.DOLocalMoveX(-.8f, .4f).SetEase(Ease.OutQuad);
		combi.DOLocalRotate(new Vector3(4.6f, -4.7f, -8.8f), .35f).SetEase(Ease.InOutSine).SetDelay(.05f);

		yield return new WaitForSeconds(1f);

		// Drops the receiver slightly past rest (0.12), with the handle nudged, then both settle
		// to 0 after a 0.2 s delay.
		combi.DOLocalMoveX(.12f, .2f).SetEase(Ease.InQuad);
		handle.DOLocalMoveX(.12f, .08f).SetEase(Ease.OutQuad).SetDelay(.12f);

		combi.DOLocalMoveX(.0f, .17f).SetEase(Ease.InOutQuad).SetDelay(.2f);
		handle.DOLocalMoveX(.0f, .17f).SetEase(Ease.InOutQuad).SetDelay(.2f);
		combi.DOLocalRotate(Vector3.zero , .12f).SetEase(Ease.InOutSine).SetDelay(.05f);


		yield return new WaitForSeconds(.9f);

		// Returns to the same angle and scale that OnClick set, so the phone is ready for another
		// attempt.
		transform.DORotate(listFocusAngles[0], .25f).SetEase(Ease.InOutQuad);
		if (R.get.mobile)
		{
			transform.DOScale(6.3f, .23f).SetEase(Ease.InOutSine).SetDelay(.1f);
		}
		else
		{
			transform.DOScale(4.7f, .23f).SetEase(Ease.InOutSine).SetDelay(.1f);
		}

		yield return new WaitForSeconds(.25f);

		R.get.objHolder.AllowFocus();

		playingAnim = false;
	}

	private IEnumerator PlayAnimYes()
	{
		onCombi = true;
		R.get.objHolder.FreezeFocus();
		transform.DORotate(new Vector3(16.3f, -168.2f, -90.6f), .27f).SetEase(Ease.InOutQuad).SetDelay(.1f);
		transform.DOScale(1.7f, .23f).SetEase(Ease.InOutSine).SetDelay(.1f);
		playingAnim = true;

		yield return new WaitForSeconds(.6f);
		interactionClip3.Play();

		combi.DOLocalMoveX(-1.3f, .4f).SetEase(Ease.OutQuad);
		combi.DOLocalRotate(new Vector3(4.6f, -4.7f, -8.8f), .35f).SetEase(Ease.InOutSine).SetDelay(.05f);

		yield return new WaitForSeconds(1.2f);
		// Detaching keeps combi from shrinking with the phone, which scales to zero below; the
		// world-space tweens that follow rely on this.
		combi.parent = null;

		combi.DORotate(new Vector3(1.47f, -148.0f, 149f), .40f).SetEase(Ease.InOutQuad);
		combi.DOMove(new Vector3(-.17f, -.65f, .83f), .4f).SetEase(Ease.InOutQuad);
		combi.DOScale(2.75f, .4f).SetEase(Ease.OutSine);

		transform.DOScale(.0f, .25f).SetEase(Ease.OutQuad);
		transform.DOMove(new Vector3(2.3f, -1.23f, -.5f), .2f).SetEase(Ease.OutQuad);

		yield return new WaitForSeconds(.4f);

		// The bubble starts at zero scale and tilted 45 degrees, then bounces back to its saved
		// rotation and scale.
		Vector3 bubbleRot = comicBubble.localEulerAngles;
		float bubbleScale = comicBubble.localScale.x;

		comicBubble.localScale = Vector3.zero;
		comicBubble.Rotate(-Vector3.forward * 45);
		comicBubble.GetComponent<MeshRenderer>().enabled = true;

		comicBubble.DOLocalRotate(bubbleRot, 1.3f).SetEase(Ease.OutBounce);
		comicBubble.DOScale(bubbleScale, .4f).SetEase(Ease.OutQuad);

		// The two waits give 2.2 s after the bubble appears before a fixed address is passed to
		// Application.OpenURL.
		yield return new WaitForSeconds(1f);

		yield return new WaitForSeconds(1.2f);
		Application.OpenURL("http://secret-page.example/hidden");

		// playingAnim and onCombi stay set here; they are cleared only when LeaveCombiFocus runs
		// on quit.
		R.get.objHolder.AllowFocus();
	}

	public void PlayKeySound()
	{
		interactionClip1.Play();
	}

	protected override void MouseEnter()
	{
		R.get.SetCursorFocus();
	}

	protected override void MouseExit()
	{
		R.get.SetCursorNormal();
	}
}
