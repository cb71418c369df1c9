/*
 * Each test plays a small spec through Scene.Play, drives one event through clicks, Game.Run time
 * or direct EventManager calls, then asserts positions, scales, palettes, sounds and which
 * vignette links have okSwitch set. The spec constants are shared, and Candelabra and Hourglass
 * join Chest in J57. Ingredient prepares potion parts before the mortar test brews them. J57 turns
 * on many events together and asserts that ClickHome undoes them all.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The world events that EventManager runs behind the vignettes: backgrounds, summons, potions, lighting, tutorial hints.
public class EventTests
{
	const string Crown = "Crown: Crown Animator\ncrown/skull_jewel: JewelCrown";
	const string Hourglass = "Hourglass: Hourglass\nsablier_sableContener/grain0: Rigidbody SableHourglass\nsablier_sableContener/grain1: Rigidbody SableHourglass\nCenterBlocker: BoxCollider\nPositionSable1\nPositionSable2";
	const string Candelabra = "Candelabra: Candelabra\ncandelabra_normal: MeshRenderer\ncandelabra_spooky: MeshRenderer\ncandelabra_spooky/ParticleFlame/flame: ParticleSystem";
	const string Mortar = "Mortar: Mortar\nPestle\nsparkles1: ParticleSystem\nsparklesMiss: ParticleSystem\nIngMarks/m0\nIngMarks/m1\nIngMarks/m2";

	/// <summary>
	/// Throws if the path is missing or the component is absent.
	/// </summary>
	static T Find<T>(string path) where T : Component { return GameObject.Find(path).GetComponent<T>(); }

	[Fact]
	public void J47_CrownStartsTheKaleidoscopeFocusHidesItQuitStopsIt()
	{
		Scene.Play(Crown);
		var bg = Find<MeshRenderer>("Main Camera/KaleiBackground");
		var crown = Scene.Visit<Crown>("Crown");
		var em = R.get.eventManager;
		var cam = Find<Camera>("Kalei/KaleiCamera");
		var fx = cam.GetComponent<KaleidoscopeEffect>();
		var cube = GameObject.Find("Kalei/KaleiCube").transform;
		// Visiting the crown alone is enough to start the kaleidoscope.
		Assert.True(em.isKaleiOn);
		Assert.True(bg.enabled && cam.enabled);
		Assert.NotNull(R.get.renderTex2048);
		// The camera renders into the same texture that the background shows.
		Assert.Same(R.get.renderTex2048, cam.targetTexture);
		Assert.Same(R.get.renderTex2048, bg.sharedMaterial.mainTexture);
		Assert.Equal(6, fx.number);
		Assert.Equal(0.3f, fx.radius, 3);
		Assert.Equal(8.1f, cube.localScale.x, 2);
		// The crown's kaleidoscope uses the plain cube; J53 shows the spooky cube for the potion.
		Assert.False(cube.parent.Find("KaleiCubeSpooky").gameObject.activeSelf);
		var turn = cube.localRotation;
		Game.Run(1f);
		Assert.NotEqual(turn, cube.localRotation);
		// focus: the kaleidoscope goes behind, the cube stops where it is
		crown.SetFocus();
		Game.Run(0.5f);
		// With focus, radius halves from 0.3 to 0.15 and the cube grows from 8.1 to 9, then stops
		// turning.
		Assert.Equal(0.15f, fx.radius, 3);
		Assert.Equal(9f, cube.localScale.x, 2);
		turn = cube.localRotation;
		Game.Run(0.5f);
		Assert.Equal(turn, cube.localRotation);
		// Leaving focus brings radius back to 0.3 within 0.5 seconds.
		R.get.uiManager.ButtonQuitFocus();
		Game.Run(0.5f);
		Assert.Equal(0.3f, fx.radius, 3);
		// the mirror breaks it: back to day
		em.QuitKalei();
		Game.Run(0.7f);
		Assert.False(em.isKaleiOn);
		Assert.False(bg.enabled || cam.enabled);
		// Ending the kaleidoscope brings palette 0 and puts the cube back at its rest position.
		Assert.Equal(0, R.get.paletteManager.currentPalette);
		Assert.Equal(new Vector3(0.87f, -0.59f, 6f), cube.localPosition);
	}

	[Fact]
	public void J48_HourglassGrainsGrowTheCircleToKaleiAndBackToDay()
	{
		Scene.Play(Hourglass);
		Find<MeshRenderer>("Main Camera/CircleBackground").bounds = new Bounds { size = Vector3.one };
		R.get.paletteManager.SetPalette(0);
		var glass = Scene.Visit<global::Hourglass>("Hourglass");
		var circle = Find<MeshRenderer>("Main Camera/CircleBackground");
		var grains = glass.GetComponentsInChildren<SableHourglass>();
		// SendMessage calls the grains' OnTriggerEnter directly with these tagged colliders, so no
		// physics step is needed.
		var top = new GameObject("top").AddComponent<BoxCollider>(); top.gameObject.tag = "TriggerObject1";
		var bottom = new GameObject("bottom").AddComponent<BoxCollider>(); bottom.gameObject.tag = "TriggerObject2";
		// Before any grain moves, link 2 is open.
		Assert.True(glass.listLinks[2].okSwitch);
		grains[0].SendMessage("OnTriggerEnter", top);
		Game.Run(0.3f);
		Assert.True(circle.enabled);
		// One grain at the top shows the circle and closes the first three links.
		Assert.DoesNotContain(glass.listLinks.Take(3), l => l.okSwitch);
		float half = circle.transform.localScale.x;
		grains[1].SendMessage("OnTriggerEnter", top);
		Game.Run(0.3f);
		// The second grain grows the circle, sets palette 3, opens links 0 and 1, and starts two
		// looping sounds.
		Assert.True(circle.transform.localScale.x > half);
		Assert.Equal(3, R.get.paletteManager.currentPalette);
		Assert.True(glass.listLinks[0].okSwitch && glass.listLinks[1].okSwitch && !glass.listLinks[2].okSwitch);
		Assert.True(R.get.sound.Get("Hourglass", 4).isPlaying);
		Assert.True(R.get.sound.Get("Hourglass", 5).isPlaying);
		// the grains fall back through the neck: day again
		grains[0].SendMessage("OnTriggerEnter", bottom);
		grains[1].SendMessage("OnTriggerEnter", bottom);
		Game.Run(0.3f);
		Assert.Equal(0, R.get.paletteManager.currentPalette);
		Assert.False(circle.enabled);
		Assert.True(glass.listLinks[2].okSwitch);
		Assert.False(R.get.sound.Get("Hourglass", 4).isPlaying);
	}

	[Fact]
	public void J55_BulbTurnsNightDayNightThenSecretDayOnLampAndPalette()
	{
		Scene.Play();
		var bulb = Scene.Visit<Bulb>("Bulb");
		var lamp = (Lamp)R.get.pool.listObjects[R.get.getID["Lamp"]];
		var lit = lamp.transform.Find("lamp_toplit").GetComponent<MeshRenderer>();
		var fade = Find<MeshRenderer>("Main Camera/FadeQuad").material;
		// Clicks cycle the palette 1, 0, 1, then 4. On the lamp, palette 1 opens link 1, palette 0
		// opens link 3 and palette 4 opens link 2.
		Game.Click(bulb);
		Assert.Equal(1, R.get.paletteManager.currentPalette);
		Assert.False(lit.enabled);
		Assert.True(lamp.listLinks[1].okSwitch && !lamp.listLinks[3].okSwitch);
		Assert.Same(R.get.sound.Get("Bulb", 4), bulb.currentLoop);
		Assert.True(bulb.currentLoop.isPlaying);
		// The fade quad covers the view right after the click and is clear 0.7 seconds later.
		Assert.True(fade.color.a > 0.9f);
		Game.Run(0.7f);
		Assert.True(fade.color.a < 0.01f);
		Game.Click(bulb);
		Assert.Equal(0, R.get.paletteManager.currentPalette);
		Assert.True(lit.enabled);
		Assert.True(lamp.listLinks[3].okSwitch && !lamp.listLinks[1].okSwitch);
		Assert.Same(R.get.sound.Get("Bulb", 2), bulb.currentLoop);
		Assert.True(bulb.currentLoop.isPlaying);
		Game.Click(bulb);
		Assert.Equal(1, R.get.paletteManager.currentPalette);
		Game.Click(bulb);
		Assert.Equal(4, R.get.paletteManager.currentPalette);
		Assert.True(lamp.listLinks[2].okSwitch && !lamp.listLinks[1].okSwitch && !lamp.listLinks[3].okSwitch);
		Assert.Same(R.get.sound.Get("Bulb", 5), bulb.currentLoop);
		Assert.True(bulb.currentLoop.isPlaying);
		// Bulb sound 3 plays once on each of the four clicks.
		Assert.Equal(4, R.get.sound.Get("Bulb", 3).playCount);
	}

	[Fact]
	public void J55_CatFadesTheNightGradientInAndLeavingSignallightFadesItOut()
	{
		Scene.Play("Cat: Cat Animator", "Signallight: Signallight\nlight1: MeshRenderer\nlight2: MeshRenderer\nlight3: MeshRenderer");
		var gradient = Find<MeshRenderer>("Main/NightGradient/nightGradient");
		Assert.False(gradient.enabled);
		Scene.Visit<Cat>("Cat");
		// Visiting the cat shows the gradient fully opaque. Visiting Signallight and then Bulb
		// leaves it hidden at alpha 0.
		Assert.True(gradient.enabled);
		Assert.Equal(1f, gradient.material.color.a, 2);
		Scene.Visit<Signallight>("Signallight");
		Scene.Visit<Bulb>("Bulb");
		Assert.False(gradient.enabled);
		Assert.Equal(0f, gradient.material.color.a, 2);
	}

	[Fact]
	public void J49_PaperboatUnfoldsTheMeadowRingsThatTurnWithTheDragAndFoldsThemAway()
	{
		// Adds seven meadow rings r0 to r6, each with a child m.
		Scene.Play("+" + string.Join("\n", Enumerable.Range(0, 7).Select(i => "AdventureBackgrounds/meadowRing/r" + i + "/m")));
		var em = R.get.eventManager;
		var meadow = GameObject.Find("AdventureBackgrounds").transform.Find("meadowRing");
		var boat = Scene.Visit<Paperboat>("Paperboat");
		var roundcase = (Roundcase)R.get.pool.listObjects[R.get.getID["Roundcase"]];
		// The rings start spread from -0.75 to 0.75 and close to 0 once the adventure is on.
		Assert.Equal(-0.75f, meadow.GetChild(0).localPosition.y);
		Assert.Equal(0.75f, meadow.GetChild(6).localPosition.y);
		// Four clicks reach stage 4, which shows paperboat_5 and starts loops 7 and 6.
		for (int i = 0; i < 4; i++) Game.Click(boat);
		Assert.Equal(4, boat.currentStage);
		Assert.True(boat.transform.Find("paperboat_5").GetComponent<MeshRenderer>().enabled);
		Assert.Same(R.get.sound.Get("Paperboat", 7), boat.currentLoop);
		Assert.True(boat.currentLoop.isPlaying && R.get.sound.Get("Paperboat", 6).isPlaying);
		Game.Run(1.5f);
		Assert.True(meadow.gameObject.activeSelf);
		// After 1.5 seconds the adventure state is 2, the palette is 8, boat link 1 is open and
		// Roundcase link 0 is open.
		Assert.Equal(2, em.onAventure);
		Assert.Equal(8, R.get.paletteManager.currentPalette);
		Assert.Equal(0f, meadow.GetChild(0).localPosition.y, 3);
		Assert.Equal(0f, meadow.GetChild(6).localPosition.y, 3);
		Assert.True(boat.listLinks[1].okSwitch && !boat.listLinks[0].okSwitch);
		Assert.True(roundcase.listLinks[0].okSwitch && !roundcase.listLinks[1].okSwitch);
		// the rings turn with the drag
		var turn = meadow.GetChild(0).rotation;
		// One frame with the button down and Mouse X at 4 turns the rings; both are reset so later
		// frames do not keep dragging.
		Input.SetMouseButton(0, true);
		Input.SetAxis("Mouse X", 4f);
		Engine.Frame();
		Input.SetMouseButton(0, false);
		Input.SetAxis("Mouse X", 0f);
		Assert.NotEqual(turn, meadow.GetChild(0).rotation);
		// the map moves on to the forest
		em.StartCoroutine(em.AventureTransitionMap("forest"));
		Game.Run(3.5f);
		Assert.False(meadow.gameObject.activeSelf);
		Assert.Equal("forest", em.currentAventureName);
		// folding the boat back hides the adventure
		Game.Click(boat);
		Assert.False(boat.listLinks[0].okSwitch || boat.listLinks[1].okSwitch);
		for (int i = 0; i < 3; i++) Game.Click(boat);
		Assert.Equal(0, boat.currentStage);
		Assert.Same(R.get.sound.Get("Paperboat", 2), boat.currentLoop);
		Assert.True(boat.listLinks[0].okSwitch);
		Assert.Equal(0, em.onAventure);
		Assert.Equal(0, R.get.paletteManager.currentPalette);
		Assert.True(roundcase.listLinks[1].okSwitch && !roundcase.listLinks[0].okSwitch);
	}

	[Fact]
	public void J50_UnderwaterShowsRaysAndParticlesTurnsWithTheDragAndHides()
	{
		Scene.Play();
		var em = R.get.eventManager;
		var under = Find<UnderwaterBackground>("UnderwaterBackground");
		var ray = under.lightrays[0];
		em.ShowUnderwater();
		Assert.True(under.isOn && under.particles.isPlaying);
		Game.Run(3f);
		// Over 3 seconds the rays grow above 0.01 in y.
		Assert.True(ray.localScale.y > 0.01f);
		var turn = under.transform.rotation;
		var rayTurn = ray.rotation;
		Input.SetMouseButton(0, true);
		Input.SetAxis("Mouse X", 4f);
		Game.Run(0.5f);
		Input.SetMouseButton(0, false);
		Input.SetAxis("Mouse X", 0f);
		// The drag turns the background while each ray keeps its world rotation within 0.01
		// degree.
		Assert.NotEqual(turn, under.transform.rotation);
		Assert.True(Quaternion.Angle(rayTurn, ray.rotation) < 0.01f);
		em.HideUnderwater();
		// Hiding stops the particles at once, but isOn stays true until the 1.3-second fade ends.
		Assert.False(under.particles.isPlaying);
		Assert.True(under.isOn);
		Game.Run(1.3f);
		Assert.False(under.isOn);
		Assert.Equal(0f, ray.localScale.y, 3);
		em.ShowUnderwater();
		Game.Run(3f);
		// The instant hide turns isOn off and sets the rays to zero in the same call.
		em.HideUnderwaterInstant();
		Assert.False(under.isOn);
		Assert.Equal(0f, ray.localScale.y);
		// shown again before the hide's end: it stays on
		em.ShowUnderwater();
		em.HideUnderwater();
		em.ShowUnderwater();
		Game.Run(1.3f);
		Assert.True(under.isOn);
	}

	[Fact]
	public void J51_ChaliceReleasesTheSnakeThatCirclesAndLeavesAgain()
	{
		Scene.Play("Chalice: Chalice\nchalice_jewels0\nchalice_jewels1\nsnakeSpawner");
		R.get.saveManager.listSecrets["Trumpet"] = 99;
		var chalice = Scene.Visit<Chalice>("Chalice");
		var free = R.get.freesnake;
		var jewels = chalice.transform.Find("chalice_jewels0");
		var before = jewels.localRotation;
		// The click plays the chalice sound and freezes the object holder.
		Game.Click(chalice);
		Assert.True(R.get.sound.Get("Chalice", 3).isPlaying);
		Assert.True(R.get.objHolder.freezed);
		Game.Run(0.5f);
		Assert.True(Quaternion.Angle(before, jewels.localRotation) > 30f);
		// Within 0.5 seconds the free snake is active with trail time 4 and its loop playing.
		Assert.True(free.snake.gameObject.activeSelf && free.active);
		Assert.True(R.get.eventManager.onSnake);
		Assert.Equal(4f, free.trail.time);
		Assert.True(R.get.sound.loopSnake.isPlaying);
		Game.Run(2f);
		// Two seconds later the chalice loop has faded to volume 0, while the snake keeps moving
		// and the holder stays frozen.
		Assert.Equal(0f, chalice.currentLoop.volume, 2);
		var at = free.snake.position;
		Game.Run(0.5f);
		Assert.NotEqual(at, free.snake.position);
		Assert.True(R.get.objHolder.freezed);
		// the mirror sends it away
		free.SnakeLeave();
		Assert.False(R.get.eventManager.onSnake);
		// 4.5 seconds after leaving, the loop stops, the holder is free again and the trail is 2,
		// yet the snake is still shown; it is hidden only 8 seconds later.
		Game.Run(4.5f);
		Assert.False(R.get.sound.loopSnake.isPlaying);
		Assert.False(R.get.objHolder.freezed || R.get.objHolder.noSwitch);
		Assert.Equal(2f, free.trail.time, 2);
		Assert.True(free.snake.gameObject.activeSelf);
		Game.Run(8f);
		Assert.False(free.snake.gameObject.activeSelf || free.active);
		// sent away and spawned again before its hide: the new snake stays
		free.SnakeLeave();
		Scene.Visit<ObjectBase>("Lamp");
		Scene.Visit<Chalice>("Chalice");
		Game.Click(chalice);
		Game.Run(12f);
		Assert.True(free.snake.gameObject.activeSelf && free.active && R.get.eventManager.onSnake);
	}

	[Fact]
	public void J52_GhostsDropInRiseForTheFocusAndVanish()
	{
		Scene.Play();
		var em = R.get.eventManager;
		var lamp = Scene.Visit<Lamp>("Lamp");
		em.ShowGhosts();
		var ghosts = em.invocationGhosts;
		var spin = ghosts.transform.Find("rotator/ghostSpin");
		Assert.True(ghosts.gameObject.activeSelf && em.onInvocation);
		// While the ghosts are on, the main camera clears depth only; hiding them restores the
		// skybox.
		Assert.Equal(CameraClearFlags.Depth, Camera.main.clearFlags);
		// The ghosts camera drops from y 10 to 0 over 2.6 seconds, rises to 15 for focus and
		// returns to 0 after leaving focus.
		Assert.Equal(10f, ghosts.cam.transform.localPosition.y, 2);
		var turn = spin.rotation;
		Game.Run(2.6f);
		Assert.Equal(0f, ghosts.cam.transform.localPosition.y, 2);
		Assert.NotEqual(turn, spin.rotation);
		lamp.SetFocus();
		Game.Run(0.8f);
		Assert.Equal(15f, ghosts.cam.transform.localPosition.y, 2);
		R.get.uiManager.ButtonQuitFocus();
		Game.Run(2.1f);
		Assert.Equal(0f, ghosts.cam.transform.localPosition.y, 2);
		em.HideGhosts();
		Assert.False(ghosts.gameObject.activeSelf || em.onInvocation);
		Assert.Equal(CameraClearFlags.Skybox, Camera.main.clearFlags);
	}

	/// <summary>What Mushroom, Flask, Pot and Sphinx do with the part they cut off: make room, put it in the bar.</summary>
	static IngredientSpooky Ingredient(string type)
	{
		var ing = Game.Root("Part" + type + ": IngredientSpooky BoxCollider").GetComponent<IngredientSpooky>();
		// Init gets the type letter before the part joins the bar; RemoveLeftIngredient runs only
		// when CanAddIngredient says the bar is full.
		ing.Init(type);
		if (!R.get.eventManager.CanAddIngredient()) R.get.eventManager.RemoveLeftIngredient();
		R.get.eventManager.NewIngredient(ing);
		ing.SetOnMenu();
		return ing;
	}

	[Fact]
	public void J53_MortarBrewsMelIntoTheSpookyKaleiAndAnEmptyMixIntoPotionZero()
	{
		Scene.Play(Mortar, Candelabra, "+SoundManager/Phone: AudioSource AudioSource AudioSource AudioSource");
		var em = R.get.eventManager;
		var mortar = Scene.Visit<global::Mortar>("Mortar");
		var candelabra = (global::Candelabra)R.get.pool.listObjects[R.get.getID["Candelabra"]];
		// M, E, L are added in that order and make the brew in this test.
		var parts = new[] { Ingredient("M"), Ingredient("E"), Ingredient("L") };
		// Clicking a part takes it off the menu; mortar link 0 stays closed until the brew is
		// done.
		foreach (var p in parts) Game.Click(p);
		Assert.False(mortar.listLinks[0].okSwitch);
		Assert.All(parts, p => Assert.False(p.onMenu));
		// Eight seconds let every part reach the mortar and empty listIng.
		Game.Run(8f);
		Assert.Empty(em.listIng);
		Game.Click(mortar);
		Game.Run(2.5f);
		Assert.True(R.get.sound.Get("Mortar", 5).isPlaying && R.get.sound.Get("Mortar", 7).isPlaying);
		// Brewing gives potion 1 and palette 10, opens candelabra link 0 and starts the spooky
		// kaleidoscope with Triangle90Tiling and 12 segments, against 6 for the crown.
		Assert.Equal(1, em.activePotion);
		Assert.Equal(10, R.get.paletteManager.currentPalette);
		Assert.True(candelabra.listLinks[0].okSwitch && !candelabra.listLinks[1].okSwitch);
		var kalei = Find<KaleidoscopeEffect>("Kalei/KaleiCamera");
		Assert.True(em.isKaleiOn && Find<Camera>("Kalei/KaleiCamera").transform.parent.Find("KaleiCubeSpooky").gameObject.activeSelf);
		Assert.Equal(KaleidoscopeEffect.EffectType.Triangle90Tiling, kalei.effectType);
		Assert.Equal(12, kalei.number);
		// Unity's == treats destroyed objects as null, so this checks that the parts were
		// destroyed.
		Assert.All(parts, p => Assert.True(p == null));
		Assert.True(mortar.listLinks[0].okSwitch);
		// an empty mix is potion 0: the spooky kalei goes away
		Game.Click(mortar);
		Game.Run(2.5f);
		Assert.Equal(0, em.activePotion);
		Assert.Equal(9, R.get.paletteManager.currentPalette);
		Assert.False(em.isKaleiOn);
		Assert.True(R.get.sound.Get("Phone", 4).isPlaying);
		// the candelabra leads back to the adventure
		em.QuitPotionToAdventure();
		// -1 means no potion; going back to the adventure restores palette 8 and state 2.
		Assert.Equal(-1, em.activePotion);
		Assert.Equal(8, R.get.paletteManager.currentPalette);
		Assert.Equal(2, em.onAventure);
		Assert.True(candelabra.listLinks[1].okSwitch && !candelabra.listLinks[0].okSwitch);
	}

	[Fact]
	public void J54_PlanktonCarouselSpinsFollowsTheWaterZoomsForTheFocusAndLeaves()
	{
		Scene.Play();
		var em = R.get.eventManager;
		var lamp = Scene.Visit<Lamp>("Lamp");
		var carousel = R.get.carousel;
		var ring = carousel.transform.GetChild(0);
		// The carousel ring holds 64 children, and the carousel has zero scale until spawned.
		Assert.Equal(64, ring.childCount);
		Assert.Equal(Vector3.zero, carousel.transform.localScale);
		carousel.SpawnCarousel();
		Assert.True(carousel.active && em.onCarousel);
		Assert.Equal(Vector3.one, carousel.transform.localScale);
		var spin = ring.localRotation;
		// The underwater background is turned to 40 degrees, and the carousel follows it to one
		// decimal.
		Find<UnderwaterBackground>("UnderwaterBackground").transform.localRotation = Quaternion.Euler(0, 40, 0);
		Game.Run(0.5f);
		Assert.NotEqual(spin, ring.localRotation);
		Assert.Equal(40f, carousel.transform.localEulerAngles.y, 1);
		lamp.SetFocus();
		Game.Run(0.8f);
		// Focus scales the carousel to 10, and leaving focus brings it back to 1 within 1.4
		// seconds.
		Assert.Equal(10f, carousel.transform.localScale.x, 2);
		R.get.uiManager.ButtonQuitFocus();
		Game.Run(1.4f);
		Assert.Equal(1f, carousel.transform.localScale.x, 2);
		em.LeaveCarousel();
		// Leaving clears onCarousel at once; 10.2 seconds later the carousel is at scale 10 and
		// still active, and 2 seconds after that it is inactive.
		Assert.False(em.onCarousel);
		Game.Run(10.2f);
		Assert.Equal(10f, carousel.transform.localScale.x, 2);
		Assert.True(carousel.active);
		Game.Run(2f);
		Assert.False(carousel.active);
	}

	/// <summary>
	/// Four ring levels l0 to l3, each with a child m.
	/// </summary>
	const string MenuRing = "+AdventureBackgrounds/mainmenuRing/l0/m\nAdventureBackgrounds/mainmenuRing/l1/m\nAdventureBackgrounds/mainmenuRing/l2/m\nAdventureBackgrounds/mainmenuRing/l3/m";

	[Fact]
	public void J56_TitleBringsTheMenuRingsThatTurnWithTheDragThenTheyLeaveAndFall()
	{
		Scene.Play(MenuRing);
		var em = R.get.eventManager;
		var ring = GameObject.Find("AdventureBackgrounds/mainmenuRing").transform;
		var sparkles = Find<ParticleSystem>("Main/MainMenuSparkles");
		// The title screen's ring and both sparkle systems are already on when the scene starts.
		Assert.True(em.onMainMenuBg && sparkles.isPlaying && Find<ParticleSystem>("Main/MainMenuSparkles2").isPlaying);
		Assert.Equal(0f, ring.GetChild(0).localPosition.y, 3);
		Assert.Equal(0f, ring.GetChild(3).localPosition.y, 3);
		var turn = ring.GetChild(0).rotation;
		Input.SetMouseButton(0, true);
		Input.SetAxis("Mouse X", 4f);
		Engine.Frame();
		Input.SetAxis("Mouse X", 0f);
		Input.SetMouseButton(0, false);
		Assert.NotEqual(turn, ring.GetChild(0).rotation);
		em.HideMainMenuBg();
		Game.Run(0.6f);
		Assert.False(em.onMainMenuBg || sparkles.isPlaying);
		// Hiding spreads the outer rings to -0.6 and 0.6 within 0.6 seconds and stops the
		// sparkles.
		Assert.Equal(-0.6f, ring.GetChild(0).localPosition.y, 3);
		Assert.Equal(0.6f, ring.GetChild(3).localPosition.y, 3);
		em.ChestFall();
		Game.Run(1.1f);
		// ChestFall drops ring 1 to world y -17 within 1.1 seconds; ResetMainBg puts it back at
		// zero and ring 3 at 180 degrees on z.
		Assert.Equal(-17f, ring.GetChild(1).position.y, 2);
		em.ResetMainBg();
		Assert.Equal(Vector3.zero, ring.GetChild(1).localPosition);
		Assert.Equal(180f, ring.GetChild(3).eulerAngles.z, 2);
	}

	const string Chest = "Chest: Chest BoxCollider\nchest: MeshRenderer\nchest/chest_lid\nchest/bottomChest: MeshRenderer\nchest/GhostChest: MeshRenderer\nchest/holderObject\nchest/keyCont\nchest/KeyEnding: MeshRenderer\nKeyRingCont\nchest/holderUpdate/Update: Shortcut";

	[Fact]
	public void J57_GoingHomeResetsEveryWorldEvent()
	{
		Scene.Play(Chest, Candelabra, Hourglass);
		// With seenTuto at 2, ClickHome leads to the chest; J58 shows that at 0 it leads to Title.
		R.get.saveManager.seenTuto = 2;
		var em = R.get.eventManager;
		var lamp = (Lamp)R.get.pool.listObjects[R.get.getID["Lamp"]];
		Scene.Visit<global::Hourglass>("Hourglass");
		// Every event is turned on before going home, and onAventure is set to 2 directly.
		em.SetNight();
		em.SetNightGradientOn();
		em.StartKalei(0);
		em.SetPotion(3);
		em.ShowGhosts();
		em.ShowUnderwater();
		R.get.freesnake.SpawnSnake(Vector3.one, Vector3.forward);
		R.get.carousel.SpawnCarousel();
		em.ActivateAventureZone("meadow");
		em.onAventure = 2;
		// One second lets the events start before ClickHome, and one more lets it finish resetting
		// them.
		Game.Run(1f);
		R.get.uiManager.ClickHome();
		Game.Run(1f);
		Assert.Equal("Chest", R.get.objHolder.currentObject.name);
		Assert.True(lamp.transform.Find("lamp_toplit").GetComponent<MeshRenderer>().enabled && lamp.listLinks[3].okSwitch);
		Assert.False(em.isKaleiOn || Find<MeshRenderer>("Main Camera/KaleiBackground").enabled);
		Assert.False(Find<MeshRenderer>("Main/NightGradient/nightGradient").enabled);
		Assert.False(Find<MeshRenderer>("Main/Naperon/naperon").enabled);
		Assert.Equal(-1, em.activePotion);
		Assert.False(em.onInvocation || em.ghosts.activeSelf);
		Assert.False(em.onSnake || R.get.freesnake.active);
		Assert.False(Find<UnderwaterBackground>("UnderwaterBackground").isOn);
		Assert.False(em.onCarousel || R.get.carousel.active);
		Assert.Equal(0, em.onAventure);
		Assert.True(em.onMainMenuBg);
	}

	[Fact]
	public void J58_FirstLaunchShowsTheSwipeHandAndKeepsHomeShutUntilTheTutoIsDone()
	{
		Scene.Play("Pan: Pan Animator\ncasserole_lid: MeshRenderer");
		var hand = R.get.tutoHelpers.hand;
		Assert.Equal(0, R.get.saveManager.seenTuto);
		Game.Run(5f);
		// At seenTuto 0 the swipe hand has grown past half scale after 5 seconds.
		Assert.True(hand.localScale.x > 0.5f);
		R.get.uiManager.ClickHome();
		Game.Run(0.5f);
		// ClickHome during the tutorial ends on Title.
		Assert.Equal("Title", R.get.objHolder.currentObject.name);
		// Lamp ends the tutorial route; the pan hint shows until then
		R.get.saveManager.seenTuto = 3;
		Scene.Visit<Pan>("Pan");
		// Visiting the pan hides the hand at once; the pan hint grows within 3.8 seconds.
		Assert.Equal(Vector3.zero, hand.localScale);
		Game.Run(3.8f);
		Assert.True(R.get.tutoHelpers.pan.localScale.x > 0.5f);
		Scene.Visit<Lamp>("Lamp");
		// Visiting the lamp raises seenTuto to 4, and both hints shrink to zero within 4 seconds.
		Assert.Equal(4, R.get.saveManager.seenTuto);
		Game.Run(4f);
		Assert.Equal(Vector3.zero, R.get.tutoHelpers.pan.localScale);
		Assert.Equal(Vector3.zero, hand.localScale);
	}
}
