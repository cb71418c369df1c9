using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class VignettesBTests
{
	// Scene.Play, plus the menu sounds that focus and secrets play (inspector fields of SoundManager).
	static R Play(params string[] entries)
	{
		var r = Scene.Play(entries);
		var s = r.sound;
		s.focusObject = s.gameObject.AddComponent<AudioSource>();
		s.unfocusObject = s.gameObject.AddComponent<AudioSource>();
		s.tapButton = s.gameObject.AddComponent<AudioSource>();
		s.unlockNewSecret = s.gameObject.AddComponent<AudioSource>();
		return r;
	}

	// Materials are inspector data that the harness cannot put on a prefab before R wakes (Init reads them):
	// the vignette boots as a plain ObjectBase, then gets its real class with its materials, initialised as Pool does.
	static T Rebuild<T>(string name, params string[] materialPaths) where T : ObjectBase
	{
		var pool = R.get.pool;
		int id = R.get.getID[name];
		var old = pool.listObjects[id];
		foreach (var l in old.listLinks) UnityEngine.Object.DestroyImmediate(l.gameObject);
		var go = old.gameObject;
		UnityEngine.Object.DestroyImmediate(old);
		foreach (var p in materialPaths) go.transform.Find(p).GetComponent<Renderer>().sharedMaterial = new Material();
		var obj = go.AddComponent<T>();
		obj.Init(pool.listData[id]);
		obj.enabled = false;
		pool.listObjects[id] = obj;
		return obj;
	}

	static AudioSource Sound(string name, int n) { return R.get.sound.Get(name, n); }

	[Fact]
	public void J91_FancyTrayRingsOnTheCodeWithTheThreeSecretsOpenTheEyeAndTheRevealPage()
	{
		Play("Fancytray: ObjectBase SphereCollider\nplateEye/plateEyelid1: MeshRenderer\nplateEye/plateEyelid2: MeshRenderer\nplateEye/plateEyeInside: MeshRenderer\nblood: MeshRenderer\n" +
			"NEW W 3 RINGS/plateRing0: TrayRing\nNEW W 3 RINGS/plateRing1: TrayRing\nNEW W 3 RINGS/plateRing2: TrayRing");
		Rebuild<FancyTray>("Fancytray", "plateEye/plateEyeInside", "blood");
		foreach (var s in new[] { "Ball", "Skull", "Summon" }) R.get.saveManager.listSecrets[s] = 99;
		var tray = Scene.Visit<FancyTray>("Fancytray");
		Game.Click(tray);
		Game.Run(0.5f);
		Assert.True(tray.onFocus);
		var rings = new[] { 0, 1, 2 }.Select(i => tray.transform.Find("NEW W 3 RINGS/plateRing" + i).GetComponent<TrayRing>()).ToArray();
		foreach (var (ring, n) in new[] { (rings[0], 3), (rings[1], 3), (rings[2], 4) })
			for (int i = 0; i < n; i++) { Game.Click(ring); Game.Run(0.3f); }
		Assert.Equal(new[] { 3, 3, 4 }, rings.Select(r => r.idSign));
		Assert.True(Sound("Fancytray", 3).isPlaying);
		Game.Run(8f);
		Assert.Equal(1f, tray.transform.Find("blood").GetComponent<MeshRenderer>().sharedMaterial.GetFloat("_progression"), 3);
		Assert.True(tray.transform.Find("plateEye/plateEyelid1").GetComponent<MeshRenderer>().enabled);
		Assert.Equal(81f, tray.transform.localScale.x, 2);
		Assert.Equal("http://trayreveal.example/spookyreveal", Application.lastOpenedURL);
	}

	[Fact]
	public void J92_FlaskClickPopsTheCorkAndPutsAnEyeOnTheIngredientBar()
	{
		Play("Flask: Flask\nflask_plug\nFlaskPart: IngredientSpooky\nflask_glass: MeshRenderer");
		var flask = Scene.Visit<Flask>("Flask");
		Game.Click(flask);
		Game.Run(3.5f);
		var ing = Assert.Single(R.get.eventManager.listIng);
		Assert.Equal("E", ing.ingredientType);
		Assert.True(ing.onMenu);
		Assert.Equal("MenuIng", ing.transform.parent.name);
		Assert.True(Sound("Flask", 3).isPlaying);
		Assert.False(R.get.objHolder.noSwitch);
	}

	[Fact]
	public void J93_FlatbottleOpensPoursPopsTheFishWhenUprightAndCloses()
	{
		Play("Flatbottle: Flatbottle\nflatbottle_lid\npopfish\nneck: LineRenderer");
		var bottle = Scene.Visit<Flatbottle>("Flatbottle");
		var water = bottle.transform.Find("neck").GetComponent<LineRenderer>();
		var fish = bottle.transform.Find("popfish");
		Game.Click(bottle);
		Game.Run(1f);
		Assert.Equal(70f, bottle.transform.Find("flatbottle_lid").localEulerAngles.x, 1);
		Assert.True(Sound("Flatbottle", 3).isPlaying);
		Assert.True(R.get.objHolder.noSwitch);
		Assert.True(water.enabled);
		water.transform.localRotation = Quaternion.Euler(180f, 0f, 0f);
		Engine.Frame();
		Assert.True(fish.gameObject.activeSelf);
		Game.Run(1f);
		Assert.False(water.enabled);
		Game.Click(bottle);
		Assert.True(Sound("Flatbottle", 4).isPlaying);
		Assert.False(R.get.objHolder.noSwitch);
	}

	[Fact]
	public void J94_FrameShowsTheLiveButterflyEveryThirdChangeAndAClickFreesIt()
	{
		Play("Frame: Frame\nbutterfly1: MeshRenderer\nbutterfly2: MeshRenderer\nbutterfly3: MeshRenderer\nbutterfly4: MeshRenderer\nbutterfly5: MeshRenderer\n" +
			"butterflyAnim: Animator\nbutterflyAnim/wing: MeshRenderer\nbutterflyAnim/butterflyAnim_fullModel: MeshRenderer\nbutterfly_nail\nbutterfly_glass");
		var frame = Scene.Visit<Frame>("Frame");
		var anim = frame.transform.Find("butterflyAnim");
		Assert.False(anim.gameObject.activeSelf);
		for (int flip = 0; flip < 2; flip++)
		{
			frame.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
			Engine.Frame();
			frame.transform.localRotation = Quaternion.identity;
			Engine.Frame();
			Assert.Equal(flip == 1, anim.gameObject.activeSelf);
		}
		Game.Click(frame);
		Assert.Equal(5, R.get.paletteManager.currentPalette);
		Assert.False(frame.listLinks[0].okSwitch);
		Assert.True(frame.listLinks[1].okSwitch);
		Assert.Same(Sound("Frame", 4), frame.currentLoop);
		Assert.True(frame.currentLoop.isPlaying);
		Game.Run(7f);
		Assert.Equal("fly", anim.GetComponent<Animator>().lastTrigger);
		Assert.False(frame.transform.Find("butterfly_glass").gameObject.activeSelf);
		Assert.False(frame.transform.Find("butterfly_nail").gameObject.activeSelf);
	}

	[Fact]
	public void J95_HatCardFliesOutInFocusAndGoingBackOpensTheTrumpetSecret()
	{
		Play("Hat: Hat\nHatCard: HatCard BoxCollider\nflower: hatFlower");
		var hat = Scene.Visit<Hat>("Hat");
		var card = hat.transform.Find("HatCard");
		Game.Click(card);
		Game.Run(2f);
		Assert.True(hat.onFocus);
		Assert.True(Sound("Hat", 3).isPlaying);
		Assert.Equal(6f, card.localScale.x, 2);
		R.get.uiManager.ButtonQuitFocus();
		Game.Run(1.5f);
		Assert.True(Sound("Hat", 4).isPlaying);
		Assert.Equal(1f, card.localScale.x, 2);
		Assert.Equal(1, R.get.saveManager.listSecrets["Trumpet"]);
		Game.Click(hat.transform.Find("flower"));
		Assert.Same(Sound("Hat", 5).clip, Sound("Hat", 5).lastOneShot);
	}

	[Fact]
	public void J96_HourglassSetsGravityAndLinksByPaletteAndBlocksTheNeckUnlessUpright()
	{
		Play("Hourglass: Hourglass\nsablier_sableContener/grain: SableHourglass Rigidbody\nCenterBlocker: BoxCollider\nPositionSable1\nPositionSable2");
		R.get.paletteManager.SetPalette(0);
		var glass = Scene.Visit<Hourglass>("Hourglass");
		Assert.Equal(-10f, Physics.gravity.y);
		Assert.Equal(new[] { false, false, true }, glass.listLinks.Select(l => l.okSwitch));
		var blocker = glass.transform.Find("CenterBlocker").GetComponent<BoxCollider>();
		Engine.Frame();
		Assert.True(blocker.enabled);
		glass.transform.localRotation = Quaternion.Euler(-90f, 0f, 0f);
		Engine.Frame();
		Assert.False(blocker.enabled);
		R.get.objHolder.ChangeObject(R.get.getID["Hat"], Vector3.zero);
		Assert.Equal(-22f, Physics.gravity.y);
	}

	[Fact]
	public void J97_HydrantSpraysWhileHeld()
	{
		Play("Hydrant: Hydrant Animator\nspray: ParticleSystem");
		var hydrant = Scene.Visit<Hydrant>("Hydrant");
		var spray = hydrant.GetComponentInChildren<ParticleSystem>();
		hydrant.SendMessage("OnMouseDown");
		Game.Run(0.5f);
		Assert.True(hydrant.GetComponent<Animator>().GetBool("poot"));
		Assert.True(spray.isPlaying);
		Assert.True(Sound("Hydrant", 3).isPlaying && Sound("Hydrant", 3).loop);
		hydrant.SendMessage("OnMouseUp");
		Assert.False(hydrant.GetComponent<Animator>().GetBool("poot"));
		Assert.False(spray.isPlaying);
		Assert.False(Sound("Hydrant", 3).isPlaying);
	}

	[Fact]
	public void J98_KnightClickOnlyGivesTheHapticTap()
	{
		Play("Knight: Knight");
		var knight = Scene.Visit<Knight>("Knight");
		int taps = iOSHapticFeedback.Instance.triggerCount;
		Game.Click(knight);
		Assert.Equal(taps + 1, iOSHapticFeedback.Instance.triggerCount);
	}

	[Fact]
	public void J99_LampArrivalEndsTheTutorialAndAClickPoots()
	{
		Play();
		var lamp = Scene.Visit<Lamp>("Lamp");
		Assert.Equal(4, R.get.saveManager.seenTuto);
		Game.Click(lamp);
		Assert.Equal("poot", lamp.GetComponent<Animator>().lastTrigger);
		Assert.True(Sound("Lamp", 3).isPlaying);
	}

	[Fact]
	public void J100_LuthStringFollowsTheFingerAndPlucksOnRelease()
	{
		Play("Luth: Luth SphereCollider\nstrings/ref0\nstrings/noodle0\nsparks: ParticleSystem");
		var luth = R.get.pool.listObjects[R.get.getID["Luth"]] as Luth;
		var refT = luth.transform.Find("strings/ref0");
		var noodle = luth.transform.Find("strings/noodle0");
		refT.localPosition = noodle.localPosition = new Vector3(1f, 0f, 0f);
		luth.noodles = new[] { noodle };
		luth.noodleRefs = new[] { refT };
		Camera.main.transform.position = new Vector3(0f, 0f, -10f);
		Scene.Visit<Luth>("Luth");
		Assert.Equal(4, R.get.saveManager.seenTuto);
		Game.Click(luth);
		Game.Run(1f);
		Assert.True(luth.onFocus);
		Input.mousePosition = Camera.main.WorldToScreenPoint(refT.position + refT.parent.up * 0.2f);
		Input.SetMouseButton(0, true);
		Game.Run(0.5f);
		Assert.True(noodle.localPosition.y > 0.05f);
		Input.SetMouseButton(0, false);
		Engine.Frame();
		Assert.True(luth.GetComponentInChildren<ParticleSystem>().isPlaying);
		Assert.Same(Sound("Luth", 3).clip, Sound("Luth", 3).lastOneShot);
		Assert.Equal(0.7f + 2f / 3f * 0.7f, Sound("Luth", 3).pitch, 1);
		Game.Run(1f);
		Assert.Equal(0f, noodle.localPosition.y, 2);
	}

	[Fact]
	public void J101_MantelclockTurnsTheDayOnAndBackToDusk()
	{
		Play("Mantelclock: Mantelclock\nclock: Animator");
		var clock = Scene.Visit<Mantelclock>("Mantelclock");
		Game.Click(clock);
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
}
