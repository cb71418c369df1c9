/*
 * Drives a lock tutorial that needs focus. A first click focuses the prop and swaps colliders so
 * the child locks and button can be clicked; QuitFocus swaps them back. Each lock reports to
 * checkButton when tapped. While any lock is still locked, those locks shake. Once all are open,
 * the lobes tilt, then flipDiscs and deployPlates run as chained tween callbacks and finally
 * activate both links. Init stores each moving part with its rest pose and sets up the hidden
 * pose, OnStart restores that pose after an open, and a name-started hint coroutine points at the
 * next lock.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class Tuto3 : ObjectBase {

	// PUBLIC VARS ---------------------------------------------------------
	
	// PRIVATE VARS ---------------------------------------------------------
	private AudioSource blockedInteraction;
	private AudioSource unlock;
	private AudioSource finalOpen;

	private tuto3_lock[] locks;
	private tuto3_button button;
	private MeshRenderer eyeHide;

	/// <summary>
	/// Keyed by short part names; each entry holds a rest rotation, position or scale depending on
	/// the part, read in Init before the closed pose is applied.
	/// </summary>
	private Dictionary<string, TransformIni> dictionary;

	private bool open;
	private bool removed;

//==========-----STANDART METHODS-----==========

	public override void Init(ObjectData _objectData){
		base.Init(_objectData);

		blockedInteraction = R.get.sound.Get(this.name, 3);
		unlock = R.get.sound.Get(this.name, 4);
		finalOpen = R.get.sound.Get(this.name, 5);

		listFocusAngles = new List<Vector3>();
		listFocusAngles.Add(new Vector3(60f,5f,72f));
		
		dictionary = new Dictionary<string, TransformIni>();
		dictionary.Add("lobe1",new TransformIni(transform.Find("tuto3_lobe1"), transform.Find("tuto3_lobe1").localEulerAngles));
		dictionary.Add("lobe2",new TransformIni(transform.Find("tuto3_lobe2"), transform.Find("tuto3_lobe2").localEulerAngles));
		dictionary.Add("discL",new TransformIni(transform.Find("tuto3_discL"), transform.Find("tuto3_discL").localEulerAngles));
		dictionary.Add("plate1L",new TransformIni(transform.Find("tuto3_discL/tuto3_plate1L"),transform.Find("tuto3_discL/tuto3_plate1L").localPosition));
		dictionary.Add("plate2L",new TransformIni(transform.Find("tuto3_discL/tuto3_plate2L"),transform.Find("tuto3_discL/tuto3_plate2L").localPosition));
		dictionary.Add("stickL",new TransformIni(transform.Find("tuto3_discL/tuto3_plate1L/tuto3_stickL"),transform.Find("tuto3_discL/tuto3_plate1L/tuto3_stickL").localScale));
		dictionary.Add("discR",new TransformIni(transform.Find("tuto3_discR"), transform.Find("tuto3_discR").localEulerAngles));
		dictionary.Add("plate1R",new TransformIni(transform.Find("tuto3_discR/tuto3_plate1R"),transform.Find("tuto3_discR/tuto3_plate1R").localPosition));
		dictionary.Add("plate2R",new TransformIni(transform.Find("tuto3_discR/tuto3_plate2R"),transform.Find("tuto3_discR/tuto3_plate2R").localPosition));
		dictionary.Add("stickR",new TransformIni(transform.Find("tuto3_discR/tuto3_plate1R/tuto3_stickR"),transform.Find("tuto3_discR/tuto3_plate1R/tuto3_stickR").localScale));

		// Children are initialised from here; each lock's Init reads its child name and
		// repositions itself.
		locks = GetComponentsInChildren<tuto3_lock>();
		foreach(tuto3_lock l in locks){
			l.Init();
		}
		button=GetComponentInChildren<tuto3_button>();
		button.Init();

		eyeHide = transform.Find("tuto3_eyeHide").GetComponent<MeshRenderer>();


		open = false;

		// Discs start half a turn past rest, and flipDiscs adds -180 on Y to bring them back.
		// Plates are offset along x and sticks flattened to zero x scale until deployPlates tweens
		// them to the stored values.
		dictionary["discL"].obj.localEulerAngles = dictionary["discL"].iniVect + Vector3.up*180;
		dictionary["discR"].obj.localEulerAngles = dictionary["discR"].iniVect + Vector3.up*180;
		
		dictionary["plate1L"].obj.localPosition = new Vector3(0.2f, 0f, 0f);
		dictionary["plate2L"].obj.localPosition = new Vector3(0.1f, 0f, 0f);
		dictionary["stickL"].obj.localScale = new Vector3(0f, dictionary["stickL"].iniVect.y, dictionary["stickL"].iniVect.z);
	
		dictionary["plate1R"].obj.localPosition = new Vector3(0.2f, 0f, 0f);
		dictionary["plate2R"].obj.localPosition = new Vector3(0.1f, 0f, 0f);
		dictionary["stickR"].obj.localScale = new Vector3(0f, dictionary["stickR"].iniVect.y, dictionary["stickR"].iniVect.z);
		
	}

	public override void OnStart(){
		base.OnStart();
		removed = false;

		// Rewinds only after a full open: locks flip their child and label by another 180 degrees,
		// undoing the half turn they added when unlocked.
		if(open){
			eyeHide.enabled = true;
			open = false;
			button.open = false;
			foreach(tuto3_lock l in locks){
				l.unlocked = false;
				l.transform.GetChild(0).Rotate(Vector3.up*180f, Space.Self);
				l.transform.Find("tuto3_lock/Canvas/Text").Rotate(Vector3.right*180f, Space.Self);
			}
			dictionary["lobe1"].obj.localEulerAngles = dictionary["lobe1"].iniVect;
			dictionary["lobe2"].obj.localEulerAngles = dictionary["lobe2"].iniVect;
			dictionary["discL"].obj.localEulerAngles = dictionary["discL"].iniVect + Vector3.up*180;
			dictionary["discR"].obj.localEulerAngles = dictionary["discR"].iniVect + Vector3.up*180;
			dictionary["plate1L"].obj.localPosition = new Vector3(0.2f, 0f, 0f);
			dictionary["plate2L"].obj.localPosition = new Vector3(0.1f, 0f, 0f);
			dictionary["stickL"].obj.localScale = new Vector3(0f, dictionary["stickL"].iniVect.y, dictionary["stickL"].iniVect.z);
			dictionary["plate1R"].obj.localPosition = new Vector3(0.2f, 0f, 0f);
			dictionary["plate2R"].obj.localPosition = new Vector3(0.1f, 0f, 0f);
			dictionary["stickR"].obj.localScale = new Vector3(0f, dictionary["stickR"].iniVect.y, dictionary["stickR"].iniVect.z);
		}

		listLinks[0].Deactivate();
		listLinks[1].Deactivate();
		StartCoroutine("Tuto3Hint");
	}

	public override void OnRemove(){
		base.OnRemove();
		removed = true;
		R.get.tutoHelpers.reset();
		// Kills the delayed pulse calls by id so they cannot fire after removal.
		DOTween.Kill("TutoPulseFocus");
		StopCoroutine("Tuto3Hint");
	}

	/// <summary>
	/// Runs every 4.2 seconds after a 3.5-second wait. When unfocused it shows a tap or a swipe.
	/// When focused and closed, it taps the first lock still locked in array order, passing its
	/// index, or index 4 at Vector3.zero once all four are open. Focused and open shows nothing.
	/// Needs at least four locks.
	/// </summary>
	IEnumerator Tuto3Hint(){
		yield return new WaitForSeconds(3.5f);

		while (!removed){
			if(!onFocus){
				if(open){
					R.get.tutoHelpers.swipeWithEyeAnim();

				} else{
					R.get.tutoHelpers.tapAnim();

				}
			} else{
				if(!open){
					if(!locks[0].unlocked){
						R.get.tutoHelpers.TapAtPosition(locks[0].transform.position,0);			
					} else if (!locks[1].unlocked){
						R.get.tutoHelpers.TapAtPosition(locks[1].transform.position,1);
					} else if (!locks[2].unlocked){
						R.get.tutoHelpers.TapAtPosition(locks[2].transform.position,2);
					} else if (!locks[3].unlocked){
						R.get.tutoHelpers.TapAtPosition(locks[3].transform.position,3);
					} else {
						R.get.tutoHelpers.TapAtPosition(Vector3.zero,4);
					}
				}

			}
			yield return new WaitForSeconds(4.2f);		
		}

	}

	protected override void OnClick(){
		base.OnClick();
		if(!onFocus){

			if(!R.get.mobile){
				R.get.uiManager.HideQuitAndSettings();
			}

			if(!open){
				// Restarting the coroutine resets its timer, so the focused hints begin after the
				// 3.5-second wait.
				StopCoroutine("Tuto3Hint");
				StartCoroutine("Tuto3Hint");
				SetFocus(2f);
				// While focused, the prop's own SphereCollider is off and the locks' and button's
				// are on, so clicks reach the children; QuitFocus reverses all three.
				foreach(tuto3_lock l in locks){
					l.GetComponent<SphereCollider>().enabled=true;
				}

				button.GetComponent<SphereCollider>().enabled = true;
				this.GetComponent<SphereCollider>().enabled=false;
				R.get.uiManager.TutoShowQuitFocus();
			} else{
				// Once open, focusing skips the collider swap and schedules the focus pulse 0.8
				// seconds later under the id that OnRemove kills.
				DOVirtual.DelayedCall(0.8f, ()=>{R.get.uiManager.StartPulseFocus();}).SetId("TutoPulseFocus");
				SetFocus(2f);
				StopCoroutine("Tuto3Hint");
				StartCoroutine("Tuto3Hint");
			}

		}
	}

	public override void QuitFocus(){
		base.QuitFocus();
		this.GetComponent<SphereCollider>().enabled=true;
		foreach(tuto3_lock l in locks){
			l.GetComponent<SphereCollider>().enabled=false;
		}
		button.GetComponent<SphereCollider>().enabled=false;

		if(!R.get.mobile){
			R.get.uiManager.ShowQuitAndSettings();
		}
	}

	/// <summary>
	/// Called by each lock right after it unlocks, so it runs once per lock; it opens only when
	/// every lock in the array is unlocked. Example: with three of four unlocked, the remaining
	/// lock's parent punches back and its particles play, and the lobes nod 5 degrees and back.
	/// </summary>
	public void checkButton(){
		bool unlocked = true;
		foreach (tuto3_lock l in locks){
			if(!l.unlocked){
				unlocked = false;
			}
		}
		if(unlocked){
			iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.Success);
			open = true;
			button.open = true;
			eyeHide.enabled = false;

			// The lobes get +10 degrees over 0.3 s, then +80 more starting at 0.4 s, ending 90
			// degrees from rest at 1.0 s; lobe2's completion starts flipDiscs.
			dictionary["lobe1"].obj.DOLocalRotate(Vector3.right*10, 0.3f, RotateMode.LocalAxisAdd).SetEase(Ease.OutElastic);
			dictionary["lobe2"].obj.DOLocalRotate(Vector3.right*10, 0.3f, RotateMode.LocalAxisAdd).SetEase(Ease.OutElastic);
			dictionary["lobe1"].obj.DOLocalRotate(Vector3.right*80, 0.6f, RotateMode.LocalAxisAdd).SetEase(Ease.InQuad).SetDelay(0.4f);
			dictionary["lobe2"].obj.DOLocalRotate(Vector3.right*80, 0.6f, RotateMode.LocalAxisAdd).SetEase(Ease.InQuad).SetDelay(0.4f).OnComplete(flipDiscs);
			finalOpen.Play();
			
			// 2.6 s lands after the whole chain: the discs end near 1.6 s and the delayed plates
			// at 2.15 s.
			DOVirtual.DelayedCall(2.6f, ()=>{R.get.uiManager.StartPulseFocus();}).SetId("TutoPulseFocus");

		} else{

			foreach(tuto3_lock l in locks){
				if(!l.unlocked){
					l.transform.parent.DOPunchPosition(-Vector3.forward*0.05f, 0.8f, 0, 1, false).SetEase(Ease.OutBounce);
					l.GetComponentInChildren<ParticleSystem>().Play();
				}
			}
			dictionary["lobe1"].obj.DOLocalRotate(Vector3.right*5, 0.3f, RotateMode.LocalAxisAdd).SetEase(Ease.OutBounce);
			dictionary["lobe2"].obj.DOLocalRotate(Vector3.right*5, 0.3f, RotateMode.LocalAxisAdd).SetEase(Ease.OutBounce);
			// The -5 rotation starts at 0.35 s, just after the +5 one ends at 0.3 s, so the lobes
			// return to where they started.
			dictionary["lobe1"].obj.DOLocalRotate(Vector3.right*-5, 0.3f, RotateMode.LocalAxisAdd).SetEase(Ease.OutBounce).SetDelay(0.35f);
			dictionary["lobe2"].obj.DOLocalRotate(Vector3.right*-5, 0.3f, RotateMode.LocalAxisAdd).SetEase(Ease.OutBounce).SetDelay(0.35f);
			// PlayOneShot lets repeated failures overlap instead of restarting the clip.
			blockedInteraction.PlayOneShot(blockedInteraction.clip);
		}
	}

	/// <summary>
	/// Adds -180 on Y to undo the half turn from Init; discR's completion starts deployPlates.
	/// </summary>
	void flipDiscs(){
		dictionary["discL"].obj.DOLocalRotate(-Vector3.up*180, 0.6f, RotateMode.LocalAxisAdd).SetEase(Ease.OutQuad);
		dictionary["discR"].obj.DOLocalRotate(-Vector3.up*180, 0.6f, RotateMode.LocalAxisAdd).SetEase(Ease.OutQuad).OnComplete(deployPlates);

	}

	/// <summary>
	/// Moves plates and scales sticks back to their recorded rest values, with the second plates
	/// 0.15 s behind, and activates both links at once without waiting for the tweens.
	/// </summary>
	void deployPlates(){

		dictionary["plate1L"].obj.DOLocalMove(dictionary["plate1L"].iniVect, 0.4f).SetEase(Ease.InOutQuad);
		dictionary["stickL"].obj.DOScale(dictionary["stickL"].iniVect, 0.4f).SetEase(Ease.InOutQuad);

		dictionary["plate2L"].obj.DOLocalMove(dictionary["plate2L"].iniVect, 0.4f).SetEase(Ease.InOutQuad).SetDelay(0.15f);

		dictionary["plate1R"].obj.DOLocalMove(dictionary["plate1R"].iniVect, 0.4f).SetEase(Ease.InOutQuad);
		dictionary["stickR"].obj.DOScale(dictionary["stickR"].iniVect, 0.4f).SetEase(Ease.InOutQuad);
		dictionary["plate2R"].obj.DOLocalMove(dictionary["plate2R"].iniVect, 0.4f).SetEase(Ease.InOutQuad).SetDelay(0.15f);

		listLinks[0].Activate();
		listLinks[1].Activate();
	
	}

	public void PlayLockSound(){
		unlock.Play();
	}

	protected override void MouseEnter(){
		R.get.SetCursorFocus();
	}

	protected override void MouseExit(){
		R.get.SetCursorNormal();
	}

	/// <summary>
	/// Stops hints while settings are shown; EndSettings restarts them from the initial wait only
	/// if seenTuto is below 2.
	/// </summary>
	public override void GoSettings(){

		StopCoroutine("Tuto3Hint");
	}

	public override void EndSettings(){
		if(R.get.saveManager.seenTuto<2){
			StartCoroutine("Tuto3Hint");
		}
	}

}
