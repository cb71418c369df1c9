/*
 * Visits each vignette through the test harness, clicks or drags it, runs game time, then asserts
 * on the links, palette, save values, sounds and transforms it leaves behind. Scene.Play builds
 * the scene from specs of child paths, each with component types after a colon, and can be
 * preceded by a BeforeWake hook. Scene.Visit makes the named object current, and Game.Click,
 * Game.Run, Engine.Frame and the Input settings then drive it. Shared helpers bring the coral into
 * focus, click its flowers and spin round the crystal ball. The J-numbered tests run whole
 * features, and the later tests check the rules those features rest on.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class VignettesATests
{
	/// <summary>
	/// Returns sound n of the named vignette from the sound manager. Tests compare it by reference
	/// with currentLoop or read isPlaying and playCount.
	/// </summary>
	static AudioSource Sound(string name, int n)
	{
		return R.get.sound.Get(name, n);
	}

	[Fact]
	public void J66_AmphoraClickMorphsIntoTheTorchlightAndShowsTheAdventure()
	{
		Scene.Play("Amphora: Amphora\namphora: MeshRenderer\nmorph: SkinnedMeshRenderer\nmorph/fix");
		var amphora = Scene.Visit<Amphora>("Amphora");
		Assert.False(amphora.listLinks[1].okSwitch);
		Game.Click(amphora);
		var morph = amphora.transform.Find("morph").GetComponent<SkinnedMeshRenderer>();
		// After 1 s the morph renderer is shown. The 1.5 s that follow finish the morph, with the
		// blend shape at 100 and the palette lerp at 1.
		Game.Run(1f);
		Assert.True(morph.enabled);
		Assert.True(Sound("Amphora", 3).isPlaying);
		Game.Run(1.5f);
		Assert.Equal(100f, morph.GetBlendShapeWeight(0));
		Assert.Equal(1f, R.get.paletteManager.gradientMat.GetFloat("_lerpVal"));
		Assert.Equal("Torchlight", R.get.objHolder.currentObject.name);
		Assert.Equal(2, R.get.eventManager.onAventure);
		Assert.Equal(8, R.get.paletteManager.currentPalette);
	}

	[Fact]
	public void J67_AstrolabeDraggedToTheZenithEndTakesItsPaletteLinkAndLoop()
	{
		Scene.Play("Astrolabe: Astrolabe Animation BoxCollider");
		var astro = Scene.Visit<Astrolabe>("Astrolabe");
		Assert.True(astro.listLinks[2].okSwitch);
		Game.Click(astro);
		Game.Run(0.5f);
		Input.SetMouseButton(0, true);
		// A negative Mouse X, held for 2 s with the button down, drags toward the zenith end, and
		// the palette lerp must pass below -0.82.
		Input.SetAxis("Mouse X", -5f);
		Game.Run(2f);
		Input.SetAxis("Mouse X", 0f);
		Input.SetMouseButton(0, false);
		Engine.Frame();
		Assert.True(R.get.paletteManager.gradientMat.GetFloat("_lerpVal") < -0.82f);
		// The end reached is only applied once focus is left: palette 7, the armillary1 clip at
		// its end, link 0 open, link 2 closed and loop sound 4 playing.
		R.get.uiManager.ButtonQuitFocus();
		Game.Run(0.5f);
		Assert.Equal(7, R.get.paletteManager.currentPalette);
		Assert.Equal(1f, astro.anim["armillary1"].normalizedTime);
		Assert.True(astro.listLinks[0].okSwitch);
		Assert.False(astro.listLinks[2].okSwitch);
		Assert.True(Sound("Astrolabe", 3).isPlaying);
		Assert.Same(Sound("Astrolabe", 4), astro.currentLoop);
		Assert.True(astro.currentLoop.isPlaying);
	}

	[Fact]
	public void J68_BinocularsZoomIntoThePeepholeAndAClickOnTheMoonLandsTheRocket()
	{
		// The second spec builds MoonLandingAnim as its own root, which is then found with
		// GameObject.Find rather than under the Binoculars.
		Scene.Play("Binoculars: Binoculars BoxCollider\nscalePosRef\nbinocularModel: SphereCollider",
			"+MoonLandingAnim/cam: Camera\nMoonLandingAnim/peephole: SkinnedMeshRenderer\nMoonLandingAnim/rocket/body: MeshRenderer\nMoonLandingAnim/flag\nMoonLandingAnim/moon: MoonLandingDetect BoxCollider");
		var anim = GameObject.Find("MoonLandingAnim").transform;
		var cam = anim.Find("cam").GetComponent<Camera>();
		var body = anim.Find("rocket/body").GetComponent<MeshRenderer>();
		// The camera and rocket body start disabled. This shows that the zoom enables the camera
		// and the moon click enables the body.
		cam.enabled = false;
		body.enabled = false;
		var binoculars = Scene.Visit<Binoculars>("Binoculars");
		Game.Click(binoculars);
		Game.Run(2f);
		Assert.True(cam.enabled);
		Assert.Equal(0f, anim.Find("peephole").GetComponent<SkinnedMeshRenderer>().GetBlendShapeWeight(0));
		Assert.Same(Sound("Binoculars", 4), binoculars.currentLoop);
		Assert.True(Sound("Binoculars", 3).isPlaying);
		Game.Click(anim.Find("moon").GetComponent<MoonLandingDetect>());
		Assert.True(body.enabled);
		Assert.True(Sound("Binoculars", 5).isPlaying);
		// 9 s of landing leave the rocket scaled to 0.28 and the flag turned to 90°. The Rocket
		// secret is set to 1, the value Box holds before it is opened.
		Game.Run(9f);
		Assert.Equal(0.28f, anim.Find("rocket").localScale.x, 3);
		Assert.Equal(90f, anim.Find("flag").localEulerAngles.y, 1);
		Assert.True(Sound("Binoculars", 6).isPlaying);
		Assert.Equal(1, R.get.saveManager.listSecrets["Rocket"]);
	}

	[Fact]
	public void J69_BookTurnedThroughPastesTheThreeSelfiesAndUnlocksThePhotoCamera()
	{
		// Builds four lines on each of the three pages, each line with a LineRenderer and cursor
		// and goal children: 3 × 4 × 3 = 36 paths.
		var text = string.Join("\n", new[] { "book_back/book_cover2", "book_back/book_page1", "book_back/book_page2" }.SelectMany(p =>
			Enumerable.Range(1, 4).Select(i => p + "/Text/line" + i + ": LineRenderer\n" + p + "/Text/line" + i + "/cursor\n" + p + "/Text/line" + i + "/goal")));
		Scene.Play("Book: Book BoxCollider\nbook_back/book_cover1/locketarm/locket\nbook_back/book_cover1/markerSelfie\nbook_back/book_page1/markerSelfie\nbook_back/book_page2/markerSelfie\nphoto/picture: MeshRenderer\n" + text);
		var save = R.get.saveManager;
		// With all three selfies taken and meadow active, the Book visit moves onAventure to 2.
		foreach (var zone in new[] { "meadow", "forest", "mountain" }) save.saveSelfie[zone] = true;
		R.get.eventManager.ActivateAventureZone("meadow");
		var book = Scene.Visit<Book>("Book");
		Assert.Equal(2, R.get.eventManager.onAventure);
		// Each click followed by 5 s pastes one selfie, in the order meadow, forest, mountain. The
		// save for each zone turns to 1 in that order.
		Game.Click(book);
		Game.Run(5f);
		Assert.Equal(1, save.saveBook["meadow"]);
		Game.Click(book);
		Game.Run(5f);
		Assert.Equal(1, save.saveBook["forest"]);
		Game.Click(book);
		Game.Run(5f);
		Assert.Equal(1, save.saveBook["mountain"]);
		Assert.True(Sound("Book", 5).isPlaying);
		// PhotoCamera stays at 0 while in focus and becomes 99 only after the quit button and half
		// a second.
		Assert.Equal(0, save.listSecrets["PhotoCamera"]);
		R.get.uiManager.ButtonQuitFocus();
		Game.Run(0.5f);
		Assert.Equal(99, save.listSecrets["PhotoCamera"]);
	}

	[Fact]
	public void J70_BootArrivalPutsTheAdventureInPlace()
	{
		Scene.Play("Boot: Boot");
		R.get.eventManager.ActivateAventureZone("meadow");
		Assert.Equal(1, R.get.eventManager.onAventure);
		// The visit alone, with no click, moves onAventure from 1 to 2.
		Scene.Visit<Boot>("Boot");
		Assert.Equal(2, R.get.eventManager.onAventure);
	}

	[Fact]
	public void J71_BowlInTheTutorialShowsThePulsingMapButtonAndHoldsTheLinks()
	{
		Scene.Play("Bowl: Bowl");
		// With seenTuto at 1 the bowl holds the links. The later test at 3 checks the opposite.
		R.get.saveManager.seenTuto = 1;
		var button = R.get.uiManager.transform.Find("PanelMenu/ButtonMap");
		// The map button's scale starts at 1, so any other value after the visit shows that the
		// pulse has started.
		Assert.Equal(1f, button.localScale.x);
		Scene.Visit<Bowl>("Bowl");
		Assert.True(R.get.objHolder.noSwitch);
		Assert.True(button.parent.gameObject.activeSelf);
		Assert.NotEqual(1f, button.localScale.x);
	}

	[Fact]
	public void J72_BoxWithTheDollsKeyUnlocksThenOpensOnTheLilyAndUnlocksItsSecret()
	{
		Scene.Play("Box: Box\nroundBox/roundBox_top/Object/key\nroundBox/roundBox_bottom/lys/leafs/leaf\n" +
			string.Join("\n", new[] { "high", "low" }.SelectMany(h => Enumerable.Range(1, 3).Select(i => "roundBox/roundBox_bottom/lys/lys_base/lys_" + h + "petal" + i))));
		// A Box secret of 1 is what the doll leaves after giving its key, so the box here opens
		// instead of only wiggling.
		R.get.saveManager.listSecrets["Box"] = 1;
		var box = Scene.Visit<Box>("Box");
		Game.Click(box);
		Assert.True(Sound("Box", 4).isPlaying);
		// The 5 s let the unlock finish and the holder unfreeze before the second click opens the
		// box on the lily.
		Game.Run(5f);
		Assert.False(R.get.objHolder.freezed);
		Game.Click(box);
		Game.Run(2f);
		Assert.Equal(99, R.get.saveManager.listSecrets["Box"]);
		Assert.True(Sound("Box", 5).isPlaying);
		Assert.False(box.listLinks[0].okSwitch);
		Assert.True(R.get.objHolder.noSwitch);
		Assert.Equal(1f, box.transform.Find("roundBox/roundBox_bottom/lys").localScale.x, 3);
		// After opening, the lily stands at full scale and the top has slid to x = -3.
		Assert.Equal(-3f, box.transform.Find("roundBox/roundBox_top").localPosition.x, 3);
	}

	[Fact]
	public void J75_CageClickBreaksItScattersTheGibsAndFreesTheMoths()
	{
		Scene.Play("Cage: Cage\ninit\nbroken\ngibs/gib: Rigidbody CageFragment\nmothCont/moth: MothMovement ParticleSystem");
		var cage = Scene.Visit<Cage>("Cage");
		var gib = cage.transform.Find("gibs/gib");
		var moths = cage.transform.Find("mothCont");
		var moth = moths.Find("moth");
		Game.Click(cage);
		Assert.False(cage.transform.Find("init").gameObject.activeSelf);
		Assert.True(cage.transform.Find("broken").gameObject.activeSelf);
		// On the click, the gib and the moth are detached (their parent becomes null) and the
		// gib's physics is switched on.
		Assert.Null(gib.parent);
		Assert.False(gib.GetComponent<Rigidbody>().isKinematic);
		Assert.Null(moth.parent);
		Assert.Equal(1, R.get.saveManager.listSecrets["Moths"]);
		Assert.True(Sound("Cage", 3).isPlaying);
		// After 5.2 s the moth is back under mothCont and inactive. 2 s later the gib is
		// destroyed, and Unity's == null reads true for a destroyed object.
		Game.Run(5.2f);
		Assert.Same(moths, moth.parent);
		Assert.False(moth.gameObject.activeSelf);
		Game.Run(2f);
		Assert.True(gib == null);
	}

	[Fact]
	public void J76_CanOpensOverItsLinksAndClosesBack()
	{
		Scene.Play("Can: Can Animator\npeas/pea: Rigidbody");
		// The pea is taken from the pooled Can object and made kinematic before the visit, so the
		// assert can show the visit switching its physics back on.
		var pea = R.get.pool.listObjects[R.get.getID["Can"]].GetComponentInChildren<Rigidbody>();
		pea.isKinematic = true;
		var can = Scene.Visit<Can>("Can");
		var animator = can.GetComponent<Animator>();
		Assert.False(pea.isKinematic);
		// Clicks alternate: opening closes both links and plays sound 3, and closing reopens them
		// and plays sound 4.
		Game.Click(can);
		Assert.True(animator.GetBool("open"));
		Assert.False(can.listLinks[0].okSwitch);
		Assert.False(can.listLinks[1].okSwitch);
		Assert.True(Sound("Can", 3).isPlaying);
		Game.Click(can);
		Assert.False(animator.GetBool("open"));
		Assert.True(can.listLinks[0].okSwitch);
		Assert.True(can.listLinks[1].okSwitch);
		Assert.True(Sound("Can", 4).isPlaying);
	}

	[Fact]
	public void J77_CandelabraTurnsTheAdventureSpookyAndBack()
	{
		Scene.Play("Candelabra: Candelabra\ncandelabra_normal: MeshRenderer\ncandelabra_spooky: MeshRenderer\ncandelabra_spooky/ParticleFlame/flame: ParticleSystem");
		R.get.eventManager.ActivateAventureZone("meadow");
		// shortcutSpooky starts at 1, and the first click advances it to 2.
		R.get.saveManager.shortcutSpooky = 1;
		var candelabra = Scene.Visit<Candelabra>("Candelabra");
		var spooky = candelabra.transform.Find("candelabra_spooky").GetComponent<MeshRenderer>();
		var flame = spooky.transform.Find("ParticleFlame/flame").GetComponent<ParticleSystem>();
		Game.Click(candelabra);
		Game.Run(0.6f);
		Assert.Equal(9, R.get.paletteManager.currentPalette);
		Assert.Equal(0, R.get.eventManager.activePotion);
		Assert.True(spooky.enabled);
		Assert.True(flame.isPlaying);
		Assert.True(candelabra.listLinks[0].okSwitch);
		Assert.False(candelabra.listLinks[1].okSwitch);
		Assert.Same(Sound("Candelabra", 3), candelabra.currentLoop);
		Assert.Equal(2, R.get.saveManager.shortcutSpooky);
		// After a 1 s wait, the second click turns back to palette 8 with the potion at -1, the
		// spooky renderer off and the flame stopped.
		Game.Run(1f);
		Game.Click(candelabra);
		Game.Run(0.6f);
		Assert.Equal(8, R.get.paletteManager.currentPalette);
		Assert.Equal(2, R.get.eventManager.onAventure);
		Assert.Equal(-1, R.get.eventManager.activePotion);
		Assert.False(spooky.enabled);
		Assert.False(flame.isPlaying);
		Assert.True(candelabra.listLinks[1].okSwitch);
	}

	[Fact]
	public void J78_CandleClickLightsItAndBringsTheDayASecondClickTheNight()
	{
		Scene.Play();
		// The default scene already holds the Candle with its particleFlame and particleFume
		// children, so no spec is passed.
		var candle = Scene.Visit<Candle>("Candle");
		var flame = candle.transform.Find("particleFlame").GetComponent<ParticleSystem>();
		Assert.True(candle.transform.Find("particleFume").GetComponent<ParticleSystem>().emission.enabled);
		Assert.False(flame.emission.enabled);
		Assert.Equal(1, R.get.paletteManager.currentPalette);
		// Palette 1 before the click. The first click lights the flame and sets palette 0, and the
		// second goes back to 1 and closes link 0.
		Game.Click(candle);
		Assert.Equal(0, R.get.paletteManager.currentPalette);
		Assert.True(flame.emission.enabled);
		Assert.True(candle.listLinks[0].okSwitch);
		Game.Click(candle);
		Assert.Equal(1, R.get.paletteManager.currentPalette);
		Assert.False(candle.listLinks[0].okSwitch);
	}

	[Fact]
	public void J79_CatPootsOnClickOncePerAnimation()
	{
		Scene.Play("Cat: Cat Animator");
		var gradient = GameObject.Find("Main/NightGradient/nightGradient").GetComponent<MeshRenderer>();
		Assert.False(gradient.enabled);
		var cat = Scene.Visit<Cat>("Cat");
		Assert.True(gradient.enabled);
		Game.Click(cat);
		Assert.Equal("poot", cat.GetComponent<Animator>().lastTrigger);
		// A second click during the poot leaves the sound's playCount at 1. After 0.7 s, the next
		// click plays it again.
		Game.Click(cat);
		Assert.Equal(1, Sound("Cat", 3).playCount);
		Game.Run(0.7f);
		Game.Click(cat);
		Assert.Equal(2, Sound("Cat", 3).playCount);
	}

	[Fact]
	public void J83_CompassOpensInFocusAndEachClickTurnsTheNeedleAnEighth()
	{
		Scene.Play("Compass: Compass\ncompass_lid\ncompass_needle");
		var compass = Scene.Visit<Compass>("Compass");
		Game.Click(compass);
		Game.Run(1.2f);
		Assert.True(compass.onFocus);
		Assert.Equal(210f, compass.transform.Find("compass_lid").localEulerAngles.y, 1);
		Assert.True(Sound("Compass", 3).isPlaying);
		// Three clicks 0.2 s apart set the compass position to (1, -1) and the needle to 225°.
		// Each click plays sound 4 once, so playCount ends at 3.
		for (int i = 0; i < 3; i++)
		{
			Game.Click(compass);
			Game.Run(0.2f);
		}
		Assert.Equal(new Vector2(1f, -1f), R.get.eventManager.GetCompassPosition());
		Assert.Equal(225f, compass.transform.Find("compass_needle").localEulerAngles.z, 1);
		Assert.Equal(3, Sound("Compass", 4).playCount);
	}

	/// <summary>
	/// The SeasideFolk spec shared by the coral and cockle scenes: legs with a SkinnedMeshRenderer,
	/// head renderers h0 to h3 and Head, and face renderers e0 to e2 and m0 to m3.
	/// </summary>
	const string Folk = "SeasideFolk: SeasideFolk\nSeasideFolk/Legs: SkinnedMeshRenderer\nSeasideFolk/Head/h0: MeshRenderer\nSeasideFolk/Head/h1: MeshRenderer\nSeasideFolk/Head/h2: MeshRenderer\nSeasideFolk/Head/h3: MeshRenderer\nSeasideFolk/Head/Head: MeshRenderer\n" +
		"SeasideFolk/Head/Face/e0: MeshRenderer\nSeasideFolk/Head/Face/e1: MeshRenderer\nSeasideFolk/Head/Face/e2: MeshRenderer\nSeasideFolk/Head/Face/m0: MeshRenderer\nSeasideFolk/Head/Face/m1: MeshRenderer\nSeasideFolk/Head/Face/m2: MeshRenderer\nSeasideFolk/Head/Face/m3: MeshRenderer";

	/// <summary>
	/// Builds the coral with six flowers f0 to f5 and the folk, visits it, clicks it and runs 0.5
	/// s, so it is in focus before any flower is clicked.
	/// </summary>
	static Coral VisitCoralInFocus()
	{
		// the prefab's petalParticles: a particle prefab (out of the scene), burst at each open flower when the coral is left
		Scene.BeforeWake = () =>
		{
			var petals = Game.Root("petals: ParticleSystem");
			Resources.Register("petals", petals);
			// petalParticles is set on the Coral prefab loaded from Resources, before the scene
			// wakes.
			VignettesCTests.Set(((GameObject)Resources.Load("Coral")).GetComponent<Coral>(), "petalParticles", petals.GetComponent<ParticleSystem>());
		};
		Scene.Play("Coral: Coral BoxCollider\n" + string.Join("\n", Enumerable.Range(0, 6).Select(i => "Flowers/f" + i + ": coralFlower BoxCollider")) + "\n" + Folk);
		var coral = Scene.Visit<Coral>("Coral");
		Game.Click(coral);
		Game.Run(0.5f);
		return coral;
	}

	static void ClickFlowers(Coral coral, params int[] ids)
	{
		// Clicks the flowers in the order given, and that order is what the coral checks.
		foreach (var i in ids)
			Game.Click(coral.transform.Find("Flowers/f" + i).GetComponent<coralFlower>());
	}

	[Fact]
	public void J85_CoralFlowersOpenedInTurnFreeTheFolk()
	{
		var coral = VisitCoralInFocus();
		// The row may start at any flower and goes up by one, wrapping from 5 to 0. Here 2, 3, 4,
		// 5, 0, 1 completes it, and cockle slot 2 turns to 1 at once.
		ClickFlowers(coral, 2, 3, 4, 5, 0, 1);
		Assert.Equal(1, R.get.saveManager.saveCockle[2]);
		Game.Run(1.2f);
		Assert.True(Sound("Coral", 9).isPlaying);
		// 8.7 s in all for the folk to leave: afterwards it is inactive and the coral is out of
		// focus.
		Game.Run(7.5f);
		Assert.False(coral.transform.Find("SeasideFolk").gameObject.activeSelf);
		Assert.False(coral.onFocus);
		// a flower opened again, the player leaves by a link: its petals burst (one burst, one open flower)
		Game.Click(coral);
		ClickFlowers(coral, 3);
		R.get.uiManager.ButtonQuitFocus();
		Game.Run(1f);
		Input.SetMouseButton(0, true);
		Input.SetAxis("Mouse X", 1f);
		// Drags right frame by frame, for up to 400 frames, until the current object is no longer
		// the coral.
		for (int i = 0; i < 400 && R.get.objHolder.currentObject == coral; i++) Engine.Frame();
		Input.SetMouseButton(0, false);
		Assert.NotSame(coral, R.get.objHolder.currentObject);
		var burst = GameObject.Find("petals");
		Assert.True(burst.GetComponent<ParticleSystem>().isPlaying);
		// Renaming the burst and then finding no other object called petals shows that exactly one
		// burst was made.
		burst.name = "burst";
		Assert.Null(GameObject.Find("petals"));
	}

	[Fact]
	public void J86_CrownPootsAndGivesUpItsJewel()
	{
		Scene.Play("Crown: Crown Animator\ncrown/skull_jewel: JewelCrown BoxCollider\ncrown/skull_jewel/gem", "Skull: ObjectBase");
		var crown = Scene.Visit<Crown>("Crown");
		Assert.True(R.get.eventManager.isKaleiOn);
		Game.Click(crown);
		Assert.Equal("poot", crown.GetComponent<Animator>().lastTrigger);
		Assert.True(Sound("Crown", 3).isPlaying);
		var jewel = crown.transform.Find("crown/skull_jewel");
		Game.Click(jewel.GetComponent<JewelCrown>());
		// After 3.7 s the jewel is taken and Skull's sound 5 plays. The jewel object is destroyed
		// and the holder is unfrozen.
		Game.Run(3.7f);
		Assert.True(R.get.eventManager.hasJewelCrown);
		Assert.True(Sound("Skull", 5).isPlaying);
		Assert.True(jewel == null);
		Assert.False(R.get.objHolder.freezed);
	}

	[Fact]
	public void J82_CockleOpensItsFootTheFoundFolksWalkInAndThePearlStartsTheConcert()
	{
		// On the Cockle prefab: the folk at x = 2, the turn point at x = 1 and every finalPos
		// child at x = -1, so the walk runs between fixed positions.
		Scene.BeforeWake = () =>
		{
			var t = ((GameObject)Resources.Load("Cockle")).transform;
			var folk = t.Find("SeasideFolk").GetComponent<SeasideFolk>();
			folk.turnPoint = t.Find("turnPoint");
			folk.spinCenter = t.Find("spinCenter");
			folk.transform.localPosition = new Vector3(2f, 0f, 0f);
			folk.turnPoint.localPosition = new Vector3(1f, 0f, 0f);
			foreach (Transform p in t.Find("cocklePartDown/cockleR/finalPos")) p.localPosition = new Vector3(-1f, 0f, 0f);
		};
		Scene.Play("Cockle: Cockle BoxCollider\ncocklePartUp\ncocklePartDown/cockleR/cockle foot animation/cockle_foot_pull: CockleFoot BoxCollider\n" +
			"cocklePartDown/cockleR/cockle foot animation/cockle_foot_animated: SkinnedMeshRenderer BoxCollider CockleFoot\n" +
			string.Join("\n", Enumerable.Range(0, 4).Select(i => "cocklePartDown/cockleR/finalPos/p" + i)) + "\npearl: CocklePearl BoxCollider\ninstruments/drum\nspectators/fish\nspinCenter\nturnPoint\n" + Folk);
		var save = R.get.saveManager;
		// All four cockle slots start at 1, and after the walk each reads 2.
		for (int i = 0; i < 4; i++) save.saveCockle[i] = 1;
		var cockle = Scene.Visit<Cockle>("Cockle");
		Game.Click(cockle);
		Game.Run(1f);
		Assert.Same(Sound("Cockle", 3), cockle.currentLoop);
		Game.Click(cockle.GetComponentInChildren<CockleFoot>());
		Assert.True(Sound("Cockle", 6).isPlaying);
		Assert.True(cockle.listLinks[0].okSwitch);
		Assert.True(cockle.listLinks[1].okSwitch);
		Assert.False(cockle.listLinks[2].okSwitch);
		// 14 s let every folk walk in, which leaves each folk's blend shape at 0.
		Game.Run(14f);
		Assert.Equal(new[] { 2, 2, 2, 2 }, save.saveCockle);
		Assert.All(cockle.GetComponentsInChildren<SeasideFolk>(), f => Assert.Equal(0f, f.GetComponentInChildren<SkinnedMeshRenderer>().GetBlendShapeWeight(0)));
		Assert.True(Sound("Cockle", 9).isPlaying);
		// The pearl starts the carousel. Leaving focus afterwards stops sound 4 and sets the
		// Cockle secret to 99.
		Game.Click(cockle.GetComponentInChildren<CocklePearl>());
		Assert.True(R.get.eventManager.onCarousel);
		Assert.True(Sound("Cockle", 4).isPlaying);
		Game.Run(1f);
		R.get.uiManager.ButtonQuitFocus();
		Game.Run(1f);
		Assert.Equal(99, save.listSecrets["Cockle"]);
		Assert.False(Sound("Cockle", 4).isPlaying);
	}

	[Fact]
	public void J87_CrystalballSpunRoundRevealsTheOrbitsAndUnlocksTheBall()
	{
		Scene.Play(Crystalball, SpinningInput);
		var ball = Scene.Visit<Crystalball>("Crystalball");
		var orbit = GameObject.Find("SpinningInput/secret/orbits/orbit").transform;
		// The orbit's scale starts at 0, and one second after the spin it must reach 1.
		Assert.Equal(0f, orbit.localScale.x);
		Game.Click(ball);
		Game.Run(0.5f);
		// A step of π/6 rad a frame goes round the full circle every 12 frames.
		SpinRound((float)System.Math.PI / 6f);
		Assert.True(Sound("Crystalball", 3).isPlaying);
		Game.Run(1f);
		Assert.Equal(1f, orbit.localScale.x, 3);
		Assert.Equal(0, R.get.saveManager.listSecrets["Ball"]);
		R.get.uiManager.ButtonQuitFocus();
		Game.Run(0.5f);
		Assert.Equal(99, R.get.saveManager.listSecrets["Ball"]);
	}

	// Drags round the screen's centre, a step a frame, until the crystal ball reveals its orbits.
	static void SpinRound(float step)
	{
		Input.SetMouseButton(0, true);
		// At most 600 frames, stopping as soon as sound 3, the reveal sound, plays.
		for (int f = 0; f < 600 && !Sound("Crystalball", 3).isPlaying; f++)
		{
			float a = f * step;
			// A circle of 300 px radius round (960, 540), the centre of a 1920 × 1080 screen.
			Input.mousePosition = new Vector3(960f + 300f * Mathf.Cos(a), 540f + 300f * Mathf.Sin(a), 0f);
			Engine.Frame();
		}
		Input.SetMouseButton(0, false);
	}

	const string Crystalball = "Crystalball: Crystalball BoxCollider\ncrystalBall_sphere: MeshRenderer\ntransitionDirection\nrenderTexture/line1\nrenderTexture/line2\nrenderTexture/line3\nrenderTexture/blips: ParticleSystem\nrenderTexture/blops: ParticleSystem";
	const string SpinningInput = "+SpinningInput: SpinningInput\nSpinningInput/cloud: MeshRenderer\nSpinningInput/spinParticles/spin: ParticleSystem\nSpinningInput/secret/orbits/orbit";

	/// <summary>
	/// A doll of four nested dolls, each with _top and _bottom parts, plus doll_key. It is internal
	/// so that other test classes can build the same doll.
	/// </summary>
	internal static readonly string DollSpec = "Doll: Doll BoxCollider\n" + string.Join("\n", Enumerable.Range(1, 4).Select(i => "doll_" + i + "_top\ndoll_" + i + "_bottom")) + "\ndoll_key";

	[Fact]
	public void J88_DollOpensDollByDollGivesTheBoxKeyAndClosesBack()
	{
		Scene.Play(DollSpec);
		var doll = Scene.Visit<Doll>("Doll");
		// Four clicks open the dolls one at a time, each 0.3 s apart, and play sounds 3 to 6 in
		// turn.
		for (int i = 0; i < 4; i++)
		{
			Game.Click(doll);
			Game.Run(0.3f);
			Assert.True(Sound("Doll", 3 + i).isPlaying);
		}
		Assert.False(doll.listLinks[1].okSwitch);
		Assert.Equal(-1.6f, doll.transform.Find("doll_1_top").localPosition.y, 3);
		// The fifth click gives the key: the Box secret becomes 1, sound 7 plays, and 2 s later
		// the key is hidden.
		Game.Click(doll);
		Assert.Equal(1, R.get.saveManager.listSecrets["Box"]);
		Assert.True(Sound("Doll", 7).isPlaying);
		Game.Run(2f);
		Assert.False(doll.transform.Find("doll_key").gameObject.activeSelf);
		Assert.False(R.get.objHolder.freezed);
		// Four more clicks close the dolls back up. The outer top returns to y = 0 and link 1
		// reopens.
		for (int i = 0; i < 4; i++)
		{
			Game.Click(doll);
			Game.Run(0.3f);
		}
		Assert.True(doll.listLinks[1].okSwitch);
		Assert.Equal(0f, doll.transform.Find("doll_1_top").localPosition.y, 3);
		// closed back on desktop, the inner dolls rest where a new visit puts them
		Assert.Equal(0.25f, doll.transform.Find("doll_3_bottom").localPosition.y, 3);
		Assert.Equal(0.22f, doll.transform.Find("doll_2_top").localPosition.y, 3);
	}

	[Fact]
	public void J89_DumpsterPootsAndItsFirstClickOpensTheCatLink()
	{
		Scene.Play("Dumpster: Dumpster Animator");
		var dumpster = Scene.Visit<Dumpster>("Dumpster");
		Assert.False(dumpster.listLinks[0].okSwitch);
		Game.Click(dumpster);
		Assert.True(dumpster.listLinks[0].okSwitch);
		Assert.Equal("poot", dumpster.GetComponent<Animator>().lastTrigger);
		Assert.True(Sound("Dumpster", 3).isPlaying);
	}

	[Fact]
	public void J90_FanSpinsUpBlowsThePetalsFreeAndSpinsDown()
	{
		Scene.Play("Fan: Fan\nfan/fan_helix\npetals: ParticleSystem\nwind: ParticleSystem");
		// The petals are already found (1), so the fan blows them and unlocks them to 99.
		R.get.saveManager.listSecrets["Petals"] = 1;
		var fan = Scene.Visit<Fan>("Fan");
		var helix = fan.transform.Find("fan/fan_helix");
		var petals = fan.transform.Find("petals").GetComponent<ParticleSystem>();
		var wind = fan.transform.Find("wind").GetComponent<ParticleSystem>();
		Game.Click(fan);
		Assert.Same(Sound("Fan", 4), fan.currentLoop);
		Assert.True(fan.currentLoop.isPlaying);
		Assert.True(wind.isPlaying);
		Assert.True(petals.isPlaying);
		Assert.Equal(99, R.get.saveManager.listSecrets["Petals"]);
		Game.Run(3f);
		var turn = helix.localRotation;
		Engine.Frame();
		// After 3 s of spin-up, a single frame turns the helix by 7.5°.
		Assert.Equal(7.5f, Quaternion.Angle(turn, helix.localRotation), 1);
		Game.Click(fan);
		Assert.False(wind.isPlaying);
		Assert.False(petals.isPlaying);
		Assert.Same(Sound("Fan", 2), fan.currentLoop);
		// 3.1 s after switching off, the helix has stopped: another frame leaves its rotation
		// unchanged.
		Game.Run(3.1f);
		turn = helix.localRotation;
		Engine.Frame();
		Assert.Equal(turn, helix.localRotation);
		// turned off again mid spin-up: it still spins down to a stop
		Game.Click(fan);
		Game.Run(1f);
		Game.Click(fan);
		Game.Run(3.1f);
		turn = helix.localRotation;
		Engine.Frame();
		Assert.Equal(turn, helix.localRotation);
		// The fan is turned on again, then Lamp is visited and the Fan revisited, after which loop
		// sound 4 no longer plays.
		Game.Click(fan);
		Scene.Visit<ObjectBase>("Lamp");
		Scene.Visit<Fan>("Fan");
		Assert.False(Sound("Fan", 4).isPlaying);
	}

	// Rules the jobs rest on

	[Fact]
	public void CrystalballSpunFastPastItsLastPercentInOneFrameStillRevealsTheOrbits()
	{
		Scene.Play(Crystalball, SpinningInput);
		var ball = Scene.Visit<Crystalball>("Crystalball");
		Game.Click(ball);
		Game.Run(0.5f);
		// 0.9π rad a frame lets the spin pass its last percent within one frame, and the reveal
		// sound must still play.
		SpinRound((float)System.Math.PI * 0.9f);
		Assert.True(Sound("Crystalball", 3).isPlaying);
	}

	[Fact]
	public void AstrolabeReleasedBetweenTheEndsOpensNoLinkAndBackAtTheMiddleOpensTheMantelclock()
	{
		Scene.Play("Astrolabe: Astrolabe Animation BoxCollider");
		var astro = Scene.Visit<Astrolabe>("Astrolabe");
		// First a left drag and then a right drag of 0.25 s each, so neither end is reached. After
		// the left one, no link may be open.
		foreach (var x in new[] { -5f, 5f })
		{
			Game.Click(astro);
			Game.Run(0.5f);
			Input.SetMouseButton(0, true);
			Input.SetAxis("Mouse X", x);
			Game.Run(0.25f);
			Input.SetAxis("Mouse X", 0f);
			Input.SetMouseButton(0, false);
			Game.Run(1f);
			R.get.uiManager.ButtonQuitFocus();
			Game.Run(0.5f);
			if (x < 0f) Assert.True(astro.listLinks.All(l => !l.okSwitch));
		}
		// After the right drag, focus is left back at the middle: palette 5, link 2 open and the
		// loop set to loopClip.
		Assert.Equal(5, R.get.paletteManager.currentPalette);
		Assert.True(astro.listLinks[2].okSwitch);
		Assert.Same(astro.loopClip, astro.currentLoop);
	}

	[Fact]
	public void BookPastesOnlyTheSelfiesTakenAndTheCameraSecretWantsAllThree()
	{
		var text = string.Join("\n", new[] { "book_back/book_cover2", "book_back/book_page1", "book_back/book_page2" }.SelectMany(p =>
			Enumerable.Range(1, 4).Select(i => p + "/Text/line" + i + ": LineRenderer\n" + p + "/Text/line" + i + "/cursor\n" + p + "/Text/line" + i + "/goal")));
		Scene.Play("Book: Book BoxCollider\nbook_back/book_cover1/locketarm/locket\nbook_back/book_cover1/markerSelfie\nbook_back/book_page1/markerSelfie\nbook_back/book_page2/markerSelfie\nphoto/picture: MeshRenderer\n" + text);
		var save = R.get.saveManager;
		// Only meadow and mountain are taken, so with forest missing the second click pastes
		// nothing.
		save.saveSelfie["meadow"] = true;
		save.saveSelfie["mountain"] = true;
		R.get.eventManager.ActivateAventureZone("meadow");
		var book = Scene.Visit<Book>("Book");
		Game.Click(book);
		Game.Run(5f);
		Game.Click(book);
		Game.Run(1f);
		Assert.Equal(1, save.saveBook["meadow"]);
		Assert.Equal(0, save.saveBook["forest"]);
		Assert.Equal(1, Sound("Book", 5).playCount);
		R.get.uiManager.ButtonQuitFocus();
		Game.Run(0.5f);
		// Without all three selfies, leaving focus keeps PhotoCamera at 0.
		Assert.Equal(0, save.listSecrets["PhotoCamera"]);
	}

	[Fact]
	public void BowlAfterTheTutorialLeavesTheLinksAndHintsTheSwipeEvery3Point6Seconds()
	{
		Scene.Play("Bowl: Bowl");
		// With seenTuto at 3 the links stay free, and the hand hint first appears between 2.5 s
		// and 3 s.
		R.get.saveManager.seenTuto = 3;
		Scene.Visit<Bowl>("Bowl");
		Assert.False(R.get.objHolder.noSwitch);
		var hand = R.get.tutoHelpers.hand;
		Assert.Equal(0f, hand.localScale.x);
		Game.Run(2.5f);
		Assert.Equal(0f, hand.localScale.x);
		Game.Run(0.5f);
		Assert.Equal(1f, hand.localScale.x, 3);
	}

	[Fact]
	public void BoxWithoutTheKeyOnlyWigglesItsLocket()
	{
		Scene.Play("Box: Box\nroundBox/roundBox_top/Object/key\nroundBox/roundBox_bottom/lys/leafs/leaf\n" +
			string.Join("\n", new[] { "high", "low" }.SelectMany(h => Enumerable.Range(1, 3).Select(i => "roundBox/roundBox_bottom/lys/lys_base/lys_" + h + "petal" + i))));
		var box = Scene.Visit<Box>("Box");
		// Two clicks without the key play only sound 3 each time. The top stays at x = 0 and the
		// Box secret stays at 0.
		for (int i = 0; i < 2; i++)
		{
			Game.Click(box);
			Game.Run(5f);
		}
		Assert.Equal(2, Sound("Box", 3).playCount);
		Assert.Equal(0, Sound("Box", 4).playCount);
		Assert.Equal(0, Sound("Box", 5).playCount);
		Assert.Equal(0f, box.transform.Find("roundBox/roundBox_top").localPosition.x);
		Assert.True(box.listLinks[0].okSwitch);
		Assert.Equal(0, R.get.saveManager.listSecrets["Box"]);
	}

	[Fact]
	public void ChaliceBeforeTheTrumpetSecretReleasesNoSnake()
	{
		// No Trumpet secret is set, so the click plays sound 3 and unfreezes the holder but
		// releases no snake.
		Scene.Play("Chalice: Chalice\nchalice_jewels0\nchalice_jewels1\nsnakeSpawner");
		var chalice = Scene.Visit<Chalice>("Chalice");
		Game.Click(chalice);
		Game.Run(1f);
		Assert.True(Sound("Chalice", 3).isPlaying);
		Assert.False(R.get.objHolder.freezed);
		Assert.False(R.get.eventManager.onSnake);
	}

	[Fact]
	public void CoralFlowerOutOfTurnClosesAllTheOpenOnesAndTheRowStartsAgain()
	{
		var coral = VisitCoralInFocus();
		var flower = coral.transform.Find("Flowers/f1");
		// 1 then 2 then 4: 4 is out of turn, so every open flower closes and sound 10 plays.
		ClickFlowers(coral, 1, 2, 4);
		Assert.Empty(coral.activeFlowers);
		Assert.True(Sound("Coral", 10).isPlaying);
		Game.Run(0.5f);
		Assert.Equal(1f, flower.localScale.x, 3);
		// Starting again from 4, five flowers open to scale 1.35. Only the sixth, flower 3,
		// completes the row and sets slot 2 to 1.
		ClickFlowers(coral, 4, 5, 0, 1, 2);
		Game.Run(0.5f);
		Assert.Equal(1.35f, flower.localScale.x, 3);
		Assert.Equal(0, R.get.saveManager.saveCockle[2]);
		ClickFlowers(coral, 3);
		Assert.Equal(1, R.get.saveManager.saveCockle[2]);
	}

	[Fact]
	public void FanBeforeThePetalsAreFoundBlowsOnlyWind()
	{
		Scene.Play("Fan: Fan\nfan/fan_helix\npetals: ParticleSystem\nwind: ParticleSystem");
		// Before the petals are found, the click plays only wind, and the Petals secret stays at
		// 0.
		var fan = Scene.Visit<Fan>("Fan");
		Game.Click(fan);
		Assert.True(fan.transform.Find("wind").GetComponent<ParticleSystem>().isPlaying);
		Assert.False(fan.transform.Find("petals").GetComponent<ParticleSystem>().isPlaying);
		Assert.Equal(0, R.get.saveManager.listSecrets["Petals"]);
	}
}
