/*
 * Runs the settings panel. Init looks up the panel's buttons, sliders, credit entries and reset
 * prompt by child path, copies their layout from a mobile or desktop holder, and on desktop builds
 * a list of resolution buttons. Show and Hide slide the panel in and out and grow or shrink the
 * controls with DOTween scale tweens. All of these tweens carry the shared id "tweenIconSettings",
 * so each transition can kill the previous one first. The other public methods are button and
 * slider callbacks that switch between the main controls, the reset prompt, the resolution list,
 * the credits and the thanks block by scaling groups to zero or one and toggling colliders. Volume
 * and sensitivity are kept in AudioListener.volume and R.get.objHolder.sensitivity, and Hide
 * writes them to PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

/// <summary>
/// Relies on fixed child names under this object (Cont, HolderMobile, HolderDesktop and the paths
/// used in Init). Transform.Find returns null for a missing name, so renaming a child in the scene
/// makes the later member access throw.
/// </summary>
public class SettingsManager : MonoBehaviour {

	Image background;

	// Buttons
	ButtonUI reset;
	ButtonUI tuto;
	ButtonUI credits;
	ButtonUI gamecenter;
	ButtonUI rate;
	ButtonUI window;
	ButtonUI resolution;
	ButtonUI sensitivity;
	ButtonUI volume;
	/// <summary>
	/// Yes and No buttons of the reset prompt. Their colliders are enabled only when
	/// ButtonResetData or ButtonResetTuto opens the prompt.
	/// </summary>
	ButtonUI resetYes;
	ButtonUI resetNo;

	Text textConfirmReset;
	/// <summary>
	/// ButtonResetData sets this to "data" and ButtonResetTuto sets it to "tuto". ResetDataYes
	/// wipes save data only for "data" and treats any other value, including null before either
	/// prompt has opened, as a tutorial reset.
	/// </summary>
	string currentReset;

	Slider sliderVolume;
	Slider sliderSensitivity;

	// Credits
	Transform pol, gib, pat, david, talrenex, zalmevel, draririx, font, special, thanks;

	/// <summary>
	/// Root container named "Cont". Every control, the credits and the reset prompt are looked up
	/// beneath it.
	/// </summary>
	Transform cont = null;

	Transform creditsCont = null;
	Transform resetCont = null;

	Transform resolutionsCont;
	/// <summary>
	/// Template row that GetPossibleResolutions clones and then destroys, so this reference is
	/// usable only during Init.
	/// </summary>
	ButtonResolution resolutionBase;

	public Mesh meshGooglePlay;

	bool socialOkAtLaunch = false;

	/// <summary>
	/// Distinct width/height pairs. Because Vector2 equality ignores refresh rate, Contains drops
	/// modes that differ only in refresh rate.
	/// </summary>
	List<Vector2> listResolutions;

	/// <summary>
	/// Stays null on mobile because GetPossibleResolutions is skipped there. Every loop over this
	/// list is guarded by !R.get.mobile.
	/// </summary>
	List<ButtonResolution> listButtonResolutions;

	/// <summary>
	/// Slider values that ButtonVolume and ButtonSensitivity remember before snapping a slider to
	/// its low value, so the next press can restore them. Both start at zero.
	/// </summary>
	float saveVolumeValue, saveSensiValue;

	/// <summary>
	/// Must run before any other method because it fills every reference. Order matters:
	/// PlaceButtons reads the three lists built here, and GetPossibleResolutions clones
	/// resolutionBase before destroying it.
	/// </summary>
	public void Init () {
		background = transform.GetComponent<Image>();
		cont = transform.Find("Cont");

		// The three lists are rebuilt on each call. PlaceButtons matches each entry by name to a
		// child of the chosen holder.
		allTransforms = new List<Transform>();
		allTransformsCredits = new List<Transform>();
		allTransformsReset = new List<Transform>();

		// Buttons
		reset = cont.Find("SpriteReset/MeshReset").GetComponent<ButtonUI>();
		tuto = cont.Find("SpriteTuto/MeshTuto").GetComponent<ButtonUI>();
		credits = cont.Find("SpriteCredits/MeshCredits").GetComponent<ButtonUI>();
		gamecenter = cont.Find("SpriteGameCenter/MeshGameCenter").GetComponent<ButtonUI>();
		rate = cont.Find("SpriteRate/MeshRate").GetComponent<ButtonUI>();
		window = cont.Find("SpriteWindow/MeshWindow").GetComponent<ButtonUI>();
		resolution = cont.Find("SpriteResolution/MeshResolution").GetComponent<ButtonUI>();
		reset.Init();
		tuto.Init();
		credits.Init();
		gamecenter.Init();
		rate.Init();
		window.Init();
		resolution.Init();
		// Needs resolution assigned first, since it writes the current screen size into that
		// button's first child Text.
		UpdateResolutionButton();

		// The parents are listed because Show, Hide and ResetTotal scale these parents, not the
		// mesh children, so the layout has to be copied onto the parents as well.
		allTransforms.Add(reset.transform.parent);
		allTransforms.Add(tuto.transform.parent);
		allTransforms.Add(credits.transform.parent);
		allTransforms.Add(gamecenter.transform.parent);
		allTransforms.Add(rate.transform.parent);
		allTransforms.Add(window.transform.parent);
		allTransforms.Add(resolution.transform.parent);
		allTransforms.Add(cont.Find("ResetCont"));

		// RESOLUTION
		resolutionsCont = cont.Find("Resolutions").transform;
		resolutionBase = resolutionsCont.Find("ResoBase").GetComponent<ButtonResolution>();

		// SLIDERS
		sliderVolume = cont.Find("SliderSound").GetComponent<Slider>();
		sliderSensitivity = cont.Find("SliderSensitivity").GetComponent<Slider>();
		volume = sliderVolume.transform.Find("MeshSound").GetComponent<ButtonUI>();
		sensitivity = sliderSensitivity.transform.Find("MeshSensi").GetComponent<ButtonUI>();
		// Starts the slider at the stored sensitivity. Show syncs it again each time the panel
		// opens.
		sliderSensitivity.value = R.get.objHolder.sensitivity;
		volume.Init();
		sensitivity.Init();
		allTransforms.Add(sliderVolume.transform);
		allTransforms.Add(sliderSensitivity.transform);

		// Credits
		creditsCont = cont.Find("CreditsCont");
		// Credit entries are found by child name under CreditsCont. The same names must exist
		// under CreditsCont in both holders, because PlaceButtons looks them up there.
		pol = creditsCont.Find("MemberA");
		gib = creditsCont.Find("MemberB");
		pat = creditsCont.Find("MemberC");
		david = creditsCont.Find("MemberD");
		talrenex = creditsCont.Find("Skeleton");
		zalmevel = creditsCont.Find("Zalmevel");
		draririx = creditsCont.Find("Draririx");
		font = creditsCont.Find("Font");
		allTransforms.Add(creditsCont);
		allTransformsCredits.Add(pol);
		allTransformsCredits.Add(gib);
		allTransformsCredits.Add(pat);
		allTransformsCredits.Add(david);
		allTransformsCredits.Add(talrenex);
		allTransformsCredits.Add(zalmevel);
		allTransformsCredits.Add(draririx);
		allTransformsCredits.Add(font);
		// ThanksCont is placed as one unit. Its Special and Name children are not listed, so they
		// keep their local layout and are only scaled.
		allTransformsCredits.Add(creditsCont.Find("ThanksCont"));
		special = creditsCont.Find("ThanksCont/Special");
		thanks = creditsCont.Find("ThanksCont/Name");
		// Hidden until ButtonCredits runs. PlaceButtons then copies the holder's scale onto the
		// listed entries, and ResetTotal, called from Show, sets them back to zero before the
		// panel is seen.
		pol.localScale = Vector3.zero;
		gib.localScale = Vector3.zero;
		pat.localScale = Vector3.zero;
		david.localScale = Vector3.zero;
		talrenex.localScale = Vector3.zero;
		zalmevel.localScale = Vector3.zero;
		draririx.localScale = Vector3.zero;
		font.localScale = Vector3.zero;
		special.localScale = Vector3.zero;
		thanks.localScale = Vector3.zero;

		// Reset
		resetCont = cont.Find("ResetCont");
		resetYes = resetCont.Find("SpriteResetYes/MeshResetYes").GetComponent<ButtonUI>();
		resetNo = resetCont.Find("SpriteResetNo/MeshResetNo").GetComponent<ButtonUI>();
		textConfirmReset = resetCont.Find("TextReset").GetComponent<Text>();
		resetYes.Init();
		resetNo.Init();
		allTransforms.Add(resetCont);
		// The prompt's pieces take their layout from the ResetCont child of the holder. The prompt
		// text starts at scale zero until a reset button is pressed.
		allTransformsReset.Add(resetYes.transform.parent);
		allTransformsReset.Add(resetNo.transform.parent);
		allTransformsReset.Add(textConfirmReset.transform);
		textConfirmReset.transform.localScale = Vector3.zero;

		// Runs only after all three lists are complete, so every cached element gets its layout.
		PlaceButtons();

		listResolutions = new List<Vector2>();
		// Desktop only. Mobile hides the resolution container and leaves listButtonResolutions
		// null.
		if (!R.get.mobile) {
			GetPossibleResolutions();
		}
		else {
			resolutionsCont.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Walks Screen.resolutions from last to first, so rows come out in the reverse of that array's
	/// order, keeping one entry per width/height pair. For example, modes 1280x720@60, 1280x720@75
	/// and 1920x1080@60 give [1920x1080, 1280x720]. It then creates one row per entry, at most ten.
	/// </summary>
	void GetPossibleResolutions () {
		float x = 0;
		Resolution[] allResolution = Screen.resolutions;
		for (int i = allResolution.Length - 1; i >= 0; i--) {
			Vector2 reso = new Vector2(allResolution[i].width, allResolution[i].height);
			if (!listResolutions.Contains(reso)) {
				if (reso.x > x) {
					x = reso.x;
				}
				listResolutions.Add(reso);
			}
		}

		if (Application.platform != RuntimePlatform.OSXPlayer) {
			// Inserted at index 0, so 1920 x 1080 takes the top row. If the list already held ten
			// or more sizes, this pushes the tenth one past the row cap.
			if (!listResolutions.Contains(new Vector2(1920,1080))) {
				listResolutions.Insert(0, new Vector2(1920,1080));
			}
		}

		listButtonResolutions = new List<ButtonResolution>();
		// Mathf.Min caps the rows at ten. Extra sizes stay in listResolutions but get no button.
		for (int i = 0; i < Mathf.Min(listResolutions.Count, 10); i++) {
			ButtonResolution buttonRes = Instantiate(resolutionBase.transform).GetComponent<ButtonResolution>();
			buttonRes.Init();
			listButtonResolutions.Add(buttonRes);
			buttonRes.SetText(""+listResolutions[i].x + " x " + listResolutions[i].y);
			buttonRes.resoW = Mathf.RoundToInt(listResolutions[i].x);
			buttonRes.resoH = Mathf.RoundToInt(listResolutions[i].y);
			buttonRes.transform.name = ""+i;
			// Setting parent keeps the world position, which is why localScale and localPosition
			// are then set explicitly from the template.
			buttonRes.transform.parent = resolutionsCont;
			buttonRes.transform.localScale = resolutionBase.transform.localScale;
			// Rows are 64 units apart and centred on y = 0. With ten rows, baseY is 32 * 9 = 288,
			// so row 0 sits at 288 and row 9 at 288 - 9 * 64 = -288. With a single row, baseY is 0
			// and the row sits at 0.
			float baseY = 32 * (Mathf.Min(listResolutions.Count, 10) - 1);
			float y = baseY - (i * (32*2));
			buttonRes.transform.localPosition = new Vector3(resolutionBase.transform.localPosition.x, y, resolutionBase.transform.localPosition.z);
			// Rows start hidden. ButtonResolution shows them, and Hide and ResolutionSet hide them
			// again.
			buttonRes.HideInstant();
		}

		// Only the clones remain after this, so the method relies on being called once, from Init.
		Destroy(resolutionBase.gameObject);
	}

	/// <summary>
	/// Elements whose world position, local scale and rotation are copied from the active holder.
	/// Each entry's name must equal a holder child's name.
	/// </summary>
	List<Transform> allTransforms;
	List<Transform> allTransformsCredits;
	List<Transform> allTransformsReset;
	/// <summary>
	/// Picks HolderMobile or HolderDesktop according to R.get.mobile and deactivates the other
	/// holder. It copies each listed element's transform from the same-named child, prefixed with
	/// CreditsCont/ or ResetCont/ for the two sub-lists. It then deactivates the chosen holder too,
	/// so both holders serve only as layout templates.
	/// </summary>
	void PlaceButtons () {
		Transform holder;

		if (R.get.mobile) {
			holder = transform.Find("HolderMobile");
			transform.Find("HolderDesktop").gameObject.SetActive(false);
		}
		else  {
			holder = transform.Find("HolderDesktop");
			transform.Find("HolderMobile").gameObject.SetActive(false);
		}

		for (int i = 0; i < allTransforms.Count; i++) {
			// Logs each name before its lookup, so when Find returns null and the next access
			// throws, the last log shows which element had no match.
			Debug.Log("place settings = " + allTransforms[i].name);
			allTransforms[i].position = holder.Find(allTransforms[i].name).position;
			allTransforms[i].localScale = holder.Find(allTransforms[i].name).localScale;
			allTransforms[i].rotation = holder.Find(allTransforms[i].name).rotation;
		}
		for (int i = 0; i < allTransformsCredits.Count; i++) {
			allTransformsCredits[i].position = holder.Find("CreditsCont/"+allTransformsCredits[i].name).position;
			allTransformsCredits[i].localScale = holder.Find("CreditsCont/"+allTransformsCredits[i].name).localScale;
			allTransformsCredits[i].rotation = holder.Find("CreditsCont/"+allTransformsCredits[i].name).rotation;
		}
		for (int i = 0; i < allTransformsReset.Count; i++) {
			allTransformsReset[i].position = holder.Find("ResetCont/"+allTransformsReset[i].name).position;
			allTransformsReset[i].localScale = holder.Find("ResetCont/"+allTransformsReset[i].name).localScale;
			allTransformsReset[i].rotation = holder.Find("ResetCont/"+allTransformsReset[i].name).rotation;
		}
		holder.gameObject.SetActive(false);
	}

	// MESHES
	public Mesh soundOn;
	/// <summary>
	/// Meshes swapped onto the volume button's MeshFilter: soundOn for any volume above zero,
	/// soundOff at exactly zero.
	/// </summary>
	public Mesh soundOff;

	/// <summary>
	/// Slider callback that writes the value straight to the global AudioListener.volume. It picks
	/// the sound-on mesh above zero and the sound-off mesh at zero.
	/// </summary>
	public void ChangeVolumeSlider (Slider slider) {
		AudioListener.volume = slider.value;
		if (AudioListener.volume > 0) {
			volume.transform.GetComponent<MeshFilter>().mesh = soundOn;
		}
		else {	
			volume.transform.GetComponent<MeshFilter>().mesh = soundOff;
		}
	}
	/// <summary>
	/// Writes the value into R.get.objHolder.sensitivity. It is persisted only when Hide writes
	/// PlayerPrefs.
	/// </summary>
	public void ChangeSensitivitySlider (Slider slider) {
		R.get.objHolder.sensitivity = slider.value;
	}

	/// <summary>
	/// Opens the panel: it tints the background and moves the panel to local y 0 (Hide parks it at
	/// -1800). It then zeroes every element with ResetTotal, re-enables the main colliders and
	/// grows the main icons in.
	/// </summary>
	public void Show () {
		// Passing true completes the tweens before killing them, so leftover scale tweens jump to
		// their end values instead of freezing midway. ResetTotal then overwrites those scales.
		DOTween.Kill("tweenIconSettings", true);

		background.color = R.get.paletteManager.backgroundColor;
		// Starts from the palette background at full alpha, then blends to a fixed colour after
		// 0.15 s.
		background.DOFade(1, 0.01f);
		background.DOColor(U.HexToColor("001224"), 0.17f).SetDelay(0.15f);
		transform.DOLocalMoveY(0, 0.01F).SetDelay(0.1f);

		ResetTotal();

		Vector3 baseScale = window.GetBaseScale();
		gamecenter.EnableCol();
		rate.EnableCol();
		window.EnableCol();
		resolution.EnableCol();
		credits.EnableCol();
		tuto.EnableCol();
		reset.EnableCol();
		volume.EnableCol();
		sensitivity.EnableCol();

		// Each icon gets its own random extra delay of up to 0.2 s on top of 0.4 s, so the icons
		// grow in staggered between 0.4 and 0.6 s.
		gamecenter.transform.parent.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.4f + Random.Range(0f, 0.2f)).SetId("tweenIconSettings");
		rate.transform.parent.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.4f + Random.Range(0f, 0.2f)).SetId("tweenIconSettings");
		window.transform.parent.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.4f + Random.Range(0f, 0.2f)).SetId("tweenIconSettings");
		resolution.transform.parent.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.4f + Random.Range(0f, 0.2f)).SetId("tweenIconSettings");
		credits.transform.parent.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.4f + Random.Range(0f, 0.2f)).SetId("tweenIconSettings");
		tuto.transform.parent.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.4f + Random.Range(0f, 0.2f)).SetId("tweenIconSettings");
		reset.transform.parent.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.4f + Random.Range(0f, 0.2f)).SetId("tweenIconSettings");
		// Sliders grow with a shorter, non-overshooting ease after a delay of 0.45 to 0.55 s.
		sliderSensitivity.transform.DOScale(1, 0.17f).SetEase(Ease.OutQuad).SetDelay(0.4f + Random.Range(0.05f, 0.15f)).SetId("tweenIconSettings");
		sliderVolume.transform.DOScale(1, 0.17f).SetEase(Ease.OutQuad).SetDelay(0.4f + Random.Range(0.05f, 0.15f)).SetId("tweenIconSettings");

		// Records the value R.get.okGameCenter had when the panel opened.
		socialOkAtLaunch = R.get.okGameCenter;

		// Refreshes the volume icon and both slider values from the live settings, so the panel
		// shows the current volume and sensitivity.
		if (AudioListener.volume > 0) {
			volume.transform.GetComponent<MeshFilter>().mesh = soundOn;
		}
		else {	
			volume.transform.GetComponent<MeshFilter>().mesh = soundOff;
		}
		sliderVolume.value = AudioListener.volume;
		sliderSensitivity.value = R.get.objHolder.sensitivity;
	}

	/// <summary>
	/// Closes the panel: it restores the background, disables every collider and shrinks every
	/// element within about 0.2 s. After 0.55 s it parks the panel at local y -1800, and it stores
	/// sensitivity and volume in PlayerPrefs.
	/// </summary>
	public void Hide () {
		DOTween.Kill("tweenIconSettings", true);

		// The background fades to transparent when R.get.OnSpecialObjects() is true. Otherwise it
		// returns to the palette background colour.
		if (R.get.OnSpecialObjects()) {
			background.DOFade(0, 0.25f).SetDelay(0.25f);
		}
		else {
			background.DOColor(R.get.paletteManager.backgroundColor, 0.25f).SetDelay(0.3f);
		}

		// ResetReset runs once the panel is off screen and scales the main icons back to 1 there.
		// The next Show's ResetTotal zeroes them again before they can be seen.
		transform.DOLocalMoveY(-1800, 0.01F).SetDelay(0.55f).OnComplete(ResetReset);

		gamecenter.DisableCol();
		rate.DisableCol();
		window.DisableCol();
		resolution.DisableCol();
		credits.DisableCol();
		tuto.DisableCol();
		reset.DisableCol();
		volume.DisableCol();
		volume.DisableCol();
		sensitivity.DisableCol();

		// Yes and No are disabled as well, since the panel can close while the reset prompt is
		// open.
		resetYes.DisableCol();
		resetNo.DisableCol();

		gamecenter.transform.parent.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");
		rate.transform.parent.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");
		window.transform.parent.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");
		resolution.transform.parent.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");
		credits.transform.parent.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");
		tuto.transform.parent.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");
		reset.transform.parent.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");
		sliderSensitivity.transform.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");
		sliderVolume.transform.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");
		textConfirmReset.transform.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");
		resetYes.transform.parent.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");
		resetNo.transform.parent.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");

		// Desktop only, because listButtonResolutions is null on mobile.
		if (!R.get.mobile) {
			for (int i = 0; i < listButtonResolutions.Count; i++) {
				listButtonResolutions[i].Hide();
			}
		}

		if (!R.get.mobile) {
			R.get.objHolder.ResetScreenRatio();
		}

		// Save
		PlayerPrefs.SetFloat("Vignettes_Sensitivity", R.get.objHolder.sensitivity);
		PlayerPrefs.SetFloat("Vignettes_Volume", AudioListener.volume);
	}


	/// <summary>
	/// Opens the confirmation prompt for wiping save data. It hides Tuto and Reset (and Window and
	/// Credits on desktop), sets the localized question, grows the prompt with its Yes and No
	/// buttons, and records "data" so ResetDataYes knows which reset to perform.
	/// </summary>
	public void ButtonResetData () {
		iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);

		DOTween.Kill("tweenIconSettings", true);
		R.get.sound.tapButton.Play();

		tuto.transform.parent.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(0).SetId("tweenIconSettings");
		reset.transform.parent.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(0).SetId("tweenIconSettings");
		if (!R.get.mobile) {
			window.transform.parent.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");
			credits.transform.parent.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");
		}

		// "english" and any language not listed fall through to the English text.
		switch (R.get.GetLanguage()) {
		case "french":
			textConfirmReset.text = "Réinitialiser la sauvegarde ?";
			break; case "german":
			textConfirmReset.text = "Gespeicherte Daten zurücksetzen?";
			break; case "swedish":
			textConfirmReset.text = "Återställ sparad data";
			break; case "spanish":
			textConfirmReset.text = "Borrar los datos guardados?";
			break; case "italian":
			textConfirmReset.text = "Cancellare i dati salvati?";
			break; case "dutch":
			textConfirmReset.text = "Opgeslagen data resetten?";
			break; case "portuguese":
			textConfirmReset.text = "Resetar dados salvos?";
			break; case "tchinese":
			textConfirmReset.text = "想要重置\n存檔嗎？";
			break; case "schinese":
			textConfirmReset.text = " 想要重置\n存档吗？";
			break; case "japanese":
			textConfirmReset.text = "リセットする？";
			break; case "english":
			default:
			textConfirmReset.text = "Reset saved data?";
			break;
		}

		textConfirmReset.transform.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.15f + Random.Range(0f, 0.15f)).SetId("tweenIconSettings");
		resetYes.transform.parent.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.15f + Random.Range(0f, 0.15f)).SetId("tweenIconSettings");
		resetNo.transform.parent.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.15f + Random.Range(0f, 0.15f)).SetId("tweenIconSettings");

		// Yes and No become clickable only here and in ButtonResetTuto.
		resetYes.EnableCol();
		resetNo.EnableCol();

		currentReset = "data";
	}

	/// <summary>
	/// Same flow as ButtonResetData with the tutorial question. It records "tuto", which sends
	/// ResetDataYes to the tutorial reset.
	/// </summary>
	public void ButtonResetTuto () {
		iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);

		DOTween.Kill("tweenIconSettings", true);
		R.get.sound.tapButton.Play();

		tuto.transform.parent.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(0).SetId("tweenIconSettings");
		reset.transform.parent.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(0).SetId("tweenIconSettings");
		if (!R.get.mobile) {
			window.transform.parent.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");
			credits.transform.parent.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");
		}

		switch (R.get.GetLanguage()) {
			case "french":
			textConfirmReset.text = "Rejouer au tutorial ?";
			break; case "german":
			textConfirmReset.text = "Tutorial wiederholen?";
			break; case "swedish":
			textConfirmReset.text = "Spela om";
			break; case "spanish":
			textConfirmReset.text = "Volver a jugar el tutorial?";
			break; case "italian":
			textConfirmReset.text = "Giocare di nuovo il tutorial?";
			break; case "dutch":
			textConfirmReset.text = "Tutorial opnieuw spelen?";
			break; case "portuguese":
			textConfirmReset.text = "Jogar o tutorial de novo?";
			break; case "tchinese":
			textConfirmReset.text = "想要重玩教程嗎？";
			break; case "schinese":
			textConfirmReset.text = "想要重玩教程吗？";
			break; case "japanese":
			textConfirmReset.text = "チュートリアルをする?";
			break; case "english":
			default:
			textConfirmReset.text = "Replay tutorial?";
			break;
		}

		textConfirmReset.transform.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.15f + Random.Range(0f, 0.15f)).SetId("tweenIconSettings");
		resetYes.transform.parent.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.15f + Random.Range(0f, 0.15f)).SetId("tweenIconSettings");
		resetNo.transform.parent.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.15f + Random.Range(0f, 0.15f)).SetId("tweenIconSettings");

		resetYes.EnableCol();
		resetNo.EnableCol();

		currentReset = "tuto";
	}

	/// <summary>
	/// Closes the reset prompt and grows the six main icons back in. It does not touch the
	/// resolution button, the sliders or any collider.
	/// </summary>
	void ResetReset () {
		textConfirmReset.transform.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(0).SetId("tweenIconSettings");
		resetYes.transform.parent.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(0).SetId("tweenIconSettings");
		resetNo.transform.parent.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(0).SetId("tweenIconSettings");

		tuto.transform.parent.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.1f + Random.Range(0f, 0.15f)).SetId("tweenIconSettings");
		reset.transform.parent.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.1f + Random.Range(0f, 0.15f)).SetId("tweenIconSettings");
		window.transform.parent.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.1f + Random.Range(0f, 0.15f)).SetId("tweenIconSettings");
		rate.transform.parent.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.1f + Random.Range(0f, 0.15f)).SetId("tweenIconSettings");
		gamecenter.transform.parent.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.1f + Random.Range(0f, 0.15f)).SetId("tweenIconSettings");
		credits.transform.parent.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.1f + Random.Range(0f, 0.15f)).SetId("tweenIconSettings");
	}
	
	/// <summary>
	/// Snaps every element to scale zero so the next grow-in starts from nothing. SetBaseScale is
	/// called on each button before its parent is zeroed. It also triggers a light haptic,
	/// including when called from Show and ResolutionSet.
	/// </summary>
	public void ResetTotal () {
		iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);

		// Passing false stops the tweens where they are without completing them. The direct zero
		// scales below then replace whatever state they had reached.
		DOTween.Kill("tweenIconSettings", false);

		// Buttons scale to zero
		reset.SetBaseScale();
		window.SetBaseScale();
		resolution.SetBaseScale();
		tuto.SetBaseScale();
		gamecenter.SetBaseScale();
		rate.SetBaseScale();
		credits.SetBaseScale();
		resetYes.SetBaseScale();
		resetNo.SetBaseScale();
		reset.transform.parent.localScale = Vector3.zero;
		window.transform.parent.localScale = Vector3.zero;
		resolution.transform.parent.localScale = Vector3.zero;
		tuto.transform.parent.localScale = Vector3.zero;
		gamecenter.transform.parent.localScale = Vector3.zero;
		rate.transform.parent.localScale = Vector3.zero;
		credits.transform.parent.localScale = Vector3.zero;
		sliderSensitivity.transform.localScale = Vector3.zero;
		sliderVolume.transform.localScale = Vector3.zero;

		textConfirmReset.transform.localScale = Vector3.zero;
		resetYes.transform.parent.localScale = Vector3.zero;
		resetNo.transform.parent.localScale = Vector3.zero;

		pol.localScale = Vector3.zero;
		gib.localScale = Vector3.zero;
		pat.localScale = Vector3.zero;
		david.localScale = Vector3.zero;
		talrenex.localScale = Vector3.zero;
		zalmevel.localScale = Vector3.zero;
		draririx.localScale = Vector3.zero;
		font.localScale = Vector3.zero;
		special.localScale = Vector3.zero;
		thanks.localScale = Vector3.zero;
	}

	/// <summary>
	/// Carries out the pending reset, then returns to the main icons. When neither R.get.mobile nor
	/// R.get.itch is set, it first calls R.get.steamManager.Stop().
	/// </summary>
	public void ResetDataYes () {

		if (!R.get.mobile && !R.get.itch) {
			R.get.steamManager.Stop();
		}

		R.get.sound.tapButton.Play();
		// Exact string comparison: only "data" wipes save data (after R.get.sound.LeaveMap). Any
		// other value resets the tutorial.
		if (currentReset == "data") {
			R.get.sound.LeaveMap();
			R.get.saveManager.ResetSavedData();
		}
		else {
			R.get.saveManager.ResetTuto();
		}

		DOTween.Kill("tweenIconSettings", true);

		ResetReset();
	}

	public void ResetDataNo () {
		iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);

		R.get.sound.tapButton.Play();
		DOTween.Kill("tweenIconSettings", true);

		ResetReset();
	}

	/// <summary>
	/// Starts Social.localUser.Authenticate and returns to the main icons at once. The callback may
	/// run later and only then sets R.get.okGameCenter; on success it also clears hasQuitSocial and
	/// saves.
	/// </summary>
	public void ButtonGameCenter () {
		Social.localUser.Authenticate (delegate(bool success) {
			if (success) {
				Debug.Log("LOGTEST OK, SHOWING ACHIEVEMENT");
				R.get.okGameCenter = true;
				R.get.saveManager.hasQuitSocial = 0;
				R.get.saveManager.Save();
			}
			else {
				Debug.Log ("LOGTEST NOT CONNECTED CAN'T SHOW ACHIEVEMENT");
				R.get.okGameCenter = false;
			}
			return;
		});

		DOTween.Kill("tweenIconSettings", true);
		R.get.sound.tapButton.Play();
		ResetReset();
	}

	/// <summary>
	/// Mute toggle. A slider value above zero is remembered and set to 0; at zero, the slider
	/// returns to the remembered value, or to 1 if none was remembered. Example: 0.6 becomes 0,
	/// then 0.6 again. This sets only the slider value; AudioListener.volume is written in
	/// ChangeVolumeSlider.
	/// </summary>
	public void ButtonVolume () {
		if (sliderVolume.value > 0) {
			saveVolumeValue = sliderVolume.value;
			sliderVolume.value = 0;
		} else {
			if (saveVolumeValue > 0) {
				sliderVolume.value = saveVolumeValue;
			}
			else {
				sliderVolume.value = 1;
			}
		}
		R.get.sound.tapButton.Play();
	}

	/// <summary>
	/// Same toggle around 0.5 instead of 0. A value of 0.8 is remembered and set to 0.5, and the
	/// next press restores 0.8. From 0.3, with no remembered value above 0.5, it jumps to 1.
	/// </summary>
	public void ButtonSensitivity () {
		R.get.sound.tapButton.Play();
		if (sliderSensitivity.value > 0.5f) {
			saveSensiValue = sliderSensitivity.value;
			sliderSensitivity.value = 0.5f;
		} else {
			if (saveSensiValue > 0.5f) {
				sliderSensitivity.value = saveSensiValue;
			}
			else {
				sliderSensitivity.value = 1;
			}
		}
	}

	/// <summary>
	/// Flips Screen.fullScreen between windowed and full screen.
	/// </summary>
	public void ButtonWindow () {
		R.get.sound.tapButton.Play();
		Screen.fullScreen = !Screen.fullScreen;
	}

	/// <summary>
	/// Switches to the resolution list: it disables the main colliders, shrinks the main elements
	/// and the reset prompt, and on desktop shows every resolution row. ResolutionSet undoes this.
	/// </summary>
	public void ButtonResolution () {
		DOTween.Kill("tweenIconSettings", true);

		R.get.sound.tapButton.Play();

		gamecenter.DisableCol();
		rate.DisableCol();
		window.DisableCol();
		resolution.DisableCol();
		credits.DisableCol();
		tuto.DisableCol();
		reset.DisableCol();
		volume.DisableCol();
		volume.DisableCol();
		sensitivity.DisableCol();

		gamecenter.transform.parent.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");
		rate.transform.parent.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");
		window.transform.parent.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");
		resolution.transform.parent.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");
		credits.transform.parent.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");
		tuto.transform.parent.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");
		reset.transform.parent.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");
		sliderSensitivity.transform.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");
		sliderVolume.transform.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");
		textConfirmReset.transform.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");
		resetYes.transform.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");
		resetNo.transform.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");


		if (!R.get.mobile) {
			// Resolution showing and hiding
			for (int i = 0; i < listButtonResolutions.Count; i++) {
				listButtonResolutions[i].Show();
			}
		}
	}

	/// <summary>
	/// Hides the resolution rows and zeroes everything through ResetTotal. It then grows the main
	/// controls back in with the same timing as Show, without moving the panel or changing the
	/// background.
	/// </summary>
	public void ResolutionSet () {
		if (!R.get.mobile) {
			// Resolution showing and hiding
			for (int i = 0; i < listButtonResolutions.Count; i++) {
				listButtonResolutions[i].Hide();
			}
		}

		ResetTotal();

		Vector3 baseScale = window.GetBaseScale();
		gamecenter.EnableCol();
		rate.EnableCol();
		window.EnableCol();
		resolution.EnableCol();
		credits.EnableCol();
		tuto.EnableCol();
		reset.EnableCol();
		volume.EnableCol();
		volume.EnableCol();
		sensitivity.EnableCol();

		gamecenter.transform.parent.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.4f + Random.Range(0f, 0.2f)).SetId("tweenIconSettings");
		rate.transform.parent.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.4f + Random.Range(0f, 0.2f)).SetId("tweenIconSettings");
		window.transform.parent.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.4f + Random.Range(0f, 0.2f)).SetId("tweenIconSettings");
		resolution.transform.parent.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.4f + Random.Range(0f, 0.2f)).SetId("tweenIconSettings");
		credits.transform.parent.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.4f + Random.Range(0f, 0.2f)).SetId("tweenIconSettings");
		tuto.transform.parent.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.4f + Random.Range(0f, 0.2f)).SetId("tweenIconSettings");
		reset.transform.parent.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.4f + Random.Range(0f, 0.2f)).SetId("tweenIconSettings");
		sliderSensitivity.transform.DOScale(1, 0.17f).SetEase(Ease.OutQuad).SetDelay(0.4f + Random.Range(0.05f, 0.15f)).SetId("tweenIconSettings");
		sliderVolume.transform.DOScale(1, 0.17f).SetEase(Ease.OutQuad).SetDelay(0.4f + Random.Range(0.05f, 0.15f)).SetId("tweenIconSettings");
	}

	/// <summary>
	/// Calls R.get.Rate(), then returns to the main icons through ResetReset.
	/// </summary>
	public void ButtonRate () {
		iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);

		R.get.Rate();
		DOTween.Kill("tweenIconSettings", true);
		R.get.sound.tapButton.Play();
		ResetReset();
	}

	/// <summary>
	/// Writes the current Screen.width and Screen.height into the resolution button's first child
	/// Text, as in "1920 x 1080". It then calls R.get.SetRatio and R.get.UpdateUIRatio.
	/// </summary>
	public void UpdateResolutionButton () {
		resolution.transform.GetChild(0).GetComponent<Text>().text = "" + Screen.width + " x " + Screen.height;
		R.get.SetRatio();
		R.get.UpdateUIRatio();
	}

	/// <summary>
	/// Moves to the credits. It asks R.get.uiManager to hide the settings menu and schedules
	/// ShowCreditsMenu after 0.15 s. It then disables every collider, shrinks all settings elements
	/// and grows the credit entries in.
	/// </summary>
	public void ButtonCredits () {
		iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
		DOTween.Kill("tweenIconSettings", true);
		R.get.sound.tapButton.Play();

		R.get.uiManager.HideSettingsMenu();
		// The delayed call uses the id "rotationCross", not "tweenIconSettings", so the Kill calls
		// in this class do not cancel it.
		DOVirtual.DelayedCall (0.15f, R.get.uiManager.ShowCreditsMenu).SetId("rotationCross");


		gamecenter.DisableCol();
		rate.DisableCol();
		window.DisableCol();
		resolution.DisableCol();
		credits.DisableCol();
		tuto.DisableCol();
		reset.DisableCol();
		volume.DisableCol();
		resetYes.DisableCol();
		resetNo.DisableCol();
		sensitivity.DisableCol();

		gamecenter.transform.parent.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");
		rate.transform.parent.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");
		window.transform.parent.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");
		resolution.transform.parent.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");
		credits.transform.parent.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");
		tuto.transform.parent.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");
		reset.transform.parent.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");
		sliderSensitivity.transform.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");
		sliderVolume.transform.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");
		textConfirmReset.transform.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");
		resetYes.transform.parent.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");
		resetNo.transform.parent.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");

		pol.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.15f + Random.Range(0f, 0.15f)).SetId("tweenIconSettings");
		gib.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.15f + Random.Range(0f, 0.15f)).SetId("tweenIconSettings");
		pat.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.15f + Random.Range(0f, 0.15f)).SetId("tweenIconSettings");
		david.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.15f + Random.Range(0f, 0.15f)).SetId("tweenIconSettings");
		talrenex.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.15f + Random.Range(0f, 0.15f)).SetId("tweenIconSettings");
		zalmevel.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.15f + Random.Range(0f, 0.15f)).SetId("tweenIconSettings");
		font.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.15f + Random.Range(0f, 0.15f)).SetId("tweenIconSettings");
		// One credit entry grows in only on desktop. ShowThanks shrinks all eight entries on every
		// platform.
		if (!R.get.mobile) {
			draririx.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.15f + Random.Range(0f, 0.15f)).SetId("tweenIconSettings");
		}
	}

	/// <summary>
	/// Replaces the credit entries with the thanks block. It sets the localized heading on the
	/// Special text, shrinks the eight credit entries and grows the Special and Name texts.
	/// </summary>
	public void ShowThanks () {
		iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
		DOTween.Kill("tweenIconSettings", true);

		Text specialText = special.GetComponent<Text>();
		switch (R.get.GetLanguage()) {
			case "french":
			specialText.text = "Remerciements";
			break; case "german":
			specialText.text = "Besonderer Dank an";
			break; case "swedish":
			specialText.text = "Särskilt tack till";
			break; case "spanish":
			specialText.text = "Un agradecimiento especial a";
			break; case "italian":
			specialText.text = "Un grazie speciale a";
			break; case "dutch":
			specialText.text = "Met speciale dank aan";
			break; case "portuguese":
			specialText.text = "Agradecimentos especiais para";
			break; case "tchinese":
			specialText.text = "特別鳴謝";
			break; case "schinese":
			specialText.text = "特别鸣谢";
			break; case "japanese":
			specialText.text = "スペシャルサンクス";
			break; case "english":
			default:
			specialText.text = "Special Thanks to";
			break;
		}

		pol.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");
		gib.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");
		pat.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");
		david.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");
		talrenex.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");
		zalmevel.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");
		draririx.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");
		font.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");

		thanks.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.15f + Random.Range(0f, 0.15f)).SetId("tweenIconSettings");
		special.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.15f + Random.Range(0f, 0.15f)).SetId("tweenIconSettings");
	}

	/// <summary>
	/// Goes from the thanks block straight back to the main settings controls. It shrinks Special
	/// and Name, re-enables the main colliders, and grows the icons in after 0.15 to 0.3 s and the
	/// sliders after 0.2 to 0.25 s. The credit entries stay at scale zero.
	/// </summary>
	public void HideThanks () {
		DOTween.Kill("tweenIconSettings", true);

		thanks.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");
		special.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0,0.1f)).SetId("tweenIconSettings");

		gamecenter.EnableCol();
		rate.EnableCol();
		window.EnableCol();
		resolution.EnableCol();
		credits.EnableCol();
		tuto.EnableCol();
		reset.EnableCol();
		volume.EnableCol();
		sensitivity.EnableCol();
		window.transform.parent.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.15f + Random.Range(0f, 0.15f)).SetId("tweenIconSettings");
		resolution.transform.parent.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.15f + Random.Range(0f, 0.15f)).SetId("tweenIconSettings");
		gamecenter.transform.parent.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.15f + Random.Range(0f, 0.15f)).SetId("tweenIconSettings");
		rate.transform.parent.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.15f + Random.Range(0f, 0.15f)).SetId("tweenIconSettings");
		credits.transform.parent.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.15f + Random.Range(0f, 0.15f)).SetId("tweenIconSettings");
		tuto.transform.parent.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.15f + Random.Range(0f, 0.15f)).SetId("tweenIconSettings");
		reset.transform.parent.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.15f + Random.Range(0f, 0.15f)).SetId("tweenIconSettings");
		sliderSensitivity.transform.DOScale(1, 0.17f).SetEase(Ease.OutQuad).SetDelay(0.15f + Random.Range(0.05f, 0.1f)).SetId("tweenIconSettings");
		sliderVolume.transform.DOScale(1, 0.17f).SetEase(Ease.OutQuad).SetDelay(0.15f + Random.Range(0.05f, 0.1f)).SetId("tweenIconSettings");
	}
}
