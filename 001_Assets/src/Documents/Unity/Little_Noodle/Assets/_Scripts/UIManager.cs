/*
 * Manages the menus layered over the scene. Init looks up every panel, mesh button, dot and
 * sub-manager under this object by hierarchy path, lays them out from the device flags on R.get,
 * and parks the buttons off-screen; it must run before any other method, because none of them
 * check for null. The public Click and Button methods play sounds and haptics, and slide panels on
 * local Y with DOTween. Many of those tweens and delayed calls carry the id "rotationCross", so a
 * single DOTween.Kill on that id affects them all at once. Paired flags such as cadreOpen and
 * cadreOpen2 let other code tell "closing" from "fully closed". The class also handles the
 * notification dots, the pulsing highlights, the unlock-icon strip, the locket unlock spin and the
 * ingredient row layout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

public class UIManager : MonoBehaviour
{
	private RectTransform crossButton;

	public GameObject debugButton;
	public GameObject unlockIcon;

	//Buttons
	private ButtonUI buttonMapMesh;
	/// <summary>
	/// Every ButtonUI below is fetched by path in Init and has Init() called on it there. Several
	/// also have their coll toggled by ActivateMenu and DeactivateMenu, which controls whether they
	/// can be clicked.
	/// </summary>
	private ButtonUI buttonSpookyMesh;
	private ButtonUI buttonComputerMesh;
	private ButtonUI homeMesh;
	private ButtonUI cadreMesh;
	private ButtonUI muteMesh;
	private ButtonUI quitMesh;
	private ButtonUI quitYesMesh;
	private ButtonUI quitNoMesh;
	private ButtonUI secretsMesh;
	private Image circleImage;
	private ButtonUI closeMapMesh;
	private ButtonUI backCadreMesh;
	private ButtonUI focusMesh;
	private ButtonUI backSettings;
	private ButtonUI goThanks;
	private ButtonUI backThanks;
	private ButtonUI backComputer;

	//Menus
	private Transform menuCont;
	/// <summary>
	/// These panels rest at local y -3 when shown and at -200 when hidden. The Show and Hide
	/// methods tween between those two values instead of toggling activity.
	/// </summary>
	private Transform menuCadre;
	private Transform buttonMap;
	private Transform buttonSpooky;
	private Transform buttonComputer;
	/// <summary>
	/// menu is the PanelMenu root that holds most of the other panels. Its activity is switched by
	/// HideMenu, SetMenuActive, ShowMenu, TutoShowMenu, TutoShowQuitFocus and ShowQuitAndSettings.
	/// </summary>
	private RectTransform menu;
	private RectTransform menuUpdate;
	private RectTransform menuUnlock;
	private Transform menuSecret;
	private Transform menuSettings;
	private Transform menuCredits;
	private Transform menuThanks;
	private Transform menuComputer;
	private Transform menuFocus;
	private Transform menuLocket;
	private Transform menuIng;
	/// <summary>
	/// Init parks this panel at local (0,-200,0). SpinSecretIcon raises it to y 0 (y 40 when
	/// R.get.iphoneX is set), and HideUnlockLocket or ClickSecretFromFeedback drops it back.
	/// </summary>
	private Transform panelUnlockLocket;

	private ButtonUI backSecret;
	private ButtonUI goCards;
	private ButtonUI goLockets;
	private ButtonUI unlockLockets;
	private ButtonUI backLocket;

	//Unlock Locket
	private Transform unlockFeedbackIcon;
	/// <summary>
	/// Played only once per spin, on the first face swap detected in SpinSecretIcon.
	/// </summary>
	private ParticleSystem unlockSparkles;

	//Loading
	private Text loadingText;

	private bool menuOpen;

	/// <summary>
	/// Each feature has two flags. The first is cleared as soon as the close handler runs. The
	/// second stays true until a delayed OkEnd call fires after the exit animation: 0.9 s for cadre
	/// and secret, 0.8 s for settings. ShowUnlockMenuCadre reads cadreOpen, so its 0.45 s delayed
	/// call does nothing if the frame menu was closed first.
	/// </summary>
	[HideInInspector] public bool cadreOpen;
	[HideInInspector] public bool cadreOpen2;
	[HideInInspector] public bool secretOpen;
	[HideInInspector] public bool secretOpen2;
	[HideInInspector] public bool settingsOpen;
	[HideInInspector] public bool settingsOpen2;
	/// <summary>
	/// Arms the double-tap window in ClickSecretDebug. ResetSecretTimer clears it 0.6 s after
	/// arming.
	/// </summary>
	private bool okSecretMenu;
	/// <summary>
	/// Set by ShowMenuQuitEchap. Cleared by ShowContMenu on desktop, by ClickButtonQuitNo and by
	/// ResetMenuEchap; it changes where ClickButtonQuitNo sends the quit button.
	/// </summary>
	[HideInInspector] public bool onEchapMenu;

	//Loading
	private GameObject panelLoading;

	//Debug Menu
	private Image backgroundDebugMenu;
	/// <summary>
	/// Only scrollViewDebug is toggled by the shown methods; the background and grid are looked up
	/// in Init.
	/// </summary>
	private RectTransform gridDebugMenu;
	private RectTransform scrollViewDebug;

	//Unlock icon menu
	private RectTransform gridUnlockIcon;
	/// <summary>
	/// Holds one IconUnlock per child of gridUnlockIcon, in child order, so index i is the i-th
	/// slot of the unlock strip.
	/// </summary>
	private List<IconUnlock> listIconUnlock;

	private int settingTempLock;

	private Vector3 menuContStartPos;
	private Vector3 menuStartPos;

	/// <summary>
	/// These sub-managers are resolved from child paths in Init and initialised there after the
	/// lookups. HideInInspector keeps them public without showing them in the Inspector.
	/// </summary>
	[HideInInspector] public CadreManager cadreManager;

	[HideInInspector] public SecretManager secretManager;
	[HideInInspector] public SettingsManager settingsManager;

	/// <summary>
	/// Init overwrites loopFrames and loopLockets with the first and second AudioSource on this
	/// object, then assigns these clips to them.
	/// </summary>
	public AudioClip loopFramesClip;
	public AudioClip loopLocketsClip;
	public AudioSource loopFrames;
	public AudioSource loopLockets;
	/// <summary>
	/// Ends up holding the pre-mute volume of the last AudioSource visited in Init.
	/// </summary>
	private float baseVolumeLoops;

	//Loaded stuff
	[HideInInspector] public Image loadingPoint1;
	[HideInInspector] public Image loadingPoint2;
	[HideInInspector] public Image loadingPoint3;
	[HideInInspector] public Image logoZalmevel;

	/// <summary>
	/// dotMap is the aggregate indicator. Each Set method turns it on, and CheckDotMap turns it off
	/// only when none of the three has-dot flags remains.
	/// </summary>
	[HideInInspector] public MeshRenderer dotMap;
	[HideInInspector] public MeshRenderer dotCadre;
	[HideInInspector] public MeshRenderer dotSecret;
	[HideInInspector] public MeshRenderer dotHome;
	[HideInInspector] public bool chestHasDot;

	/// <summary>
	/// The horizontal distance between ingredient slots, measured once in Init from the first two
	/// children of menuIng. The ingredient layout methods multiply it by the slot index.
	/// </summary>
	private float spanMenuIng;

	/// <summary>
	/// Handle from ShowUnlockLocket, kept so that ClickSecretFromFeedback can stop the spin early.
	/// </summary>
	private Coroutine spinSecretCoroutine;

	/// <summary>
	/// Order matters: scaler setup, audio, path lookups, button Init calls, sub-manager Init calls,
	/// then the layout offsets that depend on the looked-up transforms. Any missing path makes the
	/// call after transform.Find throw, and initialisation stops there.
	/// </summary>
	public void Init()
	{
		// On tablets the reference resolution is fixed. On other mobiles the Inspector value is
		// transposed and scaled by 0.75; for example 1920×1080 becomes 810×1440 (1080·0.75 by
		// 1920·0.75).
		if (R.get.mobile)
		{
			if (R.get.tablet)
			{
				GetComponent<CanvasScaler>().referenceResolution = new Vector2(691.2f,921.6f);
			}
			else
			{
				if (R.get.iphoneX)
				{
					GetComponent<CanvasScaler>().referenceResolution = new Vector2(GetComponent<CanvasScaler>().referenceResolution.y*0.75f,GetComponent<CanvasScaler>().referenceResolution.x*0.75f);
				}
				else
				{
					GetComponent<CanvasScaler>().referenceResolution = new Vector2(GetComponent<CanvasScaler>().referenceResolution.y*0.75f,GetComponent<CanvasScaler>().referenceResolution.x*0.75f);
				}
			}
		}
		// In Unity's CanvasScaler, matchWidthOrHeight 1 scales by height and 0 scales by width.
		if (R.get.widescreen)
		{
			GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
		}
		else
		{
			GetComponent<CanvasScaler>().matchWidthOrHeight = 0;
		}
		
		// Every AudioSource on this object is set to loop and muted. Index 0 becomes loopFrames
		// and index 1 becomes loopLockets; any further sources are only muted. With fewer than
		// two, the Inspector-assigned fields are kept.
		int ij = 0;
		foreach (var tSource in transform.GetComponents<AudioSource>())
		{
			tSource.loop = true;
			baseVolumeLoops = tSource.volume;
			tSource.volume = 0;

			if (ij == 0)
			{
				loopFrames = tSource;
			}
			else if (ij == 1)
			{
				loopLockets = tSource;
			}

			ij++;
		}

		// Clips are assigned after the loop, because the loop may have just replaced these
		// AudioSource references.
		loopFrames.clip = loopFramesClip;
		loopLockets.clip = loopLocketsClip;

		buttonMap = transform.Find("PanelMenu/ButtonMap").transform;
		buttonSpooky= transform.Find("PanelUpdate/ButtonSpooky").transform;
		buttonComputer= transform.Find("PanelUpdate/ButtonComputer").transform;

		buttonMapMesh = transform.Find("PanelMenu/ButtonMap/ButtonMapMesh").GetComponent<ButtonUI>();
		buttonSpookyMesh= transform.Find("PanelUpdate/ButtonSpooky/ButtonSpookyMesh").GetComponent<ButtonUI>();
		buttonComputerMesh= transform.Find("PanelUpdate/ButtonComputer/ButtonComputerMesh").GetComponent<ButtonUI>();
		homeMesh = transform.Find("PanelMenu/MenuCont/HomeMesh").GetComponent<ButtonUI>();
		cadreMesh = transform.Find("PanelMenu/MenuCont/CadreMesh").GetComponent<ButtonUI>();
		muteMesh = transform.Find("PanelMenu/MenuCont/SettingsMesh").GetComponent<ButtonUI>();
		quitMesh = transform.Find("PanelMenu/MenuCont/QuitMesh").GetComponent<ButtonUI>();
		quitYesMesh = transform.Find("PanelMenu/MenuCont/QuitYesMesh").GetComponent<ButtonUI>();
		quitNoMesh = transform.Find("PanelMenu/MenuCont/QuitNoMesh").GetComponent<ButtonUI>();
		secretsMesh = transform.Find("PanelMenu/MenuCont/SecretsMesh").GetComponent<ButtonUI>();
		// Each dot is a child named "Dot" of its mesh button. They all start hidden a few lines
		// below.
		dotMap = buttonMapMesh.transform.Find("Dot").GetComponent<MeshRenderer>();
		dotHome = homeMesh.transform.Find("Dot").GetComponent<MeshRenderer>();
		dotCadre = cadreMesh.transform.Find("Dot").GetComponent<MeshRenderer>();
		dotSecret = secretsMesh.transform.Find("Dot").GetComponent<MeshRenderer>();
		
		closeMapMesh = transform.Find("PanelMenu/MenuCont/CloseMapMesh").GetComponent<ButtonUI>();
		backCadreMesh = transform.Find("PanelMenu/MenuCadre/BackCadre").GetComponent<ButtonUI>();

		menuCont = transform.Find("PanelMenu/MenuCont").transform;
		menuCadre = transform.Find("PanelMenu/MenuCadre").transform;
		menu = transform.Find("PanelMenu").GetComponent<RectTransform>();
		menuUpdate = transform.Find("PanelUpdate").GetComponent<RectTransform>();
		menuUnlock = transform.Find("PanelUnlock").GetComponent<RectTransform>();
		menuSecret = transform.Find("PanelMenu/MenuSecret").transform;
		menuSettings = transform.Find("PanelMenu/MenuSettings").transform;
		backSettings=menuSettings.Find("BackSettings").GetComponent<ButtonUI>();
		menuCredits = transform.Find("PanelMenu/MenuCredits").transform;

		goThanks=menuCredits.Find("GoThanks").GetComponent<ButtonUI>();

		menuThanks = transform.Find("PanelMenu/MenuThanks").transform;
		backThanks=menuThanks.Find("BackThanks").GetComponent<ButtonUI>();

		menuComputer = transform.Find("PanelMenu/MenuComputer").transform;
		backComputer=menuComputer.Find("BackComputer").GetComponent<ButtonUI>();

		menuFocus = transform.Find("PanelMenu/MenuFocus").transform;
		focusMesh = menuFocus.Find("CloseFocus").GetComponent<ButtonUI>();

		menuLocket = transform.Find("PanelMenu/MenuLocket").transform;
		backLocket = menuLocket.Find("BackLocket").GetComponent<ButtonUI>();

		menuIng = transform.Find("PanelMenu/MenuIng").transform;

		gridUnlockIcon = transform.Find("PanelUnlock/Grid").GetComponent<RectTransform>();

		cadreManager = transform.Find("PanelTestCadre/CadreCont").GetComponent<CadreManager>();
		secretManager = transform.Find("PanelSecret/LocketCont").GetComponent<SecretManager>();
		settingsManager = transform.Find("PanelSettings/SettingsCont").GetComponent<SettingsManager>();

		panelLoading = transform.Find("PanelLoading").gameObject;

		panelUnlockLocket = transform.Find("PanelUnlockLocket").transform;
		unlockFeedbackIcon = panelUnlockLocket.Find("SpinnyIcon");
		unlockSparkles = panelUnlockLocket.Find("Sparkles").GetComponent<ParticleSystem>();

		backSecret = menuSecret.Find("BackSecret").GetComponent<ButtonUI>();
		goCards = menuSecret.Find("GoCards").GetComponent<ButtonUI>();
		goLockets = menuSecret.Find("GoLockets").GetComponent<ButtonUI>();
		unlockLockets = panelUnlockLocket.Find("SpinnyIcon/Symbol").GetComponent<ButtonUI>();

		//Debug Menu
		backgroundDebugMenu = transform.Find("PanelDebugMenu/ScrollView/Content/Background").GetComponent<Image>();
		gridDebugMenu = transform.Find("PanelDebugMenu/ScrollView/Content/Grid").GetComponent<RectTransform>();
		scrollViewDebug = transform.Find("PanelDebugMenu/ScrollView").GetComponent<RectTransform>();

		// Captured before the desktop layout below moves menuCont.
		menuContStartPos = menuCont.transform.position;
		menuStartPos = menu.localPosition;
		
		// The menu starts inactive; one of the Show methods must reactivate it.
		menu.gameObject.SetActive(false);

		//Unlock
		listIconUnlock = new List<IconUnlock>();
		
		loadingPoint1 = transform.Find("PanelLoading/Point1").GetComponent<Image>();
		loadingPoint2 = transform.Find("PanelLoading/Point2").GetComponent<Image>();
		loadingPoint3 = transform.Find("PanelLoading/Point3").GetComponent<Image>();
		logoZalmevel = transform.Find("PanelLoading/LogoZalmevel").GetComponent<Image>();

		// Each ButtonUI must be initialised before ActivateMenu, DeactivateMenu or the
		// Enable/Disable calls touch it.
		homeMesh.Init();
		cadreMesh.Init();
		closeMapMesh.Init();
		muteMesh.Init();
		quitMesh.Init();
		quitYesMesh.Init();
		quitNoMesh.Init();
		secretsMesh.Init();
		backCadreMesh.Init();
		buttonMapMesh.Init();
		buttonSpookyMesh.Init();
		buttonComputerMesh.Init();
		focusMesh.Init();
		backSecret.Init();
		goCards.Init();
		goLockets.Init();
		backSettings.Init();
		unlockLockets.Init();
		backLocket.Init();
		goThanks.Init();
		backThanks.Init();
		backComputer.Init();
		
		dotMap.enabled = false;
		dotHome.enabled = false;
		dotCadre.enabled = false;
		dotSecret.enabled = false;

		// Runs after every lookup above, because InitUnlockMenu needs gridUnlockIcon and
		// menuUnlock and the managers are resolved above.
		InitDebugMenu();
		InitUnlockMenu();
		cadreManager.Init();
		secretManager.Init();
		settingsManager.Init();

		// Pushes the map button down by 200 and the update and computer buttons down by 300, so
		// that they start hidden. ShowButtonMap, ShowButtonUpdate and ShowButtonComputer later
		// tween them to local y 0.
		buttonMap.localPosition = new Vector3(buttonMap.localPosition.x, buttonMap.localPosition.y - 200, buttonMap.localPosition.z);
		buttonSpooky.localPosition = new Vector3(buttonSpooky.localPosition.x, buttonSpooky.localPosition.y - 300, buttonSpooky.localPosition.z);
		buttonComputer.localPosition = new Vector3(buttonComputer.localPosition.x, buttonComputer.localPosition.y - 300, buttonComputer.localPosition.z);
		
		panelUnlockLocket.localPosition = new Vector3(0, -200, 0);

		// A pending key lights the frame dot, and through SetDotCadre also the map dot.
		if (R.get.saveManager.CheckIfAnyKeyAvailable())
		{
			R.get.uiManager.SetDotCadre();
		}
		
		// For example, children at x -60 and 60 give a span of 120.
		spanMenuIng = Mathf.Abs(menuIng.GetChild(1).localPosition.x - menuIng.GetChild(0).localPosition.x);

		// Desktop layout: the menu columns sit at x 770 with their buttons centred at x 0. The
		// quit trio and the settings button are parked at y 1250 (reso1610) or 1200, the same
		// heights HideQuitAndSettings tweens to, and the cards/lockets switchers are disabled.
		if (!R.get.mobile)
		{
			buttonMap.localPosition = new Vector3(770, buttonMap.localPosition.y, buttonMap.localPosition.z);
			menuCont.localPosition = new Vector3(770, menuCont.localPosition.y, menuCont.localPosition.z);
			homeMesh.transform.localPosition = new Vector3(0,homeMesh.transform.localPosition.y,homeMesh.transform.localPosition.z);
			secretsMesh.transform.localPosition = new Vector3(0,secretsMesh.transform.localPosition.y,secretsMesh.transform.localPosition.z);
			cadreMesh.transform.localPosition = new Vector3(0,cadreMesh.transform.localPosition.y,cadreMesh.transform.localPosition.z);
			backCadreMesh.transform.localPosition = new Vector3(770, backCadreMesh.transform.localPosition.y, backCadreMesh.transform.localPosition.z);
			
			menuSecret.localPosition = new Vector3(770, menuSecret.localPosition.y, menuSecret.localPosition.z);
			backSecret.transform.localPosition = new Vector3(0,backSecret.transform.localPosition.y,backSecret.transform.localPosition.z);
			goLockets.transform.localPosition = new Vector3(0,goLockets.transform.localPosition.y,goLockets.transform.localPosition.z);
			goCards.transform.localPosition = new Vector3(0,goCards.transform.localPosition.y,goCards.transform.localPosition.z);
			
			menuSettings.localPosition = new Vector3(770, menuSettings.localPosition.y, menuSettings.localPosition.z);

			menuFocus.localPosition = new Vector3(770, menuFocus.localPosition.y, menuFocus.localPosition.z);
			focusMesh.transform.localPosition = new Vector3(0,focusMesh.transform.localPosition.y,focusMesh.transform.localPosition.z);
			
			menuLocket.localPosition = new Vector3(770, menuLocket.localPosition.y, menuLocket.localPosition.z);
			
			menuThanks.localPosition = new Vector3(770, menuThanks.localPosition.y, menuThanks.localPosition.z);
			
			menuComputer.localPosition = new Vector3(770, menuComputer.localPosition.y, menuComputer.localPosition.z);
			menuCredits.localPosition = new Vector3(770, menuCredits.localPosition.y, menuCredits.localPosition.z);
			
			backLocket.transform.localPosition = new Vector3(0,backLocket.transform.localPosition.y,backLocket.transform.localPosition.z);
			
			if (R.get.reso1610)
			{
				quitMesh.transform.localPosition = new Vector3(0, 1250, quitMesh.transform.localPosition.z);
				quitYesMesh.transform.localPosition = new Vector3(180, 1250, quitMesh.transform.localPosition.z);
				quitNoMesh.transform.localPosition = new Vector3(180, 1250, quitMesh.transform.localPosition.z);
				muteMesh.transform.localPosition = new Vector3(0, 1250, muteMesh.transform.localPosition.z);
			}
			else
			{
				quitMesh.transform.localPosition = new Vector3(0, 1200, quitMesh.transform.localPosition.z);
				quitYesMesh.transform.localPosition = new Vector3(180, 1200, quitMesh.transform.localPosition.z);
				quitNoMesh.transform.localPosition = new Vector3(180, 1200, quitMesh.transform.localPosition.z);
				muteMesh.transform.localPosition = new Vector3(0, 1200, muteMesh.transform.localPosition.z);
			}
			goLockets.gameObject.SetActive(false);
			goCards.gameObject.SetActive(false);
		}
		else
		{
			// On iphoneX the menu and update panels are moved to fixed anchored heights, after any
			// shared layout above.
			if (R.get.iphoneX)
			{
				menu.anchoredPosition = new Vector2(menu.anchoredPosition.x, 98);
				menuUpdate.anchoredPosition = new Vector2(menuUpdate.anchoredPosition.x, 175);
			}
		}
	}

	/// <summary>
	/// Re-applies the desktop parked heights of the quit trio and settings button, and the scaler
	/// match mode, from the current reso1610 and widescreen flags. It does nothing when
	/// R.get.mobile is set.
	/// </summary>
	public void UpdateUIRatio()
	{
		if (!R.get.mobile)
		{
			if (R.get.reso1610)
			{
				quitMesh.transform.localPosition = new Vector3(0, 1250, quitMesh.transform.localPosition.z);
				quitYesMesh.transform.localPosition = new Vector3(180, 1250, quitMesh.transform.localPosition.z);
				quitNoMesh.transform.localPosition = new Vector3(180, 1250, quitMesh.transform.localPosition.z);
				muteMesh.transform.localPosition = new Vector3(0, 1250, muteMesh.transform.localPosition.z);
			}
			else
			{
				quitMesh.transform.localPosition = new Vector3(0, 1200, quitMesh.transform.localPosition.z);
				quitYesMesh.transform.localPosition = new Vector3(180, 1200, quitMesh.transform.localPosition.z);
				quitNoMesh.transform.localPosition = new Vector3(180, 1200, quitMesh.transform.localPosition.z);
				muteMesh.transform.localPosition = new Vector3(0, 1200, muteMesh.transform.localPosition.z);
			}
			if (R.get.widescreen)
			{
				GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
			}
			else
			{
				GetComponent<CanvasScaler>().matchWidthOrHeight = 0;
			}
		}
	}
	
	//Menus
	
	public void HideMenu()
	{
		menu.gameObject.SetActive(false);
	}
	
	public void SetMenuActive()
	{
		menu.gameObject.SetActive(true);
	}
	
	public void ShowMenu()
	{
		// ShowMenu reactivates the panel and slides the map button up. TutoShowMenu does the same
		// and starts the pulse.
		menu.gameObject.SetActive(true);
		ShowButtonMap();
	}
	
	public void TutoShowMenu()
	{
		menu.gameObject.SetActive(true);
		ShowButtonMap();
		StartPulseMap();
	}

	/// <summary>
	/// Expects the current object to be a Chest: the as-cast gives null for any other type, and the
	/// call on it then throws.
	/// </summary>
	public void ButtonGoUpdate()
	{
		iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
		R.get.sound.tapButton.Play();
		// Kill with complete=true jumps every "rotationCross" tween to its end before the new
		// transition starts, so half-finished slides do not fight the new ones.
		DG.Tweening.DOTween.Kill("rotationCross", true);
		(R.get.objHolder.currentObject as Chest).ShortcutUpdate();

		HideButtonUpdate();
	}
	
	/// <summary>
	/// Same flow as ButtonGoUpdate without the haptic pulse, and it also needs a Chest as the
	/// current object.
	/// </summary>
	public void ButtonGoComputer()
	{
		R.get.sound.tapButton.Play();
		DG.Tweening.DOTween.Kill("rotationCross", true);
		(R.get.objHolder.currentObject as Chest).ShortcutComputer();

		HideButtonComputer();
	}
	
	/// <summary>
	/// Blocked while freezeGoMenu is set. Before tutorial step 2, the frame button is pulsed so
	/// that it becomes the next target.
	/// </summary>
	public void ButtonShowMap()
	{
		if (R.get.objHolder.freezeGoMenu) return;

		ResetPulseMap();
		if (R.get.saveManager.seenTuto < 2)
		{
			StartPulseCadre();
		}
		
		iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
		R.get.sound.tapButton.Play();
		R.get.sound.openMap.Play();
		DG.Tweening.DOTween.Kill("rotationCross", true);
		
		if (!R.get.map.isOn)
		{
			R.get.map.Show();
		}

		// The menu colliders are disabled here. ShowContMenu re-enables them after its slide-in,
		// but only once seenTuto is at least 2.
		DeactivateMenu();
		HideButtonMap();
		ShowContMenu();
		HideIngMenu();
		R.get.sound.GoMap();
	}
	
	/// <summary>
	/// Credits slide out and Thanks slides in 0.15 s later. The delayed call carries the
	/// "rotationCross" id, so a DOTween.Kill of that id also affects it.
	/// </summary>
	public void ButtonShowThanks()
	{
		R.get.sound.tapButton.Play();
		HideCreditsMenu();
		DG.Tweening.DOVirtual.DelayedCall(0.15f, ShowThanksMenu).SetId("rotationCross");
		settingsManager.ShowThanks();
	}
	
	/// <summary>
	/// Mirror of ButtonShowThanks: Thanks slides out and Settings returns after 0.15 s.
	/// </summary>
	public void ButtonQuitThanks()
	{
		R.get.sound.tapButton.Play();
		HideThanksMenu();
		DG.Tweening.DOVirtual.DelayedCall(0.15f, ShowSettingsMenu).SetId("rotationCross");
		settingsManager.HideThanks();
	}

	/// <summary>
	/// The 0.25 s delay lets the secret buttons finish their 0.25 s slide before the locket menu
	/// enters.
	/// </summary>
	public void OnZoomSecret()
	{
		HideSecretMenu();
		DG.Tweening.DOVirtual.DelayedCall(0.25f, ShowLocketMenu);
	}
	
	/// <summary>
	/// Ends the zoom first, then swaps the locket menu for the secret menu with the same 0.25 s gap
	/// used by OnZoomSecret.
	/// </summary>
	public void ButtonQuitLocket()
	{
		iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
		R.get.sound.tapButton.Play();
		
		secretManager.QuitZoom();
		
		HideLocketMenu();
		DG.Tweening.DOVirtual.DelayedCall(0.25f, ShowSecretMenu);

	}

	/// <summary>
	/// Blocked while freezeFocus is set. The map button returns only once seenTuto is above 1, so
	/// during the early tutorial the player stays in focus.
	/// </summary>
	public void ButtonQuitFocus()
	{
		if (R.get.objHolder.freezeFocus) return;
		iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
		R.get.sound.tapButton.Play();
		ResetPulseFocus();

		if (R.get.saveManager.seenTuto > 1)
		{
			ShowButtonMap();
		}
		
		
		R.get.objHolder.currentObject.QuitFocus();
		HideFocusMenu();
	}

	/// <summary>
	/// Closing the map is blocked while freezeGoMenu is set and before tutorial step 2. Hide is
	/// called only when the map reports isOn.
	/// </summary>
	public void ButtonQuitMap()
	{
		if (R.get.objHolder.freezeGoMenu) return;
		if (R.get.saveManager.seenTuto < 2) return;
		if (R.get.map.isOn)
		{
			R.get.map.Hide();
		}

		iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
		R.get.sound.tapButton.Play();
		R.get.sound.closeMap.Play();
		R.get.sound.LeaveMap();
		StartCoroutine(AnimButtonQuitMap());
	}

	/// <summary>
	/// On desktop the 0.25 s wait lets the column menu finish sliding out before the map button
	/// comes back.
	/// </summary>
	IEnumerator AnimButtonQuitMap()
	{
		ResetPulseCadre();
		DeactivateMenu();
		HideContMenu();
		if (!R.get.mobile)
		{
			yield return new WaitForSeconds(0.25f);
		}
		ShowButtonMap();
		yield return new WaitForSeconds(0.1f);
	}

	/// <summary>
	/// Cannot leave the frame menu before tutorial step 3. Timeline: hide now, ShowContMenu at 0.5
	/// s, LeaveCadre at 0.6 s, and cadreOpen2 cleared at 0.9 s, after the 0.25 s slides and the map
	/// move have played.
	/// </summary>
	public void ButtonQuitCadre()
	{
		if (R.get.saveManager.seenTuto < 3)
		{
			return;
		}
		iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
		R.get.sound.tapButton.Play();
		R.get.sound.closeAnyMenu.Play();
		HideCadreMenu();
		cadreManager.HideMenuCadre();
		HideUnlockMenuCadre();
		DG.Tweening.DOVirtual.DelayedCall(0.6f, R.get.map.LeaveCadre).SetId("rotationCross");
		DG.Tweening.DOVirtual.DelayedCall(0.5f, ShowContMenu).SetId("rotationCross");
		DG.Tweening.DOVirtual.DelayedCall(0.9f, OkEndQuitCadre).SetId("rotationCross");
		cadreOpen = false;
	}

	private void OkEndQuitCadre()
	{
		cadreOpen2 = false;
	}
	
	/// <summary>
	/// When the menu was opened through ClickSecretFromFeedback, it returns to the map button
	/// instead of the column menu. Clearing fromFeedback makes the next normal open take the else
	/// branch.
	/// </summary>
	public void ButtonQuitSecret()
	{
		iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
		R.get.sound.tapButton.Play();
		R.get.sound.closeAnyMenu.Play();
		HideSecretMenu();
		secretManager.Hide();

		if (secretManager.fromFeedback)
		{
			secretManager.fromFeedback = false;
			ResetPulseMap();
			DG.Tweening.DOVirtual.DelayedCall(0.85f, ShowButtonMap).SetId("rotationCross");
		}
		else
		{
			DG.Tweening.DOVirtual.DelayedCall(0.85f, R.get.map.LeaveCadre).SetId("rotationCross");
			DG.Tweening.DOVirtual.DelayedCall(0.75f, ShowContMenu).SetId("rotationCross");
			
		}
		DG.Tweening.DOVirtual.DelayedCall(0.9f, OkEndQuitSecret).SetId("rotationCross");
		secretOpen = false;
	}

	private void OkEndQuitSecret()
	{
		secretOpen2 = false;
	}
	
	/// <summary>
	/// On mobile, back and cards first collapse to y 0. From 0.35 s lockets rises and from 0.42 s
	/// back rises, both to 200, leaving back and lockets on screen. On desktop, back first dips to
	/// -50 and lockets rises to 330.
	/// </summary>
	public void ButtonGoCards()
	{
		iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
		R.get.sound.tapButton.Play();
		R.get.sound.closeAnyMenu.Play();
		
		if (R.get.mobile)
		{
			backSecret.transform.DOLocalMoveY(0f, 0.2f, false).SetEase(Ease.OutSine).SetDelay(0.04f);
			goCards.transform.DOLocalMoveY(0f, 0.2f, false).SetEase(Ease.OutSine);
			backSecret.transform.DOLocalMoveY(200f, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.42f); 
			goLockets.transform.DOLocalMoveY(200f, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.35f);
		}
		else
		{
			backSecret.transform.DOLocalMoveY(-50, 0.2f, false).SetEase(Ease.OutSine);
			goCards.transform.DOLocalMoveY(0f, 0.2f, false).SetEase(Ease.OutSine).SetDelay(0.1f);
			goLockets.transform.DOLocalMoveY(330f, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.38f); 
			backSecret.transform.DOLocalMoveY(200f, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.46f); 
		}
		
		secretManager.GoCards();
	}
	
	/// <summary>
	/// Mirror of ButtonGoCards with cards and lockets swapped, so the button for the category just
	/// left becomes the visible switcher.
	/// </summary>
	public void ButtonGoLockets()
	{
		iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
		R.get.sound.tapButton.Play();
		R.get.sound.closeAnyMenu.Play();
		
		if (R.get.mobile)
		{
			backSecret.transform.DOLocalMoveY(0f, 0.2f, false).SetEase(Ease.OutSine).SetDelay(0.04f);
			goLockets.transform.DOLocalMoveY(0f, 0.2f, false).SetEase(Ease.OutSine);
			backSecret.transform.DOLocalMoveY(200f, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.42f);
			goCards.transform.DOLocalMoveY(200f, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.35f);
		}
		else
		{
			backSecret.transform.DOLocalMoveY(-50, 0.2f, false).SetEase(Ease.OutSine);
			goLockets.transform.DOLocalMoveY(0f, 0.2f, false).SetEase(Ease.OutSine).SetDelay(0.1f);
			goCards.transform.DOLocalMoveY(330f, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.38f);
			backSecret.transform.DOLocalMoveY(200f, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.46f);
		}
		
		secretManager.GoLockets();
	}
	
	/// <summary>
	/// Outside special objects it returns to the map column as ButtonQuitCadre does. On special
	/// objects it undoes ClickSettings: rotation is allowed again, the object scales back from 0.6
	/// with an OutBack overshoot (Roadmap to (1,1,1.415), Title to its saved scale, anything else
	/// to 1), and the quit and settings buttons return after 0.5 s.
	/// </summary>
	public void ButtonQuitSettings()
	{
		iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
		R.get.sound.tapButton.Play();
		R.get.sound.closeAnyMenu.Play();
		
		HideSettingsMenu();
		settingsManager.Hide();
		
		if (!R.get.OnSpecialObjects())
		{
			DG.Tweening.DOVirtual.DelayedCall(0.6f, R.get.map.LeaveCadre).SetId("rotationCross");
			DG.Tweening.DOVirtual.DelayedCall(0.5f, ShowContMenu).SetId("rotationCross");
		}
		else
		{
			R.get.objHolder.AllowRotation();
			R.get.objHolder.currentObject.EndSettings();
			
			if (R.get.objHolder.currentObject.name == "Roadmap")
			{
				(R.get.objHolder.currentObject.transform.DOScale(new Vector3(1,1,1.415f), 0.3f)).SetId("HideMap").SetEase(Ease.OutBack).SetDelay(0.2f);
			}
			else if (R.get.objHolder.currentObject.name == "Title")
			{
				(R.get.objHolder.currentObject as Title).SetSavedScale();
			}
			else
			{
				(R.get.objHolder.currentObject.transform.DOScale(1, 0.3f)).SetId("HideMap").SetEase(Ease.OutBack).SetDelay(0.2f);
			}
			R.get.eventManager.ShowMainMenuBg();
			
			DG.Tweening.DOVirtual.DelayedCall(0.5f, ShowQuitAndSettings).SetId("rotationCross");
		}
		DG.Tweening.DOVirtual.DelayedCall(0.8f, OkEndQuitSettings).SetId("rotationCross");
		settingsOpen = false;
	}

	private void OkEndQuitSettings()
	{
		settingsOpen2 = false;
	}
	
	//Buttons
	
	public void ShowButtonMap()
	{
		// Resting height is 0 and HideButtonMap parks it at -200. Both tweens carry the
		// "rotationCross" id, so they are completed by the Kill calls in the button handlers.
		buttonMap.DOLocalMoveY(0f, 0.25f, false).SetId("rotationCross").SetEase(Ease.OutSine);
	}
	
	public void HideButtonMap()
	{
		buttonMap.DOLocalMoveY(-200, 0.25f, false).SetId("rotationCross").SetEase(Ease.OutSine);
	}

	public void ShowButtonUpdate()
	{
		buttonSpooky.DOLocalMoveY(0f, 0.25f, false).SetId("rotationCross").SetEase(Ease.OutSine);
	}
	
	public void HideButtonUpdate()
	{
		buttonSpooky.DOLocalMoveY(-300, 0.25f, false).SetId("rotationCross").SetEase(Ease.OutSine);
	}
	
	public void ShowButtonComputer()
	{
		buttonComputer.DOLocalMoveY(0f, 0.25f, false).SetId("rotationCross").SetEase(Ease.OutSine);
	}
	
	public void HideButtonComputer()
	{
		buttonComputer.DOLocalMoveY(-300, 0.25f, false).SetId("rotationCross").SetEase(Ease.OutSine);
	}
	
	/// <summary>
	/// Undoes the audio side of ClickCadre: the current object's clip is unmuted and the frame-menu
	/// loop fades out.
	/// </summary>
	private void HideCadreMenu()
	{
		menuCadre.DOLocalMoveY(-200, 0.25f, false).SetId("rotationCross").SetEase(Ease.OutSine);
		R.get.objHolder.currentObject.UnmuteClipTemp();
		
		R.get.sound.FadeLoopOut(R.get.sound.loopFrameMenu);
	}

	/// <summary>
	/// These tweens have no id, so a "rotationCross" Kill leaves them running.
	/// </summary>
	private void HideSecretMenu()
	{
		backSecret.transform.DOLocalMoveY(-50, 0.25f, false).SetEase(Ease.OutSine);
		goCards.transform.DOLocalMoveY(0f, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.08f);
		goLockets.transform.DOLocalMoveY(0f, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.08f);
	}

	public void HideFocusMenu()
	{
		menuFocus.DOLocalMoveY(-200, 0.25f, false).SetId("rotationCross").SetEase(Ease.OutSine);
	}
	
	public void ShowCadreMenu()
	{
		// Shows at -3, the same resting height used by every sliding sub-menu.
		menuCadre.DOLocalMoveY(-3, 0.25f, false).SetId("rotationCross").SetEase(Ease.OutSine);
	}
	
	/// <summary>
	/// On mobile, back is raised together with the switcher for the other category: currentCat 0
	/// raises goCards and 1 raises goLockets, and any other value raises neither. On desktop only
	/// back is raised, since Init disabled the switchers there.
	/// </summary>
	private void ShowSecretMenu()
	{
		if (R.get.mobile)
		{
			backSecret.transform.DOLocalMoveY(200f, 0.25f, false).SetEase(Ease.OutSine); 
			switch (secretManager.currentCat)
			{
				case 0:
					goCards.transform.DOLocalMoveY(200f, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.05f); 
					break;
				case 1:
					goLockets.transform.DOLocalMoveY(200f, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.05f); 
					break;
			}
		}
		else
		{
			backSecret.transform.DOLocalMoveY(200f, 0.25f, false).SetEase(Ease.OutSine); 
		}
	}

	public void ShowSettingsMenu()
	{
		menuSettings.DOLocalMoveY(-3, 0.25f, false).SetId("rotationCross").SetEase(Ease.OutSine);
	}
	
	public void HideSettingsMenu()
	{
		menuSettings.DOLocalMoveY(-200, 0.25f, false).SetId("rotationCross").SetEase(Ease.OutSine);
	}
	
	public void ShowCreditsMenu()
	{
		menuCredits.DOLocalMoveY(-3,0.25f, false).SetId("rotationCross").SetEase(Ease.OutSine);
	}
	
	public void HideCreditsMenu()
	{
		menuCredits.DOLocalMoveY(-200,0.25f, false).SetId("rotationCross").SetEase(Ease.OutSine);
	}
	
	public void ShowThanksMenu()
	{
		menuThanks.DOLocalMoveY(-3,0.25f, false).SetId("rotationCross").SetEase(Ease.OutSine);
	}
	
	public void HideThanksMenu()
	{
		menuThanks.DOLocalMoveY(-200,0.25f, false).SetId("rotationCross").SetEase(Ease.OutSine);
	}
	
	public void ShowComputerMenu()
	{
		menuComputer.DOLocalMoveY(-3,0.25f, false).SetId("rotationCross").SetEase(Ease.OutSine);
	}
	
	public void HideComputerMenu()
	{
		menuComputer.DOLocalMoveY(-200,0.25f, false).SetId("rotationCross").SetEase(Ease.OutSine);
	}
	
	public void ShowFocusMenu()
	{
		menuFocus.DOLocalMoveY(-3, 0.25f, false).SetId("rotationCross").SetEase(Ease.OutSine);
	}
	
	public void TutoShowQuitFocus()
	{
		// Unlike ShowFocusMenu, it also reactivates the menu root, which Init leaves inactive.
		menu.gameObject.SetActive(true);
		menuFocus.DOLocalMoveY(-3, 0.25f, false).SetId("rotationCross").SetEase(Ease.OutSine);
	}
	
	/// <summary>
	/// keepQuitAndSettings only matters on desktop, where it leaves the quit trio and settings
	/// button in place; ClickHome passes true. On mobile, quit is not touched and settings
	/// collapses with the rest.
	/// </summary>
	private void HideContMenu(bool keepQuitAndSettings = false)
	{
		if (R.get.mobile)
		{
			closeMapMesh.transform.DOLocalMoveY(0, 0.25f, false).SetEase(Ease.OutSine);
			muteMesh.transform.DOLocalMoveY(0, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.08f);

			cadreMesh.transform.DOLocalMoveY(0, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.08f);
			secretsMesh.transform.DOLocalMoveY(0, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.04f);
			homeMesh.transform.DOLocalMoveY(0, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.04f); 
		}
		else
		{
			if (!keepQuitAndSettings)
			{
				if (R.get.reso1610)
				{
					quitMesh.transform.DOLocalMoveY(1250, 0.25f, false).SetEase(Ease.OutSine);
					quitYesMesh.transform.DOLocalMoveY(1250, 0.25f, false).SetEase(Ease.OutSine);
					quitNoMesh.transform.DOLocalMoveY(1250, 0.25f, false).SetEase(Ease.OutSine);
					muteMesh.transform.DOLocalMoveY(1250, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.06f);
				}
				else
				{
					quitMesh.transform.DOLocalMoveY(1200, 0.25f, false).SetEase(Ease.OutSine);
					quitYesMesh.transform.DOLocalMoveY(1200, 0.25f, false).SetEase(Ease.OutSine);
					quitNoMesh.transform.DOLocalMoveY(1200, 0.25f, false).SetEase(Ease.OutSine);
					muteMesh.transform.DOLocalMoveY(1200, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.06f);
				}
			}
			closeMapMesh.transform.DOLocalMoveY(0, 0.25f, false).SetEase(Ease.OutSine);
			homeMesh.transform.DOLocalMoveY(0, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.06f);
			secretsMesh.transform.DOLocalMoveY(0, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.09f);
			cadreMesh.transform.DOLocalMoveY(0, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.12f);
		}
	}
	
	/// <summary>
	/// Desktop stack heights: close 200, home 310, secrets 410, cadre 510, settings 920 or 1020,
	/// quit 1020 or 1120. Delays run from the cadre button at 0.04 s to close at 0.16 s, so the
	/// column fills from the top down.
	/// </summary>
	private void ShowContMenu()
	{
		if (R.get.mobile)
		{
			closeMapMesh.transform.DOLocalMoveY(200, 0.25f, false).SetEase(Ease.OutSine);
			muteMesh.transform.DOLocalMoveY(200, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.1f);
			cadreMesh.transform.DOLocalMoveY(200, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.1f);
			secretsMesh.transform.DOLocalMoveY(200, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.05f);
			homeMesh.transform.DOLocalMoveY(200, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.05f);
		}
		else
		{
			ResetPositionMenuQuit();
			
			onEchapMenu = false;

			closeMapMesh.transform.DOLocalMoveY(200, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.16f);
			homeMesh.transform.DOLocalMoveY(310, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.12f);
			secretsMesh.transform.DOLocalMoveY(410, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.08f);
			cadreMesh.transform.DOLocalMoveY(510, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.04f);
			if (R.get.reso1610)
			{
				quitMesh.transform.DOLocalMoveY(1120, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.12f);
				quitYesMesh.transform.DOLocalMoveY(1120, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.12f);
				quitNoMesh.transform.DOLocalMoveY(1120, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.12f);
				muteMesh.transform.DOLocalMoveY(1020, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.08f);
			}
			else
			{
				quitMesh.transform.DOLocalMoveY(1020, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.12f);
				quitYesMesh.transform.DOLocalMoveY(1020, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.12f);
				quitNoMesh.transform.DOLocalMoveY(1020, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.12f);
				muteMesh.transform.DOLocalMoveY(920, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.08f);
			}
		}
		
		// Before tutorial step 2 only the frame button stays enabled, and ActivateMenu is not
		// scheduled here.
		if (R.get.saveManager.seenTuto < 2)
		{
            if (!R.get.mobile)
            {
                quitMesh.DisableInstance();
            }
			closeMapMesh.DisableInstance();
			muteMesh.DisableInstance();
			homeMesh.DisableInstance();
			secretsMesh.DisableInstance();
			cadreMesh.EnableInstance();
		}
		else
		{
			closeMapMesh.EnableInstance();
			cadreMesh.EnableInstance();
			muteMesh.EnableInstance();
			homeMesh.EnableInstance();
			secretsMesh.EnableInstance();
			closeMapMesh.ResetMaterialInstance();
			muteMesh.ResetMaterialInstance();
			homeMesh.ResetMaterialInstance();
			secretsMesh.ResetMaterialInstance();
			cadreMesh.ResetMaterialInstance();
			if (!R.get.mobile)
			{
				quitMesh.EnableInstance();
				quitMesh.ResetMaterialInstance();
				// Colliders stay off until the slide has ended: on desktop the last tween ends at
				// 0.16+0.25=0.41 s, just before the 0.42 s call; on mobile at 0.10+0.25=0.35 s,
				// before 0.36 s.
				DeactivateMenu();
				DOVirtual.DelayedCall(0.42f, ActivateMenu);
			}
			else
			{
				DeactivateMenu();
				DOVirtual.DelayedCall(0.36f, ActivateMenu);
			}
		}
	}
	
	/// <summary>
	/// Raises only the quit trio and the settings button to their visible heights (1020/920, or
	/// 1120/1020 with reso1610), as the top-bar state used on special objects.
	/// </summary>
	public void ShowQuitAndSettings()
	{
		menu.gameObject.SetActive(true);
		if (!R.get.reso1610)
		{
			quitMesh.transform.DOLocalMoveY(1020, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.04f);
			quitYesMesh.transform.DOLocalMoveY(1020, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.04f);
			quitNoMesh.transform.DOLocalMoveY(1020, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.04f);
			muteMesh.transform.DOLocalMoveY(920, 0.25f, false).SetEase(Ease.OutSine);
		}
		else
		{
			quitMesh.transform.DOLocalMoveY(1120, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.12f);
			quitYesMesh.transform.DOLocalMoveY(1120, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.12f);
			quitNoMesh.transform.DOLocalMoveY(1120, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.12f);
			muteMesh.transform.DOLocalMoveY(1020, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.08f);
		}
	}

	/// <summary>
	/// Snaps without a tween. On special objects quit sits at its visible height, because the top
	/// bar stays shown there; otherwise it is parked. Yes and No always return to x 180 at the
	/// parked height.
	/// </summary>
	public void ResetPositionMenuQuit()
	{
		
		if (!R.get.reso1610)
		{
			if (R.get.OnSpecialObjects())
			{
				quitMesh.transform.localPosition = new Vector3(0, 1020, quitMesh.transform.localPosition.z);
			}
			else
			{
				quitMesh.transform.localPosition = new Vector3(0, 1200, quitMesh.transform.localPosition.z);
			}
			quitYesMesh.transform.localPosition = new Vector3(180, 1200, quitYesMesh.transform.localPosition.z);
			quitNoMesh.transform.localPosition = new Vector3(180, 1200, quitNoMesh.transform.localPosition.z);
		}
		else
		{
			if (R.get.OnSpecialObjects())
			{
				quitMesh.transform.localPosition = new Vector3(0, 1120, quitMesh.transform.localPosition.z);
			}
			else
			{
				quitMesh.transform.localPosition = new Vector3(0, 1250, quitMesh.transform.localPosition.z);
			}
			quitYesMesh.transform.localPosition = new Vector3(180, 1250, quitYesMesh.transform.localPosition.z);
			quitNoMesh.transform.localPosition = new Vector3(180, 1250, quitNoMesh.transform.localPosition.z);
		}
	}
	
	/// <summary>
	/// Parks the quit trio and settings button at 1200 (or 1250 with reso1610), the same heights
	/// Init uses.
	/// </summary>
	public void HideQuitAndSettings()
	{
		if (!R.get.reso1610)
		{
			quitMesh.transform.DOLocalMoveY(1200, 0.25f, false).SetEase(Ease.OutSine);
			quitYesMesh.transform.DOLocalMoveY(1200, 0.25f, false).SetEase(Ease.OutSine);
			quitNoMesh.transform.DOLocalMoveY(1200, 0.25f, false).SetEase(Ease.OutSine);
			muteMesh.transform.DOLocalMoveY(1200, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.06f);
		}
		else
		{
			quitMesh.transform.DOLocalMoveY(1250, 0.25f, false).SetEase(Ease.OutSine);
			quitYesMesh.transform.DOLocalMoveY(1250, 0.25f, false).SetEase(Ease.OutSine);
			quitNoMesh.transform.DOLocalMoveY(1250, 0.25f, false).SetEase(Ease.OutSine);
			muteMesh.transform.DOLocalMoveY(1250, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.06f);
		}
	}
	
	/// <summary>
	/// Disables all six menu buttons, snaps the trio to x 180 at the visible height, then fans it
	/// out: quit to -140 in 0.2 s, Yes to -50 in 0.25 s and No to 35 in 0.3 s.
	/// </summary>
	public void ClickButtonQuit()
	{
		R.get.sound.tapButton.Play();
		closeMapMesh.DisableInstance();
		cadreMesh.DisableInstance();
		muteMesh.DisableInstance();
		homeMesh.DisableInstance();
		secretsMesh.DisableInstance();
		quitMesh.DisableInstance();
		if (!R.get.reso1610)
		{
			quitMesh.transform.localPosition = new Vector3(180, 1020, quitMesh.transform.localPosition.z);
			quitYesMesh.transform.localPosition = new Vector3(quitYesMesh.transform.localPosition.x, 1020, quitYesMesh.transform.localPosition.z);
			quitNoMesh.transform.localPosition = new Vector3(quitNoMesh.transform.localPosition.x, 1020, quitNoMesh.transform.localPosition.z);
		}
		else
		{
			quitMesh.transform.localPosition = new Vector3(180, 1120, quitMesh.transform.localPosition.z);
			quitYesMesh.transform.localPosition = new Vector3(quitYesMesh.transform.localPosition.x, 1120, quitYesMesh.transform.localPosition.z);
			quitNoMesh.transform.localPosition = new Vector3(quitNoMesh.transform.localPosition.x, 1120, quitNoMesh.transform.localPosition.z);
		}
		quitMesh.transform.DOLocalMoveX(-140, 0.2f, false).SetEase(Ease.OutSine);
		quitYesMesh.transform.DOLocalMoveX(-50, 0.25f, false).SetEase(Ease.OutSine);
		quitNoMesh.transform.DOLocalMoveX(35, 0.3f, false).SetEase(Ease.OutSine);
	}
	
	/// <summary>
	/// Re-enables the buttons and slides Yes and No back to x 180. Quit returns to x 0, except when
	/// the prompt came from the escape path off special objects; then it also leaves to 180 with
	/// the others.
	/// </summary>
	public void ClickButtonQuitNo()
	{
		R.get.sound.tapButton.Play();
		closeMapMesh.EnableInstance();
		cadreMesh.EnableInstance();
		muteMesh.EnableInstance();
		homeMesh.EnableInstance();
		secretsMesh.EnableInstance();
		quitMesh.EnableInstance();
		closeMapMesh.ResetMaterialInstance();
		cadreMesh.ResetMaterialInstance();
		muteMesh.ResetMaterialInstance();
		homeMesh.ResetMaterialInstance();
		secretsMesh.ResetMaterialInstance();
		quitMesh.ResetMaterialInstance();
		
		if (onEchapMenu)
		{
			onEchapMenu = false;
			if (R.get.OnSpecialObjects())
			{
				quitNoMesh.transform.DOLocalMoveX(180, 0.25f, false).SetEase(Ease.OutSine);
				quitYesMesh.transform.DOLocalMoveX(180, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.08f);
				quitMesh.transform.DOLocalMoveX(0, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.12f);
			}
			else
			{
				quitNoMesh.transform.DOLocalMoveX(180, 0.25f, false).SetEase(Ease.OutSine);
				quitYesMesh.transform.DOLocalMoveX(180, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.08f);
				quitMesh.transform.DOLocalMoveX(180, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.12f);
			}
		}
		else
		{
			quitNoMesh.transform.DOLocalMoveX(180, 0.25f, false).SetEase(Ease.OutSine);
			quitYesMesh.transform.DOLocalMoveX(180, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.08f);
			quitMesh.transform.DOLocalMoveX(0, 0.25f, false).SetEase(Ease.OutSine).SetDelay(0.12f);
		}
	}
	
	public void ClickButtonQuitYes()
	{
		R.get.sound.tapButton.Play();
		R.get.Quit();
	}
	
	/// <summary>
	/// Ignored on the map, up to tutorial step 2, or while already open. Unlike ClickButtonQuit,
	/// only quit and settings are disabled.
	/// </summary>
	public void ShowMenuQuitEchap()
	{
		if (R.get.objHolder.currentObject.onMap || R.get.saveManager.seenTuto <= 2 || onEchapMenu) return;
		
		onEchapMenu = true;
		quitMesh.DisableInstance();
		muteMesh.DisableInstance();
		if (!R.get.reso1610)
		{
			quitMesh.transform.localPosition = new Vector3(180, 1020, quitMesh.transform.localPosition.z);
			quitYesMesh.transform.localPosition = new Vector3(quitYesMesh.transform.localPosition.x, 1020, quitYesMesh.transform.localPosition.z);
			quitNoMesh.transform.localPosition = new Vector3(quitNoMesh.transform.localPosition.x, 1020, quitNoMesh.transform.localPosition.z);
		}
		else
		{
			quitMesh.transform.localPosition = new Vector3(180, 1120, quitMesh.transform.localPosition.z);
			quitYesMesh.transform.localPosition = new Vector3(quitYesMesh.transform.localPosition.x, 1120, quitYesMesh.transform.localPosition.z);
			quitNoMesh.transform.localPosition = new Vector3(quitNoMesh.transform.localPosition.x, 1120, quitNoMesh.transform.localPosition.z);
		}
				
		quitMesh.transform.DOLocalMoveX(-140, 0.2f, false).SetEase(Ease.OutSine);
		quitYesMesh.transform.DOLocalMoveX(-50, 0.25f, false).SetEase(Ease.OutSine);
		quitNoMesh.transform.DOLocalMoveX(35, 0.3f, false).SetEase(Ease.OutSine);
	}
	
	/// <summary>
	/// Snaps the quit trio back and clears the escape flag without any animation.
	/// </summary>
	public void ResetMenuEchap()
	{
		ResetPositionMenuQuit();
		
		onEchapMenu = false;
	}
	
	//Locket Menu

	private void HideLocketMenu()
	{
		// Hidden at -200 like the other sub-menus. ShowLocketMenu uses a slightly shorter 0.22 s
		// slide.
		menuLocket.DOLocalMoveY(-200, 0.25f, false).SetId("rotationCross").SetEase(Ease.OutSine);
	}
	
	private void ShowLocketMenu()
	{
		menuLocket.DOLocalMoveY(-3, 0.22f, false).SetId("rotationCross").SetEase(Ease.OutSine);
	}

	//Ingredient Menu
	
	public void HideIngMenu()
	{
		// Hidden heights depend on the device: -130 on desktop, -320 on iphoneX and -200 on other
		// mobiles. ShowIngMenu uses 130/111 on desktop and 40/133 on mobile.
		if (!R.get.mobile)
		{
			menuIng.DOLocalMoveY(-130f, 0.25f, false).SetId("rotationCross").SetEase(Ease.OutSine);
		}
		else
		{
			if (R.get.iphoneX)
			{
				menuIng.DOLocalMoveY(-320f, 0.25f, false).SetId("rotationCross").SetEase(Ease.OutSine);
			}
			else
			{
				menuIng.DOLocalMoveY(-200f, 0.25f, false).SetId("rotationCross").SetEase(Ease.OutSine);
			}
		}
	}

	public void ShowIngMenu()
	{
		if (!R.get.mobile)
		{
			if (R.get.reso1610)
			{
				menuIng.DOLocalMoveY( 130f, 0.25f, false).SetId("rotationCross").SetEase(Ease.OutSine);
			}
			else
			{
				menuIng.DOLocalMoveY( 111f, 0.25f, false).SetId("rotationCross").SetEase(Ease.OutSine);
			}
		}
		else
		{
			if (R.get.iphoneX)
			{
				menuIng.DOLocalMoveY( 40f, 0.22f, false).SetId("rotationCross").SetEase(Ease.OutSine);
			}
			else
			{
				menuIng.DOLocalMoveY( 133f, 0.22f, false).SetId("rotationCross").SetEase(Ease.OutSine);
			}
		}
	}
	
	//Buttons methods

	public void ClickFullscreen()
	{
	}
	
	/// <summary>
	/// Blocked while freezeGoMenu is set and before tutorial step 2. The column slides away but,
	/// through HideContMenu(true), the desktop quit and settings buttons stay.
	/// </summary>
	public void ClickHome()
	{
		if (R.get.objHolder.freezeGoMenu) return;
		if (R.get.saveManager.seenTuto < 2) return;
		
		iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
		R.get.sound.tapButton.Play();
		HideDotHome();
		
		R.get.sound.LeaveMap();
		
		HideContMenu(true);
		R.get.GoHome();
	}
	
	public void ClickMute()
	{
		R.get.Mute();
	}
	
	/// <summary>
	/// Has no tutorial guard, so it still works when ShowContMenu leaves only this button enabled.
	/// The frame menu appears after 0.45 s only from step 2 on. The unlock strip is scheduled for
	/// 0.45 s, and it checks cadreOpen at that moment.
	/// </summary>
	public void ClickCadre()
	{
		if (R.get.objHolder.freezeGoMenu) return;
		iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
		R.get.sound.tapButton.Play();
		R.get.sound.openAnyMenu.Play();
		ResetPulseCadre();

		cadreOpen = true;
		cadreOpen2 = true;
		HideContMenu();
		R.get.map.GoCadre();
		if (R.get.saveManager.seenTuto >= 2)
		{
			DOVirtual.DelayedCall(0.45f, ShowCadreMenu);
		}
		DOVirtual.DelayedCall(0.45f, delegate { ShowUnlockMenuCadre(R.get.objHolder.currentObject.tags); });
		cadreManager.ShowMenuCadre();
		R.get.objHolder.currentObject.MuteClipTemp();
		R.get.sound.FadeLoopIn(R.get.sound.loopFrameMenu);
	}
	
	/// <summary>
	/// Category 1 is chosen for objects tagged "Spooky" and 0 for everything else. ShowSecretMenu
	/// later uses it to pick the visible switcher.
	/// </summary>
	public void ClickSecret()
	{
		if (R.get.objHolder.freezeGoMenu) return;
		if (R.get.saveManager.seenTuto < 2) return;
	
		if (R.get.objHolder.currentObject.tags == "Spooky")
		{
			secretManager.SetCurrentCat(1);
		}
		else
		{
			secretManager.SetCurrentCat(0);
		}
		ResetPulseSecret();
		
		iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
		R.get.sound.tapButton.Play();
		R.get.sound.openAnyMenu.Play();

		secretOpen = true;
		secretOpen2 = true;
		HideContMenu();
		R.get.map.GoCadre();
		DOVirtual.DelayedCall(0.7f, ShowSecretMenu);
		secretManager.Show();
		R.get.objHolder.currentObject.MuteClipTemp();
		R.get.sound.FadeLoopIn(R.get.sound.loopSecretMenu);
	}

	/// <summary>
	/// Has no freezeGoMenu guard. spinSecretCoroutine is passed straight to StopCoroutine, so this
	/// expects ShowUnlockLocket to have started a spin. The locket panel drops and resets on
	/// completion, and fromFeedback redirects the later ButtonQuitSecret.
	/// </summary>
	public void ClickSecretFromFeedback()
	{
		if (R.get.saveManager.seenTuto < 2) return;
	
		if (R.get.objHolder.currentObject.tags == "Spooky")
		{
			secretManager.SetCurrentCat(1);
		}
		else
		{
			secretManager.SetCurrentCat(0);
		}
		ResetPulseSecret();
		
		iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
		R.get.sound.tapButton.Play();
		R.get.sound.openAnyMenu.Play();

		secretOpen = true;
		secretOpen2 = true;
		HideContMenu();

		StopCoroutine(spinSecretCoroutine);
		panelUnlockLocket.DOLocalMoveY(-200, 0.25f, false).SetEase(Ease.OutSine).OnComplete(ResetUnlockLocket);
		DOVirtual.DelayedCall(0.5f, ShowSecretMenu);
		
		secretManager.fromFeedback = true;
		secretManager.Show();
		R.get.objHolder.currentObject.MuteClipTemp();
		R.get.sound.FadeLoopIn(R.get.sound.loopSecretMenu);
	}
	
	/// <summary>
	/// On special objects, rotation is frozen and the object shrinks to 0.6 in 0.12 s. Title first
	/// stores its scale so that ButtonQuitSettings can restore it. Elsewhere the map moves to its
	/// frame view, and the settings panel enters after 0.45 s in both cases.
	/// </summary>
	public void ClickSettings()
	{
		if (R.get.objHolder.freezeGoMenu) return;
		iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
		R.get.sound.tapButton.Play();
		R.get.sound.openAnyMenu.Play();
		
		settingsOpen = true;
		settingsOpen2 = true;
		
		HideContMenu();
		if (R.get.OnSpecialObjects())
		{
			R.get.objHolder.FreezeRotation();
			R.get.objHolder.currentObject.GoSettings();
			
			HideButtonComputer();
			
			if (R.get.objHolder.currentObject.name == "Title")
			{
				(R.get.objHolder.currentObject as Title).SaveScale();
			}
			R.get.eventManager.HideMainMenuBg();
			(R.get.objHolder.currentObject.transform.DOScale(0.6f, 0.12f)).SetId("HideMap").SetEase(Ease.InSine);
		}
		else
		{
			R.get.map.GoCadre();
		}
		DOVirtual.DelayedCall(0.45f, ShowSettingsMenu);
		settingsManager.Show();
	}

	private void ResetSettingTempLock()
	{
		settingTempLock = 0;
	}

	/// <summary>
	/// Covers the five column buttons only. The quit trio is enabled and disabled through ButtonUI
	/// instance calls instead.
	/// </summary>
	public void ActivateMenu()
	{
		homeMesh.coll.enabled = true;
		cadreMesh.coll.enabled = true;
		closeMapMesh.coll.enabled = true;
		muteMesh.coll.enabled = true;
		secretsMesh.coll.enabled = true;
	}

	public void DeactivateMenu()
	{
		homeMesh.coll.enabled = false;
		cadreMesh.coll.enabled = false;
		closeMapMesh.coll.enabled = false;
		muteMesh.coll.enabled = false;
		secretsMesh.coll.enabled = false;
	}

	public void UpdateColorHud()
	{

	}

	private void InitDebugMenu()
	{
	
	}

	public void ShowDebugMenu()
	{
		scrollViewDebug.gameObject.SetActive(true);
        
	}

	public void HideDebugMenu()
	{
		scrollViewDebug.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Two calls within 0.6 s open the debug view. Taps at 0 and 0.4 s show it; taps at 0 and 0.7 s
	/// only re-arm the window, because the first arming was cleared at 0.6 s.
	/// </summary>
	public void ClickSecretDebug()
	{
		if (okSecretMenu)
		{
			ShowDebugMenu();
		}
		else
		{
			okSecretMenu = true;
			DOVirtual.DelayedCall(0.6f, ResetSecretTimer);
		}
	}

	private void ResetSecretTimer()
	{
		okSecretMenu = false;
	}

	/// <summary>
	/// Every child of gridUnlockIcon must carry an IconUnlock, or Init throws on the null. All
	/// icons start hidden and the strip is parked at y 200.
	/// </summary>
	private void InitUnlockMenu()
	{
		listIconUnlock = new List<IconUnlock>();
		for (int i = 0; i < gridUnlockIcon.childCount; i++)
		{
			IconUnlock icon = gridUnlockIcon.GetChild(i).GetComponent<IconUnlock>();
			listIconUnlock.Add(icon);
			icon.Init();
			icon.Hide();
		}
		
		menuUnlock.localPosition = new Vector3(0, 200, 0);
	}

	/// <summary>
	/// For the zone's entry, y is the number of slots shown and x the number filled. For example
	/// x=2, y=4 with six icons gives slots 0–1 full, 2–3 empty and 4–5 inactive. The strip is
	/// snapped to y 200 and then slides to 0 (-36 on iphoneX).
	/// </summary>
	public void ShowUnlockMenuCadre(string zone)
	{
		if (!cadreOpen) return;
		for (int i = 0; i < listIconUnlock.Count; i++)
		{
			if (i < R.get.saveManager.listZones[zone].y)
			{
				listIconUnlock[i].gameObject.SetActive(true);
			
				if (R.get.saveManager.listZones[zone].x > i)
				{
					listIconUnlock[i].ShowFullZone(zone);
				}
				else
				{
					listIconUnlock[i].ShowEmptyZone(zone);
				}
			}
			else
			{
				listIconUnlock[i].gameObject.SetActive(false);
			}
		}
		menuUnlock.localPosition = new Vector3(0, 200, 0);
		if (R.get.iphoneX)
		{
			menuUnlock.DOLocalMove(new Vector3(0, -36, 0), 0.4f, false).SetEase(Ease.OutCubic).SetId("UnlockMenuCadre");
		}
		else
		{
			menuUnlock.DOLocalMove(Vector3.zero, 0.4f, false).SetEase(Ease.OutCubic).SetId("UnlockMenuCadre");
		}
	}
	
	/// <summary>
	/// Uses x &gt; i+1, so the newest earned slot starts empty. With x=3, slots 0–1 are full and
	/// slot 2 is empty until AnimUnlockIcon fills it at 0.7 s; the strip hides itself after 2 s.
	/// </summary>
	public void ShowUnlockMenu()
	{
		string cat = R.get.objHolder.currentObject.tags;

		for (int i = 0; i < listIconUnlock.Count; i++)
		{
			if (i < R.get.saveManager.listZones[cat].y)
			{
				listIconUnlock[i].gameObject.SetActive(true);
			
				if (R.get.saveManager.listZones[cat].x > i+1)
				{
					listIconUnlock[i].ShowFull();
				}
				else
				{
					listIconUnlock[i].ShowEmpty();
				}
			}
			else
			{
				listIconUnlock[i].gameObject.SetActive(false);
			}
		}
		
		DOVirtual.DelayedCall(0.7f, AnimUnlockIcon).SetId("unlockmenu");

		menuUnlock.localPosition = new Vector3(0, 200, 0);
		if (R.get.iphoneX)
		{
			menuUnlock.DOLocalMove(new Vector3(0, -36, 0), 0.5f, false).SetEase(Ease.OutSine).SetId("unlockmenu");
		}
		else
		{
			menuUnlock.DOLocalMove(Vector3.zero, 0.5f, false).SetEase(Ease.OutSine).SetId("unlockmenu");
		}
		
		DOVirtual.DelayedCall(2.0f, HideUnlockMenu).SetId("unlockmenu");
	}

	private void Update()
	{
	}

	/// <summary>
	/// Keeps the coroutine handle so that ClickSecretFromFeedback can stop it.
	/// </summary>
	public void ShowUnlockLocket(string secretName)
	{
		R.get.sound.unlockNewSecret.Play();
		spinSecretCoroutine = StartCoroutine(SpinSecretIcon(secretName));
	}

	private void PlayUnlockSparkles()
	{
		unlockSparkles.Play();
	}

	//Spins up the secret icon in a somewhat 3D way
	private IEnumerator SpinSecretIcon(string secretName)
	{
		// The map button drops while the panel rises; ShowButtonMap brings it back at the end of
		// the coroutine.
		HideButtonMap();
		if (R.get.iphoneX)
		{
			panelUnlockLocket.DOLocalMove(new Vector3(0, 40, 0), 0.35f, false).SetEase(Ease.OutSine);
		}
		else
		{
			panelUnlockLocket.DOLocalMove(Vector3.zero, 0.35f, false).SetEase(Ease.OutSine);
		}
		
		// mr is the cross mesh on the first child, and mrS is that child's sub-object named
		// secretName. The spin starts with the cross visible and the secret hidden.
		MeshRenderer mr = unlockFeedbackIcon.GetChild(0).GetComponent<MeshRenderer>();
		MeshRenderer mrS = unlockFeedbackIcon.GetChild(0).Find(secretName).GetComponent<MeshRenderer>();
		mr.enabled = true;
		mrS.enabled = false;
		
		Vector3 scale = unlockFeedbackIcon.localScale;
		float baseScale = scale.x;
		unlockFeedbackIcon.localScale = Vector3.zero;
		unlockFeedbackIcon.DOScale(baseScale, 0.5f).SetEase(Ease.OutQuad);
		// A -745° turn over 4 s with FastBeyond360 keeps the full revolutions instead of taking
		// the shortest path, and InOutBack overshoots at both ends.
		unlockFeedbackIcon.DOLocalRotate(new Vector3(0, -745, 0), 4f, RotateMode.FastBeyond360).SetEase(Ease.InOutBack);

		bool hasPlayedParticles = false;
		
		// The sign of right.x changes each time the icon turns through edge-on, which is the
		// moment the swap is made.
		float lastRight = Mathf.Sign(unlockFeedbackIcon.right.x);

		//Swap from secret icon and regular cross when spinning
		//Plays particles when thinner side of cross hits you, feels bad otherwise
		float temp = Time.time;
		// The 4.0 s bound matches the rotation tween. The loop also ends as soon as the panel's x
		// reaches 50.
		while (Time.time - temp < 4.0f && panelUnlockLocket.localPosition.x < 50)
		{
			if (lastRight != Mathf.Sign(unlockFeedbackIcon.right.x))
			{
				// Toggling mr and setting mrS to its inverse keeps exactly one of the two faces
				// visible after every flip.
				mr.enabled = !mr.enabled;
				mrS.enabled = !mr.enabled;

				if (!hasPlayedParticles)
				{
					hasPlayedParticles = true;
					PlayUnlockSparkles();
				}
			}

			lastRight = Mathf.Sign(unlockFeedbackIcon.right.x);

			yield return null;
		}

		// Holds the final face for 1.9 s. The panel then needs 0.22 s of its 0.25 s drop before
		// the map button returns.
		yield return new WaitForSeconds(1.9f);

		//Close icon and show map
		HideUnlockLocket();

		yield return new WaitForSeconds(0.22f);

		ShowButtonMap();
	}

	private void HideUnlockLocket()
	{
		panelUnlockLocket.DOLocalMoveY(-200, 0.25f, false).SetEase(Ease.OutSine).OnComplete(ResetUnlockLocket);
	}

	/// <summary>
	/// Puts the icon back at -35° yaw with only the cross visible, so the next spin starts from the
	/// same state. Every child of the first child must have a MeshRenderer.
	/// </summary>
	private void ResetUnlockLocket()
	{
		unlockFeedbackIcon.localEulerAngles = new Vector3(0, -35, 0);
		unlockFeedbackIcon.GetChild(0).GetComponent<MeshRenderer>().enabled = true;
		for (int i = 0; i < unlockFeedbackIcon.GetChild(0).childCount; i++)
		{
			unlockFeedbackIcon.GetChild(0).GetChild(i).GetComponent<MeshRenderer>().enabled = false;
		}
	}

	/// <summary>
	/// Needs x ≥ 1 for the current tag. With x=3 it animates index 2, the slot ShowUnlockMenu left
	/// empty. Scale goes 0.1 to 1.9 over 0.3 s, to 0.7 by 0.5 s and to 1 by 0.65 s, and the dot
	/// takes the palette's main colour.
	/// </summary>
	private void AnimUnlockIcon()
	{
		Image iconTemp = listIconUnlock[(int)R.get.saveManager.listZones[R.get.objHolder.currentObject.tags].x - 1].iconDot;
		iconTemp.transform.localScale = Vector3.one * 0.1f;
		iconTemp.transform.DOScale(Vector3.one * 1.9f, 0.3f).SetEase(Ease.InQuart).SetId("unlockmenu");
		iconTemp.transform.DOScale(Vector3.one * 0.7f, 0.2f).SetEase(Ease.OutQuad).SetDelay(0.3f).SetId("unlockmenu");
		iconTemp.transform.DOScale(Vector3.one, 0.15f).SetEase(Ease.OutSine).SetDelay(0.5f).SetId("unlockmenu");

		iconTemp.color = U.WithAlpha(R.get.paletteManager.mainColor, 1f);
	}

	/// <summary>
	/// Killing the id first stops a show tween that may still be running, so the two moves do not
	/// pull against each other before the strip rises to y 200.
	/// </summary>
	public void HideUnlockMenuCadre()
	{
		DOTween.Kill("UnlockMenuCadre");
		menuUnlock.DOLocalMoveY(200, 0.3f, false).SetEase(Ease.OutSine).OnComplete(EmptyUnlockMenu).SetId("UnlockMenuCadre");
	}
	
	/// <summary>
	/// Uses the "unlockmenu" id shared with ShowUnlockMenu's tweens, and runs EmptyUnlockMenu on
	/// completion.
	/// </summary>
	public void HideUnlockMenu()
	{
		menuUnlock.DOLocalMoveY(200F, 0.3f, false).SetEase(Ease.InSine).OnComplete(EmptyUnlockMenu).SetId("unlockmenu");
	}

	private void CleanUnlockMenu()
	{
		DOTween.Kill("unlockMenu");
	}

	private void EmptyUnlockMenu()
	{
		
	}

	private void InitSecretMenu()
	{
	
	}

	/// <summary>
	/// Expects the first child of menuSecret to hold a child named nameSecret with an icon and a
	/// shine image. The icon turns transparent and fades in after 0.15 s. Both images scale 0.9,
	/// then 1.3, then 1 over 0.7 s.
	/// </summary>
	private void AnimSecretIcon(string nameSecret)
	{
		Image ui = menuSecret.GetChild(0).Find(nameSecret).GetChild(0).GetComponent<Image>();
		Image uiShine = menuSecret.GetChild(0).Find(nameSecret).GetChild(1).GetComponent<Image>();

		ui.color = U.WithAlpha(Color.white, 0);
		ui.DOFade(1, 0.2F).SetDelay(0.15F).SetEase(Ease.OutSine);
		ui.transform.DOScale(0.9f, 0.15f).SetEase(Ease.OutQuart);
		ui.transform.DOScale(1.3f, 0.2f).SetEase(Ease.InOutQuart).SetDelay(0.15f);
		ui.transform.DOScale(1f, 0.35f).SetEase(Ease.InOutQuart).SetDelay(0.35f);
		
		uiShine.transform.DOScale(0.9f, 0.15f).SetEase(Ease.OutQuart);
		uiShine.transform.DOScale(1.3f, 0.2f).SetEase(Ease.InOutQuart).SetDelay(0.15f);
		uiShine.transform.DOScale(1f, 0.35f).SetEase(Ease.InOutQuart).SetDelay(0.35f);
	}

	

	public void HideLoading()
	{
		panelLoading.SetActive(false);
	}

	/// <summary>
	/// Starts the source if it is silent. Killing with complete=true jumps any earlier fade on this
	/// source to its end volume, then a new 1.2 s fade begins. The id is built from the source
	/// name, so sources with the same name share fades.
	/// </summary>
	public void SetLoopSound(AudioSource tsource, float tvolume)
	{
		if (!tsource.isPlaying)
		{
			tsource.Play();
		}
		DOTween.Kill("fadeLoop" + tsource.name, true);
		tsource.DOFade(tvolume, 1.2f).SetId("fadeLoop" + tsource.name).SetEase(Ease.InSine);
	}
	
	
	
	public void StartPulseFocus()
	{
		// An infinite Yoyo loop between the current scale and 1.35, which ResetPulseFocus ends by
		// killing the id and restoring scale 1.
		menuFocus.DOScale(1.35f, 0.34f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo).SetId("PulseFocus");
	}
	
	public void ResetPulseFocus()
	{
		DOTween.Kill("PulseFocus");
		menuFocus.localScale = Vector3.one;
	}
	
	public void StartPulseMap()
	{
		// Killing the id first keeps repeated calls from stacking loops on the same button.
		DOTween.Kill("PulseMap");
		buttonMap.DOScale(1.35f, 0.34f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo).SetId("PulseMap");
	}
	
	public void ResetPulseMap()
	{
		DOTween.Kill("PulseMap");
		buttonMap.localScale = Vector3.one;
	}
	
	public void StartPulseCadre()
	{
		DOTween.Kill("PulseCadre");
		// Frame and secret buttons rest at 0.4, the scale their Reset methods restore, and pulse
		// up to 0.56.
		cadreMesh.transform.DOScale(0.56f, 0.34f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo).SetId("PulseCadre");
	}
	
	public void ResetPulseCadre()
	{
		DOTween.Kill("PulseCadre");
		cadreMesh.transform.localScale=new Vector3(0.4f,0.4f,0.4f);
	}
	
	public void StartPulseSecret()
	{
		DOTween.Kill("PulseSecret");
		secretsMesh.transform.DOScale(0.56f, 0.34f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo).SetId("PulseSecret");
	}
	
	public void ResetPulseSecret()
	{
		DOTween.Kill("PulseSecret");
		secretsMesh.transform.localScale=new Vector3(0.4f,0.4f,0.4f);
	}
	
	/// <summary>
	/// Clears the map dot only when frame, chest and secret all report no dot. For example, after
	/// HideDotCadre with secretManager.hasDot still true, the map dot stays on.
	/// </summary>
	public void CheckDotMap()
	{
		if (cadreManager.hasDot==false && chestHasDot==false && secretManager.hasDot==false)
		{
			dotMap.enabled = false;
		}
	}
	
	/// <summary>
	/// Each Set method lights its own dot and the map dot and records the flag. The matching Hide
	/// method clears the flag before calling CheckDotMap, so the check sees the new state.
	/// </summary>
	public void SetDotSecret()
	{
		dotSecret.enabled = true;
		dotMap.enabled = true;
		secretManager.hasDot = true;
	}
	
	public void HideDotSecret()
	{
		secretManager.hasDot = false;
		dotSecret.enabled = false;
		CheckDotMap();
	}
	
	public void SetDotCadre()
	{
		dotCadre.enabled = true;
		dotMap.enabled = true;
		cadreManager.hasDot = true;
	}
	
	public void HideDotCadre()
	{
		cadreManager.hasDot = false;
		dotCadre.enabled = false;
		CheckDotMap();
	}
	
	public void SetDotHome()
	{
		dotHome.enabled = true;
		dotMap.enabled = true;
		chestHasDot = true;
	}
	
	public void HideDotHome()
	{
		chestHasDot = false;
		dotHome.enabled = false;
		CheckDotMap();
	}
	
	//Ingredients
	
	public void NewIng(IngredientSpooky ing)
	{
		// Parenting under menuIng makes the layout methods' local X values relative to the
		// ingredient row.
		ing.transform.parent=menuIng;
	}
	
	/// <summary>
	/// Lays out the first Count-1 items centred for Count slots, leaving the rightmost slot free.
	/// With span 120 and Count 4: -180, -60 and 60, each starting 0.05 s after the previous one.
	/// </summary>
	public void MakeRoomForNewIng()
	{
		for (int i=0;i<R.get.eventManager.listIng.Count-1;i++)
		{
			float posX = ((R.get.eventManager.listIng.Count-1)*spanMenuIng)/-2+i*spanMenuIng;
			R.get.eventManager.listIng[i].transform.DOLocalMoveX(posX,0.4f,false).SetEase(Ease.OutQuad).SetDelay(i*0.05f);
		}
	}
	
	/// <summary>
	/// Drifts left by span/6 and up by span/5 (-20 and +24 for span 120), shrinks to zero between
	/// 0.13 and 0.25 s, then destroys the GameObject.
	/// </summary>
	public void RemoveLeftIng(IngredientSpooky ing)
	{
		Vector3 nPos = new Vector3(ing.transform.localPosition.x-spanMenuIng/6,ing.transform.localPosition.y+spanMenuIng/5,ing.transform.localPosition.z);
		ing.transform.DOLocalMove(nPos,0.25f,false).SetEase(Ease.OutQuad);
		ing.transform.DOScale(0,0.12f).SetEase(Ease.OutQuad).SetDelay(0.13f).OnComplete(() => Destroy(ing.gameObject));
	}
	
	/// <summary>
	/// Only items with onMenu move, but positions use their index in the full list. Slots therefore
	/// stay fixed to list order even when some items are skipped.
	/// </summary>
	public void ReorderIng()
	{
		for (int i=0;i<R.get.eventManager.listIng.Count;i++)
		{
			if (R.get.eventManager.listIng[i].onMenu)
			{
				float posX = ((R.get.eventManager.listIng.Count-1)*spanMenuIng)/-2+i*spanMenuIng;
				R.get.eventManager.listIng[i].transform.DOLocalMoveX(posX,0.29f,false).SetEase(Ease.OutQuad);
			}
		}
	}
	
	public Vector3 GetPosNewIng()
	{
		// Simplifies to (Count-1)·span/2, the rightmost slot MakeRoomForNewIng leaves free: 180
		// for span 120 and Count 4, and 0 when the list holds one item.
		float posX = ((R.get.eventManager.listIng.Count-1)*spanMenuIng)/-2+(R.get.eventManager.listIng.Count-1)*spanMenuIng;
		return new Vector3(posX,0,0);
	}
	
	public void FreezeFocusButton()
	{
		// Uses ButtonUI's Disable and Enable rather than the instance calls used by the column
		// buttons; AllowFocusButton undoes it.
		focusMesh.Disable();
	}
	
	public void AllowFocusButton()
	{
		focusMesh.Enable();
	}
	
	public void FreezeMapButton()
	{
		buttonMapMesh.Disable();
	}
	
	public void AllowMapButton()
	{
		buttonMapMesh.Enable();
	}
}
