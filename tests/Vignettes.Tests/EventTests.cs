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

	static T Find<T>(string path) where T : Component { return GameObject.Find(path).GetComponent<T>(); }

	/// <summary>The focus and quit-focus sounds the scene assigns to SoundManager.</summary>
	static void FocusSounds()
	{
		R.get.sound.focusObject = R.get.sound.gameObject.AddComponent<AudioSource>();
		R.get.sound.unfocusObject = R.get.sound.gameObject.AddComponent<AudioSource>();
		R.get.sound.tapButton = R.get.sound.gameObject.AddComponent<AudioSource>();
	}

	[Fact]
	public void J47_CrownStartsTheKaleidoscopeFocusHidesItQuitStopsIt()
	{
		Scene.Play(Crown);
		var bg = Find<MeshRenderer>("Main Camera/KaleiBackground");
		bg.sharedMaterial = new Material();
		FocusSounds();
		var crown = Scene.Visit<Crown>("Crown");
		var em = R.get.eventManager;
		var cam = Find<Camera>("Kalei/KaleiCamera");
		var fx = cam.GetComponent<KaleidoscopeEffect>();
		var cube = GameObject.Find("Kalei/KaleiCube").transform;
		Assert.True(em.isKaleiOn);
		Assert.True(bg.enabled && cam.enabled);
		Assert.NotNull(R.get.renderTex2048);
		Assert.Same(R.get.renderTex2048, cam.targetTexture);
		Assert.Same(R.get.renderTex2048, bg.sharedMaterial.mainTexture);
		Assert.Equal(6, fx.number);
		Assert.Equal(0.3f, fx.radius, 3);
		Assert.Equal(8.1f, cube.localScale.x, 2);
		Assert.False(cube.parent.Find("KaleiCubeSpooky").gameObject.activeSelf);
		var turn = cube.localRotation;
		Game.Run(1f);
		Assert.NotEqual(turn, cube.localRotation);
		// focus: the kaleidoscope goes behind, the cube stops where it is
		crown.SetFocus();
		Game.Run(0.5f);
		Assert.Equal(0.15f, fx.radius, 3);
		Assert.Equal(9f, cube.localScale.x, 2);
		turn = cube.localRotation;
		Game.Run(0.5f);
		Assert.Equal(turn, cube.localRotation);
		R.get.uiManager.ButtonQuitFocus();
		Game.Run(0.5f);
		Assert.Equal(0.3f, fx.radius, 3);
		// the mirror breaks it: back to day
		em.QuitKalei();
		Game.Run(0.7f);
		Assert.False(em.isKaleiOn);
		Assert.False(bg.enabled || cam.enabled);
		Assert.Equal(0, R.get.paletteManager.currentPalette);
		Assert.Equal(new Vector3(0.87f, -0.59f, 6f), cube.localPosition);
	}

	[Fact]
	public void J48_HourglassGrainsGrowTheCircleToKaleiAndBackToDay()
	{
		Scene.Play(Hourglass);
		Game.Run(1f);
		Find<MeshRenderer>("Main Camera/CircleBackground").bounds = new Bounds(Vector3.zero, Vector3.one);
		R.get.paletteManager.SetPalette(0);
		var glass = Scene.Visit<global::Hourglass>("Hourglass");
		var circle = Find<MeshRenderer>("Main Camera/CircleBackground");
		var grains = glass.GetComponentsInChildren<SableHourglass>();
		var top = new GameObject("top").AddComponent<BoxCollider>(); top.gameObject.tag = "TriggerObject1";
		var bottom = new GameObject("bottom").AddComponent<BoxCollider>(); bottom.gameObject.tag = "TriggerObject2";
		Assert.True(glass.listLinks[2].okSwitch);
		grains[0].SendMessage("OnTriggerEnter", top);
		Game.Run(0.3f);
		Assert.True(circle.enabled);
		Assert.False(glass.listLinks.Take(3).Any(l => l.okSwitch));
		float half = circle.transform.localScale.x;
		grains[1].SendMessage("OnTriggerEnter", top);
		Game.Run(0.3f);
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
		Game.Click(bulb);
		Assert.Equal(1, R.get.paletteManager.currentPalette);
		Assert.False(lit.enabled);
		Assert.True(lamp.listLinks[1].okSwitch && !lamp.listLinks[3].okSwitch);
		Assert.True(R.get.sound.Get("Bulb", 4).isPlaying);
		Assert.True(fade.color.a > 0.9f);
		Game.Run(0.7f);
		Assert.True(fade.color.a < 0.01f);
		Game.Click(bulb);
		Assert.Equal(0, R.get.paletteManager.currentPalette);
		Assert.True(lit.enabled);
		Assert.True(lamp.listLinks[3].okSwitch && !lamp.listLinks[1].okSwitch);
		Game.Click(bulb);
		Game.Click(bulb);
		Assert.Equal(4, R.get.paletteManager.currentPalette);
		Assert.True(lamp.listLinks[2].okSwitch && !lamp.listLinks[1].okSwitch && !lamp.listLinks[3].okSwitch);
		Assert.True(R.get.sound.Get("Bulb", 5).isPlaying);
	}

	[Fact]
	public void J55_CatFadesTheNightGradientInAndLeavingSignallightFadesItOut()
	{
		Scene.Play("Cat: Cat Animator", "Signallight: Signallight\nlight1: MeshRenderer\nlight2: MeshRenderer\nlight3: MeshRenderer");
		var gradient = Find<MeshRenderer>("Main/NightGradient/nightGradient");
		Assert.False(gradient.enabled);
		Scene.Visit<Cat>("Cat");
		Assert.True(gradient.enabled);
		Assert.Equal(1f, gradient.material.color.a, 2);
		Scene.Visit<Signallight>("Signallight");
		Scene.Visit<Bulb>("Bulb");
		Assert.False(gradient.enabled);
		Assert.Equal(0f, gradient.material.color.a, 2);
	}
}
