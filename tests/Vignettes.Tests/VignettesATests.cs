using System.Linq;
using UnityEngine;
using Xunit;

public class VignettesATests
{
	/// <summary>The menu sounds that the scene sets in the inspector (focus, unfocus, tap, secret unlocked).</summary>
	static void MenuSounds()
	{
		var s = R.get.sound;
		s.focusObject = s.gameObject.AddComponent<AudioSource>();
		s.unfocusObject = s.gameObject.AddComponent<AudioSource>();
		s.tapButton = s.gameObject.AddComponent<AudioSource>();
		s.unlockNewSecret = s.gameObject.AddComponent<AudioSource>();
	}

	/// <summary>The icon that the unlock panel spins for this secret.</summary>
	static string UnlockIcon(string secret)
	{
		return "+Canvas/PanelUnlockLocket/SpinnyIcon/Symbol/" + secret + ": MeshRenderer";
	}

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
		MenuSounds();
		var astro = Scene.Visit<Astrolabe>("Astrolabe");
		Assert.True(astro.listLinks[2].okSwitch);
		Game.Click(astro);
		Game.Run(0.5f);
		Input.SetMouseButton(0, true);
		Input.SetAxis("Mouse X", -5f);
		Game.Run(2f);
		Input.SetAxis("Mouse X", 0f);
		Input.SetMouseButton(0, false);
		Engine.Frame();
		Assert.True(R.get.paletteManager.gradientMat.GetFloat("_lerpVal") < -0.82f);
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
		Scene.Play("Binoculars: Binoculars BoxCollider\nscalePosRef\nbinocularModel: SphereCollider",
			"+MoonLandingAnim/cam: Camera\nMoonLandingAnim/peephole: SkinnedMeshRenderer\nMoonLandingAnim/rocket/body: MeshRenderer\nMoonLandingAnim/flag\nMoonLandingAnim/moon: MoonLandingDetect BoxCollider");
		MenuSounds();
		var anim = GameObject.Find("MoonLandingAnim").transform;
		var cam = anim.Find("cam").GetComponent<Camera>();
		var body = anim.Find("rocket/body").GetComponent<MeshRenderer>();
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
		Game.Run(9f);
		Assert.Equal(0.28f, anim.Find("rocket").localScale.x, 3);
		Assert.Equal(90f, anim.Find("flag").localEulerAngles.y, 1);
		Assert.True(Sound("Binoculars", 6).isPlaying);
		Assert.Equal(1, R.get.saveManager.listSecrets["Rocket"]);
	}

	[Fact]
	public void J69_BookTurnedThroughPastesTheThreeSelfiesAndUnlocksThePhotoCamera()
	{
		var text = string.Join("\n", new[] { "book_back/book_cover2", "book_back/book_page1", "book_back/book_page2" }.SelectMany(p =>
			Enumerable.Range(1, 4).Select(i => p + "/Text/line" + i + ": LineRenderer\n" + p + "/Text/line" + i + "/cursor\n" + p + "/Text/line" + i + "/goal")));
		Scene.Play("Book: Book BoxCollider\nbook_back/book_cover1/locketarm/locket\nbook_back/book_cover1/markerSelfie\nbook_back/book_page1/markerSelfie\nbook_back/book_page2/markerSelfie\nphoto/picture: MeshRenderer\n" + text,
			UnlockIcon("PhotoCamera"));
		MenuSounds();
		var save = R.get.saveManager;
		foreach (var zone in new[] { "meadow", "forest", "mountain" }) save.saveSelfie[zone] = true;
		R.get.eventManager.ActivateAventureZone("meadow");
		var book = Scene.Visit<Book>("Book");
		Assert.Equal(2, R.get.eventManager.onAventure);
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
		Scene.Visit<Boot>("Boot");
		Assert.Equal(2, R.get.eventManager.onAventure);
	}

	[Fact]
	public void J71_BowlInTheTutorialShowsThePulsingMapButtonAndHoldsTheLinks()
	{
		Scene.Play("Bowl: Bowl");
		R.get.saveManager.seenTuto = 1;
		var button = R.get.uiManager.transform.Find("PanelMenu/ButtonMap");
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
			string.Join("\n", new[] { "high", "low" }.SelectMany(h => Enumerable.Range(1, 3).Select(i => "roundBox/roundBox_bottom/lys/lys_base/lys_" + h + "petal" + i))),
			UnlockIcon("Box"));
		MenuSounds();
		R.get.saveManager.listSecrets["Box"] = 1;
		var box = Scene.Visit<Box>("Box");
		Game.Click(box);
		Assert.True(Sound("Box", 4).isPlaying);
		Game.Run(5f);
		Assert.False(R.get.objHolder.freezed);
		Game.Click(box);
		Game.Run(2f);
		Assert.Equal(99, R.get.saveManager.listSecrets["Box"]);
		Assert.True(Sound("Box", 5).isPlaying);
		Assert.False(box.listLinks[0].okSwitch);
		Assert.True(R.get.objHolder.noSwitch);
		Assert.Equal(1f, box.transform.Find("roundBox/roundBox_bottom/lys").localScale.x, 3);
		Assert.Equal(-3f, box.transform.Find("roundBox/roundBox_top").localPosition.x, 3);
	}

	[Fact]
	public void J74_BulbCyclesNightDayNightThenTheSecretDay()
	{
		Scene.Play();
		var bulb = Scene.Visit<Bulb>("Bulb");
		int[] palettes = { 1, 0, 1, 4 };
		int[] loops = { 4, 2, 4, 5 };
		for (int i = 0; i < 4; i++)
		{
			Game.Click(bulb);
			Assert.Equal(palettes[i], R.get.paletteManager.currentPalette);
			Assert.Same(Sound("Bulb", loops[i]), bulb.currentLoop);
			Assert.True(bulb.currentLoop.isPlaying);
		}
		Assert.Equal(4, Sound("Bulb", 3).playCount);
	}
}
