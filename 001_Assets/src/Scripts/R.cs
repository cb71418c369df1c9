/*
 * Boots the scene and serves as a global hub: Awake stores the first instance in the static get
 * field, finds the managers and scene objects, runs their Init methods in a fixed order, then
 * starts the Loading coroutine. Loading plays a looping phone/TV loading animation while it feeds
 * every pooled object through objHolder, ends on the Title object, and sets okEndLoading so that
 * Update waits for the first tap or click to dismiss the loading overlay. The rest are shared
 * helpers called from elsewhere: returning home, achievements, render texture pools, aspect-ratio
 * flags, cursors, language lookup and quit or restart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;



public class R : MonoBehaviour
{
	/// <summary>
	/// Other code reaches every field below through R.get, so it has to be set before any of them
	/// is read. Awake sets it only while it is still null, so the first instance to wake keeps it.
	/// </summary>
	public static R get;

	[HideInInspector]
	public Main main;
	[HideInInspector]
	public Pool pool;
	[HideInInspector]
	public ObjectHolder objHolder;
	[HideInInspector]
	public Map map;
	/// <summary>
	/// Maps object names such as "Chest", "Bulb" and "Title" to the integer ids used as keys in
	/// pool.listObjects and passed to objHolder.ChangeObject. A name missing from it makes the
	/// lookups in GoHome and GoTitleFromEnding throw.
	/// </summary>
	[HideInInspector]
	public Dictionary<string, int> getID;
	[HideInInspector]
	public Dictionary<int, string> getName;
	/// <summary>
	/// When true, Awake skips finding and initialising map and uiManager, so any method here that
	/// uses those two must not run in that mode.
	/// </summary>
	[HideInInspector]
	public bool inViewer;
	[HideInInspector]
	public MenuManager menuViewer;
	[HideInInspector]
	public PaletteManager paletteManager;
	[HideInInspector]
	public EventManager eventManager;
	[HideInInspector]
	public UIManager uiManager;
	[HideInInspector]
	public SaveManager saveManager;
	[HideInInspector]
	public SoundManager sound;
	[HideInInspector]
	public Transform contentCadre;
	[HideInInspector]
	public Transform contentLocket;
	/// <summary>
	/// The platform and screen flags here are computed in Awake: mobile from the runtime platform,
	/// and tablet, iphoneX, reso1610 and widescreen from the screen aspect ratio in SetRatio.
	/// </summary>
	[HideInInspector]
	public bool mobile;
	[HideInInspector]
	public bool build;
	[HideInInspector]
	public bool itch;
	[HideInInspector]
	public bool tablet;
	[HideInInspector]
	public bool iphoneX;
	[HideInInspector]
	public bool demoMode;
	[HideInInspector]
	public bool reso1610;
	[HideInInspector]
	public bool widescreen;
	[HideInInspector]
	public CreditsSpiral creditsSpiral;
	[HideInInspector]
	public CreditsText creditsText;
	[HideInInspector]
	public TutoHelpers tutoHelpers;
	[HideInInspector]
	public KaleiShards kaleiShards;
	[HideInInspector]
	public FreeSnake freesnake;
	[HideInInspector]
	public DualTouchRotation dualTouchRot;
	[HideInInspector]
	public Carousel carousel;
	[HideInInspector]
	public SteamManager steamManager;
	[HideInInspector]
	public PaletteMaker paletteMaker;

	public LinkSwitch prefabLinkSwitch;

	public Texture2D texCursor;
	public Texture2D texCursorEmpty;
	public Texture2D texCursorFocus;
	public Texture2D texCursorFocusQuit;
	public Texture2D texCursorClick;
	public GameObject meshCursorPrefab;

	public MeshRenderer overlayQuad;

	Transform meshCursor;
	bool cursor3D;

	/// <summary>
	/// Set true once loading has finished and the game is waiting for the first tap or click.
	/// Update clears it on that input, and the loading animation callbacks and the hint loop in
	/// ActivateEndLoading all stop when it is false.
	/// </summary>
	[HideInInspector]
	public bool okEndLoading;
	Transform phoneLoading;
	Transform tvLoading;
	MeshRenderer phoneLoadingMesh;
	MeshRenderer tvLoadingMesh;
	/// <summary>
	/// Resting rotations of the two loading meshes, captured in Awake. The animation chain rotates
	/// each mesh back to its resting rotation and then away again.
	/// </summary>
	Vector3 anglePhoneLoading;
	Vector3 angleTVLoading;
	/// <summary>
	/// Multiplies every rotation duration in the loading chain. At 0.6, the phone turns take 1.4 ×
	/// 0.6 = 0.84 s, the first TV turn takes 2.1 × 0.6 = 1.26 s and the second 1.7 × 0.6 = 1.02 s.
	/// </summary>
	float ratioSpeed;
	/// <summary>
	/// Full size of the loading meshes, read from the TV mesh's x scale in Awake and applied
	/// uniformly on all three axes when the meshes are shown.
	/// </summary>
	float scaleLoading;

	[HideInInspector]
	public bool okGameCenter;

	/// <summary>
	/// Pool of 1024×1024 render textures indexed by position, grown by CreateRenderTexture and
	/// shrunk by the release methods.
	/// </summary>
	public List<RenderTexture> listRenderTex;
	[HideInInspector]
	public RenderTexture renderTex2048;
	[HideInInspector]
	public bool goHomePressed;

	/// <summary>
	/// The order below matters. SetRatio must run before the sensitivity and camera code, because
	/// both read reso1610 and iphoneX. saveManager.Init runs before pool.InitFromSave, and the
	/// managers are initialised before eventManager.Init and before the Loading coroutine starts.
	/// </summary>
	void Awake() {
		if(R.get==null) {
			R.get = this;
		}
		if(Application.platform==RuntimePlatform.Android || Application.platform==RuntimePlatform.IPhonePlayer) {
			mobile = true;
		}
		else {
			mobile = false;
		}
		// build and itch are assigned here, so with itch true the steamManager lookup just below
		// is skipped, as are the later calls that are guarded by !itch.
		build = true;
		itch = true;
		SetRatio();
		if(!R.get.mobile && !itch) {
			steamManager = GameObject.Find("SteamManager").GetComponent<SteamManager>();
			steamManager.Init();
		}
		if(R.get.mobile) {
			Application.targetFrameRate = 60;
		}

		SetCursorNormal();

		sound = GameObject.Find("SoundManager").GetComponent<SoundManager>();
		main = GameObject.Find("Main").GetComponent<Main>();
		paletteManager = GameObject.Find("Main").GetComponent<PaletteManager>();
		eventManager = GameObject.Find("Main").GetComponent<EventManager>();
		saveManager = GameObject.Find("Main").GetComponent<SaveManager>();
		pool = GameObject.Find("Pool").GetComponent<Pool>();
		objHolder = GameObject.Find("ObjectHolder").GetComponent<ObjectHolder>();
		contentCadre = GameObject.Find("ContentCadre").transform;
		contentLocket = GameObject.Find("ContentLocket").transform;
		overlayQuad = GameObject.Find("OverlayQuad").GetComponent<MeshRenderer>();
		paletteMaker = GameObject.Find("Main").GetComponent<PaletteMaker>();
		creditsSpiral = FindObjectOfType<CreditsSpiral>();
		creditsText = FindObjectOfType<CreditsText>();
		tutoHelpers = FindObjectOfType<TutoHelpers>();
		kaleiShards = FindObjectOfType<KaleiShards>();
		freesnake = FindObjectOfType<FreeSnake>();
		dualTouchRot = FindObjectOfType<DualTouchRotation>();
		carousel = FindObjectOfType<Carousel>();
		if(!inViewer) {
			map = GameObject.Find("MapHolder").GetComponent<Map>();
			uiManager = GameObject.Find("Canvas").GetComponent<UIManager>();
		}

		overlayQuad.enabled = true;
		okEndLoading = false;

		// Default drag sensitivity: 1.6 on mobile screens taller than 1800 px; on desktop, 1.2
		// when the aspect is 1.7 or below and 1 otherwise. After the first launch, the value saved
		// in PlayerPrefs replaces it.
		if(mobile && Screen.height>1800) {
			R.get.objHolder.sensitivity = 1.6f;
		}
		if(!R.get.mobile) {
			if(R.get.reso1610) {
				R.get.objHolder.sensitivity = 1.2f;
			}
			else {
				R.get.objHolder.sensitivity = 1f;
			}
		}

		// These are child transforms of this object; if either is missing, the lines after it
		// throw and the rest of Awake does not run.
		phoneLoading = transform.Find("PhoneLoading");
		tvLoading = transform.Find("TVLoading");
		anglePhoneLoading = phoneLoading.rotation.eulerAngles;
		angleTVLoading = tvLoading.rotation.eulerAngles;
		phoneLoadingMesh = phoneLoading.GetComponent<MeshRenderer>();
		tvLoadingMesh = tvLoading.GetComponent<MeshRenderer>();
		scaleLoading = tvLoading.localScale.x;
		// Each manager is initialised only after every reference above it has been resolved, so
		// any Init can already use R.get fields such as pool or objHolder.
		main.Init();
		sound.Init();
		paletteManager.Init();
		pool.Init();
		saveManager.Init();
		pool.InitFromSave();
		objHolder.Init();
		paletteMaker.Init();
		creditsSpiral.Init();
		creditsText.Init();
		tutoHelpers.Init();
		kaleiShards.Init();
		freesnake.Init();
		dualTouchRot.Init();
		carousel.Init();
		if(!inViewer) {
			map.Init();
			uiManager.Init();
		}
		eventManager.Init();
		// Orthographic size depends on the platform: 4.82 on desktop, 7.95 on tall phones (aspect
		// 0.5 or less) and 6.75 on other mobiles. On mobile the camera is also moved to y = 0.
		if(!mobile) {
			Camera.main.orthographicSize = 4.82f;
		}
		else {
			if(iphoneX) {
				Camera.main.orthographicSize = 7.95f;
			}
			else {
				Camera.main.orthographicSize = 6.75f;
			}
			Camera.main.transform.position = new Vector3(Camera.main.transform.position.x,0f,Camera.main.transform.position.z);
		}

		// paletteManager.SetPalette(1) is applied here; GoHomeFromLoading switches to palette 0
		// when loading ends.
		paletteManager.SetPalette(1);

		R.get.objHolder.FreezeRotation();

		StartCoroutine(Loading());

		AudioListener.volume = 1f;
		// A stored value of 0, which is what GetInt returns for a missing key, marks the first
		// launch. That launch saves the default sensitivity and a volume of 1; every later launch
		// reads both back instead.
		if(PlayerPrefs.GetInt("Vignettes_FirstTimeLoad")==0) {
			Debug.Log("FIRST LOAD");
			PlayerPrefs.SetInt("Vignettes_FirstTimeLoad",1);
			PlayerPrefs.SetFloat("Vignettes_Sensitivity",R.get.objHolder.sensitivity);
			PlayerPrefs.SetFloat("Vignettes_Volume",1f);
		}
		else {
			R.get.objHolder.sensitivity = PlayerPrefs.GetFloat("Vignettes_Sensitivity");
			AudioListener.volume = PlayerPrefs.GetFloat("Vignettes_Volume");
		}

		// On desktop, if the game starts fullscreen it switches to windowed and then returns to
		// fullscreen 0.75 s later through a DOTween delayed call.
		if(!R.get.mobile && Screen.fullScreen) {
			Screen.fullScreen = false;
			DOVirtual.DelayedCall(0.75f,SetWindowFullscreen);
		}
	}

	void SetWindowFullscreen() {
		Screen.fullScreen = true;
	}

	/// <summary>
	/// Resets both loading meshes to their start state: the phone shown at zero scale, the TV
	/// hidden at full scale and turned to z = -180, and the three loading dots at zero scale. On
	/// tall phones both meshes are also moved to y = -5.1.
	/// </summary>
	void InitLoading() {
		ratioSpeed = 0.6f;
		phoneLoading.localScale = new Vector3(0f,0f,0f);
		tvLoading.localScale = new Vector3(scaleLoading,scaleLoading,scaleLoading);
		tvLoading.rotation = Quaternion.Euler(new Vector3(0f,0f,-180f));
		phoneLoadingMesh.enabled = true;
		tvLoadingMesh.enabled = false;
		if(R.get.iphoneX) {
			phoneLoading.localPosition = new Vector3(phoneLoading.localPosition.x,-5.1f,phoneLoading.localPosition.z);
			tvLoading.localPosition = new Vector3(tvLoading.localPosition.x,-5.1f,tvLoading.localPosition.z);
		}
		R.get.uiManager.loadingPoint1.transform.localScale = Vector3.zero;
		R.get.uiManager.loadingPoint2.transform.localScale = Vector3.zero;
		R.get.uiManager.loadingPoint3.transform.localScale = Vector3.zero;
	}

	/// <summary>
	/// Timeline: after 0.6 s the dots grow to 0.6; after 0.2 s more the phone scales in and starts
	/// the rotation chain; then the three dots start pulsing between 0.6 and 0.3, 0.15 s apart.
	/// Every looping tween is tagged "LoadingAnim1" so ActivateEndLoading can kill them together.
	/// </summary>
	IEnumerator StartAnimLoading() {
		ratioSpeed = 0.6f;
		if(!R.get.mobile) {
			phoneLoading.transform.localPosition = new Vector3(phoneLoading.transform.localPosition.x,-2.15f,phoneLoading.transform.localPosition.z);
			tvLoading.transform.localPosition = new Vector3(tvLoading.transform.localPosition.x,-2.15f,tvLoading.transform.localPosition.z);
		}

		phoneLoading.localScale = new Vector3(0f,0f,0f);
		tvLoading.localScale = new Vector3(scaleLoading,scaleLoading,scaleLoading);
		tvLoading.rotation = Quaternion.Euler(new Vector3(0f,0f,-180f));
		phoneLoadingMesh.enabled = true;
		tvLoadingMesh.enabled = false;

		R.get.uiManager.loadingPoint1.transform.localScale = Vector3.zero;
		R.get.uiManager.loadingPoint2.transform.localScale = Vector3.zero;
		R.get.uiManager.loadingPoint3.transform.localScale = Vector3.zero;

		yield return new WaitForSeconds(0.6f);
		if(R.get.mobile) {
			LogGameCenter();
		}
		R.get.uiManager.loadingPoint1.transform.DOScale(0.6f,0.2f).SetEase(Ease.OutQuad).SetId("LoadingAnim1");
		R.get.uiManager.loadingPoint2.transform.DOScale(0.6f,0.2f).SetEase(Ease.OutQuad).SetId("LoadingAnim1");
		R.get.uiManager.loadingPoint3.transform.DOScale(0.6f,0.2f).SetEase(Ease.OutQuad).SetId("LoadingAnim1");

		yield return new WaitForSeconds(0.2f);
		phoneLoading.DOScale(scaleLoading,0.3f).SetEase(Ease.OutQuad);
		// When this first turn finishes, TVLoading1 starts the endless cycle TVLoading1 →
		// TVLoading2 → PhoneLoading1 → PhoneLoading2 → TVLoading1. Each step returns at once if
		// okEndLoading is set, which ends the cycle.
		phoneLoading.DORotate(new Vector3(0f,-90f,180f),1.4f*ratioSpeed,RotateMode.Fast).SetEase(Ease.InQuad).OnComplete(TVLoading1);
		R.get.uiManager.loadingPoint1.transform.DOScale(0.3f,0.5f).SetEase(Ease.InOutQuad).SetLoops(-1,LoopType.Yoyo).SetId("LoadingAnim1");
		yield return new WaitForSeconds(0.15f);
		R.get.uiManager.loadingPoint2.transform.DOScale(0.3f,0.5f).SetEase(Ease.InOutQuad).SetLoops(-1,LoopType.Yoyo).SetId("LoadingAnim1");
		yield return new WaitForSeconds(0.15f);
		R.get.uiManager.loadingPoint3.transform.DOScale(0.3f,0.5f).SetEase(Ease.InOutQuad).SetLoops(-1,LoopType.Yoyo).SetId("LoadingAnim1");
	}

	/// <summary>
	/// Fades the logo in over 0.9 s and out after a 2 s delay, then starts StartAnimLoading after
	/// 2.5 s in total.
	/// </summary>
	IEnumerator StartAnimLogo() {
		yield return new WaitForSeconds(0.35f);
		R.get.uiManager.logoZalmevel.DOFade(1f,0.9f).SetEase(Ease.OutSine);
		R.get.uiManager.logoZalmevel.DOFade(0f,0.25f).SetEase(Ease.InSine).SetDelay(2f);
		yield return new WaitForSeconds(2.5f);
		StartCoroutine(StartAnimLoading());
	}

	/// <summary>
	/// Hands off from the phone mesh to the TV mesh by toggling which renderer is enabled, then
	/// turns the TV to its resting rotation.
	/// </summary>
	void TVLoading1() {
		if(okEndLoading) {
			return;
		}
		phoneLoadingMesh.enabled = false;
		tvLoadingMesh.enabled = true;
		tvLoading.DORotate(angleTVLoading,2.1f*ratioSpeed,RotateMode.Fast).SetEase(Ease.OutQuad).OnComplete(TVLoading2).SetId("LoadingAnim1");
	}

	void TVLoading2() {
		if(okEndLoading) {
			return;
		}
		tvLoading.DORotate(new Vector3(0f,0f,-180f),1.7f*ratioSpeed,RotateMode.Fast).SetEase(Ease.InQuad).SetDelay(0.15f).OnComplete(PhoneLoading1).SetId("LoadingAnim1");
	}

	void PhoneLoading1() {
		if(okEndLoading) {
			return;
		}
		phoneLoadingMesh.enabled = true;
		tvLoadingMesh.enabled = false;
		phoneLoading.DORotate(anglePhoneLoading,1.4f*ratioSpeed,RotateMode.Fast).SetEase(Ease.OutQuad).OnComplete(PhoneLoading2).SetId("LoadingAnim1");
	}

	void PhoneLoading2() {
		if(okEndLoading) {
			return;
		}
		phoneLoading.DORotate(new Vector3(0f,-90f,180f),1.4f*ratioSpeed,RotateMode.Fast).SetEase(Ease.InQuad).SetDelay(0.15f).OnComplete(TVLoading1).SetId("LoadingAnim1");
	}

	/// <summary>
	/// Drives the actual loading: each pooled object is passed once through
	/// objHolder.ChangeObjectFromLoading, with a pause of 0.12 s on mobile or 0.05 s on desktop
	/// after each one. For example, 40 objects take about 4.8 s on mobile and 2 s on desktop before
	/// GoHomeFromLoading runs.
	/// </summary>
	IEnumerator Loading() {
		InitLoading();
		// Started by its name, which is how a coroutine is started so that it can later be stopped
		// by that name.
		StartCoroutine("StartAnimLoading");
		yield return new WaitForSeconds(0.2f);
		if(R.get.mobile) {
			LogGameCenter();
		}
		foreach(KeyValuePair<int, ObjectBase> obj in R.get.pool.listObjects) {
			R.get.objHolder.ChangeObjectFromLoading(obj.Value.id,new Vector3(0f,0f,90f));
			if(R.get.mobile) {
				yield return new WaitForSeconds(0.12f);
			}
			else {
				yield return new WaitForSeconds(0.05f);
			}
		}
		// Sets up the Title object, then waits 0.3 s before raising okEndLoading, which lets
		// Update react to input.
		GoHomeFromLoading();
		yield return new WaitForSeconds(0.3f);
		okEndLoading = true;
		// ActivateEndLoading is started by its name so that Update can stop it with
		// StopCoroutine("ActivateEndLoading") when the player taps.
		StartCoroutine("ActivateEndLoading");
		yield return null;
	}

	/// <summary>
	/// Requires objHolder.currentObject to be a Title; GoHomeFromLoading has just made it one, and
	/// the cast throws otherwise. Killing "LoadingAnim1" stops the pulsing dots and the rotation
	/// chain before the meshes and dots shrink to zero over 0.25 s.
	/// </summary>
	IEnumerator ActivateEndLoading() {
		Title title = (Title)R.get.objHolder.currentObject;
		title.PlayLoop();
		sound.Get("Flatbottle",1).Play();
		DOTween.Kill("LoadingAnim1");
		phoneLoading.DOScale(0f,0.25f).SetEase(Ease.InQuad).SetId("LoadingAnim2");
		tvLoading.DOScale(0f,0.25f).SetEase(Ease.InQuad).SetId("LoadingAnim2");
		R.get.uiManager.loadingPoint1.transform.DOScale(0f,0.25f).SetEase(Ease.InQuad).SetId("LoadingAnim2");
		R.get.uiManager.loadingPoint2.transform.DOScale(0f,0.25f).SetEase(Ease.InQuad).SetId("LoadingAnim2");
		R.get.uiManager.loadingPoint3.transform.DOScale(0f,0.25f).SetEase(Ease.InQuad).SetId("LoadingAnim2");
		yield return new WaitForSeconds(0.35f);
		R.get.SetCursorClick();
		// Replays the tap hint every 2.75 s until Update clears okEndLoading and stops this
		// coroutine.
		while(okEndLoading) {
			tutoHelpers.tapAnimUpBig();
			yield return new WaitForSeconds(2.75f);
		}
	}

	/// <summary>
	/// Reads the menu from "UI Root" and sets inViewer. Awake checks inViewer, so it only has an
	/// effect if it is set before Awake runs.
	/// </summary>
	void InitViewer() {
		menuViewer = GameObject.Find("UI Root").GetComponent<MenuManager>();
		inViewer = true;
	}

	/// <summary>
	/// Toggles between 0 and 1. Any non-zero volume, such as 0.4 restored from PlayerPrefs, becomes
	/// 0, and unmuting sets 1 rather than the earlier value.
	/// </summary>
	public void Mute() {
		if(AudioListener.volume!=0) {
			AudioListener.volume = 0f;
		}
		else {
			AudioListener.volume = 1f;
		}
	}

	/// <summary>
	/// Returns to the Chest object. It closes the map and menus, resets the Bulb and the events,
	/// and swings the holder back to zero rotation over 0.25 s, with switching allowed again only
	/// when that tween completes. The new object scales in from zero at the same time.
	/// </summary>
	public void GoHome() {
		// goHomePressed is true only while this method runs, so code it calls can tell that the
		// change comes from going home.
		goHomePressed = true;
		R.get.objHolder.FreezeSwitch();
		if(R.get.map.isOn) {
			R.get.map.HideInstant();
		}
		R.get.uiManager.HideIngMenu();
		R.get.uiManager.HideComputerMenu();
		R.get.objHolder.ChangeObject(R.get.getID["Chest"],new Vector3(0f,0f,0f));
		((Bulb)R.get.pool.listObjects[R.get.getID["Bulb"]]).ResetBulb();
		R.get.eventManager.ResetEvents();
		R.get.objHolder.currentObject.transform.localRotation = Quaternion.Euler(new Vector3(-5f,132.2f,8.6f));
		R.get.objHolder.emptyTransform.DORotate(Vector3.zero,0.25f,RotateMode.Fast).SetEase(Ease.OutCubic).OnComplete(R.get.objHolder.AllowSwitch);
		R.get.objHolder.currentObject.transform.localScale = Vector3.zero;
		R.get.objHolder.currentObject.transform.DOScale(1f,0.25f).SetEase(Ease.OutQuad);
		// The current background colour is saved before SetPalette(1) and restored right after it,
		// so the background can then fade to palette 1's colour instead of jumping to it.
		Color lastCol = paletteManager.backgroundColor;
		paletteManager.SetPalette(1);
		R.get.paletteManager.SetPaletteInterface(16);
		paletteManager.ForceBackgroundColor(lastCol);
		paletteManager.FadeBackgroundTo(paletteManager.GetBackgroundColorFromPalette(1));
		R.get.objHolder.AllowFocus();
		R.get.objHolder.AllowGoMenu();
		R.get.eventManager.ShowMainMenuBg();
		goHomePressed = false;
	}

	/// <summary>
	/// Re-enables and resets the Chest, then puts Title in place instantly: all three rotations are
	/// set to identity with no tween, and only the scale animates. Unlike GoHome, switching is
	/// allowed at once.
	/// </summary>
	public void GoTitleFromEnding() {
		Chest chest = (Chest)R.get.pool.listObjects[R.get.getID["Chest"]];
		chest.gameObject.SetActive(true);
		chest.Reset();
		R.get.objHolder.FreezeSwitch();
		R.get.objHolder.ChangeObject(R.get.getID["Title"],new Vector3(0f,0f,0f));
		R.get.objHolder.currentObject.transform.localRotation = Quaternion.Euler(new Vector3(0f,0f,0f));
		R.get.objHolder.emptyTransform.rotation = Quaternion.identity;
		R.get.objHolder.transform.rotation = Quaternion.identity;
		R.get.objHolder.currentObject.transform.rotation = Quaternion.identity;
		R.get.objHolder.currentObject.transform.localScale = Vector3.zero;
		R.get.objHolder.currentObject.transform.DOScale(1f,0.25f).SetEase(Ease.OutQuad);
		R.get.eventManager.ResetEvents();
		Color lastCol = paletteManager.backgroundColor;
		paletteManager.SetPalette(1);
		paletteManager.ForceBackgroundColor(lastCol);
		paletteManager.FadeBackgroundTo(paletteManager.GetBackgroundColorFromPalette(1));
		R.get.objHolder.AllowFocus();
		R.get.objHolder.AllowGoMenu();
		R.get.uiManager.HideMenu();
		Title title = (Title)R.get.objHolder.currentObject;
		title.StartAnim();
		title.PlayLoop();
		R.get.objHolder.AllowSwitch();
		R.get.eventManager.ShowMainMenuBg();
	}

	/// <summary>
	/// The end-of-loading counterpart of GoHome: it shows Title through ChangeObjectEndLoading,
	/// applies palette 0 and locks vertical rotation. It does not start Title's animation; Update
	/// does that on the first tap.
	/// </summary>
	public void GoHomeFromLoading() {
		R.get.objHolder.FreezeSwitch();
		R.get.objHolder.ChangeObjectEndLoading(R.get.getID["Title"],new Vector3(0f,0f,0f));
		R.get.objHolder.currentObject.transform.localRotation = Quaternion.Euler(new Vector3(0f,0f,0f));
		R.get.objHolder.emptyTransform.DORotate(Vector3.zero,0.25f,RotateMode.Fast).SetEase(Ease.OutQuart).OnComplete(R.get.objHolder.AllowSwitch);
		
		R.get.eventManager.ResetEvents();
		paletteManager.SetPalette(0);
		R.get.paletteManager.SetPaletteInterface(16);
		// Vertical rotation is locked here; nothing in this class unlocks it.
		R.get.objHolder.verticalRotationLocked = true;
		R.get.uiManager.HideMenu();
	}

	/// <summary>
	/// Runs only while okEndLoading is true. The first touch on iPhone or Android, or the first
	/// left click elsewhere, dismisses the loading screen. It clears the flag, disables the overlay
	/// quad and its collider so they stop catching input, stops the hint coroutine and starts the
	/// Title animation.
	/// </summary>
	void Update() {
		if(okEndLoading) {
			if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
				// Any touch count other than zero counts, so the dismissal happens on the first
				// frame in which a finger is down.
				if(Input.touchCount != 0) {
					okEndLoading = false;
					R.get.uiManager.HideLoading();
					overlayQuad.enabled = false;
					overlayQuad.transform.GetComponent<Collider>().enabled = false;
					tutoHelpers.reset();
					StopCoroutine("ActivateEndLoading");
					Title title = (Title)R.get.objHolder.currentObject;
					title.StartAnim();
					R.get.SetCursorNormal();
				}
			}
			else {
				if(Input.GetMouseButtonDown(0)) {
					okEndLoading = false;
					R.get.uiManager.HideLoading();
					overlayQuad.enabled = false;
					overlayQuad.transform.GetComponent<Collider>().enabled = false;
					tutoHelpers.reset();
					StopCoroutine("ActivateEndLoading");
					Title title = (Title)R.get.objHolder.currentObject;
					title.StartAnim();
					R.get.SetCursorNormal();
				}
			}
		}
	}

	/// <summary>
	/// Calls Rate only when saveManager.hasRated is 0 and hasShownRate is still false. Rate sets
	/// that flag, so a second call does nothing.
	/// </summary>
	public void TryRate() {
		if(saveManager.hasRated==0 && !saveManager.hasShownRate) {
			Rate();
		}
	}

	public void Rate() {
		saveManager.hasShownRate = true;
	}

	/// <summary>
	/// Does nothing once saveManager.hasQuitSocial is 1. The result arrives in the callback, which
	/// sets okGameCenter; on success it also asks saveManager to update achievements from what it
	/// has stored.
	/// </summary>
	public void LogGameCenter() {
		if(R.get.saveManager.hasQuitSocial==1) {
			return;
		}
		Social.localUser.Authenticate((bool success) => {
			if(success) {
				R.get.saveManager.BrowseSecretsUpdateAchievement();
				okGameCenter = true;
			}
			else {
				okGameCenter = false;
			}
		});
	}

	/// <summary>
	/// On mobile, the report is sent only after a successful LogGameCenter has set okGameCenter,
	/// and authentication is repeated for each report. A failed authentication clears okGameCenter,
	/// so later calls return without reporting. Desktop reports directly.
	/// </summary>
	public void UpdateAchievement(string nameAchievement) {
		if(R.get.mobile) {
			if(R.get.saveManager.hasQuitSocial==1) {
				return;
			}
			if(R.get.okGameCenter) {
				// The achievement name is captured by the lambda and reported only if
				// authentication succeeds.
				Social.localUser.Authenticate((bool success) => {
					if(success) {
						ReportAchievement(nameAchievement);
					}
					else {
						R.get.okGameCenter = false;
					}
				});
			}
		}
		else {
			ReportAchievement(nameAchievement);		
		}
	}

	/// <summary>
	/// Maps an internal achievement name to a platform ID string. Any name not listed returns
	/// "ERROR".
	/// </summary>
	public string GetAndroidAchievementID(string nameAchievement) {
		switch(nameAchievement) {
			case "SecretTV":
				return "ACHIEVEMENT_ID_SECRET_TV";
			case "SecretMoths":
				return "ACHIEVEMENT_ID_SECRET_MOTHS";
			case "SecretPetals":
				return "ACHIEVEMENT_ID_SECRET_PETALS";
			case "SecretBox":
				return "ACHIEVEMENT_ID_SECRET_BOX";
			case "SecretRocket":
				return "ACHIEVEMENT_ID_SECRET_ROCKET";
			case "SecretSpider":
				return "ACHIEVEMENT_ID_SECRET_SPIDER";
			case "SecretTrumpet":
				return "ACHIEVEMENT_ID_SECRET_TRUMPET";
			case "SecretPhotoCamera":
				return "ACHIEVEMENT_ID_SECRET_PHOTO_CAMERA";
			case "ZoneBase":
				return "ACHIEVEMENT_ID_ZONE_BASE";
			case "ZoneChill":
				return "ACHIEVEMENT_ID_ZONE_CHILL";
			case "ZoneKalei":
				return "ACHIEVEMENT_ID_ZONE_KALEI";
			case "ZoneSecret":
				return "ACHIEVEMENT_ID_ZONE_SECRET";
			case "ZoneAstrolabe":
				return "ACHIEVEMENT_ID_ZONE_ASTROLABE";
			case "ZoneTravel":
				return "ACHIEVEMENT_ID_ZONE_TRAVEL";
		}
		return "ERROR";
	}

	/// <summary>
	/// On mobile, reports progress 100.0 through Unity's Social API, the value for a completed
	/// achievement. On desktop, the unlock goes through steamManager unless itch is set.
	/// </summary>
	public void ReportAchievement(string nameAchievement) {
		if(R.get.mobile) {
			Social.ReportProgress(nameAchievement, 100.0, (result) => {
			    if (result) {
			        Debug.Log("LOGTEST Reported achievement");
			    }
			    else {
			        Debug.Log("LOGTEST Failed to report achievement");
			    }
			});
		}
		else {
			if(!R.get.itch) {
				R.get.steamManager.UnlockAchievement(nameAchievement);
			}
		}
	}

	public void ResetAchievements() {
	}

	/// <summary>
	/// Grows the pool to nb textures and keeps the ones that already exist. For example, with 2
	/// textures and nb = 5, three are created; with nb ≤ Count, nothing changes.
	/// </summary>
	public void CreateRenderTexture(int nb) {
		if(listRenderTex==null || listRenderTex.Count<=0) {
			listRenderTex = new List<RenderTexture>();
		}
		// Each texture is 1024×1024 ARGB32 with a 24-bit depth buffer, and Create allocates it on
		// the GPU immediately.
		for(int i=listRenderTex.Count;i<nb;i++) {
			RenderTexture renderTex = new RenderTexture(1024,1024,24,RenderTextureFormat.ARGB32);
			renderTex.Create();
			listRenderTex.Add(renderTex);
		}
	}

	/// <summary>
	/// Releases and removes the texture at id. Because RemoveAt is used, every later entry moves
	/// down one index: releasing 0 from [A, B, C] leaves B at 0.
	/// </summary>
	public void ReleaseRenderTexture(int id) {
		if(listRenderTex!=null) {
			if(listRenderTex[id]!=null) {
				listRenderTex[id].Release();
				Destroy(listRenderTex[id]);
				listRenderTex[id] = null;
				listRenderTex.RemoveAt(id);
				System.GC.Collect();
			}
		}
	}

	/// <summary>
	/// Releases every texture and then drops the list itself, so the next CreateRenderTexture
	/// starts from a new, empty list.
	/// </summary>
	public void ReleaseRenderTextureAll() {
		if(listRenderTex!=null) {
			for(int i=0;i<listRenderTex.Count;i++) {
				listRenderTex[i].Release();
				Destroy(listRenderTex[i]);
				listRenderTex[i] = null;
				System.GC.Collect();
			}
			listRenderTex = null;
		}
	}

	/// <summary>
	/// Creates one square texture for renderTex2048. Desktop always uses 2048; mobile uses the
	/// longer screen side capped at 2048, so a 720×1280 screen gets 1280 and a 1080×2340 screen
	/// gets 2048.
	/// </summary>
	public void CreateRenderTexture2048() {
		if(R.get.mobile) {
			int resolution = Mathf.Max(Screen.width,Screen.height);
			resolution = Mathf.Min(resolution,2048);
			renderTex2048 = new RenderTexture(resolution,resolution,24,RenderTextureFormat.ARGB32);
			renderTex2048.Create();
		}
		else {
			renderTex2048 = new RenderTexture(2048,2048,24,RenderTextureFormat.ARGB32);
			renderTex2048.Create();
		}
	}

	public void ReleaseRenderTexture2048() {
		if(renderTex2048!=null) {
			renderTex2048.Release();
			Destroy(renderTex2048);
			renderTex2048 = null;
			System.GC.Collect();
		}
	}

	/// <summary>
	/// The back action is checked in priority order: the secret panel, then the cadre, then
	/// settings, then the current object. Each step acts only when no conflicting panel, marked by
	/// a "2" flag, is open.
	/// </summary>
	public void AndroidButtonBack() {
		if(R.get.uiManager.secretOpen) {
			if(!R.get.uiManager.cadreOpen2 && !R.get.uiManager.settingsOpen2) {
				R.get.uiManager.ButtonQuitSecret();
			}
		}
		else if(R.get.uiManager.cadreOpen) {
			if(!R.get.uiManager.secretOpen2 && !R.get.uiManager.settingsOpen2) {
				R.get.uiManager.ButtonQuitCadre();
			}
		}
		else if(R.get.uiManager.settingsOpen) {
			if(!R.get.uiManager.cadreOpen2 && !R.get.uiManager.secretOpen2) {
				R.get.uiManager.HideCreditsMenu();
			}
			R.get.uiManager.HideThanksMenu();
			R.get.uiManager.settingsManager.ResetTotal();
			R.get.uiManager.ButtonQuitSettings();
		}
		else {
			// Objects tagged "OSEF" or "None" treat back as quitting the application, but only
			// when neither freezeGoMenu nor freezeFocus is set. Any other object closes the map,
			// leaves focus, or goes home.
			if(R.get.objHolder.currentObject.tags=="OSEF" || R.get.objHolder.currentObject.tags=="None") {
				if(!R.get.objHolder.freezeGoMenu && !R.get.objHolder.freezeFocus) {
					Application.Quit();
				}
			}
			else {
				if(R.get.map.isOn) {
					if(!R.get.uiManager.cadreOpen2 && !R.get.uiManager.settingsOpen2 && !R.get.uiManager.secretOpen2) {
						R.get.uiManager.ButtonQuitMap();
					}
				}
				else {
					if(!R.get.objHolder.freezeGoMenu && !R.get.objHolder.freezeFocus && !R.get.uiManager.cadreOpen2 && !R.get.uiManager.settingsOpen2 && !R.get.uiManager.secretOpen2) {
						if(R.get.objHolder.currentObject.onFocus) {
							R.get.uiManager.ButtonQuitFocus();
						}
						else {
							R.get.uiManager.ClickHome();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns true when the current object's GameObject name is Title, Tuto1, Tuto2, Tuto3, Chest
	/// or Computer, and false otherwise.
	/// </summary>
	public bool OnSpecialObjects() {
		if(R.get.objHolder.currentObject.name=="Title" || R.get.objHolder.currentObject.name=="Tuto1" || R.get.objHolder.currentObject.name=="Tuto2" || R.get.objHolder.currentObject.name=="Tuto3" || R.get.objHolder.currentObject.name=="Chest" || R.get.objHolder.currentObject.name=="Computer") {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Every cursor setter uses a hotspot of (0, 0), the top-left corner of its texture.
	/// </summary>
	public void SetCursorClick() {
		Cursor.SetCursor(R.get.texCursorClick, Vector2.zero, CursorMode.Auto);
	}

	public void SetCursorFocus() {
		Cursor.SetCursor(R.get.texCursorFocus, Vector2.zero, CursorMode.Auto);
	}

	public void SetCursorFocusQuit() {
		Cursor.SetCursor(R.get.texCursorFocusQuit, Vector2.zero, CursorMode.Auto);
	}

	public void SetCursorNormal() {
		Cursor.SetCursor(R.get.texCursor, Vector2.zero, CursorMode.Auto);
	}

	public void SetCursorImpulse() { Cursor.SetCursor(R.get.texCursorClick, Vector2.zero, CursorMode.Auto); }

	/// <summary>
	/// Stops steamManager unless itch is set, then waits 0.25 s before quitting.
	/// </summary>
	public void Quit() {
		StartCoroutine(QuitCoroutine());
	}

	public void Restart() {
		StartCoroutine(RestartCoroutine());
	}

	IEnumerator QuitCoroutine() {
		if(!R.get.itch) {
			R.get.steamManager.Stop();
		}
		yield return new WaitForSeconds(0.25f);
		Application.Quit();
	}

	/// <summary>
	/// Same as QuitCoroutine, but steamManager is also skipped on mobile. After 0.3 s the
	/// "newproto" scene is loaded.
	/// </summary>
	IEnumerator RestartCoroutine() {
		if(!R.get.itch && !R.get.mobile) {
			R.get.steamManager.Stop();
		}
		yield return new WaitForSeconds(0.3f);
		Application.LoadLevel("newproto");
	}

	/// <summary>
	/// The language name comes from steamManager on desktop builds without itch. Otherwise the
	/// system language is mapped to a name, and anything unlisted falls back to "english".
	/// </summary>
	public string GetLanguage() {
		if(!R.get.mobile && !R.get.itch) {
			return steamManager.GetSteamLanguage();
		}
		else {
			SystemLanguage sysLang = Application.systemLanguage;
			switch(sysLang)
	        {
	        	case SystemLanguage.French:
	        		return "french";
	            case SystemLanguage.German:
	                return "german";
	            case SystemLanguage.Swedish:
	                return "swedish";
	            case SystemLanguage.Spanish:
	                return "spanish";
	            case SystemLanguage.Italian:
	                return "italian";
	            case SystemLanguage.Dutch:
	                return "dutch";
	            case SystemLanguage.ChineseTraditional:
	                return "tchinese";
	            case SystemLanguage.ChineseSimplified:
	                return "schinese";
	            // The generic Chinese value maps to simplified Chinese, the same as
	            // ChineseSimplified.
	            case SystemLanguage.Chinese:
	                return "schinese";
	            case SystemLanguage.Japanese:
	                return "japanese";
	            case SystemLanguage.Portuguese:
	                return "portuguese";
	        }
	        return "english";
		}
	}

	/// <summary>
	/// Classifies the screen by width/height. On mobile, 0.7 or more sets tablet (1536×2048 gives
	/// 0.75), and 0.5 or less sets iphoneX (1080×2340 gives 0.46).
	/// </summary>
	public void SetRatio() {
		if(R.get.mobile) {
			if((Screen.width*1f) / (Screen.height*1f) >= 0.7f) {
				tablet = true;
			}
			else {
				tablet = false;
			}
			if((Screen.width*1f) / (Screen.height*1f) <= 0.5f) {
				iphoneX = true;
			}
			else {
				iphoneX = false;
			}
		}
		else {
			// On desktop, 1.7 or less sets reso1610 (1920×1200 gives 1.6), and 1.9 or more sets
			// widescreen (2560×1080 gives 2.37). 1920×1080 gives 1.78, so neither flag is set.
			if((Screen.width*1f) / (Screen.height*1f) <= 1.7f) {
				reso1610 = true;
			}
			else {
				reso1610 = false;
			}
			if((Screen.width*1f) / (Screen.height*1f) >= 1.9f) {
				widescreen = true;
			}
			else {
				widescreen = false;
			}
		}
	}

	/// <summary>
	/// Re-lays out the UI and resets objHolder's screen ratio. Call it after SetRatio so both work
	/// from current flags.
	/// </summary>
	public void UpdateUIRatio() {
		R.get.uiManager.UpdateUIRatio();
		R.get.objHolder.ResetScreenRatio();
	}

	public void ResolutionCheat() {
		StartCoroutine(AnimResolutionCheat());
	}

	/// <summary>
	/// Sets a windowed 1920×1080 resolution, then waits two frames before SetRatio so that the
	/// ratio is read after the resolution change has taken effect.
	/// </summary>
	IEnumerator AnimResolutionCheat() {
		Screen.SetResolution(1920,1080,false);
		yield return null;
		yield return null;
		SetRatio();
		UpdateUIRatio();
	}
}
