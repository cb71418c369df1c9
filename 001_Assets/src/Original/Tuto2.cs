/*
 * Runs a tap-to-open tutorial prop. Init records the rest positions of the plates, button and
 * stick, pushes them into a closed pose, and swings both doors 105 degrees. A click tweens every
 * part back to its recorded pose, and the first link is activated once the first door finishes.
 * OnStart rewinds to the closed pose if the prop was opened, then starts a repeating hint
 * coroutine; OnRemove and GoSettings stop it, and EndSettings may restart it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class Tuto2 : ObjectBase {

	// PUBLIC VARS ---------------------------------------------------------
	
	// PRIVATE VARS ---------------------------------------------------------

	private Transform door1;
	private Transform door2;

	private Transform plate1;
	/// <summary>
	/// Rest z values are read before Init overwrites the positions, so OnClick has a target to
	/// tween back to.
	/// </summary>
	private float plate1IniPos;
	private Transform plate2;
	private float plate2IniPos;

	private Transform button;
	private float buttonIniPos;
	private Transform stick;
	private Vector3 iniStickScale;

	private MeshRenderer eyeMask;

	private AudioSource interactionClip;

	private bool open;
	private Collider col;
	/// <summary>
	/// Set by OnRemove; the hint coroutine polls it to end its loop.
	/// </summary>
	private bool removed;

//==========-----STANDART METHODS-----==========

	public override void Init(ObjectData _objectData){
		base.Init(_objectData);

		interactionClip = R.get.sound.Get(this.name, 3);

		col = transform.GetComponent<Collider>();

		door1 = transform.Find("tuto2_door1");
		door2 = transform.Find("tuto2_door2");

		plate1 = transform.Find("tuto2_plate1");
		plate1IniPos = plate1.localPosition.z;
		plate2 = transform.Find("tuto2_plate2");
		plate2IniPos = plate2.localPosition.z;

		button = transform.Find("tuto2_button");
		buttonIniPos = button.localPosition.z;
		stick = transform.Find("tuto2_button/tuto2_stick");
		iniStickScale = stick.localScale;

		eyeMask = transform.Find("tuto2_eyeMask").GetComponent<MeshRenderer>();
		eyeMask.enabled = false;

		open = false;
		door1.Rotate(Vector3.up*105f, Space.Self);
		door2.Rotate(Vector3.up*105f, Space.Self);
		
		plate1.localPosition = new Vector3(0f, 0f, -0.333f);
		plate2.localPosition = new Vector3(0f, 0f, -0.293f);

		button.localPosition = new Vector3(0f, 0f, -0.574f);
		stick.localScale = new Vector3(iniStickScale.x, iniStickScale.y, 0f);

		// The link stays off until activateSwitch runs after the door tween.
		listLinks[0].Deactivate();
	}

	public override void OnStart(){
		base.OnStart();
		removed = false;

		// Only rewinds after a click opened the prop; otherwise the Init pose is still in place,
		// and rotating the doors again would add another 105 degrees.
		if(open){
			open = false;
			eyeMask.enabled = false;
			door1.Rotate(Vector3.up*105f, Space.Self);
			door2.Rotate(Vector3.up*105f, Space.Self);
			
			plate1.localPosition = new Vector3(0f, 0f, -0.333f);
			plate2.localPosition = new Vector3(0f, 0f, -0.293f);

			button.localPosition = new Vector3(0f, 0f, -0.574f);
			stick.localScale = new Vector3(1f, 1f, 0f);


			listLinks[0].Deactivate();
			col.enabled = true;
		}


		// Started by name so that StopCoroutine with the same string can stop it.
		StartCoroutine("Tuto2Hint");
	}

	public override void OnRemove(){
		base.OnRemove();
		removed=true;
		StopCoroutine("Tuto2Hint");
		R.get.tutoHelpers.reset();
	}

	/// <summary>
	/// First hint after 3.5 seconds, then one every 4 seconds until removed: a tap while closed, a
	/// swipe once open.
	/// </summary>
	IEnumerator Tuto2Hint(){
		yield return new WaitForSeconds(3.5f);
		if(!removed){
			if(open){
				R.get.tutoHelpers.swipeWithEyeAnim();

			} else{

				R.get.tutoHelpers.tapAnim();
			}

		}
		yield return new WaitForSeconds(4f);
		while (!removed){
			if(open){
				R.get.tutoHelpers.swipeWithEyeAnim();

			} else{
				R.get.tutoHelpers.tapAnim();

			}
			yield return new WaitForSeconds(4f);		
		}

	}

	public override void GoSettings(){

		StopCoroutine("Tuto2Hint");
	}

	public override void EndSettings(){
		if(R.get.saveManager.seenTuto<2){
			StartCoroutine("Tuto2Hint");
		}
	}

	protected override void OnClick(){
		base.OnClick();
		if(!open){		
			// Disabling the collider keeps further clicks from reaching this object while the open
			// sequence plays.
			col.enabled = false;

			open = true;
			eyeMask.enabled = true;
			// Door1's one-second tween calls activateSwitch on completion, so the link turns on
			// only after the door settles.
			door1.DOLocalRotate(new Vector3(0f,-105f,0f),1f, RotateMode.Fast).SetEase(Ease.OutBounce).OnComplete(activateSwitch);
			door2.DOLocalRotate(new Vector3(0f,-75f,180f),1f).SetEase(Ease.OutBounce);

			button.DOLocalMoveZ(buttonIniPos, 0.5f).SetEase(Ease.InOutBack);
			plate1.DOLocalMoveZ(plate1IniPos, 0.5f).SetEase(Ease.InOutBack);
			plate2.DOLocalMoveZ(plate2IniPos, 0.5f).SetEase(Ease.InOutBack);
			stick.DOScale(iniStickScale, 0.5f).SetEase(Ease.InOutBack);

			interactionClip.Play();
		}


	}

	void activateSwitch(){
		listLinks[0].Activate();
	}
	

	protected override void MouseEnter(){
		R.get.SetCursorClick();
	}

	protected override void MouseExit(){
		R.get.SetCursorNormal();
	}
}
