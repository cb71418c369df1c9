/*
 * Runs a TV that the player turns on by focusing on it and pressing its buttons. A click focuses
 * the set and enables the button colliders, and each TVbutton reports back through ButtonPressed.
 * That leads either to Validation, which boots the picture from TVcam's render texture and leaves
 * focus, or to WrongChannel, which shows the picture briefly and then turns it off again. The
 * screen effects share screenMat, currentOffset and the "screenbump" tween id, and Reset returns
 * all of them to the off state.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;


public class TV : ObjectBase {

	Material screenMat;
	public Texture2D screenIdleTexture;
	public RenderTexture screenRenderTexture;
	List<Transform> buttons;
	BoxCollider col;
	/// <summary>
	/// Counts presses during one focus; QuitFocus and Reset set it back to zero.
	/// </summary>
	int nbButtonPressed = 0;
	int goodButtonID = 0;
	Camera TVcam;
	bool isOn = false;

	Vector3 currentOffset = Vector3.zero;

	AudioSource interactionClip;
	AudioSource tvOffClip;
	AudioSource buttonClip;

	public TV() {

    }

	public override void Init (ObjectData _objectData){
		base.Init (_objectData);
		interactionClip = R.get.sound.Get(name, 3);
		tvOffClip = R.get.sound.Get(name, 4);
		buttonClip = R.get.sound.Get(name, 5);

		isOn = false;
		screenMat = transform.Find("TVscreen").GetComponent<MeshRenderer> ().sharedMaterial;
		TVcam = GameObject.Find ("TVCamera").GetComponent<Camera> ();
		buttons = new List<Transform> ();
		Transform cont = transform.Find ("ButtonCont");

		for (int i = 0; i < cont.GetChildCount (); i++) {
			buttons.Add (cont.GetChild (i));
			// Each button gets this TV and its index, which comes back as buttonID; its collider
			// stays off until the TV is focused.
			buttons [i].GetComponent<TVbutton> ().Init (this, i);
			buttons [i].GetComponent<SphereCollider> ().enabled = false;
		}
		col = GetComponent<BoxCollider> ();

		listFocusAngles = new List<Vector3>();
		listFocusAngles.Add(new Vector3(-84f,11,68f));
		// Reset uses screenMat and TVcam, so it has to run after both are found above.
		Reset ();
		baseVolumeLoop = 0.8f;
	}

	public override void OnStart() {
		base.OnStart ();
		if (R.get.saveManager.seenTuto < 4) {
			R.get.saveManager.TutoProgress (4);
		}
		Reset ();
	}

	public override void OnRemove() {
		base.OnRemove ();
		StopAllCoroutines ();
		TVcam.enabled = false;
	}

    //Sound for buttons
	public void PlayKeySound() {
		buttonClip.PlayOneShot(buttonClip.clip);
	}

    //Reset TV state (TV off)
	void Reset() {
		isOn = false;
		DOTween.Kill ("screenbump");
		screenMat.SetTexture ("_MainTex", screenIdleTexture);
		screenMat.SetTextureOffset("_MainTex", Vector2.zero);
		currentOffset = Vector3.zero;
		// 0.01 is the faint idle static level that the off animations also fade back to.
		screenMat.SetFloat ("_static", 0.01f);
		TVcam.enabled = false;
		nbButtonPressed = 0;
	}

	protected override void OnClick (){
		base.OnClick ();
		if (!onFocus) {
			if (isOn) {
				isOn = false;
				StartCoroutine ("resetTexture");
			} else {
				// Focusing disables the body collider so that clicks reach the button colliders
				// enabled below.
				SetFocus (1.9f);
				col.enabled = false;
				//random button which is correct, random everytime
				goodButtonID = UnityEngine.Random.Range (0, buttons.Count);
				for (int i = 0; i < buttons.Count; i++) {
					buttons [i].GetComponent<SphereCollider> ().enabled = true;
				}
			}
		}
	}

	//Video good finished
	public void Validation(){
		isOn = true;
		StopAllCoroutines ();
		screenMat.SetTextureOffset ("_MainTex", Vector2.zero);
		screenMat.DOFloat (0, "_static", 0.2f).SetEase (Ease.OutQuad);
		DOTween.Kill ("screenbump");
		StartCoroutine ("bootTexture");
		interactionClip.Play ();
		// Set before QuitFocus so the value is already in place when base.QuitFocus runs.
		saveAngleBeforeFocus = new Vector3 (-82f, 140f, -39f);

		QuitFocus ();
	}

    //Wrong channel, anim
	public void WrongChannel() {
		StopAllCoroutines ();
		screenMat.SetTextureOffset ("_MainTex", Vector2.zero);
		screenMat.SetTextureOffset ("_noiseTex", new Vector2(0, UnityEngine.Random.Range(0f, 1f)));
		DOTween.Kill ("screenbump");

		currentOffset = Vector3.zero;
		screenMat.DOFloat (UnityEngine.Random.Range(0.8f, 1f), "_static", 0.2f).SetEase (Ease.OutQuad);
		StartCoroutine ("animAndSwapTex");
	}

	public override void QuitFocus() {
		base.QuitFocus ();
		R.get.uiManager.HideFocusMenu ();
		R.get.uiManager.ShowButtonMap ();

		col.enabled = true;
		for (int i = 0; i < buttons.Count; i++) {
			buttons[i].GetComponent<SphereCollider> ().enabled = false;
		}
		nbButtonPressed = 0;
	}

	IEnumerator animAndSwapTex() {
		DOTween.Punch(() => currentOffset, x => currentOffset = x, Vector3.up, 0.3f, 12, 0.7f).SetId("screenbump");
		float t = Time.time;
		while(Time.time - t < 0.15f) {
			// A punch of one unit on currentOffset becomes a shake of at most about 0.1 in texture
			// offset, copied into the material every frame for 0.15 s.
			screenMat.SetTextureOffset ("_MainTex", currentOffset * 0.1f);
			yield return null;
		}

		TVcam.enabled = true;
		// Waits one frame after enabling TVcam so that it has rendered into screenRenderTexture
		// before the screen shows it.
		yield return null;
		screenMat.SetTexture ("_MainTex", screenRenderTexture);
		while(Vector3.Distance(currentOffset, Vector3.zero) > 0.01f) {
			screenMat.SetTextureOffset ("_MainTex", currentOffset * 0.1f);
			yield return null;
		}
		// The wrong channel stays visible for 2.5 s before the off sound and the shutdown shake.
		yield return new WaitForSeconds (2.5f);
		tvOffClip.Play ();

		DOTween.Punch(() => currentOffset, x => currentOffset = x, Vector3.up, 1f, 4, 0.7f).SetId("screenbump");
		t = Time.time;
		while(Time.time - t < 0.2f) {
			screenMat.SetTextureOffset ("_MainTex", currentOffset * 0.1f);
			yield return null;
		}
		TVcam.enabled = false;

		// This fade carries the "screenbump" id, so a Kill on that id from Validation or
		// WrongChannel also stops it.
		screenMat.DOFloat (0.01f, "_static", 0.2f).SetEase (Ease.OutQuad).SetId("screenbump");
		screenMat.SetTexture ("_MainTex", screenIdleTexture);
		while(Vector3.Distance(currentOffset, Vector3.zero) > 0.01f) {
			screenMat.SetTextureOffset ("_MainTex", currentOffset * 0.1f);
			yield return null;
		}
		Reset ();
		yield return null;
	}

	IEnumerator bootTexture() {
		DOTween.Punch(() => currentOffset, x => currentOffset = x, Vector3.up, 1f, 4, 0.7f).SetId("screenbump");
		float t = Time.time;
		while(Time.time - t < 0.2f) {
			screenMat.SetTextureOffset ("_MainTex", currentOffset * 0.1f);
			yield return null;
		}
		TVcam.enabled = true;
		yield return null;
		screenMat.SetTexture ("_MainTex", screenRenderTexture);
		while(Vector3.Distance(currentOffset, Vector3.zero) > 0.01f) {
			screenMat.SetTextureOffset ("_MainTex", currentOffset * 0.1f);
			yield return null;
		}
	}

	IEnumerator resetTexture() {
		tvOffClip.Play ();
		DOTween.Punch(() => currentOffset, x => currentOffset = x, Vector3.up, 1f, 4, 0.7f).SetId("screenbump");
		float t = Time.time;
		while(Time.time - t < 0.2f) {
			screenMat.SetTextureOffset ("_MainTex", currentOffset * 0.1f);
			yield return null;
		}
		TVcam.enabled = false;
		screenMat.SetTexture ("_MainTex", screenIdleTexture);
		screenMat.DOFloat (0.01f, "_static", 0.2f).SetEase (Ease.OutQuad);
		while(Vector3.Distance(currentOffset, Vector3.zero) > 0.01f) {
			screenMat.SetTextureOffset ("_MainTex", currentOffset * 0.1f);
			yield return null;
		}
		Reset ();
		yield return null;
	}

    //Each buttons is linked to one of this function 
	public void ButtonPressed(int buttonID) {
		if (R.get.saveManager.listSecrets["TV"] != 99) {
			// Until the TV secret is 99 the chosen button is ignored: within one focus, presses 0
			// to 2 show a wrong channel and the fourth validates and stores 99, with the counter
			// rising after every press. After that, only the random goodButtonID validates.
			if (nbButtonPressed == 3) {
				Validation ();
				R.get.saveManager.UpdateSecret ("TV", 99);
			} else
				WrongChannel ();
			nbButtonPressed++;
		} else if (buttonID == goodButtonID) {
			Validation ();
		}
		else
			WrongChannel ();
		
	}

    //Change cursor
    protected override void MouseEnter()
    {
        R.get.SetCursorFocus();
    }

    //Reset cursor
    protected override void MouseExit()
    {
        R.get.SetCursorNormal();
    }
}
