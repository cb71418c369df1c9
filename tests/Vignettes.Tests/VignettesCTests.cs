using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class VignettesCTests
{
	static AudioSource S(string name, int n) { return R.get.sound.Get(name, n); }

	/// <summary>The menu sounds set in the scene's inspector that these jobs play (focus, buttons, secret feedback, letters).</summary>
	static void Sounds()
	{
		var s = R.get.sound;
		var g = new GameObject("MenuSounds");
		foreach (var f in typeof(SoundManager).GetFields().Where(f => f.FieldType == typeof(AudioSource)))
		{
			var a = g.AddComponent<AudioSource>();
			a.clip = new AudioClip();
			f.SetValue(s, a);
		}
	}

	/// <summary>A private inspector field ([SerializeField]) set as the scene would.</summary>
	static void Set(object o, string field, object value)
	{
		o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value);
	}

	/// <summary>A SeasideFolk at path p: legs, 4 heads (then Head and Face), 3 eyes and 4 mouths, as SeasideFolk.Init reads them.</summary>
	static string Folk(string p)
	{
		var parts = new[] { ": SeasideFolk", "/Legs: SkinnedMeshRenderer", "/Head/H0: MeshRenderer", "/Head/H1: MeshRenderer", "/Head/H2: MeshRenderer", "/Head/H3: MeshRenderer",
			"/Head/Head: MeshRenderer", "/Head/Face/E0: MeshRenderer", "/Head/Face/E1: MeshRenderer", "/Head/Face/E2: MeshRenderer",
			"/Head/Face/M0: MeshRenderer", "/Head/Face/M1: MeshRenderer", "/Head/Face/M2: MeshRenderer", "/Head/Face/M3: MeshRenderer" };
		return string.Join("\n", parts.Select(x => p + x));
	}

	static void Drag(float x, float y, float seconds)
	{
		Input.SetMouseButton(0, true);
		Input.SetAxis("Mouse X", x);
		Input.SetAxis("Mouse Y", y);
		Game.Run(seconds);
		Input.SetAxis("Mouse X", 0f);
		Input.SetAxis("Mouse Y", 0f);
		Input.SetMouseButton(0, false);
	}

	static bool Near(Quaternion a, Quaternion b) { return Quaternion.Angle(a, b) < 0.5f; }

	[Fact]
	public void J115_PocketknifeOpensTheNextBladeFreezingTheSwitchAndClosesAgain()
	{
		Scene.Play("Pocketknife: Pocketknife\nblade: MeshFilter MeshRenderer");
		var knife = Scene.Visit<Pocketknife>("Pocketknife");
		knife.blades = new[] { new Mesh(), new Mesh() };
		var blade = knife.transform.Find("blade");
		Game.Click(knife);
		Game.Run(0.3f);
		Assert.Same(knife.blades[0], blade.GetComponent<MeshFilter>().mesh);
		Assert.True(Near(Quaternion.Euler(0, 1, 0), blade.localRotation));
		Assert.True(R.get.objHolder.noSwitch);
		Assert.True(S("Pocketknife", 3).isPlaying);
		Game.Click(knife);
		Game.Run(0.3f);
		Assert.True(Near(Quaternion.Euler(0, -180, 0), blade.localRotation));
		Assert.False(R.get.objHolder.noSwitch);
		Assert.True(S("Pocketknife", 4).isPlaying);
		Game.Click(knife);
		Assert.Same(knife.blades[1], blade.GetComponent<MeshFilter>().mesh);
	}

	[Fact]
	public void J117_RadiolariaAllBubblesPoppedGivesTheCockleStepAndTheFolkSwims()
	{
		Scene.Play("Radiolaria: Radiolaria SphereCollider\nbumpers/b0: MeshRenderer SphereCollider RadiolariaBumper\nbumpers/b1: MeshRenderer SphereCollider RadiolariaBumper\n" +
			"bumpers/b2: MeshRenderer SphereCollider RadiolariaBumper\nbumpers/b3: MeshRenderer SphereCollider RadiolariaBumper\npop: ParticleSystem\nfail: ParticleSystem\n" + Folk("SeasideFolk"));
		Sounds();
		var radio = Scene.Visit<Radiolaria>("Radiolaria");
		Set(radio, "popParticles", radio.transform.Find("pop").GetComponent<ParticleSystem>());
		Set(radio, "FailParticles", radio.transform.Find("fail").GetComponent<ParticleSystem>());
		var bumpers = radio.GetComponentsInChildren<RadiolariaBumper>();
		Game.Click(radio);
		Assert.True(radio.onFocus);
		int shown = 0;
		for (int f = 0; f < 60 * 30 && R.get.saveManager.saveCockle[0] == 0; f++)
		{
			Engine.Frame();
			foreach (var b in bumpers.Where(b => !b.isFree)) { shown++; b.SendMessage("OnMouseDown"); }
		}
		Assert.Equal(25, shown);
		Assert.Equal(1, R.get.saveManager.saveCockle[0]);
		Assert.True(S("Radiolaria", 6).isPlaying);
		Game.Run(8f);
		Assert.False(radio.onFocus);
		Assert.False(radio.transform.Find("SeasideFolk").gameObject.activeSelf);
	}

	[Fact]
	public void J118_RingClickCyclesItsThreeJewels()
	{
		Scene.Play("Ring: Ring\nring_jewel0: MeshRenderer\nring_jewel1: MeshRenderer\nring_jewel2: MeshRenderer\nsparkles: ParticleSystem");
		var ring = Scene.Visit<Ring>("Ring");
		var jewels = Enumerable.Range(0, 3).Select(i => ring.transform.Find("ring_jewel" + i).GetComponent<MeshRenderer>()).ToArray();
		Game.Click(ring);
		Assert.Equal(new[] { false, true, false }, jewels.Select(j => j.enabled));
		Assert.True(ring.transform.Find("sparkles").GetComponent<ParticleSystem>().isPlaying);
		Assert.True(S("Ring", 3).isPlaying);
		Game.Click(ring);
		Game.Click(ring);
		Assert.Equal(new[] { true, false, false }, jewels.Select(j => j.enabled));
	}

	[Fact]
	public void J119_RoadmapStepsTheCursorByTheCompassAndOpensTheSpookyLinksAtTwoThree()
	{
		Scene.Play("Roadmap: Roadmap SkinnedMeshRenderer BoxCollider\nroadMapCenter\nroadMapTexture: SkinnedMeshRenderer",
			"+ContentRoadmap/CursorPosition/SpriteCursor1: SpriteRenderer\nContentRoadmap/CursorPosition/SpriteCursor2: SpriteRenderer\nContentRoadmap/WitchHouse: SpriteRenderer\nContentRoadmap/Camera: Camera");
		Sounds();
		var map = Scene.Visit<Roadmap>("Roadmap");
		var ev = R.get.eventManager;
		ev.ActivateAventureZone("meadow");
		var cursor = GameObject.Find("ContentRoadmap/CursorPosition").transform;
		ev.ChangeCompassPosition(0); // north: (1,1) -> (1,2), the mountain
		Game.Click(map);
		Assert.True(map.onFocus);
		Game.Run(4f);
		Assert.True(Vector3.Distance(new Vector3(-2.5f, 2.5f, -0.1f), cursor.localPosition) < 0.01f);
		Assert.Equal("mountain", ev.currentAventureName);
		Assert.Equal(new[] { true, true, false, false }, map.listLinks.Skip(1).Select(l => l.okSwitch));
		R.get.uiManager.ButtonQuitFocus();
		Game.Run(0.6f);
		Assert.False(map.onFocus);
		Assert.Equal(2, ev.onAventure);
		ev.ChangeCompassPosition(1); // north-east: (2,3), the witch's house
		Game.Click(map);
		Game.Run(4f);
		Assert.True(Vector3.Distance(new Vector3(2.5f, 7.5f, -0.1f), cursor.localPosition) < 0.01f);
		Assert.Equal(new[] { false, false, true, true }, map.listLinks.Skip(1).Select(l => l.okSwitch));
	}

	[Fact]
	public void J120_RoseruinSpunTearsOffAPetalAndSetsTheSpinnersTurning()
	{
		Scene.Play("Roseruin: Roseruin\ncenterFlyingPetals/a\ncenterFlyingPetals/b\ncenterFlyingPetals/c\npetals/p0: roseFreePetal\npetals/p1: roseFreePetal");
		var rose = Scene.Visit<Roseruin>("Roseruin");
		var petal = rose.transform.Find("petals/p0");
		var spinner = rose.transform.Find("centerFlyingPetals/a");
		Input.SetMouseButton(0, true);
		Input.SetAxis("Mouse X", 3f);
		Input.SetAxis("Mouse Y", 3f);
		for (int f = 0; f < 60 * 20 && petal.localScale.x == 1f; f++) Engine.Frame();
		Drag(0f, 0f, 0f);
		Assert.Same(rose, R.get.objHolder.currentObject);
		Assert.True(petal.localScale.x < 1f);
		Assert.False(Near(Quaternion.identity, spinner.localRotation));
		Game.Run(1.5f);
		Assert.False(petal.gameObject.activeSelf);
	}

	[Fact]
	public void J121_RosezenithStemLagsBehindTheTurnAndSettles()
	{
		Scene.Play("Rosezenith: Rosezenith\nrose/roseBaseBone");
		var rose = Scene.Visit<Rosezenith>("Rosezenith");
		var stem = rose.transform.Find("rose/roseBaseBone");
		Drag(3f, 3f, 0.5f);
		Assert.True(Quaternion.Angle(stem.parent.rotation, stem.rotation) > 1f);
		Game.Run(3f);
		Assert.True(Near(stem.parent.rotation, stem.rotation));
	}

	[Fact]
	public void J122_RoundcaseOpensItsLidInFocusAndThenLaunchesSocks()
	{
		Scene.Play();
		Sounds();
		var rc = Scene.Visit<Roundcase>("Roundcase");
		Game.Click(rc);
		Game.Run(0.5f);
		Assert.True(rc.onFocus);
		Assert.True(Near(Quaternion.Euler(0, -100, 0), rc.transform.Find("roundcase/lid").localRotation));
		Assert.True(S("Roundcase", 3).isPlaying);
		Game.Click(rc);
		var sock = Object.FindObjectsOfType<Sock>().Single();
		Assert.True(sock.hasBeenLaunched);
		Assert.False(sock.rig.isKinematic);
		Assert.True(sock.mesh.enabled);
		Assert.True(S("Roundcase", 5).isPlaying);
	}

	[Fact]
	public void J123_SignallightBlinksRedThenTurnsGreen()
	{
		Scene.Play("Signallight: Signallight\nlight1: MeshRenderer\nlight2: MeshRenderer\nlight3: MeshRenderer");
		var sig = Scene.Visit<Signallight>("Signallight");
		var l = Enumerable.Range(1, 3).Select(i => sig.transform.Find("light" + i).GetComponent<MeshRenderer>()).ToArray();
		Assert.Equal(new[] { true, false, false }, l.Select(m => m.enabled));
		Game.Run(0.7f);
		Assert.Equal(new[] { false, true, false }, l.Select(m => m.enabled));
		Game.Run(11f);
		Assert.Equal(new[] { false, false, true }, l.Select(m => m.enabled));
	}

	[Fact]
	public void J124_SkullTakesBothJewelsThenLaughsAndUnlocksItsSecret()
	{
		Scene.Play("Skull: Skull\nskull_normal: MeshRenderer\nskull_sad: MeshRenderer\nskull_evil: MeshRenderer\nleftEye\nrightEye\njewelLeft/gem: MeshRenderer\njewelRight/gem: MeshRenderer\nmaw",
			"+Canvas/PanelUnlockLocket/SpinnyIcon/Symbol/Skull: MeshRenderer");
		Sounds();
		var ev = R.get.eventManager;
		ev.activePotion = 3;
		var skull = Scene.Visit<Skull>("Skull");
		Assert.True(skull.transform.Find("skull_evil").GetComponent<MeshRenderer>().enabled);
		Assert.False(skull.transform.Find("skull_normal").GetComponent<MeshRenderer>().enabled);
		// no jewel yet: the maw opens and shuts the links
		Game.Click(skull);
		Game.Run(0.4f);
		Assert.True(Near(Quaternion.Euler(23, 0, 0), skull.transform.Find("maw").localRotation));
		Assert.False(skull.listLinks[0].okSwitch || skull.listLinks[1].okSwitch);
		Game.Click(skull);
		Assert.True(skull.listLinks[0].okSwitch && skull.listLinks[1].okSwitch);
		Assert.True(S("Skull", 4).isPlaying);
		// the crown's and the microscope's jewels, then the laugh
		ev.hasJewelCrown = true;
		ev.hasJewelMicroscope = true;
		Game.Click(skull);
		Game.Run(2.7f);
		Assert.True(skull.transform.Find("jewelLeft/gem").GetComponent<MeshRenderer>().enabled);
		Assert.False(skull.transform.Find("jewelRight/gem").GetComponent<MeshRenderer>().enabled);
		Game.Click(skull);
		Game.Run(2.7f);
		Assert.True(skull.transform.Find("jewelRight/gem").GetComponent<MeshRenderer>().enabled);
		Assert.True(S("Skull", 5).isPlaying);
		Assert.Equal(0, R.get.saveManager.listSecrets["Skull"]);
		Game.Click(skull);
		Assert.True(S("Skull", 6).isPlaying);
		Game.Run(3f);
		Assert.Equal(99, R.get.saveManager.listSecrets["Skull"]);
	}
}
