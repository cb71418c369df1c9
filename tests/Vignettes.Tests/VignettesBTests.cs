/*
 * Plays scripted scenes of the vignette objects and asserts what a player would see, hear and
 * unlock. Each scene is built by Scene.Play from newline-separated "path: Components" lines.
 * Scene.Visit then brings an object in, and Game.Click, Game.Run and Engine.Frame drive input and
 * time. The assertions read the shared singletons under R.get (sound, saveManager, eventManager,
 * paletteManager, objHolder). Setup that the code under test reads on arrival, such as secrets,
 * palette, potion or prefab fields, is written before the Visit call.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class VignettesBTests
{
	/// <summary>
	/// Looks up an object's AudioSource by the object's name and a slot index in the sound
	/// registry, so tests can compare slots by identity and play state.
	/// </summary>
	static AudioSource Sound(string name, int n) { return R.get.sound.Get(name, n); }

	[Fact]
	public void J91_FancyTrayRingsOnTheCodeWithTheThreeSecretsOpenTheEyeAndTheRevealPage()
	{
		// The tray hierarchy is repeated in
		// FancyTrayStaysShutOnTheRightSignsWithoutTheSummonSecret, so a change to the tray's
		// children must be made in both places.
		Scene.Play("Fancytray: FancyTray SphereCollider\nplateEye/plateEyelid1: MeshRenderer\nplateEye/plateEyelid2: MeshRenderer\nplateEye/plateEyeInside: MeshRenderer\nblood: MeshRenderer\n" +
			"NEW W 3 RINGS/plateRing0: TrayRing BoxCollider\nNEW W 3 RINGS/plateRing1: TrayRing BoxCollider\nNEW W 3 RINGS/plateRing2: TrayRing BoxCollider");
		// All three secrets must be set before the visit; the failing variant sets only Ball and
		// Skull and the tray stays shut.
		foreach (var s in new[] { "Ball", "Skull", "Summon" }) R.get.saveManager.listSecrets[s] = 99;
		var tray = Scene.Visit<FancyTray>("Fancytray");
		Game.Click(tray);
		// Half a second is enough for the tray to reach focus; the ring clicks below are only
		// tried after that.
		Game.Run(0.5f);
		Assert.True(tray.onFocus);
		var rings = new[] { 0, 1, 2 }.Select(i => tray.transform.Find("NEW W 3 RINGS/plateRing" + i).GetComponent<TrayRing>()).ToArray();
		// Each ring takes one click per step with a 0.3 s pause between clicks: three clicks give
		// sign 3 on ring 0, three give 3 on ring 1, four give 4 on ring 2.
		foreach (var (ring, n) in new[] { (rings[0], 3), (rings[1], 3), (rings[2], 4) })
			for (int i = 0; i < n; i++) { Game.Click(ring); Game.Run(0.3f); }
		Assert.Equal(new[] { 3, 3, 4 }, rings.Select(r => r.idSign));
		// Sound slot 3 is already playing right after the last ring click, before any waiting, so
		// the tray reacts to the third sign at once.
		Assert.True(Sound("Fancytray", 3).isPlaying);
		// Eight seconds covers the whole opening sequence: the blood material's _progression
		// reaches 1, the eyelid is drawn, the tray is scaled to 81 and the page is opened.
		Game.Run(8f);
		Assert.Equal(1f, tray.transform.Find("blood").GetComponent<MeshRenderer>().sharedMaterial.GetFloat("_progression"), 3);
		Assert.True(tray.transform.Find("plateEye/plateEyelid1").GetComponent<MeshRenderer>().enabled);
		Assert.Equal(81f, tray.transform.localScale.x, 2);
		Assert.Equal("http://trayreveal.example/spookyreveal", Application.lastOpenedURL);
	}

	[Fact]
	public void J92_FlaskClickPopsTheCorkAndPutsAnEyeOnTheIngredientBar()
	{
		Scene.Play("Flask: Flask\nflask_plug\nFlaskPart: IngredientSpooky\nflask_glass: MeshRenderer");
		var flask = Scene.Visit<Flask>("Flask");
		Game.Click(flask);
		// 3.5 s lets the cork animation finish and the ingredient settle onto the bar, which lives
		// under the "MenuIng" parent.
		Game.Run(3.5f);
		var ing = Assert.Single(R.get.eventManager.listIng);
		Assert.Equal("E", ing.ingredientType);
		Assert.True(ing.onMenu);
		Assert.Equal("MenuIng", ing.transform.parent.name);
		Assert.True(Sound("Flask", 3).isPlaying);
		// noSwitch is false again by the end, so the flask's sequence does not leave switching
		// blocked.
		Assert.False(R.get.objHolder.noSwitch);
	}

	[Fact]
	public void J93_FlatbottleOpensPoursPopsTheFishWhenUprightAndCloses()
	{
		Scene.Play("Flatbottle: Flatbottle\nflatbottle_lid\npopfish\nneck: LineRenderer");
		var bottle = Scene.Visit<Flatbottle>("Flatbottle");
		var water = bottle.transform.Find("neck").GetComponent<LineRenderer>();
		var fish = bottle.transform.Find("popfish");
		Game.Click(bottle);
		Game.Run(1f);
		// After one second the lid has opened to 70 degrees on its local X axis, and noSwitch
		// stays true while the bottle is open.
		Assert.Equal(70f, bottle.transform.Find("flatbottle_lid").localEulerAngles.x, 1);
		Assert.True(Sound("Flatbottle", 3).isPlaying);
		Assert.True(R.get.objHolder.noSwitch);
		Assert.True(water.enabled);
		// Turning the neck upside down (180 degrees on X) is what brings the fish out, and one
		// frame is enough to activate it.
		water.transform.localRotation = Quaternion.Euler(180f, 0f, 0f);
		Engine.Frame();
		Assert.True(fish.gameObject.activeSelf);
		// The pour stops on its own within a second, which disables the water LineRenderer before
		// the second click closes the bottle.
		Game.Run(1f);
		Assert.False(water.enabled);
		Game.Click(bottle);
		// Closing plays slot 4 instead of slot 3 and releases noSwitch.
		Assert.True(Sound("Flatbottle", 4).isPlaying);
		Assert.False(R.get.objHolder.noSwitch);
	}

	[Fact]
	public void J94_FrameShowsTheLiveButterflyEveryThirdChangeAndAClickFreesIt()
	{
		Scene.Play("Frame: Frame\nbutterfly1: MeshRenderer\nbutterfly2: MeshRenderer\nbutterfly3: MeshRenderer\nbutterfly4: MeshRenderer\nbutterfly5: MeshRenderer\n" +
			"butterflyAnim: Animator\nbutterflyAnim/wing: MeshRenderer\nbutterflyAnim/butterflyAnim_fullModel: MeshRenderer\nbutterfly_nail\nbutterfly_glass");
		var frame = Scene.Visit<Frame>("Frame");
		var anim = frame.transform.Find("butterflyAnim");
		Assert.False(anim.gameObject.activeSelf);
		// Each pass turns the frame around and back, taking two frames. After one pass the live
		// butterfly is still hidden; after the second it is shown.
		for (int flip = 0; flip < 2; flip++)
		{
			frame.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
			Engine.Frame();
			frame.transform.localRotation = Quaternion.identity;
			Engine.Frame();
			Assert.Equal(flip == 1, anim.gameObject.activeSelf);
		}
		Game.Click(frame);
		// Clicking the freed butterfly sets palette 5, switches the allowed link from 0 to 1 and
		// makes sound slot 4 the current loop.
		Assert.Equal(5, R.get.paletteManager.currentPalette);
		Assert.False(frame.listLinks[0].okSwitch);
		Assert.True(frame.listLinks[1].okSwitch);
		Assert.Same(Sound("Frame", 4), frame.currentLoop);
		Assert.True(frame.currentLoop.isPlaying);
		// Seven seconds lets the sequence reach the "fly" trigger and hide both the glass and the
		// nail.
		Game.Run(7f);
		Assert.Equal("fly", anim.GetComponent<Animator>().lastTrigger);
		Assert.False(frame.transform.Find("butterfly_glass").gameObject.activeSelf);
		Assert.False(frame.transform.Find("butterfly_nail").gameObject.activeSelf);
	}

	[Fact]
	public void J95_HatCardFliesOutInFocusAndGoingBackOpensTheTrumpetSecret()
	{
		Scene.Play("Hat: Hat\nHatCard: HatCard BoxCollider\nflower: hatFlower BoxCollider");
		var hat = Scene.Visit<Hat>("Hat");
		var card = hat.transform.Find("HatCard");
		// The click goes to the HatCard child rather than the hat itself.
		Game.Click(card);
		Game.Run(2f);
		Assert.True(hat.onFocus);
		Assert.True(Sound("Hat", 3).isPlaying);
		// In focus the card has grown to scale 6; after leaving focus and 1.5 s it is back at 1
		// and the Trumpet secret is 1 rather than 99.
		Assert.Equal(6f, card.localScale.x, 2);
		R.get.uiManager.ButtonQuitFocus();
		Game.Run(1.5f);
		Assert.True(Sound("Hat", 4).isPlaying);
		Assert.Equal(1f, card.localScale.x, 2);
		Assert.Equal(1, R.get.saveManager.listSecrets["Trumpet"]);
		Game.Click(hat.transform.Find("flower"));
		// The flower plays slot 5 as a one-shot, checked by comparing the clip to the last
		// one-shot clip.
		Assert.Same(Sound("Hat", 5).clip, Sound("Hat", 5).lastOneShot);
	}

	[Fact]
	public void J96_HourglassSetsGravityAndLinksByPaletteAndBlocksTheNeckUnlessUpright()
	{
		Scene.Play("Hourglass: Hourglass\nsablier_sableContener/grain: SableHourglass Rigidbody\nCenterBlocker: BoxCollider\nPositionSable1\nPositionSable2");
		// The palette must be set before the visit, because gravity and the links are read from it
		// on arrival: palette 0 gives gravity -10 and only link 2 switchable.
		R.get.paletteManager.SetPalette(0);
		var glass = Scene.Visit<Hourglass>("Hourglass");
		Assert.Equal(-10f, Physics.gravity.y);
		Assert.Equal(new[] { false, false, true }, glass.listLinks.Select(l => l.okSwitch));
		var blocker = glass.transform.Find("CenterBlocker").GetComponent<BoxCollider>();
		// The first frame after the visit updates the blocker: at identity rotation it is enabled,
		// and at -90 degrees on X the next frame disables it.
		Engine.Frame();
		Assert.True(blocker.enabled);
		glass.transform.localRotation = Quaternion.Euler(-90f, 0f, 0f);
		Engine.Frame();
		Assert.False(blocker.enabled);
		// Moving on to the Hat leaves the hourglass, and gravity ends at -22, not at the -10 set
		// on arrival.
		R.get.objHolder.ChangeObject(R.get.getID["Hat"], Vector3.zero);
		Assert.Equal(-22f, Physics.gravity.y);
	}

	[Fact]
	public void J97_HydrantSpraysWhileHeld()
	{
		Scene.Play("Hydrant: Hydrant Animator\nspray: ParticleSystem");
		var hydrant = Scene.Visit<Hydrant>("Hydrant");
		var spray = hydrant.GetComponentInChildren<ParticleSystem>();
		// The messages are sent directly instead of using Game.Click so the button can stay held
		// between down and up.
		hydrant.SendMessage("OnMouseDown");
		Game.Run(0.5f);
		Assert.True(hydrant.GetComponent<Animator>().GetBool("poot"));
		Assert.True(spray.isPlaying);
		Assert.True(Sound("Hydrant", 3).isPlaying && Sound("Hydrant", 3).loop);
		// Release stops the animation flag, the spray and the looping slot 3 at once, with no time
		// run.
		hydrant.SendMessage("OnMouseUp");
		Assert.False(hydrant.GetComponent<Animator>().GetBool("poot"));
		Assert.False(spray.isPlaying);
		Assert.False(Sound("Hydrant", 3).isPlaying);
	}

	[Fact]
	public void J98_KnightClickOnlyGivesTheHapticTap()
	{
		Scene.Play("Knight: Knight");
		var knight = Scene.Visit<Knight>("Knight");
		// The count is read before the click so only the increase is checked: one click adds
		// exactly one trigger.
		int taps = iOSHapticFeedback.Instance.triggerCount;
		Game.Click(knight);
		Assert.Equal(taps + 1, iOSHapticFeedback.Instance.triggerCount);
	}

	[Fact]
	public void J99_LampArrivalEndsTheTutorialAndAClickPoots()
	{
		// An empty scene description is enough here; arriving at the Lamp alone sets seenTuto to
		// 4.
		Scene.Play();
		var lamp = Scene.Visit<Lamp>("Lamp");
		Assert.Equal(4, R.get.saveManager.seenTuto);
		Game.Click(lamp);
		Assert.Equal("poot", lamp.GetComponent<Animator>().lastTrigger);
		Assert.True(Sound("Lamp", 3).isPlaying);
	}

	[Fact]
	public void J100_LuthStringFollowsTheFingerAndPlucksOnRelease()
	{
		Scene.Play("Luth: Luth SphereCollider\nnoodleRefs/ref0\nnoodles/noodle0\nsparks: ParticleSystem");
		// The Luth is taken from the pool before the visit so the string's rest point can be
		// placed first. With ref and noodle both at (1, 0, 0) the rest height is y = 0.
		var luth = R.get.pool.listObjects[R.get.getID["Luth"]] as Luth;
		var refT = luth.noodleRefs[0];
		var noodle = luth.noodles[0];
		refT.localPosition = noodle.localPosition = new Vector3(1f, 0f, 0f);
		// A camera at z = -10 gives WorldToScreenPoint a fixed view to map the drag point from.
		Camera.main.transform.position = new Vector3(0f, 0f, -10f);
		Scene.Visit<Luth>("Luth");
		Assert.Equal(4, R.get.saveManager.seenTuto);
		Game.Click(luth);
		Game.Run(1f);
		Assert.True(luth.onFocus);
		// The finger is put 0.2 units above the reference along its parent's up axis. Held for 0.5
		// s, the noodle rises past y = 0.05.
		Input.mousePosition = Camera.main.WorldToScreenPoint(refT.position + refT.parent.up * 0.2f);
		Input.SetMouseButton(0, true);
		Game.Run(0.5f);
		Assert.True(noodle.localPosition.y > 0.05f);
		Input.SetMouseButton(0, false);
		Engine.Frame();
		Assert.True(luth.GetComponentInChildren<ParticleSystem>().isPlaying);
		Assert.Same(Sound("Luth", 3).clip, Sound("Luth", 3).lastOneShot);
		// Expected pitch is 0.7 + 2/3 × 0.7 ≈ 1.167, compared to one decimal, so any pitch that
		// rounds to 1.2 passes.
		Assert.Equal(0.7f + 2f / 3f * 0.7f, Sound("Luth", 3).pitch, 1);
		Game.Run(1f);
		// One second after the pluck the string is back at its rest height of 0.
		Assert.Equal(0f, noodle.localPosition.y, 2);
	}

	[Fact]
	public void J101_MantelclockTurnsTheDayOnAndBackToDusk()
	{
		Scene.Play("Mantelclock: Mantelclock\nclock: Animator");
		var clock = Scene.Visit<Mantelclock>("Mantelclock");
		Game.Click(clock);
		// Five seconds per click covers the clock animation and the palette change; the two clicks
		// toggle between palette 0 (link 0, loop slot 4) and palette 5 (link 1, loop slot 2).
		Game.Run(5f);
		Assert.Equal("poot", clock.GetComponentInChildren<Animator>().lastTrigger);
		Assert.Equal(0, R.get.paletteManager.currentPalette);
		Assert.True(clock.listLinks[0].okSwitch);
		Assert.False(clock.listLinks[1].okSwitch);
		Assert.Same(Sound("Mantelclock", 4), clock.currentLoop);
		Assert.True(clock.currentLoop.isPlaying);
		Game.Click(clock);
		Game.Run(5f);
		Assert.Equal(5, R.get.paletteManager.currentPalette);
		Assert.False(clock.listLinks[0].okSwitch);
		Assert.True(clock.listLinks[1].okSwitch);
		Assert.Same(Sound("Mantelclock", 2), clock.currentLoop);
	}

	/// <summary>
	/// Shared scene descriptions, reused wherever a test needs the object present. The Phone one
	/// includes buttons b0 to b9 plus b99, which Dial uses to send.
	/// </summary>
	const string Candelabra = "Candelabra: Candelabra\ncandelabra_normal: MeshRenderer\ncandelabra_spooky: MeshRenderer\ncandelabra_spooky/ParticleFlame/flame: ParticleSystem";
	const string Mortar = "Mortar: Mortar\nPestle\nsparkles1: ParticleSystem\nsparklesMiss: ParticleSystem\nIngMarks/m0\nIngMarks/m1\nIngMarks/m2\nIngMarks/m3\nIngMarks/m4";
	const string Phone = "Phone: Phone AudioSource BoxCollider Animator\nNumpad/b0: PhoneButton BoxCollider\nNumpad/b1: PhoneButton BoxCollider\nNumpad/b2: PhoneButton BoxCollider\n" +
		"Numpad/b3: PhoneButton BoxCollider\nNumpad/b4: PhoneButton BoxCollider\nNumpad/b5: PhoneButton BoxCollider\nNumpad/b6: PhoneButton BoxCollider\nNumpad/b7: PhoneButton BoxCollider\n" +
		"Numpad/b8: PhoneButton BoxCollider\nNumpad/b9: PhoneButton BoxCollider\nNumpad/b99: PhoneButton BoxCollider\nphone_combi/bubble: MeshRenderer\nphone_handle";
	const string Ouija = "Ouija: Ouija\nouijaPointer\nmarkers/leaf\nmarkers/eye\nmarkers/mushroom\nmarkers/tooth\nsymbols\nsymbols_knife\nKnifePrefab: KnifeDoll Rigidbody BoxCollider\nKnifes/k0/start\nKnifes/k1/start";

	// Ingredients on the bar, as Flask, Mushroom, Pot and Sphinx leave them (IngredientSpooky.Init, EventManager.NewIngredient, SetOnMenu).
	static IngredientSpooky[] Bar(string types)
	{
		// Each character becomes one ingredient, so "TMLEM" puts five ingredients on the bar in
		// that order.
		return types.Select(c =>
		{
			var ing = Game.Root("ing" + c + ": IngredientSpooky BoxCollider").GetComponent<IngredientSpooky>();
			ing.Init(c.ToString());
			R.get.eventManager.NewIngredient(ing);
			ing.SetOnMenu();
			return ing;
		}).ToArray();
	}

	// Clicks the bar's ingredients into the Mortar, lets it close, then mixes.
	static void Mix(Mortar mortar, IngredientSpooky[] ings)
	{
		foreach (var ing in ings) Game.Click(ing);
		// Right after the ingredients go in, link 0 is not switchable, so the mortar blocks
		// leaving while it works. The 5 s wait lets it close before the mixing click.
		Assert.False(mortar.listLinks[0].okSwitch);
		Game.Run(5f);
		Game.Click(mortar);
		Game.Run(3f);
	}

	static void Dial(Phone phone, string digits)
	{
		// Each digit is clicked on its own button, then b99 sends the number.
		foreach (var d in digits) Game.Click(phone.transform.Find("Numpad/b" + d));
		Game.Click(phone.transform.Find("Numpad/b99"));
	}

	static Phone VisitPhone()
	{
		var phone = R.get.pool.listObjects[R.get.getID["Phone"]] as Phone;
		// Button ids come from the names: "b7" becomes 7 and "b99" becomes 99, matching the
		// characters Dial builds names from.
		foreach (var b in phone.GetComponentsInChildren<PhoneButton>()) b.buttonID = int.Parse(b.name.Substring(1));
		// seenTuto is set to 4 before the visit, as the tests that check it see on arrival.
		R.get.saveManager.seenTuto = 4;
		return Scene.Visit<Phone>("Phone");
	}

	[Fact]
	public void J102_MicroscopeRuinZoomsOnTheSpiderAndWakingItGivesTheSpiderSecret()
	{
		Scene.Play("MicroscopeRuin: MicroscopeRuin SphereCollider\nzoominRef\nmicroscope/microscope_spiderweb: SkinnedMeshRenderer\nmicroscope/lookHole\nspider/smallspider: SpiderMovement\nspider/smallspider/leg: SpiderLeg",
			"+spiderWatch/peep: SkinnedMeshRenderer\nspiderWatch/Camera: Camera\nspiderWatch/bigSpider: BigSpiderInputDetect SphereCollider");
		var scope = Scene.Visit<MicroscopeRuin>("MicroscopeRuin");
		var peep = GameObject.Find("spiderWatch").GetComponentInChildren<SkinnedMeshRenderer>();
		var cam = GameObject.Find("spiderWatch").GetComponentInChildren<Camera>();
		// The small spider under the microscope stays hidden until the Spider secret is earned.
		Assert.False(scope.transform.Find("spider").gameObject.activeSelf);
		Game.Click(scope);
		Game.Run(2.5f);
		Assert.True(scope.onFocus);
		// While watching, the peep blend shape is at 0; after leaving focus it is at 100 and the
		// watch camera is off.
		Assert.Equal(0f, peep.GetBlendShapeWeight(0));
		Assert.Same(Sound("MicroscopeRuin", 3), scope.currentLoop);
		Assert.True(scope.currentLoop.isPlaying);
		var big = GameObject.Find("spiderWatch").transform.Find("bigSpider");
		// Three pokes, 0.4 s apart, wake the big spider.
		// MicroscopeRuinSpiderNeedsThreePokesElseNoSecret shows that two are not enough.
		for (int i = 0; i < 3; i++) { Game.Click(big); Game.Run(0.4f); }
		Assert.True(scope.spiderFound);
		Assert.True(Sound("MicroscopeRuin", 6).isPlaying);
		R.get.uiManager.ButtonQuitFocus();
		Game.Run(1f);
		Assert.Equal(99, R.get.saveManager.listSecrets["Spider"]);
		Assert.True(scope.transform.Find("spider").gameObject.activeSelf);
		Assert.Equal(100f, peep.GetBlendShapeWeight(0));
		Assert.False(cam.enabled);
	}

	[Fact]
	public void J103_MicroscopeZenithShowsThePetriZoomsAndTheSkullJewelCanBeTaken()
	{
		Scene.Play("MicroscopeZenith: MicroscopeZenith SphereCollider\nzoominRef\nmicroscope/lookHole\nmicroscope/microscope_petri",
			"+virusWatch/peep: SkinnedMeshRenderer\nvirusWatch/Camera: Camera\nvirusWatch/manager: VirusWatchManager\nvirusWatch/zoom1/bacteria: Virus_bacteria SphereCollider\n" +
			"virusWatch/zoom2/jewel: Virus_jewelHP ParticleSystem SphereCollider\nvirusWatch/zoom2/jewel/sparks: ParticleSystem\nvirusWatch/zoom3", "Skull: ObjectBase");
		var watch = GameObject.Find("virusWatch").transform;
		// An empty AnimationCurve is assigned to the manager's curve field and the jewel is marked
		// as the skull's before the visit, since both are set up only here.
		watch.GetComponentInChildren<VirusWatchManager>().curve = new AnimationCurve();
		watch.Find("zoom2/jewel").GetComponent<Virus_jewelHP>().isForSkull = true;
		var scope = Scene.Visit<MicroscopeZenith>("MicroscopeZenith");
		Game.Click(scope);
		Game.Run(0.3f);
		// At 0.3 s the zoom is still running and focus is not yet set; it is reached by 2.8 s,
		// when the petri dish is at scale 1.
		Assert.False(scope.onFocus);
		Game.Run(2.5f);
		Assert.Equal(1f, scope.transform.Find("microscope/microscope_petri").localScale.x, 3);
		Assert.True(scope.onFocus);
		Assert.Equal(0f, watch.GetComponentInChildren<SkinnedMeshRenderer>().GetBlendShapeWeight(0));
		Assert.True(watch.Find("zoom1").gameObject.activeSelf);
		Assert.Same(Sound("MicroscopeZenith", 3), scope.currentLoop);
		Game.Click(watch.Find("zoom1/bacteria"));
		Assert.Same(Sound("MicroscopeZenith", 6).clip, Sound("MicroscopeZenith", 6).lastOneShot);
		// drag the slide to the left and let go: the next zoom
		Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
		Input.SetMouseButton(0, true);
		Engine.Frame();
		// The mouse moves from mid-screen to 10% of the width while held for a second, so the
		// slide is dragged left; after release and 0.5 s, zoom1 is hidden and zoom2 is shown.
		Input.mousePosition = new Vector3(Screen.width * 0.1f, Screen.height / 2f, 0f);
		Game.Run(1f);
		Input.SetMouseButton(0, false);
		Game.Run(0.5f);
		Assert.False(watch.Find("zoom1").gameObject.activeSelf);
		Assert.True(watch.Find("zoom2").gameObject.activeSelf);
		Game.Click(watch.Find("zoom2/jewel"));
		// Taking the jewel sets the event flag and plays the Skull's slot 5, which is why the
		// scene also builds a Skull object.
		Assert.True(R.get.eventManager.hasJewelMicroscope);
		Assert.True(Sound("Skull", 5).isPlaying);
		Game.Run(2f);
		// Unity's overloaded == reports a destroyed object as null, so after 2 s the jewel is gone
		// from the hierarchy.
		Assert.True(watch.Find("zoom2/jewel") == null);
		R.get.uiManager.ButtonQuitFocus();
		Game.Run(1f);
		Assert.False(watch.GetComponentInChildren<Camera>().enabled);
		Assert.False(watch.Find("zoom2").gameObject.activeSelf);
	}

	[Fact]
	public void J104_MirrorShowsTheFlameWhenTurnedAndBreaksOutOfTheKaleidoscope()
	{
		Scene.Play("Mirror: Mirror\nmirror_glass: MeshRenderer\nmirror_glassBroken: MeshRenderer\nmirror_glassBreach: MeshRenderer\nmirrorBack: MeshRenderer\nmirrorOutside: MeshRenderer\nmirrorBackNormal: MeshRenderer\nflame: ParticleSystem",
			"+KaleiShards/shard");
		// Palette 3 is set before the visit. Breaking the mirror later switches it to palette 0.
		R.get.paletteManager.SetPalette(3);
		var mirror = Scene.Visit<Mirror>("Mirror");
		var back = mirror.transform.Find("mirrorBack").GetComponent<MeshRenderer>();
		var flame = mirror.GetComponentInChildren<ParticleSystem>();
		Assert.False(back.enabled);
		// Tilted 45 degrees on X, the mirror shows its back and plays the flame on the next frame;
		// at identity both are off again.
		mirror.transform.localRotation = Quaternion.Euler(45f, 0f, 0f);
		Engine.Frame();
		Assert.True(back.enabled && flame.isPlaying);
		mirror.transform.localRotation = Quaternion.identity;
		Engine.Frame();
		Assert.False(back.enabled || flame.isPlaying);
		Game.Click(mirror);
		Assert.Equal(0, R.get.paletteManager.currentPalette);
		Assert.True(GameObject.Find("KaleiShards").transform.Find("shard").gameObject.activeSelf);
		Assert.False(mirror.transform.Find("mirror_glass").GetComponent<MeshRenderer>().enabled);
		Assert.True(mirror.transform.Find("mirror_glassBroken").GetComponent<MeshRenderer>().enabled);
		Assert.True(mirror.listLinks[0].okSwitch);
		Assert.Same(Sound("Mirror", 4), mirror.currentLoop);
		Assert.True(mirror.currentLoop.isPlaying && Sound("Mirror", 3).isPlaying);
		// The kaleidoscope shard shown by the break is hidden again within 1.5 s.
		Game.Run(1.5f);
		Assert.False(GameObject.Find("KaleiShards").transform.Find("shard").gameObject.activeSelf);
	}

	[Fact]
	public void J105_MoonPootsThenAfterTheLandingOpensTheRocketSceneAndGivesTheRocketSecret()
	{
		Scene.Play("Moon: Moon\nmoon: Animator\nrocketScene/rocket: MoonRocket BoxCollider\nrocketScene/rocket/ladderCont/ladder\nrocketScene/astronaut: MoonDude BoxCollider\nrocketScene/astronaut/astronaut_arm");
		var moon = Scene.Visit<Moon>("Moon");
		var scene = moon.transform.Find("rocketScene");
		Assert.False(scene.gameObject.activeSelf);
		Game.Click(moon);
		// Before the Rocket secret is set, a click only triggers "poot" and does not take focus.
		Assert.Equal("poot", moon.GetComponentInChildren<Animator>().lastTrigger);
		Assert.False(moon.onFocus);
		R.get.saveManager.listSecrets["Rocket"] = 1;
		// Leaving to the Cat and coming back makes the Moon read the Rocket value of 1 set just
		// before, so the rocket scene is active on the return.
		R.get.objHolder.ChangeObject(R.get.getID["Cat"], Vector3.zero);
		Scene.Visit<Moon>("Moon");
		Assert.True(scene.gameObject.activeSelf);
		Game.Click(moon);
		Game.Run(1f);
		Assert.True(moon.onFocus);
		Assert.Equal(3.9f, moon.transform.localScale.x, 2);
		Assert.True(Sound("Moon", 4).isPlaying);
		Game.Click(scene.Find("astronaut"));
		Assert.True(Sound("Moon", 5).isPlaying);
		Game.Click(scene.Find("rocket"));
		Game.Run(0.5f);
		// After 0.5 s the rocket click has moved the ladder to x = -1.75.
		Assert.Equal(-1.75f, scene.Find("rocket/ladderCont/ladder").localPosition.x, 2);
		Assert.True(Sound("Moon", 6).isPlaying);
		R.get.uiManager.ButtonQuitFocus();
		Game.Run(1f);
		Assert.True(Sound("Moon", 8).isPlaying);
		// Quitting focus plays slot 8 and raises Rocket from 1 to 99.
		Assert.Equal(99, R.get.saveManager.listSecrets["Rocket"]);
	}

	[Fact]
	public void J107_MushroomKnifeSlicesAMushroomPartOntoTheIngredientBar()
	{
		Scene.Play("Mushroom: Mushroom\nKnifeCont/Knife\nMushroomMesh/MushPart: IngredientSpooky");
		var mush = Scene.Visit<Mushroom>("Mushroom");
		Game.Click(mush);
		// The knife needs 4.5 s to cut and put the part on the bar as an "M" ingredient.
		Game.Run(4.5f);
		var ing = Assert.Single(R.get.eventManager.listIng);
		Assert.Equal("M", ing.ingredientType);
		Assert.True(ing.onMenu);
		Assert.True(Sound("Mushroom", 3).isPlaying);
		Assert.False(R.get.objHolder.noSwitch);
	}

	[Fact]
	public void J108_OuijaWithTheGhostPotionAndTheDaggerSummonsTheGhosts()
	{
		Scene.Play(Ouija, Candelabra);
		// Potion 2 is what the mortar gives for the TMLEM recipe, and with the dagger it makes the
		// knife symbols visible as soon as the Ouija arrives.
		R.get.eventManager.SetPotion(2);
		R.get.eventManager.hasDagger = true;
		var ouija = Scene.Visit<Ouija>("Ouija");
		Assert.True(ouija.transform.Find("symbols_knife").gameObject.activeSelf);
		Game.Click(ouija);
		Game.Run(4.5f);
		// Two KnifeDoll instances appear under Knifes, one for each of the two slots k0 and k1 in
		// the scene.
		Assert.Equal(2, ouija.transform.Find("Knifes").GetComponentsInChildren<KnifeDoll>().Length);
		Assert.True(Sound("Ouija", 4).isPlaying);
		Assert.Equal(11, R.get.paletteManager.currentPalette);
		Assert.True(R.get.eventManager.onInvocation);
		Assert.Equal(99, R.get.saveManager.listSecrets["Summon"]);
		Assert.False(R.get.objHolder.noSwitch);
	}

	[Fact]
	public void J109_PanLidClosesAndOpensTheWays()
	{
		Scene.Play("Pan: Pan Animator\ncasserole_lid: MeshRenderer");
		R.get.saveManager.seenTuto = 4;
		var pan = Scene.Visit<Pan>("Pan");
		var lid = pan.transform.Find("casserole_lid").GetComponent<MeshRenderer>();
		Game.Click(pan);
		Assert.True(lid.enabled);
		// The first click closes the lid and leaves only link 1 switchable. The second reverses
		// the pattern, and the lid renderer is turned off one second later.
		Assert.Equal(new[] { false, true, false }, pan.listLinks.Select(l => l.okSwitch));
		Assert.True(Sound("Pan", 3).isPlaying);
		Assert.Equal("close", pan.GetComponent<Animator>().lastTrigger);
		Game.Click(pan);
		Assert.Equal(new[] { true, false, true }, pan.listLinks.Select(l => l.okSwitch));
		Assert.True(Sound("Pan", 4).isPlaying);
		Game.Run(1f);
		Assert.False(lid.enabled);
	}

	[Fact]
	public void J111_PhoneRightCodeWithAllBaseSecretsRingsTheSecretPage()
	{
		Scene.Play(Phone);
		// All nine secrets are set before the visit;
		// PhoneWrongCodeOrMissingSecretsOnlyShakesTheHandset dials the same code with none and
		// gets no ring.
		foreach (var s in new[] { "Moths", "Petals", "Trumpet", "Rocket", "Spider", "Box", "PhotoCamera", "TV", "Cockle" }) R.get.saveManager.listSecrets[s] = 99;
		var phone = VisitPhone();
		var buttons = phone.GetComponentsInChildren<PhoneButton>();
		// The numpad colliders stay off until the phone is in focus, so dialing before the focus
		// click would hit nothing.
		Assert.False(buttons[0].GetComponent<Collider>().enabled);
		Game.Click(phone);
		Game.Run(1f);
		Assert.True(phone.onFocus);
		Assert.True(buttons.All(b => b.GetComponent<Collider>().enabled));
		Dial(phone, "530438617");
		Assert.True(Sound("Phone", 3).isPlaying);
		// Five seconds after dialing, slot 5 is ringing, the speech bubble is shown and the page
		// is opened.
		Game.Run(5f);
		Assert.True(Sound("Phone", 5).isPlaying);
		Assert.True(GameObject.Find("phone_combi").transform.Find("bubble").GetComponent<MeshRenderer>().enabled);
		Assert.Equal("http://secret-page.example/hidden", Application.lastOpenedURL);
	}

	[Fact]
	public void J112_PhotoCameraSelfieIsSavedForTheZone()
	{
		Scene.Play("PhotoCamera: PhotoCamera AudioSource BoxCollider\ncamera_objectif1/camera_objectif2\nPhoto/print: MeshRenderer\nflash: ParticleSystem");
		var selfie = new Texture2D(1, 1);
		// The texture is registered under the zone name plus "Selfie", so the camera can load it
		// for the print in place of a rendered picture.
		Resources.Register("meadowSelfie", selfie);
		// Activating the zone before the visit gives onAventure 2 on arrival.
		R.get.eventManager.ActivateAventureZone("meadow");
		var cam = Scene.Visit<PhotoCamera>("PhotoCamera");
		Assert.Equal(2, R.get.eventManager.onAventure);
		// The camera is tilted 45 degrees on X before the shot.
		cam.transform.localRotation = Quaternion.Euler(45f, 0f, 0f);
		Game.Click(cam);
		Game.Run(3f);
		Assert.True(cam.GetComponentInChildren<ParticleSystem>().isPlaying);
		Assert.Same(selfie, cam.transform.Find("Photo/print").GetComponent<MeshRenderer>().material.mainTexture);
		Assert.True(Sound("PhotoCamera", 5).isPlaying);
		R.get.uiManager.ButtonQuitFocus();
		Game.Run(1.5f);
		Assert.True(Sound("PhotoCamera", 6).isPlaying);
		// The selfie is stored for "meadow" only after focus is quit, and the photo scale is back
		// to 1 by then.
		Assert.True(R.get.saveManager.saveSelfie["meadow"]);
		Assert.Equal(1f, cam.transform.Find("Photo").localScale.x, 2);
	}

	[Fact]
	public void J113_PillboxReleasesThePillsAndPoots()
	{
		Scene.Play("Pillbox: Pillbox Animator\npillbox_base/pillbox_button\npill: Rigidbody");
		var box = Scene.Visit<Pillbox>("Pillbox");
		var pill = box.GetComponentInChildren<Rigidbody>();
		// The pill starts kinematic so the click's effect shows as the flag turning off.
		pill.isKinematic = true;
		Game.Click(box);
		Assert.False(pill.isKinematic);
		Assert.Equal("poot", box.GetComponent<Animator>().lastTrigger);
		Assert.True(Sound("Pillbox", 5).isPlaying);
		// The first click plays slot 5 and not slot 3; slot 3 plays only on the second click.
		Assert.False(Sound("Pillbox", 3).isPlaying);
		Game.Click(box);
		Assert.True(Sound("Pillbox", 3).isPlaying);
	}

	[Fact]
	public void J114_PlantGrowsBloomsAndShrinksIntoThePetalsSecret()
	{
		Scene.Play("Plant: Plant\nplant: Animator\npetals: ParticleSystem");
		var plant = Scene.Visit<Plant>("Plant");
		Assert.Equal(4, R.get.saveManager.seenTuto);
		var anim = plant.GetComponentInChildren<Animator>();
		Game.Click(plant);
		Assert.True(Sound("Plant", 3).isPlaying);
		Game.Click(plant);
		Assert.True(Sound("Plant", 4).isPlaying);
		Assert.Equal("poot", anim.lastTrigger);
		// The second click blooms ("poot") but leaves Petals at 0; the third ("poot2") throws the
		// petals and sets Petals to 1.
		Assert.Equal(0, R.get.saveManager.listSecrets["Petals"]);
		Game.Click(plant);
		Assert.True(Sound("Plant", 5).isPlaying);
		Assert.Equal("poot2", anim.lastTrigger);
		Assert.True(plant.GetComponentInChildren<ParticleSystem>().isPlaying);
		Assert.Equal(1, R.get.saveManager.listSecrets["Petals"]);
	}

	[Fact]
	public void J114_LeavingShrinksThePlantAndOnceShrunkAClickGrowsItAgain()
	{
		// Setting the shrink clip to 3 s on the loaded prefab before wake fixes how long the plant
		// stays shrinking after the player leaves.
		Scene.BeforeWake = () => ((GameObject)Resources.Load("Plant")).GetComponentInChildren<Animator>().clipLengths["plant_shrink"] = 3f; // set in the scene
		Scene.Play("Plant: Plant BoxCollider\nplant: Animator");
		var plant = Scene.Visit<Plant>("Plant");
		Scene.Visit<ObjectBase>("Lamp");
		Scene.Visit<Plant>("Plant");
		Game.Click(plant); // still shrinking, 2 s after leaving
		Assert.False(Sound("Plant", 3).isPlaying);
		// After one more second the shrink has ended, so this click grows the plant and plays slot
		// 3.
		Game.Run(1f);
		Game.Click(plant);
		Assert.True(Sound("Plant", 3).isPlaying);
	}

	// Rules the puzzles rest on

	[Fact]
	public void MortarRecipesNeedTheExactIngredientsInAnyOrderElseTheMixFails()
	{
		Scene.Play(Mortar, Candelabra, Phone);
		var mortar = Scene.Visit<Mortar>("Mortar");
		// TMLEM gives potion 2 and palette 14, and LELE gives potion 3 and palette 12. EMLM holds
		// one M more than the ELM recipe the Ouija spells, so it fails: potion 0, palette 9 and
		// the miss sparkles.
		Mix(mortar, Bar("TMLEM"));
		Assert.Equal(2, R.get.eventManager.activePotion);
		Assert.Equal(14, R.get.paletteManager.currentPalette);
		Mix(mortar, Bar("LELE"));
		Assert.Equal(3, R.get.eventManager.activePotion);
		Assert.Equal(12, R.get.paletteManager.currentPalette);
		Assert.False(mortar.transform.Find("sparklesMiss").GetComponent<ParticleSystem>().isPlaying);
		Mix(mortar, Bar("EMLM"));
		Assert.Equal(0, R.get.eventManager.activePotion);
		Assert.Equal(9, R.get.paletteManager.currentPalette);
		Assert.True(mortar.transform.Find("sparklesMiss").GetComponent<ParticleSystem>().isPlaying);
		Assert.True(Sound("Mortar", 6).isPlaying);
		// A failed mix also plays the Phone's slot 4, which is why the Phone is built into this
		// scene.
		Assert.True(Sound("Phone", 4).isPlaying);
		// After the failed mix, link 0 is switchable again, so the mortar lets the player leave.
		Assert.True(mortar.listLinks[0].okSwitch);
	}

	[Fact]
	public void OuijaPointerSpellsTheThreeRecipesInTurn()
	{
		Scene.Play(Ouija);
		var ouija = R.get.pool.listObjects[R.get.getID["Ouija"]] as Ouija;
		var markers = ouija.transform.Find("markers");
		var at = new[] { "leaf", "eye", "mushroom", "tooth" };
		// Markers sit at x = 1, 2, 3 and 4, so the pointer's rounded x minus one indexes the
		// marker names: x ≈ 3 reads "mushroom" and spells M.
		for (int i = 0; i < 4; i++) markers.Find(at[i]).localPosition = new Vector3(i + 1, 0f, 0f);
		var lens = ouija.transform.Find("ouijaPointer");
		Scene.Visit<Ouija>("Ouija");
		Game.Click(ouija);
		Game.Run(1f);
		Assert.True(ouija.onFocus);
		// Each click spells the next hint, and the fourth click repeats the first, so the Ouija
		// cycles through three recipes.
		foreach (var hint in new[] { "LELE", "ELM", "LTMEM", "LELE" })
		{
			Game.Click(ouija);
			Game.Run(0.5f);
			var spelled = "";
			for (int i = 0; i < hint.Length; i++)
			{
				spelled += char.ToUpper(at[Mathf.RoundToInt(lens.localPosition.x) - 1][0]);
				// The pointer holds each letter for 0.7 s, so each letter is sampled once.
				Game.Run(0.7f);
			}
			Assert.Equal(hint, spelled);
			Game.Run(0.5f);
			// After the last letter plus 0.5 s, the pointer is back at x = 0.
			Assert.Equal(0f, lens.localPosition.x, 2);
		}
	}

	[Fact]
	public void PhoneWrongCodeOrMissingSecretsOnlyShakesTheHandset()
	{
		Scene.Play(Phone);
		var phone = VisitPhone();
		Game.Click(phone);
		Game.Run(1f);
		var combi = phone.transform.Find("phone_combi");
		Dial(phone, "123");
		Game.Run(3f);
		Assert.True(Sound("Phone", 4).isPlaying);
		// A wrong number plays slot 4 and starts no handset animation; phone_combi stays at x = 0.
		Assert.False(phone.playingAnim);
		Assert.Equal(0f, combi.localPosition.x, 2);
		Dial(phone, "530438617");
		Game.Run(3f);
		// The right number without the secrets is refused the same way: slot 4 has now played
		// twice, and phone_combi stays under the phone with no bubble and no page opened.
		Assert.Equal(2, Sound("Phone", 4).playCount);
		Assert.False(Sound("Phone", 5).isPlaying);
		Assert.Same(phone.transform, combi.parent);
		Assert.False(combi.Find("bubble").GetComponent<MeshRenderer>().enabled);
		Assert.Null(Application.lastOpenedURL);
		Assert.True(phone.onFocus);
	}

	[Fact]
	public void IngredientBarHoldsFiveDropsTheOldestAndKeepsItsIngredientsAwayFromTheMortar()
	{
		Scene.Play("Flask: Flask\nflask_plug\nFlaskPart: IngredientSpooky\nflask_glass: MeshRenderer");
		var flask = Scene.Visit<Flask>("Flask");
		// Five ingredients fill the bar before the flask adds a sixth.
		var old = Bar("MMMMM");
		Game.Click(old[0]);
		Game.Run(0.2f);
		// With no mortar in the scene, clicking a bar ingredient only turns it, and it stays on
		// the bar.
		Assert.NotEqual(Quaternion.identity, old[0].transform.localRotation);
		Assert.True(old[0].onMenu);
		Assert.Equal(5, R.get.eventManager.listIng.Count);
		Game.Click(flask);
		Game.Run(3.5f);
		var bar = R.get.eventManager.listIng;
		Assert.Equal(5, bar.Count);
		// The flask's "E" goes in last, and the oldest ingredient is removed and destroyed, so the
		// second-oldest now heads the bar and the count stays at 5.
		Assert.Same(old[1], bar[0]);
		Assert.Equal("E", bar[4].ingredientType);
		Assert.True(old[0] == null);
	}

	[Fact]
	public void FancyTrayStaysShutOnTheRightSignsWithoutTheSummonSecret()
	{
		Scene.Play("Fancytray: FancyTray SphereCollider\nplateEye/plateEyelid1: MeshRenderer\nplateEye/plateEyelid2: MeshRenderer\nplateEye/plateEyeInside: MeshRenderer\nblood: MeshRenderer\n" +
			"NEW W 3 RINGS/plateRing0: TrayRing BoxCollider\nNEW W 3 RINGS/plateRing1: TrayRing BoxCollider\nNEW W 3 RINGS/plateRing2: TrayRing BoxCollider");
		foreach (var s in new[] { "Ball", "Skull" }) R.get.saveManager.listSecrets[s] = 99;
		var tray = Scene.Visit<FancyTray>("Fancytray");
		Game.Click(tray);
		Game.Run(0.5f);
		var ring0 = tray.transform.Find("NEW W 3 RINGS/plateRing0").GetComponent<TrayRing>();
		// Nine clicks leave ring 0 on sign 3, the same sign three clicks give in J91, so the
		// ring's signs repeat.
		for (int i = 0; i < 9; i++) { Game.Click(ring0); Game.Run(0.3f); }
		Assert.Equal(3, ring0.idSign);
		foreach (var (name, n) in new[] { ("plateRing1", 3), ("plateRing2", 4) })
			for (int i = 0; i < n; i++) { Game.Click(tray.transform.Find("NEW W 3 RINGS/" + name)); Game.Run(0.3f); }
		// Without the Summon secret the right signs do nothing: after 8 s the blood is still at 0,
		// the eyelid is hidden, no page is opened and focus stays on.
		Game.Run(8f);
		Assert.Equal(0f, tray.transform.Find("blood").GetComponent<MeshRenderer>().sharedMaterial.GetFloat("_progression"));
		Assert.False(tray.transform.Find("plateEye/plateEyelid1").GetComponent<MeshRenderer>().enabled);
		Assert.Null(Application.lastOpenedURL);
		Assert.True(tray.onFocus);
	}

	[Fact]
	public void MicroscopeRuinSpiderNeedsThreePokesElseNoSecret()
	{
		Scene.Play("MicroscopeRuin: MicroscopeRuin SphereCollider\nzoominRef\nmicroscope/microscope_spiderweb: SkinnedMeshRenderer\nmicroscope/lookHole\nspider/smallspider: SpiderMovement\nspider/smallspider/leg: SpiderLeg",
			"+spiderWatch/peep: SkinnedMeshRenderer\nspiderWatch/Camera: Camera\nspiderWatch/bigSpider: BigSpiderInputDetect SphereCollider");
		var scope = Scene.Visit<MicroscopeRuin>("MicroscopeRuin");
		var big = GameObject.Find("spiderWatch").transform.Find("bigSpider");
		Game.Click(scope);
		Game.Run(2.5f);
		for (int i = 0; i < 2; i++) { Game.Click(big); Game.Run(0.4f); }
		Assert.False(scope.spiderFound);
		R.get.uiManager.ButtonQuitFocus();
		// After the 4 s wait with only two pokes, Spider stays 0 and the small spider stays
		// hidden.
		Game.Run(4f);
		Assert.Equal(0, R.get.saveManager.listSecrets["Spider"]);
		Assert.False(scope.transform.Find("spider").gameObject.activeSelf);
		// the peephole closed: the big spider sleeps again, two pokes are not enough the next time either
		Game.Click(scope);
		Game.Run(2.5f);
		Assert.True(scope.onFocus);
		for (int i = 0; i < 2; i++) { Game.Click(big); Game.Run(0.4f); }
		Assert.False(scope.spiderFound);
	}
}
