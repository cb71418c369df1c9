/*
 * Drives the scene's visual events: palette switches masked by a fading overlay, the hourglass
 * circle that grows into the kaleidoscope zone, two kaleidoscope variants, the adventure rings,
 * the main-menu ring, the ghost invocation, spooky potions with their ingredient list, underwater
 * and carousel. Init must run first, because it finds scene objects by path and caches them for
 * the other methods; many palette and transition methods return early under R.get.inViewer, as
 * Init does. Flags such as isKaleiOn, onAventure, onCarousel, onInvocation and activePotion let
 * map and focus events hide what is showing and bring it back afterwards. Update turns the active
 * ring's children with horizontal drag input.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

public class EventManager : MonoBehaviour {

    // Palettes and gradients
    private NightGradient nightGradient;
    /// <summary>
    /// Second NightGradient. SetNaperonOn switches it on for potion 3, and StopNaperon switches it
    /// off unless alwaysSpooky is set.
    /// </summary>
    private NightGradient naperon;

    // Materials
    private Material fadeQuad;

    // Background Circle Transition
    private Transform circleBackground;
    private MeshRenderer circleBackgroundMesh;
    /// <summary>
    /// Scale at which the circle covers the whole screen. InitHourglassTransition computes it on
    /// its first call only.
    /// </summary>
    private float maxScaleCircleBackground;

    /// <summary>
    /// The current step of the circle, kept between 0 and maxIndexCircleBackground. The step sets
    /// the circle's scale, and reaching either end switches the zone.
    /// </summary>
    private int indexCircleBackground;
    private int maxIndexCircleBackground;
    /// <summary>
    /// Guards the one-time computation of maxScaleCircleBackground.
    /// </summary>
    private bool circleBackgroundHasBenInit;

    // Kaleidoscope effect
    private KaleidoscopeEffect kaleidoscope;
    private KaleiCube kaleiCube;
    private KaleiCube kaleiCubeSpooky;
    private Camera kaleiCamera;
    private MeshRenderer kaleiBackground;

    /// <summary>
    /// One of eight grid directions set by ChangeCompassPosition. Init starts it at (0,0), which no
    /// direction produces.
    /// </summary>
    private Vector2 compassPosition;

    /// <summary>
    /// StartKalei sets this to true. QuitKalei, QuitKaleiSpooky and ResetEvents clear it. HideKalei
    /// leaves it set, so map and focus events can call StartKalei(typeKalei) again to restore the
    /// same variant.
    /// </summary>
    [HideInInspector]
    public bool isKaleiOn;

    // Aventure
    private Transform aventureMeadow;
    private List<Transform> listAventureMeadow;
    private Transform aventureMountain;
    private List<Transform> listAventureMountain;
    private Transform aventureForest;
    private List<Transform> listAventureForest;
    private Transform aventureSpooky;
    private List<Transform> listAventureSpooky;
    private UnderwaterBackground underwaterBackground;
    private Carousel carousel;
    [HideInInspector]
    public string currentAventureName;
    [HideInInspector]
    public int onAventure; // 0 nothing 1 moving 2 final position
    /// <summary>
    /// Only ActivateAventureZone assigns this. The hide, show and step methods use it directly, so
    /// a zone has to be activated before they are called.
    /// </summary>
    private Transform currentAventure;

    [HideInInspector]
    public int sockNumber;

    // Snake and carousel
    [HideInInspector]
    public bool onSnake;
    [HideInInspector]
    public bool onCarousel;

    // Invocation for Ghosts (not to confuse with activePotion = 2 for Ghosts)
    [HideInInspector]
    public bool onInvocation;

    // Main menu background
    [HideInInspector]
    public bool onMainMenuBg;
    private Transform mainMenuBg;
    private ParticleSystem mainMenuParticles1;
    private ParticleSystem mainMenuParticles2;

    // Spooky variables
    [HideInInspector]
    public List<IngredientSpooky> listIng;
    [HideInInspector]
    public int activePotion;
    [HideInInspector]
    public bool hasJewelCrown;
    [HideInInspector]
    public bool hasJewelMicroscope;

    [HideInInspector]
    public int typeKalei; // 0 for the kalei cube, 1 for the spooky kalei cube

    [HideInInspector]
    public GameObject ghosts;
    [HideInInspector]
    public InvocationSpooky invocationGhosts;
    [HideInInspector]
    public bool hasDagger;

    [HideInInspector]
    public List<ColliderFocus> listColliderFocus;
    [HideInInspector]
    public bool colliderFocusOn;

    // Debuggers
    [HideInInspector]
    public bool alwaysKalei;
    [HideInInspector]
    public bool alwaysUnderwater;
    [HideInInspector]
    public bool alwaysSpooky;
    [HideInInspector]
    public bool alwaysSnake;
    [HideInInspector]
    public bool alwaysGhosts;
    [HideInInspector]
    public bool alwaysPlankton;
    [HideInInspector]
    public bool alwaysPhysics;

    public void Init() {

        // Returns before anything is cached. The palette and transition methods repeat the same
        // check so they never reach the unset fields.
        if (R.get.inViewer) {
            return;
        }

        // Palettes and gradients
        nightGradient = transform.Find("NightGradient/nightGradient").GetComponent<NightGradient>();
        nightGradient.Init();
        naperon = transform.Find("Naperon/naperon").GetComponent<NightGradient>();
        naperon.Init();

        // Materials
        fadeQuad = GameObject.Find("Main Camera/FadeQuad").GetComponent<Renderer>().material;

        // Background transition
        circleBackground = GameObject.Find("Main Camera/CircleBackground").transform;
        circleBackgroundMesh = circleBackground.GetComponent<MeshRenderer>();
        // The circle stays hidden until an hourglass transition shows it.
        circleBackgroundMesh.enabled = false;

        // Kaleidoscope
        kaleidoscope = GameObject.Find("Kalei/KaleiCamera").GetComponent<KaleidoscopeEffect>();
        // The kaleidoscope effect and this camera sit on the same object. QuitKalei reaches the
        // same camera through kaleidoscope.GetComponent<Camera>().
        kaleiCamera = GameObject.Find("Kalei/KaleiCamera").GetComponent<Camera>();
        kaleiCube = GameObject.Find("Kalei/KaleiCube").GetComponent<KaleiCube>();
        kaleiCubeSpooky = GameObject.Find("Kalei/KaleiCubeSpooky").GetComponent<KaleiCube>();

        kaleiBackground = GameObject.Find("Main Camera/KaleiBackground").GetComponent<MeshRenderer>();

        if (R.get.mobile) {
            // Swaps the x and y scale of the background quad for portrait screens. For example,
            // (16, 9, 1) becomes (9, 16, 1).
            kaleiBackground.transform.localScale = new Vector3(kaleiBackground.transform.localScale.y, kaleiBackground.transform.localScale.x, kaleiBackground.transform.localScale.z);
            // These mobile starting values match the type 0 mobile values that StartKalei and
            // ResetKalei use.
            kaleidoscope.radius = 0.14f;
            kaleidoscope.scale = 0.5f;
            kaleidoscope.angle = 0.0f;
            kaleidoscope.effectType = KaleidoscopeEffect.EffectType.Triangle60Tiling;

            if (R.get.iphoneX) {
                // Overrides only the width after the swap and keeps the swapped height and depth.
                Vector3 vec = new Vector3(11.9f, kaleiBackground.transform.localScale.y, kaleiBackground.transform.localScale.z);
                kaleiBackground.transform.localScale = vec;
            }
        }

        kaleiBackground.enabled = false;
        kaleiCamera.enabled = false;

        // The arguments match typeKalei: 0 is the normal cube and 1 is the spooky cube.
        kaleiCube.Init(0);
        kaleiCubeSpooky.Init(1);

        // Aventure
        aventureMeadow = GameObject.Find("AdventureBackgrounds/meadowRing").transform;
        aventureForest = GameObject.Find("AdventureBackgrounds/forestRing").transform;
        aventureMountain = GameObject.Find("AdventureBackgrounds/mountainRing").transform;
        aventureSpooky = GameObject.Find("AdventureBackgrounds/spookyRing").transform;
        mainMenuBg = GameObject.Find("AdventureBackgrounds/mainmenuRing").transform;
        // Moves every ring child to its hidden offset of plus or minus 0.75 so the show methods
        // can raise or lower it to its resting height.
        InitMeadow();
        InitMountain();
        InitForest();
        InitSpooky();
        aventureMeadow.gameObject.SetActive(false);
        aventureMountain.gameObject.SetActive(false);
        aventureForest.gameObject.SetActive(false);
        aventureSpooky.gameObject.SetActive(false);
        compassPosition = new Vector2(0f, 0f);
        currentAventureName = "meadow";

        listColliderFocus = new List<ColliderFocus>();

        // Each child is added in order before listColliderFocus[i] is read, so the index used
        // matches the child's index. Each entry is initialised and then deactivated.
        for (int i = 0; i < GameObject.Find("ColliderFocusCont").transform.childCount; i++) {
            listColliderFocus.Add(GameObject.Find("ColliderFocusCont").transform.GetChild(i).GetComponent<ColliderFocus>());
            listColliderFocus[i].Init();
            listColliderFocus[i].Deactivate();
        }

        // Gives the kaleidoscope camera the main camera's aspect so its image fits the background
        // quad without stretching.
        kaleiCamera.aspect = Camera.main.aspect;

        // Spooky
        listIng = new List<IngredientSpooky>();
        mainMenuParticles1 = R.get.main.transform.Find("MainMenuSparkles").GetComponent<ParticleSystem>();
        mainMenuParticles2 = R.get.main.transform.Find("MainMenuSparkles2").GetComponent<ParticleSystem>();

        // Invocation Ghosts
        ghosts = GameObject.Find("Invocation");
        invocationGhosts = ghosts.transform.GetComponent<InvocationSpooky>();
        // Initialised while still active, and only then hidden until ShowGhosts.
        invocationGhosts.Init();
        ghosts.SetActive(false);

        // Underwater
        underwaterBackground = GameObject.Find("UnderwaterBackground").transform.GetComponent<UnderwaterBackground>();

        // Carousel
        carousel = FindObjectOfType<Carousel>();

    }

    public void SetDayAndReset() {
        // SetDay runs first. The bulb reset still runs when SetDay returns early in viewer mode.
        SetDay();
        (R.get.pool.listObjects[R.get.getID["Bulb"]] as Bulb).ResetBulb();
    }

    public void SetDay() {

        if (R.get.inViewer) {
            return;
        }

        // Objects come from the pool by name through getID. An "as" cast to the wrong type yields
        // null, so the method call that follows would throw.
        R.get.paletteManager.SetPalette(0);
        (R.get.pool.listObjects[R.get.getID["Lamp"]] as Lamp).LitLamp();
        (R.get.pool.listObjects[R.get.getID["Bulb"]] as Bulb).LitBulb();
        (R.get.pool.listObjects[R.get.getID["Candle"]] as Candle).LitCandle();

        // Covers the switch with the palette manager's background colour as read at this call,
        // then fades that cover out.
        FadeColorBackground();
    }
    public void SetNight() {

        if (R.get.inViewer) {
            return;
        }

        R.get.paletteManager.SetPalette(1);
        (R.get.pool.listObjects[R.get.getID["Lamp"]] as Lamp).UnlitLamp();
        (R.get.pool.listObjects[R.get.getID["Bulb"]] as Bulb).UnlitBulb();
        (R.get.pool.listObjects[R.get.getID["Candle"]] as Candle).UnlitCandle();

        FadeColorBackground();
    }

    public void SetSecretDay() {

        if (R.get.inViewer) {
            return;
        }

        // Unlike SetDay, this leaves the candle alone and uses the secret variants of the lamp and
        // bulb.
        R.get.paletteManager.SetPalette(4);
        (R.get.pool.listObjects[R.get.getID["Lamp"]] as Lamp).LitSecretLamp();
        (R.get.pool.listObjects[R.get.getID["Bulb"]] as Bulb).LitSecretBulb();

        FadeColorBackground();
    }

    /// <summary>
    /// Closes both exits while a zone is moving in. SetAventure opens the adventure exit once the
    /// zone is shown, and QuitAventure opens the base exit instead.
    /// </summary>
    public void SetAventureTransition() {
        (R.get.pool.listObjects[R.get.getID["Roundcase"]] as Roundcase).CloseExitAventure();
        (R.get.pool.listObjects[R.get.getID["Roundcase"]] as Roundcase).CloseExitBase();
        (R.get.pool.listObjects[R.get.getID["Paperboat"]] as Paperboat).CloseExitAventure();
        (R.get.pool.listObjects[R.get.getID["Paperboat"]] as Paperboat).CloseExitBase();
    }

    public void SetAventure() {
        (R.get.pool.listObjects[R.get.getID["Roundcase"]] as Roundcase).OpenExitAventure();
        (R.get.pool.listObjects[R.get.getID["Roundcase"]] as Roundcase).CloseExitBase();
        (R.get.pool.listObjects[R.get.getID["Paperboat"]] as Paperboat).OpenExitAventure();
        (R.get.pool.listObjects[R.get.getID["Paperboat"]] as Paperboat).CloseExitBase();
    }

    public void SetShortcutNight() {

        if (R.get.inViewer) {
            return;
        }

        R.get.paletteManager.SetPalette(2);

        FadeColorBackground();
    }

    public void SetChillNight() {

        if (R.get.inViewer) {
            return;
        }

        // Same palette as SetNight, but without changing the lights or running the background
        // fade.
        R.get.paletteManager.SetPalette(1);
    }

    public void SetNightGradientOn() {
        nightGradient.Activate(true);
    }

    public void SetNaperonOn() {
        naperon.Activate(true);
    }

    public void QuitChillNight() {

        if (R.get.inViewer) {
            return;
        }

        nightGradient.Activate(false);
    }

    public void StopNaperon() {

        // With alwaysSpooky set, the naperon stays on through ResetEvents and potion changes.
        if (alwaysSpooky) {
            return;
        }

        naperon.Activate(false);
    }

    public void InitHourglassTransition(int numberSable, bool fromKalei) {

        if (R.get.inViewer) {
            return;
        }

        if (!circleBackgroundHasBenInit) {

            Camera mainCam = Camera.main;

            // A screen point 5% past the top-right corner, taken at the circle's depth under the
            // camera, so the radius reaches slightly beyond the screen corner.
            Vector3 topRightScreen = new Vector3(Camera.main.pixelWidth * 1.05f, Camera.main.pixelHeight * 1.05f, circleBackground.localPosition.z);
            Vector3 topRightWorld = mainCam.ScreenToWorldPoint(topRightScreen);
            float worldDistance = Vector3.Distance(circleBackground.position, topRightWorld);
            // Doubling the centre-to-corner distance gives a diameter. Dividing it by the mesh's
            // world width gives the scale: a distance of 6 with a bounds width of 1.2 gives 12 /
            // 1.2 = 10. The bounds are in world space, so the result depends on the circle's scale
            // at this first call.
            worldDistance *= 2;
            maxScaleCircleBackground = worldDistance / circleBackgroundMesh.bounds.size.x;

            circleBackgroundHasBenInit = true;

        }


        // numberSable is the number of steps from an empty circle to a full one. Each call
        // restarts counting from 0.
        maxIndexCircleBackground = numberSable;
        indexCircleBackground = 0;
        circleBackgroundMesh.material.color = R.get.paletteManager.GetBackgroundColorFromPalette(3);

        // Coming back from the kaleidoscope, the circle starts at full size with the index at its
        // maximum, so stepping down shrinks it toward day. The surroundings are forced to the day
        // colour.
        if (fromKalei) {

            R.get.paletteManager.ForceBackgroundColor(R.get.paletteManager.GetBackgroundColorFromPalette(0));
            circleBackground.localScale = new Vector3(maxScaleCircleBackground, maxScaleCircleBackground, 0.1f);
            circleBackgroundMesh.enabled = true;
            indexCircleBackground = maxIndexCircleBackground;

        } else {
            circleBackground.localScale = new Vector3(0f, 0f, 0.1f);
        }
    }

    public void UpdateHourglassTransition(int change) {

        if (R.get.inViewer) {
            return;
        }

        Hourglass hourglass = R.get.pool.listObjects[R.get.getID["Hourglass"]] as Hourglass;

        // Clamps the step to the range 0..max, so an overshooting change, such as +5 at step 7 of
        // 8, stops at 8.
        indexCircleBackground += change;
        indexCircleBackground = Mathf.Min(maxIndexCircleBackground, indexCircleBackground);
        indexCircleBackground = Mathf.Max(0, indexCircleBackground);

        // Step 0 still gets three steps' worth of size. For example, with a max scale of 10 and 8
        // steps, step 2 gives 9 / 8 * 5 = 5.625, and step 8 gives 9 / 8 * 11 = 12.375.
        float nextScale = (maxScaleCircleBackground - 1f) / (maxIndexCircleBackground) * (indexCircleBackground + 3);
        // Killing the previous tween by id without completing it lets quick successive steps
        // retarget from the current size instead of stacking tweens.
        DOTween.Kill("ScaleHourglassBackground", false);
        circleBackground.DOScale(new Vector3(nextScale, nextScale, 0.1f), 0.15f).SetEase(Ease.OutSine).SetId("ScaleHourglassBackground");

        // The palette check makes each switch happen once per crossing. After entering palette 3
        // at the top, a further call at the top no longer matches, and the return to day fires
        // only when the index reaches 0 while in palette 3.
        if (indexCircleBackground >= maxIndexCircleBackground && R.get.paletteManager.currentPalette == 0) {

            SetKaleiZone();
            hourglass.SetTransitionKalei();
            circleBackgroundMesh.material.color = R.get.paletteManager.GetBackgroundColorFromPalette(3);
            R.get.paletteManager.ForceBackgroundColor(R.get.paletteManager.GetBackgroundColorFromPalette(0));
            hourglass.PlayChangeClip();
            hourglass.PlayKaleiLoop();

        } else if (indexCircleBackground == 0 && R.get.paletteManager.currentPalette == 3) {

            SetDay();
            hourglass.SetTransitionDay();
            circleBackgroundMesh.material.color = R.get.paletteManager.GetBackgroundColorFromPalette(3);
            circleBackgroundMesh.enabled = false;
            hourglass.PlayChangeClip();
            hourglass.PlayDayLoop();

        }

        // Runs on every call, after any switch, to keep the hourglass state and circle visibility
        // in line with the index. Between the two ends, transitions are blocked.
        if (indexCircleBackground <= 0) {

            hourglass.SetTransitionDay();
            circleBackgroundMesh.enabled = false;

        } else if (indexCircleBackground >= maxIndexCircleBackground) {

            hourglass.SetTransitionKalei();
            circleBackgroundMesh.enabled = true;

        } else {

            hourglass.BlockTransitions();
            circleBackgroundMesh.enabled = true;
        }
    }

    public void RemoveHourglassTransition() {

        if (R.get.inViewer) {
            return;
        }

        circleBackgroundMesh.enabled = false;

        // Restores the background only for palettes 3 and 0. Any other palette keeps its current
        // background.
        if (R.get.paletteManager.currentPalette == 3) {
            R.get.paletteManager.ForceBackgroundColor(R.get.paletteManager.GetBackgroundColorFromPalette(3));
        }

        if (R.get.paletteManager.currentPalette == 0) {
            R.get.paletteManager.ForceBackgroundColor(R.get.paletteManager.GetBackgroundColorFromPalette(0));
        }

    }

    public void SetKaleiZone() {

        if (R.get.inViewer) {
            return;
        }

        R.get.paletteManager.SetPalette(3);

        FadeColorBackground();
    }

    public void StartKalei(int _typeKalei = 0) {

        typeKalei = _typeKalei;

        // Both cubes are deactivated first, so only the chosen variant is active after the setup
        // below.
        kaleiCube.gameObject.SetActive(false);
        kaleiCubeSpooky.gameObject.SetActive(false);

        if (typeKalei == 0) {

            kaleidoscope.number = 6;
            kaleidoscope.radius = 0.14f;
            kaleidoscope.angle = 0.0f;
            kaleidoscope.effectType = KaleidoscopeEffect.EffectType.Triangle60Tiling;

            if (R.get.mobile) {
                
                // On mobile the scale is set to 0.5 and then eased to 0.4, while the cube grows to
                // 8.1 after a 0.13 s delay.
                kaleidoscope.scale = 0.5f;

				DOVirtual.Float(
                		kaleidoscope.radius, 0.14f, 0.4f, UpdateKaleiRadius
                	).SetEase(Ease.OutSine);

				DOVirtual.Float(
					kaleidoscope.scale, 0.4f, 0.4f, UpdateKaleiScale
					).SetEase(Ease.OutSine);

				kaleiCube.transform.DOScale(8.1f, 0.4f).SetDelay(0.13f).SetEase(Ease.OutSine);

            } else {

                kaleidoscope.scale = 0.7f;

				DOVirtual.Float(
                		kaleidoscope.radius, 0.3f, 0.4f, UpdateKaleiRadius
                	).SetEase(Ease.OutSine);

				kaleiCube.transform.DOScale(8.1f, 0.4f).SetDelay(0.13f).SetEase(Ease.OutSine);

				// Slides the cube to the centre from the off-centre spots that ResetKalei (0.87,
				// -0.59) and HideKalei (1, 0) leave it in.
				kaleiCube.transform.DOLocalMove(new Vector3(0f, 0f, 6f), 0.3f, false).SetEase(Ease.OutSine);

            }


        } else {

            // The spooky variant uses 90-degree tiling with 12 segments on desktop and 21 on
            // mobile.
            if (!R.get.mobile) {
                kaleidoscope.number = 12;
            } else {
                kaleidoscope.number = 21;
            }

            kaleidoscope.effectType = KaleidoscopeEffect.EffectType.Triangle90Tiling;

            if (R.get.mobile) {

                kaleidoscope.radius = 0.04f;
                kaleidoscope.scale = 0.3f;
                kaleidoscope.angle = 20f;

				DOVirtual.Float(
					kaleidoscope.scale, 0.15f, 0.4f, UpdateKaleiScale
					).SetEase(Ease.OutSine);

            } else {

                kaleidoscope.radius = 0.06f;
                kaleidoscope.scale = 0.5f;
                kaleidoscope.angle = 20f;

				DOVirtual.Float(
					kaleidoscope.scale, 0.31f, 0.4f, UpdateKaleiScale
					).SetEase(Ease.OutSine);

				// Returns the spooky cube to the centre from the (-0.6, 0.15) spot that HideKalei
				// moves it to.
				kaleiCubeSpooky.transform.DOLocalMove(new Vector3(0f, 0f, 6f), 0.25f, false).SetEase(Ease.OutSine);

            }

        }

        // The kaleidoscope camera renders into the shared 2048 texture, which the background quad
        // displays. sharedMaterial changes the material for every renderer that uses it.
        R.get.CreateRenderTexture2048();
        kaleiCamera.targetTexture = R.get.renderTex2048;
        kaleiBackground.sharedMaterial.mainTexture = R.get.renderTex2048;

        if (typeKalei == 0) {
            kaleiCube.gameObject.SetActive(true);
            kaleiCube.StartKalei();
        } else {

            kaleiCubeSpooky.gameObject.SetActive(true);

            // We make sure all children are activated. They get deactivated when the kalei is hidden.
            for (int i = 0; i < kaleiCubeSpooky.transform.childCount; i++) {
                if (!kaleiCubeSpooky.transform.GetChild(i).gameObject.activeSelf) {
                    kaleiCubeSpooky.transform.GetChild(i).gameObject.SetActive(true);
                }
            }

            kaleiCubeSpooky.StartKalei();
        }

        // The quad and camera are enabled only after the texture is bound and the cube has
        // started.
        kaleiBackground.enabled = true;
        kaleiCamera.enabled = true;

        isKaleiOn = true;
    }

    /// <summary>
    /// Callback for DOVirtual.Float, which writes the interpolated radius on every tween update.
    /// </summary>
    public void UpdateKaleiRadius(float radius) {
        kaleidoscope.radius = radius;
    }

    public void UpdateKaleiScale(float scale) {
        kaleidoscope.scale = scale;
    }

    public void HideKalei() {

        // Both variants run the reverse of StartKalei's tweens. The camera stays enabled and
        // isKaleiOn stays set, so StartKalei(typeKalei) can resume the effect.
        if (alwaysKalei) {
            return;
        }

        if (typeKalei == 0) {

            if (R.get.mobile) {

				DOVirtual.Float(
                		kaleidoscope.radius, 0.14f, 0.25f, UpdateKaleiRadius
                	).SetEase(Ease.OutSine);

				DOVirtual.Float(
					kaleidoscope.scale, 0.5f, 0.25f, UpdateKaleiScale
					).SetEase(Ease.OutSine);

            } else {

				DOVirtual.Float(
                		kaleidoscope.radius, 0.15f, 0.25f, UpdateKaleiRadius
                	).SetEase(Ease.OutSine);

				kaleiCube.transform.DOLocalMove(new Vector3(1.0f, 0f, 6f), 0.25f, false).SetEase(Ease.OutSine);

            }

			// Grows the cube to 9, the same scale that ResetKalei sets, so a later StartKalei
			// eases it back down to 8.1.
			kaleiCube.transform.DOScale(9f, 0.25f).SetEase(Ease.OutSine);

            kaleiCube.HideKalei();

        } else {

            if (R.get.mobile) {

				DOVirtual.Float(
					kaleidoscope.scale, 0.3f, 0.4f, UpdateKaleiScale
					).SetEase(Ease.OutSine);

            } else {

				DOVirtual.Float(
					kaleidoscope.scale, 0.8f, 0.4f, UpdateKaleiScale
					).SetEase(Ease.OutSine);

				kaleiCubeSpooky.transform.DOLocalMove(new Vector3(-0.6f, 0.15f, 6f), 0.25f, false).SetEase(Ease.OutSine);

            }

            // We deactivate all the children of the spooky cube
            for (int i = 0; i < kaleiCubeSpooky.transform.childCount; i++) {
                if (kaleiCubeSpooky.transform.GetChild(i).gameObject.activeSelf) {
                    kaleiCubeSpooky.transform.GetChild(i).gameObject.SetActive(false);
                }
            }

            kaleiCubeSpooky.HideKalei();

        }
    }

    public void QuitKalei() {

        if (alwaysKalei) {
            return;
        }

        // Stops only the normal cube and then returns to palette 0 with a fade. The render texture
        // stays allocated until ReleaseTextureKalei is called.
        kaleiCube.StopKalei();
        kaleiBackground.enabled = false;
        kaleidoscope.GetComponent<Camera>().enabled = false;

        R.get.paletteManager.SetPalette(0);
        R.get.eventManager.FadeColorBackground();

        ResetKalei();

        isKaleiOn = false;
    }

    public void QuitKaleiSpooky() {

        // Unlike QuitKalei, this has no alwaysKalei check and leaves the palette unchanged.
        // SetPotion and QuitPotionToAdventure set the palette afterwards.
        kaleiCubeSpooky.StopKalei();
        kaleiBackground.enabled = false;
        kaleidoscope.GetComponent<Camera>().enabled = false;

        ResetKalei();

        isKaleiOn = false;
    }

    public void ReleaseTextureKalei() {
        // The texture is released before the camera and material references to it are cleared.
        R.get.ReleaseRenderTexture2048();
        kaleiCamera.targetTexture = null;
        kaleiBackground.material.mainTexture = null;
    }

    private void ResetKalei() {

        // Puts the cubes and effect values back to the positions and sizes that StartKalei tweens
        // from. The normal cube's scale is reset for both variants.
        kaleiCube.transform.localScale = new Vector3(9f, 9f, 9f);

        if (typeKalei == 0) {

            if (R.get.mobile) {

                kaleidoscope.radius = 0.14f;
                kaleidoscope.scale = 0.5f;

            } else {

                kaleidoscope.radius = 0.15f;
                kaleiCube.transform.localPosition = new Vector3(0.87f, -0.59f, 6f);

            }

        } else {
            kaleidoscope.scale = 0.3f;
            kaleiCubeSpooky.transform.localPosition = new Vector3(0f, 0f, 6f);
        }
    }

    public void FadeColorBackground() {
        
        if (R.get.inViewer) {
            return;
        }

        // Snaps the overlay to the current background colour at full alpha, then fades it to
        // transparent over 0.6 s, hiding the instant palette switch underneath.
        fadeQuad.color = R.get.paletteManager.backgroundColor.WithAlpha(1f);
        fadeQuad.DOFade(0f, 0.6f);
    }

    public void FadeColorBackgroundMidSlow() {

        if (R.get.inViewer) {
            return;
        }

        fadeQuad.color = R.get.paletteManager.backgroundColor.WithAlpha(1f);
        // Same cover as FadeColorBackground, but over 1.8 s with InSine, so the overlay lingers
        // before it clears.
        fadeQuad.DOFade(0f, 1.8f).SetEase(Ease.InSine);
    }

    public void FadeColorBackgroundSlow() {

        if (R.get.inViewer) {
            return;
        }

        fadeQuad.color = R.get.paletteManager.backgroundColor.WithAlpha(1f);
        // Same cover over 3 s, the slowest of the three fades.
        fadeQuad.DOFade(0f, 3f);
    }

    /// <summary>
    /// Returns everything to the base state in this order: day palette and lamp, kaleidoscope
    /// unless alwaysKalei, night gradient, exits, ring positions with onAventure 0, no potion,
    /// ghosts, naperon, snake, underwater and carousel.
    /// </summary>
    public void ResetEvents() {

        if (R.get.inViewer) {
            return;
        }

        R.get.paletteManager.SetPalette(0);

        (R.get.pool.listObjects[R.get.getID["Lamp"]] as Lamp).LitLamp();

        if (!alwaysKalei) {
            kaleiCube.StopKalei();
            kaleiCubeSpooky.StopKalei();
            ResetKalei();
            kaleiBackground.enabled = false;
            isKaleiOn = false;
        }

        nightGradient.Activate(false);

        // QuitAventure resets the exits. ResetAventure snaps every zone's children back to their
        // hidden offsets without tweening.
        QuitAventure();
        ResetAventure();

        activePotion = -1;

        HideGhosts();
        StopNaperon();

        // The snake is hidden and its sound loop faded only if it is showing and alwaysSnake is
        // off.
        if (R.get.eventManager.onSnake && !alwaysSnake) {
            R.get.freesnake.HideSnake();
            R.get.sound.FadeLoopOut(R.get.sound.loopSnake);
        }

        HideUnderwaterInstant();

        if (onCarousel) {
            carousel.HideCarousel();
        }

    }

    public void FocusEvent() {

        // Paired with QuitFocusEvent: whatever is hidden here is shown again there, based on the
        // same flags.
        if (isKaleiOn) {
            HideKalei();
        }

        if (onCarousel == true) {
            carousel.HideToMap();
        }

        if (onInvocation == true) {
            invocationGhosts.HideToMap();
        }

        ActivateColliderFocus();
    }

    public void QuitFocusEvent() {

        // Restarts the variant that was running, because HideKalei left isKaleiOn set.
        if (isKaleiOn) {
            StartKalei(typeKalei);
        }

        if (onCarousel == true) {
            carousel.ShowFromMap();
        }

        if (onInvocation == true) {
            invocationGhosts.ShowFromMap();
        }

        DeactivateColliderFocus();
    }

    public void ShowMapEvent() {

        // Paired with HideMapEvent. The rings are hidden only when they are at their final
        // position (onAventure 2), not while they are still moving in.
        if (isKaleiOn) {
            HideKalei();
        }

        if (onAventure == 2) {
            HideAventureForMap();
        }

        if (R.get.OnSpecialObjects()) {
            HideMainMenuBg();
        }

        if (onCarousel == true) {
            carousel.HideToMap();
        }

        if (onInvocation == true) {
            invocationGhosts.HideToMap();
        }
    }

    public void HideMapEvent() {

        if (isKaleiOn) {
            StartKalei(typeKalei);
        }

        // Any active potion brings the ingredient menu back when the map closes.
        if (activePotion != -1) {
            R.get.uiManager.ShowIngMenu();
        }

        if (onAventure == 2) {
            ShowAventureForMap();
        }

        if (onCarousel == true) {
            carousel.ShowFromMap();
        }

        if (onInvocation == true) {
            invocationGhosts.ShowFromMap();
        }
    }

    /// <summary>
    /// Directions 0 to 7 go clockwise from up: 0 is (0,1), 2 is (1,0), 4 is (0,-1) and 6 is (-1,0).
    /// Diagonals such as (1,1) are not normalised. Any other value leaves the position unchanged.
    /// </summary>
    public void ChangeCompassPosition(int direction) {
        switch (direction) {
            case 0:
                compassPosition = new Vector2(0f, 1f);
                break;
            case 1:
                compassPosition = new Vector2(1f, 1f);
                break;
            case 2:
                compassPosition = new Vector2(1f, 0f);
                break;
            case 3:
                compassPosition = new Vector2(1f, -1f);
                break;
            case 4:
                compassPosition = new Vector2(0f, -1f);
                break;
            case 5:
                compassPosition = new Vector2(-1f, -1f);
                break;
            case 6:
                compassPosition = new Vector2(-1f, 0f);
                break;
            case 7:
                compassPosition = new Vector2(-1f, 1f);
                break;
        }

    }

    public Vector2 GetCompassPosition() {
        return compassPosition;
    }

    public void ActivateAventureZone(string nameZone) {

        // All four zones are hidden first, so at most one is active afterwards. An unknown name
        // leaves all of them hidden and currentAventure unchanged, but still sets the name and
        // onAventure.
        aventureMeadow.gameObject.SetActive(false);
        aventureMountain.gameObject.SetActive(false);
        aventureForest.gameObject.SetActive(false);
        aventureSpooky.gameObject.SetActive(false);

        if (nameZone == "meadow") {
            currentAventure = aventureMeadow;
            aventureMeadow.gameObject.SetActive(true);
        } else if (nameZone == "mountain") {
            currentAventure = aventureMountain;
            aventureMountain.gameObject.SetActive(true);
        } else if (nameZone == "forest") {
            currentAventure = aventureForest;
            aventureForest.gameObject.SetActive(true);
        } else if (nameZone == "spooky") {
            currentAventure = aventureSpooky;
            aventureSpooky.gameObject.SetActive(true);
        }

        onAventure = 1;
        currentAventureName = nameZone;
        SetAventureTransition();
    }

    /// <summary>
    /// Coroutine that waits 2.8 s, sends the current zone's children away, waits 0.65 s, then
    /// activates and raises the new zone. It must be started with StartCoroutine.
    /// </summary>
    public IEnumerator AventureTransitionMap(string newAventure) {
        yield return new WaitForSeconds(2.8f);
        HideAventure();
        yield return new WaitForSeconds(0.65f);
        ActivateAventureZone(newAventure);
        ShowAventure();
        yield return null;
    }

    public void HideAventure() {
        // Goes through the children from last to first. Each child's tween lasts longer and starts
        // later with its index: child 6 runs 0.35 + 0.36 = 0.71 s after a 0.24 s delay.
        // GetChildCount returns the same value as childCount.
        for (int i = currentAventure.GetChildCount() - 1; i >= 0; --i) {
            if (i >= 6 && currentAventureName == "meadow") {
                currentAventure.GetChild(i).DOLocalMoveY(0.75f, 0.35f + 0.06f * i).SetEase(Ease.InOutSine).SetDelay(i * 0.04f);
            } else if (i == 5 && currentAventureName == "mountain") {
                currentAventure.GetChild(i).DOLocalMoveY(0.75f, 0.35f + 0.06f * i).SetEase(Ease.InOutSine).SetDelay(i * 0.04f);
            } else if (i == 7 && currentAventureName == "spooky") {
                currentAventure.GetChild(i).DOLocalMoveY(0.75f, 0.35f + 0.06f * i).SetEase(Ease.InOutSine).SetDelay(i * 0.04f);
            } else {
                currentAventure.GetChild(i).DOLocalMoveY(-0.75f, 0.35f + 0.06f * i).SetEase(Ease.InOutSine).SetDelay(i * 0.04f);
            }
        }
        // Resets the exits right away, while the children are still moving.
        QuitAventure();
    }

    public void HideAventureForMap() {
        // A faster version of HideAventure for opening the map. The raised children subtract 4 or
        // 3 from their index in the timing, so meadow child 6 waits only 2 * 0.015 = 0.03 s
        // instead of 0.09 s.
        for (int i = currentAventure.GetChildCount() - 1; i >= 0; --i) {
            if (i >= 6 && currentAventureName == "meadow") {
                currentAventure.GetChild(i).DOLocalMoveY(0.75f, 0.25f + 0.025f * (i - 4)).SetEase(Ease.InOutSine).SetDelay((i - 4) * 0.015f);
            } else if (i == 5 && currentAventureName == "mountain") {
                currentAventure.GetChild(i).DOLocalMoveY(0.75f, 0.25f + 0.025f * (i - 3)).SetEase(Ease.InOutSine).SetDelay((i - 3) * 0.015f);
            } else if (i == 7 && currentAventureName == "spooky") {
                currentAventure.GetChild(i).DOLocalMoveY(0.75f, 0.25f + 0.025f * (i - 3)).SetEase(Ease.InOutSine).SetDelay((i - 3) * 0.015f);
            } else {
                currentAventure.GetChild(i).DOLocalMoveY(-0.75f, 0.25f + 0.025f * i).SetEase(Ease.InOutSine).SetDelay(i * 0.015f);
            }
        }
    }

    public void ShowAventureForMap() {
        for (int i = currentAventure.childCount - 1; i >= 0; --i) {
            // With iphoneX set, raised children rest at 0.09 and the others at -0.07 instead of 0.
            // This gives the same resting heights as ShowAventure and ShowAventureStep.
            if (R.get.iphoneX) {
                if (i >= 6 && currentAventureName == "meadow") {
                    currentAventure.GetChild(i).DOLocalMoveY(0.09f, 0.25f + 0.025f * (i - 4)).SetEase(Ease.OutSine).SetDelay((i - 4) * 0.015f);
                } else if (i == 5 && currentAventureName == "mountain") {
                    currentAventure.GetChild(i).DOLocalMoveY(0.09f, 0.25f + 0.025f * (i - 3)).SetEase(Ease.OutSine).SetDelay((i - 3) * 0.015f);
                } else if (i == 7 && currentAventureName == "spooky") {
                    currentAventure.GetChild(i).DOLocalMoveY(0.09f, 0.25f + 0.025f * (i - 3)).SetEase(Ease.OutSine).SetDelay((i - 3) * 0.015f);
                } else {
                    currentAventure.GetChild(i).DOLocalMoveY(-0.07f, 0.25f + 0.025f * i).SetEase(Ease.OutSine).SetDelay(i * 0.015f);
                }
            } else {
                if (i >= 6 && currentAventureName == "meadow") {
                    currentAventure.GetChild(i).DOLocalMoveY(0f, 0.25f + 0.025f * (i - 4)).SetEase(Ease.OutSine).SetDelay((i - 4) * 0.015f);
                } else if (i == 5 && currentAventureName == "mountain") {
                    currentAventure.GetChild(i).DOLocalMoveY(0f, 0.25f + 0.025f * (i - 3)).SetEase(Ease.OutSine).SetDelay((i - 3) * 0.015f);
                } else if (i == 7 && currentAventureName == "spooky") {
                    currentAventure.GetChild(i).DOLocalMoveY(0f, 0.25f + 0.025f * (i - 3)).SetEase(Ease.OutSine).SetDelay((i - 3) * 0.015f);
                } else {
                    currentAventure.GetChild(i).DOLocalMoveY(0f, 0.25f + 0.025f * i).SetEase(Ease.OutSine).SetDelay(i * 0.015f);
                }

            }
        }
    }

    public void ShowAventure() {
        // Child i takes 0.4 + 0.06 * i s after a 0.05 * i s delay. For example, child 3 takes 0.58
        // s and starts at 0.15 s.
        for (int i = currentAventure.childCount - 1; i >= 0; --i) {
            if (R.get.iphoneX) {
                if (i >= 6 && currentAventureName == "meadow") {
                    currentAventure.GetChild(i).DOLocalMoveY(0.09f, 0.4f + 0.06f * i).SetEase(Ease.OutSine).SetDelay(i * 0.05f);
                } else if (i == 5 && currentAventureName == "mountain") {
                    currentAventure.GetChild(i).DOLocalMoveY(0.09f, 0.4f + 0.06f * i).SetEase(Ease.OutSine).SetDelay(i * 0.05f);
                } else if (i == 7 && currentAventureName == "spooky") {
                    currentAventure.GetChild(i).DOLocalMoveY(0.09f, 0.4f + 0.06f * i).SetEase(Ease.OutSine).SetDelay(i * 0.05f);
                } else {
                    currentAventure.GetChild(i).DOLocalMoveY(-0.07f, 0.4f + 0.06f * i).SetEase(Ease.OutSine).SetDelay(i * 0.05f);
                }
            } else {
                currentAventure.GetChild(i).DOLocalMoveY(0f, 0.4f + 0.06f * i).SetEase(Ease.OutSine).SetDelay(i * 0.05f);
            }
        }

        // Opens the adventure exit right away, without waiting for the tweens to finish.
        SetAventure();
    }

    public void ShowAventureStep(int step) {

        // Accepts steps 0 to childCount. The extra value childCount means every child has been
        // shown.
        if (step > currentAventure.GetChildCount() || step < 0) {
            return;
        }

        if (step == currentAventure.GetChildCount()) {

            // The palette is switched to 8 only once. Repeating the final step still sets
            // onAventure to 2 and opens the exits, but skips the fade and the sound.
            if (R.get.paletteManager.currentPalette != 8) {

                R.get.paletteManager.SetPalette(8);
                R.get.eventManager.FadeColorBackground();

                // Compares the current object's GameObject name. The Roundcase adventure loop
                // plays only when that object is shown.
                if (R.get.objHolder.currentObject.name == "Roundcase") {
                    Roundcase roundcaseRef = (R.get.objHolder.currentObject as Roundcase);
                    roundcaseRef.PlayAventureLoop();
                }
            }

            onAventure = 2;
            SetAventure();

        } else {
            // Raises or lowers one child to its resting height over 0.5 s. The caller is expected
            // to go through the steps one by one.
            if (R.get.iphoneX) {
                if (step >= 6 && currentAventureName == "meadow") {
                    currentAventure.GetChild(step).DOLocalMoveY(0.09f, 0.5f).SetEase(Ease.OutQuad);
                } else if (step == 5 && currentAventureName == "mountain") {
                    currentAventure.GetChild(step).DOLocalMoveY(0.09f, 0.5f).SetEase(Ease.OutQuad);
                } else if (step == 7 && currentAventureName == "spooky") {
                    currentAventure.GetChild(step).DOLocalMoveY(0.09f, 0.5f).SetEase(Ease.OutQuad);
                } else {
                    currentAventure.GetChild(step).DOLocalMoveY(-0.07f, 0.5f).SetEase(Ease.OutQuad);
                }
            } else {
                currentAventure.GetChild(step).DOLocalMoveY(0, 0.5f).SetEase(Ease.OutQuad);
            }
        }
    }

    public void HideAventureStep(int step) {

        // Accepts steps 0 to childCount - 1. Unlike ShowAventureStep, there is no extra final
        // value.
        if (step >= currentAventure.childCount || step < 0) {
            return;
        }

        // Step 0 also returns to the base state: palette 0 with a fade, the Roundcase base loop,
        // onAventure 0 and reopened base exits. The child is still animated away below.
        if (step == 0) {

            if (R.get.paletteManager.currentPalette != 0) {

                R.get.paletteManager.SetPalette(0);
                R.get.eventManager.FadeColorBackground();

                if (R.get.objHolder.currentObject.name == "Roundcase") {
                    Roundcase roundcaseRef = (R.get.objHolder.currentObject as Roundcase);
                    roundcaseRef.PlayBaseLoop();
                }
            }

            onAventure = 0;
            R.get.eventManager.QuitAventure();
        }

        // Sends the child back to the hidden offset it has after InitMeadow and the other init
        // methods.
        if (step >= 6 && currentAventureName == "meadow") {
            currentAventure.GetChild(step).DOLocalMoveY(0.75f, 0.4f).SetEase(Ease.OutSine);
        } else if (step == 5 && currentAventureName == "mountain") {
            currentAventure.GetChild(step).DOLocalMoveY(0.75f, 0.4f).SetEase(Ease.OutSine);
        } else if (step == 7 && currentAventureName == "spooky") {
            currentAventure.GetChild(step).DOLocalMoveY(0.75f, 0.4f).SetEase(Ease.OutSine);
        } else {
            currentAventure.GetChild(step).DOLocalMoveY(-0.75f, 0.4f).SetEase(Ease.OutSine);
        }
    }

    /// <summary>
    /// Closes the adventure exit and opens the base exit on both the Roundcase and the Paperboat.
    /// </summary>
    public void QuitAventure() {
        (R.get.pool.listObjects[R.get.getID["Roundcase"]] as Roundcase).CloseExitAventure();
        (R.get.pool.listObjects[R.get.getID["Roundcase"]] as Roundcase).OpenExitBase();
        (R.get.pool.listObjects[R.get.getID["Paperboat"]] as Paperboat).CloseExitAventure();
        (R.get.pool.listObjects[R.get.getID["Paperboat"]] as Paperboat).OpenExitBase();
    }

    private void InitMeadow() {
        for (int i = 0; i < aventureMeadow.GetChildCount(); i++) {
            // These raised indices are the same ones the hide and show methods check for "meadow".
            if (i >= 6) {
                aventureMeadow.GetChild(i).localPosition = new Vector3(0.0f, 0.75f, 0.0f);
            } else {
                aventureMeadow.GetChild(i).localPosition = new Vector3(0.0f, -0.75f, 0.0f);
            }
        }
    }

    private void InitMountain() {
        for (int i = 0; i < aventureMountain.GetChildCount(); i++) {
            if (i == 5) {
                aventureMountain.GetChild(i).localPosition = new Vector3(0.0f, 0.75f, 0.0f);
            } else {
                aventureMountain.GetChild(i).localPosition = new Vector3(0.0f, -0.75f, 0.0f);
            }
        }
    }

    /// <summary>
    /// The forest has no raised child, so every child starts below.
    /// </summary>
    private void InitForest() {
        for (int i = 0; i < aventureForest.GetChildCount(); i++) {
            aventureForest.GetChild(i).localPosition = new Vector3(0.0f, -0.75f, 0.0f);
        }
    }

    private void InitSpooky() {
        for (int i = 0; i < aventureSpooky.GetChildCount(); i++) {
            if (i == 7) {
                aventureSpooky.GetChild(i).localPosition = new Vector3(0.0f, 0.75f, 0.0f);
            } else {
                aventureSpooky.GetChild(i).localPosition = new Vector3(0.0f, -0.75f, 0.0f);
            }
        }
    }

    private void ResetAventure() {
        InitMeadow();
        InitMountain();
        InitForest();
        InitSpooky();

        // Only the ring positions and onAventure are reset. Which zone is active and
        // currentAventure stay as they were.
        onAventure = 0;
    }

    public void HideMainMenuBg() {

        if (!onMainMenuBg) {
            return;
        }

        mainMenuParticles1.Stop();
        mainMenuParticles2.Stop();

        // Children 0 to 2 sink and children 3 and above rise. The upper children's delay is offset
        // by 3, so child 3 starts at the same time as child 0.
        for (int i = mainMenuBg.childCount - 1; i >= 0; --i) {
            if (i >= 3) {
                mainMenuBg.GetChild(i).DOLocalMoveY(0.6f, 0.3f + 0.03f * i).SetEase(Ease.InOutSine).SetDelay((i - 3) * 0.03f);
            } else {
                mainMenuBg.GetChild(i).DOLocalMoveY(-0.6f, 0.3f + 0.03f * i).SetEase(Ease.InOutSine).SetDelay(i * 0.03f);
            }
        }
        onMainMenuBg = false;
    }

    public void ShowMainMenuBg() {

        if (onMainMenuBg) {
            return;
        }

        mainMenuParticles1.Play();
        mainMenuParticles2.Play();

        // Each child snaps to its hidden offset before tweening back, so the ring rises in the
        // same way whatever state it was in. For example, child 4 takes 0.51 s after a 0.04 s
        // delay.
        for (int i = 0; i < mainMenuBg.childCount; i++) {
            if (i >= 3) {
                mainMenuBg.GetChild(i).localPosition = new Vector3(0.0f, 0.6f, 0.0f);
                if (R.get.iphoneX) {
                    mainMenuBg.GetChild(i).DOLocalMoveY(0.085f, 0.45f + 0.06f * (i - 3)).SetEase(Ease.OutCubic).SetDelay((i - 3) * 0.04f);
                } else {
                    mainMenuBg.GetChild(i).DOLocalMoveY(0f, 0.45f + 0.06f * (i - 3)).SetEase(Ease.OutCubic).SetDelay((i - 3) * 0.04f);
                }
            } else {
                mainMenuBg.GetChild(i).localPosition = new Vector3(0.0f, -0.6f, 0.0f);
                if (R.get.iphoneX) {
                    mainMenuBg.GetChild(i).DOLocalMoveY(-0.085f, 0.45f + 0.06f * i).SetEase(Ease.OutCubic).SetDelay(i * 0.04f);
                } else {
                    mainMenuBg.GetChild(i).DOLocalMoveY(0f, 0.45f + 0.06f * i).SetEase(Ease.OutCubic).SetDelay(i * 0.04f);
                }
            }
        }
        onMainMenuBg = true;
    }

    public void ShowGhosts() {
        ghosts.SetActive(true);
        // onInvocation lets map and focus events hide the ghosts and show them again.
        invocationGhosts.ShowAnim();
        onInvocation = true;
    }

    public void HideGhosts() {

        if (alwaysGhosts) {
            return;
        }

        ghosts.SetActive(false);
        onInvocation = false;
    }

    public bool CanAddIngredient() {
        if (listIng.Count < 5) {
            return true;
        } else {
            return false;
        }
    }

    public Vector3 NewIngredient(IngredientSpooky ing) {
        // Appends without checking the limit, so callers should check CanAddIngredient first. The
        // UI is updated before its new position is read, and that position is returned.
        listIng.Add(ing);
        R.get.uiManager.NewIng(ing);
        R.get.uiManager.MakeRoomForNewIng();

        return R.get.uiManager.GetPosNewIng();
    }

    public void RemoveLeftIngredient() {
        // The oldest ingredient is removed. An empty list throws ArgumentOutOfRangeException on
        // listIng[0].
        IngredientSpooky tmpIng = listIng[0];
        listIng.Remove(tmpIng);
        R.get.uiManager.RemoveLeftIng(tmpIng);
    }

    public void RemoveIngredient(IngredientSpooky ing) {
        // List.Remove does nothing if the ingredient is absent, but the UI is reordered either
        // way.
        listIng.Remove(ing);
        R.get.uiManager.ReorderIng();
    }

    public void QuitPotionToAdventure() {
        // Undoes the running potion's effect before leaving the potion state.
        if (activePotion == 1) {
            QuitKaleiSpooky();
        } 
        if (activePotion == 2) {
            HideGhosts();
        }
        if (activePotion == 3) {
            StopNaperon();
        }

        activePotion = -1;

        (R.get.pool.listObjects[R.get.getID["Candelabra"]] as Candelabra).SetNormalState();
        // Reactivates the stored zone, which first sets onAventure to 1 and closes the exits.
        // ShowAventure then opens the adventure exit, and the final palette and onAventure 2 skip
        // the step-by-step path.
        R.get.eventManager.ActivateAventureZone(R.get.eventManager.currentAventureName);
        R.get.eventManager.ShowAventure();
        R.get.paletteManager.SetPalette(8);
        R.get.eventManager.FadeColorBackground();
        R.get.eventManager.onAventure = 2;
    }

    public void SetPotion(int potionNumber) {

        // Undoes the previous potion first, so choosing 1 again quits the spooky kaleidoscope and
        // starts it anew.
        if (activePotion == 1) {
            QuitKaleiSpooky();
        } 
        if (activePotion == 2) {
            HideGhosts();
        }
        if (activePotion == 3) {
            StopNaperon();
        }

        switch (potionNumber) {
            case 0:
                activePotion = 0;
                (R.get.pool.listObjects[R.get.getID["Candelabra"]] as Candelabra).SetSpookyState();
                R.get.paletteManager.SetPalette(9);
                break;
            case 1:
                activePotion = 1;
                (R.get.pool.listObjects[R.get.getID["Candelabra"]] as Candelabra).SetSpookyState();
                R.get.paletteManager.SetPalette(10);
                StartKalei(1);
                break;
            case 2:
                activePotion = 2;
                (R.get.pool.listObjects[R.get.getID["Candelabra"]] as Candelabra).SetSpookyState();
                R.get.paletteManager.SetPalette(14);
                break;

            case 3:
                activePotion = 3;
                (R.get.pool.listObjects[R.get.getID["Candelabra"]] as Candelabra).SetSpookyState();
                R.get.paletteManager.SetPalette(12);
                SetNaperonOn();
                break;
            // Any unexpected number falls back to potion 0 and its palette.
            default:
                activePotion = 0;
                (R.get.pool.listObjects[R.get.getID["Candelabra"]] as Candelabra).SetSpookyState();
                R.get.paletteManager.SetPalette(9);
                break;
        }
    }

    public void ActivateColliderFocus() {
    }

    public void DeactivateColliderFocus() {
        // Deactivates every cached focus collider and clears the flag.
        for (int i = 0; i < listColliderFocus.Count; i++) {
            listColliderFocus[i].Deactivate();
        }
        colliderFocusOn = false;
    }

    public void ShowUnderwater() {
        underwaterBackground.Show();
    }

    public void HideUnderwater() {

        // alwaysUnderwater keeps the background visible through both hide paths.
        if (alwaysUnderwater) {
            return;
        }

        underwaterBackground.Hide();
    }

    public void HideUnderwaterInstant() {

        if (alwaysUnderwater) {
            return;
        }

        underwaterBackground.HideInstant();
    }

    public void LeaveCarousel() {
        carousel.CarouselLeave();
    }

    void Update() {

        // Rotation is skipped while objHolder.freezed is set. On Android and iPhone players the
        // touch delta is used; everywhere else, including the editor, the Mouse X axis is used
        // only while the left button is held.
        if (onAventure > 0 && !R.get.objHolder.freezed) {
            for (int i = 0; i < currentAventure.childCount; i++) {
                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
                    if (R.get.objHolder.deltaTouch.x != 0f) {
                        // Speed is divided by the square of the first grandchild's x scale, so
                        // larger pieces turn more slowly. For example, a scale of 2 gives 0.1 / 4
                        // = 0.025, multiplied by the delta and by 5. Each ring child must have at
                        // least one child.
                        float speedRot = 0.1f / (currentAventure.GetChild(i).GetChild(0).localScale.x * currentAventure.GetChild(i).GetChild(0).localScale.x);
                        currentAventure.GetChild(i).Rotate(new Vector3(0, R.get.objHolder.deltaTouch.x * speedRot * 5f, 0));
                    }
                } else {
                    if (Input.GetAxis("Mouse X") != 0f && Input.GetMouseButton(0)) {
                        float speedRot = 0.06f / (currentAventure.GetChild(i).GetChild(0).localScale.x * currentAventure.GetChild(i).GetChild(0).localScale.x);
                        currentAventure.GetChild(i).Rotate(new Vector3(0, Input.GetAxis("Mouse X") * speedRot, 0));
                    }
                }
            }
        }

        // Same drag rotation as the rings above, applied to the main-menu ring while it is shown.
        if (onMainMenuBg && !R.get.objHolder.freezed) {
            for (int i = 0; i < mainMenuBg.childCount; i++) {
                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
                    if (R.get.objHolder.deltaTouch.x != 0f) {
                        float speedRot = 0.1f / (mainMenuBg.GetChild(i).GetChild(0).localScale.x * mainMenuBg.GetChild(i).GetChild(0).localScale.x);
                        mainMenuBg.GetChild(i).Rotate(new Vector3(0, R.get.objHolder.deltaTouch.x * speedRot * 5f, 0));
                    }
                } else {
                    if (Input.GetAxis("Mouse X") != 0f && Input.GetMouseButton(0)) {
                        float speedRot = 0.06f / (mainMenuBg.GetChild(i).GetChild(0).localScale.x * mainMenuBg.GetChild(i).GetChild(0).localScale.x);
                        mainMenuBg.GetChild(i).Rotate(new Vector3(0, Input.GetAxis("Mouse X") * speedRot, 0));
                    }
                }
            }
        }
    }

    public void ChestFall() {
        for (int i = 0; i < mainMenuBg.childCount; i++) {
            // Each child gets its own delay of 0.1 to 0.3 s. The drop to y = -17 is in world
            // space, and the tilt of up to 10 degrees on x and z is added around the world axes.
            float delay = 0.1f + Random.Range(0f, 0.2f);
            mainMenuBg.GetChild(i).DOMoveY(-17f, 0.7f).SetDelay(delay).SetEase(Ease.InCubic);
            mainMenuBg.GetChild(i).DORotate(new Vector3(Random.Range(-10f, 10f), 0f, Random.Range(-10f, 10f)), 0.45f, RotateMode.WorldAxisAdd).SetDelay(delay).SetEase(Ease.InQuad);
        }
    }

    public void ResetMainBg() {
        for (int i = 0; i < mainMenuBg.childCount; i++) {
            // Puts the children back at their local origin and sets their world rotation again.
            // Children 3 and above are flipped 180 degrees about z, which undoes the tilt from
            // ChestFall.
            mainMenuBg.GetChild(i).localPosition = Vector3.zero;
            if (i >= 3) {
                mainMenuBg.GetChild(i).rotation = Quaternion.Euler(new Vector3(0, 0, 180));
            } else {
                mainMenuBg.GetChild(i).rotation = Quaternion.Euler(new Vector3(0, 0, 0));
            }
        }
    }
    
}
