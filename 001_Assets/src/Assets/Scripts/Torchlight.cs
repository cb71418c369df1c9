/*
 * Drives a torch focus mode that reveals a hidden path leading to an amphora. Clicking while
 * unfocused swaps the static mesh for an animated model and tweens it to focusPos. When it
 * arrives, lightsOn widens the shader spotlight on pathMats and switches the ambient loop. While
 * focused and lit, Update follows the pointer with a smoothed spotlight, aims the model at it and
 * pans the path the other way. Clicking the amphora while focused flies it to the object holder
 * and swaps the held object to Amphora; otherwise QuitFocus dims the light and restores the static
 * mesh.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

public class Torchlight : ObjectBase {
	[SerializeField]
	Material[] pathMats;
	[SerializeField]
	float[] radiuses;
	MeshRenderer[] pathElements;
	Transform pathParent;
	Transform pathDestination;
	Transform amphoraTransition;
	Quaternion amphoraRestLRot;
	float amphoraRestLScale;
	Transform animModel;
	MeshRenderer animRenderer;
	MeshRenderer mainRenderer;
	Quaternion modelRotIni;
	Vector3 focusPos;
	bool lighton;
	[SerializeField]
	float speedPan = 0.4f;
	/// <summary>
	/// Raw pointer point in world space; it is set to zero whenever nothing is pressed, so the
	/// light drifts back toward the origin.
	/// </summary>
	Vector3 spotlight = Vector3.zero;
	/// <summary>
	/// Lagging copy of spotlight; this is the value sent to the shaders and to the model's LookAt.
	/// </summary>
	Vector3 smoothSpotlight = Vector3.zero;
	bool foundAmphora;
	AudioSource interactionClip1;
	/// <summary>
	/// transitionToAmphora sets this just before calling QuitFocus, so QuitFocus takes its map
	/// branch instead of the normal light-off and return tweens; QuitFocus then clears it.
	/// </summary>
	bool exitToAmphora;
	Collider col;
	AudioSource loopPath;
	/// <summary>
	/// Kept so that each loop-swap coroutine can stop the other when the light toggles during its
	/// 0.4 s fade.
	/// </summary>
	Coroutine loopToPath, loopToNormal;
	public override void Init(ObjectData _objectData){
		base.Init (_objectData);
		listLinks [2].Deactivate ();
		animModel = transform.Find ("mobileModel");
		animRenderer = animModel.GetComponentInChildren<MeshRenderer> ();
		mainRenderer = GetComponent<MeshRenderer> ();

		pathParent = transform.Find ("path");
		pathElements = pathParent.GetComponentsInChildren<MeshRenderer> ();
		pathDestination = pathParent.Find( "pathelmt/destination");
		amphoraTransition = pathDestination.Find ("amphora");
		amphoraRestLRot = amphoraTransition.localRotation;
		amphoraRestLScale = amphoraTransition.localScale.x;
		amphoraTransition.GetComponent<AmphoraClick> ().Init (this);
		modelRotIni = animModel.localRotation;
		animRenderer.enabled = false;
		for(int i = 0;  i<pathElements.Length; i++){
			pathElements [i].enabled = false;
		}
		if (R.get.mobile) {
			focusPos = new Vector3(0,-3.3f,-2f);
		} else {
			focusPos = new Vector3(0,-3.3f,-2f);
		}

		col = GetComponent<Collider> ();
		for (int i = 0; i < pathMats.Length; i++) {
			pathMats [i].SetFloat ("_radius", 0);
		}
		interactionClip1 = R.get.sound.Get (name, 3);
		loopPath = R.get.sound.Get (name, 4);
		loopPath.loop = true;
	}
	protected override void Update(){
		base.Update ();
		if (onFocus && lighton) {
			if (Input.touchCount == 1 || Input.GetMouseButton (0)) {
				spotlight = calculateFingerPos ();
			} else {
				spotlight = Vector3.zero;
			}
			// The lerp factor of deltaTime*4 closes about 4*deltaTime of the gap each frame. At 60
			// fps that is about 6.7% per frame, so the light eases toward the pointer instead of
			// snapping to it.
			smoothSpotlight = Vector3.Lerp (smoothSpotlight, spotlight, Time.deltaTime * 4f);
			for(int i = 0; i<pathMats.Length; i++){
				pathMats [i].SetVector ("_centerSpotlight", smoothSpotlight);
			}
			animModel.LookAt (smoothSpotlight);

			Vector3 pan;
			if (R.get.mobile) {
				// The pan grows with the smoothed spotlight's distance from the origin, so
				// pointing near the centre barely moves the path. For example, on desktop a
				// spotlight at (1, 2) gives a pan of (1, 2.7), which is then scaled by speedPan
				// and deltaTime.
				pan = new Vector3 (smoothSpotlight.x * 2.2f, smoothSpotlight.y * 1.1f, 0);
			} else {
				pan = new Vector3 (smoothSpotlight.x, smoothSpotlight.y * 1.35f, 0);
			}
			// pathDestination.parent is the pathelmt transform, so moving it against the pan
			// slides the whole path under the light.
			pathDestination.parent.Translate (-pan * speedPan * Time.deltaTime, Space.World);

			if (!foundAmphora) {
				// The Vector3 positions convert to Vector2, so only x and y count; foundAmphora is
				// true while the destination lies within 1.5 units of the light.
				if (Vector2.Distance (pathDestination.position, smoothSpotlight) < 1.5f) {
					foundAmphora = true;
				}
			} else {
				if (Vector2.Distance (pathDestination.position, smoothSpotlight) > 1.5f) {
					foundAmphora = false;
				}
			}
		}
	}

	protected override void OnClick ()
	{
		base.OnClick ();
		if (!onFocus) {
			// The torch's current euler angles become the single focus angle used by the base
			// focus logic.
			listFocusAngles = new List<Vector3> ();
			listFocusAngles.Add (transform.eulerAngles);
			SetFocus (1.0f);
			R.get.eventManager.DeactivateColliderFocus ();
			col.enabled = false;
			// Kills any running 'focus' tween first, so a return tween from QuitFocus can't fight
			// the move in.
			DOTween.Kill ("focus");
			mainRenderer.enabled = false;
			animRenderer.enabled = true;
			// lightsOn runs only when this move completes. Because the move carries the 'focus'
			// id, quitting mid-move kills it and lightsOn never fires.
			animModel.DOMove (focusPos, 0.7f).SetEase(Ease.OutQuad).OnComplete(lightsOn).SetId("focus");
			// A look rotation along -focusPos points the model from focusPos back toward the world
			// origin.
			Quaternion desRot = Quaternion.LookRotation(-focusPos);
			animModel.DORotateQuaternion(desRot, 0.7f).SetEase(Ease.OutQuad).SetId("focus");
			pathDestination.DOScale (1, 0.7f).SetEase(Ease.OutCubic);
		}
		interactionClip1.Play ();
	}
	public void AmphoraClicked(){
		if (onFocus) {
			transitionToAmphora ();
		}
	}
	private void transitionToAmphora(){
		// The flag has to be set before QuitFocus is called so that QuitFocus skips lightsOff and
		// the model's return tween.
		exitToAmphora = true;
		QuitFocus ();
		R.get.objHolder.freezeFocus = true;
		R.get.objHolder.FreezeRotation ();
		R.get.objHolder.freezeGoMenu = true;
		R.get.objHolder.FreezeRotation ();
		R.get.objHolder.FreezeSwitch ();
		// Detached from the torch so it can fly freely. With no parent, DOLocalMove moves it in
		// world space toward the holder's position.
		amphoraTransition.parent = null;
		amphoraTransition.DOLocalMove (R.get.objHolder.transform.position, 1.75f).SetEase (Ease.InOutQuad).OnComplete (swapAmphora);
		amphoraTransition.DOScale (Vector3.one, 1.7f).SetEase(Ease.InOutSine);
		amphoraTransition.DORotate (new Vector3 (68.0f, -177.0f, -114.0f), 1.7f).SetEase(Ease.InOutSine);
		// Drives the palette lerp from 0 to 1 over the flight, using the palette range that
		// OnStart set up with InitLerpPalette.
		DOVirtual.Float (0, 1, 1.7f, UpdateGradientColor).SetEase (Ease.InOutQuad);
		animModel.DOMove (focusPos - Vector3.up * 7.5f , 0.7f).SetEase(Ease.OutQuad);
		DOTween.Kill ("lightsOnOff");
		// Material 0's radius swells to three times its target while material 1 shrinks to zero
		// and material 0 fades its _alphaLerp. All three carry the lightsOnOff id, so later light
		// tweens can cancel them; pathMats and radiuses need at least two entries.
		pathMats [0].DOFloat (radiuses[0] * 3f, "_radius", 0.7f).SetEase(Ease.InQuad).SetId("lightsOnOff");
		pathMats [1].DOFloat(0, "_radius", 0.7f).SetEase(Ease.InQuad).SetId("lightsOnOff");
		pathMats [0].DOFloat(0, "_alphaLerp", 0.7f).SetEase(Ease.InOutQuad).SetId("lightsOnOff");
		R.get.eventManager.HideAventureForMap ();
		R.get.eventManager.ShowUnderwater ();
	}
	/// <summary>
	/// Runs when the amphora's flight completes. It ends the adventure, sets palette 15, returns
	/// the amphora and animated model to their rest poses under the torch, unfreezes the holder and
	/// switches the held object to Amphora.
	/// </summary>
	void swapAmphora(){
		R.get.eventManager.QuitAventure ();
		R.get.eventManager.onAventure = 0;
		R.get.paletteManager.SetPalette (15);
		// The world rotation is read before reparenting, so the holder can continue from the angle
		// at which the amphora arrived.
		Quaternion q = amphoraTransition.rotation;
		amphoraTransition.parent = pathDestination;
		amphoraTransition.localPosition = Vector3.zero;
		amphoraTransition.localRotation = amphoraRestLRot;
		amphoraTransition.localScale = amphoraRestLScale * Vector3.one;
		animModel.localPosition = Vector3.zero;
		animModel.localRotation = modelRotIni;
		R.get.objHolder.ForceRotation (q.eulerAngles);
		transform.localRotation = Quaternion.identity;
		for(int i = 0;  i<pathElements.Length; i++){
			pathElements [i].enabled = false;
		}
		animModel.localPosition = Vector3.zero;
		animModel.localRotation = modelRotIni;
		R.get.objHolder.freezeFocus = false;
		R.get.objHolder.freezeGoMenu = false;
		R.get.objHolder.AllowRotation ();
		R.get.objHolder.AllowSwitch ();
		R.get.objHolder.ChangeObject (R.get.getID ["Amphora"], Vector3.zero);
	}
	public override void QuitFocus ()
	{
		base.QuitFocus ();
		col.enabled = true;
		DOTween.Kill ("focus");
		// Normal exit: dim the light, return the model, and swap back to the static mesh only once
		// the model is home. The amphora exit instead shows the map button and clears the flag.
		if (!exitToAmphora) {
			lightsOff ();
			animModel.DOLocalMove (Vector3.zero, 0.4f).SetEase (Ease.OutQuad).OnComplete (resetRenderers).SetId ("focus");
			animModel.DOLocalRotateQuaternion (modelRotIni, 0.4f).SetEase (Ease.OutQuad).SetId ("focus");
			pathDestination.DOScale (0, 0.3f).SetEase (Ease.OutCubic);
		} else {
			R.get.uiManager.HideFocusMenu ();
			R.get.uiManager.ShowButtonMap ();
			exitToAmphora = false;
		}
	}
	void lightsOn(){
		lighton = true;
		DOTween.Kill ("lightsOnOff");
		spotlight = Vector3.zero;
		smoothSpotlight = Vector3.zero;
		pathParent.position = Vector3.zero;
		pathParent.rotation = Quaternion.identity;
		for(int i = 0; i<pathMats.Length; i++){
			pathMats [i].SetVector ("_centerSpotlight", Vector3.zero);
			pathMats [i].DOFloat (radiuses [i], "_radius", 0.3f).SetEase (Ease.OutQuad).SetId("lightsOnOff");
		}
		pathMats [0].DOFloat (1, "_alphaLerp", 0.3f).SetEase (Ease.InOutQuad).SetId("lightsOnOff");
		for(int i = 0;  i<pathElements.Length; i++){
			pathElements [i].enabled = true;
		}
		loopToPath = StartCoroutine (ChangeLoopToPath ());
	}
	void lightsOff(){
		lighton = false;
		DOTween.Kill ("lightsOnOff");
		for(int i = 0; i<pathMats.Length; i++){
			pathMats [i].DOFloat (0, "_radius", 0.7f).SetEase (Ease.OutQuad).SetId("lightsOnOff");
		}
		pathMats [0].DOFloat (0, "_alphaLerp", 0.7f).SetEase (Ease.InOutQuad).OnComplete(lightsOffCont).SetId("lightsOnOff");
		loopToNormal = StartCoroutine (ChangeLoopToNormal ());
	}
	/// <summary>
	/// Fades currentLoop out over 0.4 s, then starts loopPath at full volume with no fade-in.
	/// </summary>
	IEnumerator ChangeLoopToPath(){
		if (loopToNormal != null) StopCoroutine (loopToNormal);
		currentLoop.DOFade (0, 0.4f);	
		yield return new WaitForSeconds (0.4f);
		currentLoop.Stop ();
		currentLoop = loopPath;
		currentLoop.Play ();
		currentLoop.volume = 1;
	}
	/// <summary>
	/// Mirror of ChangeLoopToPath: after the fade-out it returns currentLoop to loopClip and fades
	/// it in over 0.4 s.
	/// </summary>
	IEnumerator ChangeLoopToNormal(){
		if (loopToPath != null) StopCoroutine (loopToPath);
		currentLoop.DOFade (0, 0.4f);
		yield return new WaitForSeconds (0.4f);
		currentLoop.Stop ();
		currentLoop = loopClip;
		currentLoop.Play ();
		currentLoop.DOFade (1, 0.4f);
	}
	/// <summary>
	/// Runs only when the alpha fade finishes, so the path meshes don't disappear while they are
	/// still visible.
	/// </summary>
	void lightsOffCont(){
		for(int i = 0;  i<pathElements.Length; i++){
			pathElements [i].enabled = false;
		}
	}
	void resetRenderers(){
		animRenderer.enabled = false;
		mainRenderer.enabled = true;
	}
	void resetPath(){
		// Zeroes the path element's local x and y and keeps its z. If Amphora was the last visited
		// object, the element is also shifted along its own axes by the destination's negated x/y
		// local offset, which brings the destination back toward the path origin.
		pathDestination.parent.localPosition = new Vector3 (0, 0, pathDestination.parent.localPosition.z);
		if (R.get.map.lastVisitedObject1 == R.get.getID["Amphora"]) {
			pathDestination.parent.Translate (Vector3.Scale(-pathDestination.localPosition,new Vector3(1,1,0)), Space.Self);
		}
	}
	protected override void MouseEnter(){
		if (!onFocus) {
			R.get.SetCursorFocus ();
		}
	}

	protected override void MouseExit(){
		R.get.SetCursorNormal ();
	}

	public override void OnStart ()
	{
		base.OnStart ();
		resetPath ();
		for (int i = 0; i < pathMats.Length; i++) {
			pathMats [i].SetFloat ("_radius", 0);
		}
		pathDestination.localScale = Vector3.zero;
		animModel.localPosition = Vector3.zero;
		animModel.localRotation = modelRotIni;
		R.get.paletteManager.InitLerpPalette (8, 15, 15, 0);
		R.get.paletteManager.LerpPalette(0);
	}
	/// <summary>
	/// Enters the adventure directly: it activates the current adventure zone, shows it, sets
	/// palette 8 and sets onAventure to 2.
	/// </summary>
	public override void InitFromShortcut(){
		R.get.eventManager.ActivateAventureZone (R.get.eventManager.currentAventureName);
		R.get.eventManager.ShowAventure ();
		R.get.paletteManager.SetPalette (8);
		R.get.eventManager.onAventure = 2;
	}
	void UpdateGradientColor(float tick){
		R.get.paletteManager.LerpPalette (tick);
	}
	/// <summary>
	/// ScreenToWorldPoint uses a depth of -camera z, which lands on the z = 0 plane when the camera
	/// looks along +z. Android and iOS read the first touch; every other platform reads the mouse.
	/// </summary>
	Vector3 calculateFingerPos(){
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			return Camera.main.ScreenToWorldPoint(new Vector3(Input.touches[0].position.x,Input.touches[0].position.y,-Camera.main.transform.position.z));
		}
		return Camera.main.ScreenToWorldPoint (new Vector3(Input.mousePosition.x, Input.mousePosition.y, -Camera.main.transform.position.z));
	}
}
