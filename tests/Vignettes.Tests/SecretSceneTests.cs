/*
 * Drives each secret scene through its zoomed view and checks that its motion, particles or screen
 * run while zoomed and stop, pause or return to rest after the back button. Zoom builds the
 * secret's scene, writes the save values, opens the secrets menu from Lamp, clicks the locket or
 * card and returns the SceneLocket that becomes zoomed. Back presses the quit button and steps one
 * frame, and Node finds a child of the scene by path. Each test passes Zoom a spec of child paths,
 * with component types after a colon, and reads those same paths back through Node. It runs game
 * time, asserts the motion, calls Back, then checks the state over more time.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The twelve secret scenes (ContentLocket/<secret>): a click on the found locket or card starts the scene, the back button resets it.
public class SecretSceneTests
{
	/// <summary>The secret is found (as a save holds it); on Lamp the player opens the secrets menu and clicks its locket or card.</summary>
	static T Zoom<T>(string name, bool card, string sceneSpec) where T : SceneLocket
	{
		// FrameSecretTests.Secret gets the secret name, the scene type's name, the card flag and
		// the path spec, so T must match the scene component named in the spec.
		Scene.Play(FrameSecretTests.Secret(name, typeof(T).Name, card, sceneSpec));
		R.get.saveManager.TutoProgress(4);
		// 99 is the value the other tests see once a secret is unlocked, such as Box and Petals
		// after opening. Tutorial progress and this value are written before the visit to Lamp, so
		// the menu is opened with them in place.
		R.get.saveManager.listSecrets[name] = 99;
		Scene.Visit<Lamp>("Lamp");
		R.get.uiManager.ClickSecret();
		// 1.5 s of game time pass between opening the menu and reading its displays.
		Game.Run(1.5f);
		var sm = R.get.uiManager.secretManager;
		// Cards and lockets are kept in separate dictionaries keyed by the secret name. The cast
		// lets both share one DisplaySecret variable, and a name missing from the chosen
		// dictionary fails here.
		DisplaySecret display = card ? (DisplaySecret)sm.listCards[name] : sm.listLockets[name];
		// Holding the left button through one frame while OnMouseOver is sent counts as the click.
		// The button is released after that frame, so later frames see no click.
		Input.SetMouseButton(0, true);
		display.SendMessage("OnMouseOver");
		Engine.Frame();
		Input.SetMouseButton(0, false);
		// The clicked display must be the one now zoomed, otherwise the scene returned below would
		// not be the one on show.
		Assert.Same(display, sm.secretZoom);
		// A T that differs from the scene component fails here with an invalid cast.
		return (T)display.scene;
	}

	/// <summary>The back button of the zoomed secret: QuitZoom resets the scene.</summary>
	static void Back()
	{
		R.get.uiManager.ButtonQuitLocket();
		// This one frame lets the reset take effect before the caller asserts on a paused or reset
		// state.
		Engine.Frame();
	}

	static Transform Node(SceneLocket s, string path) { return s.transform.Find(path); }

	[Fact]
	public void J140_SceneBoxTurnsTheBoxAfterItsTargetUntilReset()
	{
		var s = Zoom<SceneBox>("Box", false, "Scene/box\nScene/targetlook/look");
		var box = Node(s, "Scene/box");
		var look = Node(s, "Scene/targetlook/look");
		// The look target is placed 5 units ahead on local z, so that both the targetlook pitch
		// and the box's facing have to follow it.
		look.localPosition = new Vector3(0f, 0f, 5f);
		Game.Run(1f);
		Assert.InRange(Node(s, "Scene/targetlook").localEulerAngles.x, 29f, 32f);
		Assert.True(Vector3.Angle(box.forward, look.position - box.position) < 1f);
		Back();
		// The rotation is captured right after Back. A further second of game time must leave it
		// unchanged, which shows the turning stopped.
		var rot = box.rotation;
		Game.Run(1f);
		Assert.Equal(rot, box.rotation);
	}

	[Fact]
	public void J141_SceneCrystalballSpinsTheOrbitsAtGradedSpeedsAndPlaysItsParticles()
	{
		var s = Zoom<SceneCrystalball>("Ball", true, "Scene/orbits/inner\nScene/orbits/outer\nScene/sparkles: ParticleSystem");
		var sparkles = Node(s, "Scene/sparkles").GetComponent<ParticleSystem>();
		Game.Run(1f);
		// After 1 s the inner orbit reads about 10° and the outer about 35° on y, so the outer
		// turns roughly 3.5 times as fast.
		float inner = Node(s, "Scene/orbits/inner").localEulerAngles.y, outer = Node(s, "Scene/orbits/outer").localEulerAngles.y;
		Assert.InRange(inner, 9f, 11f);
		Assert.InRange(outer, 33f, 37f);
		Assert.True(sparkles.isPlaying);
		Back();
		Assert.False(sparkles.isPlaying);
		// Back stops the sparkles, and it also freezes the outer orbit, which half a second of
		// game time must leave as it is.
		var rot = Node(s, "Scene/orbits/outer").localRotation;
		Game.Run(0.5f);
		Assert.Equal(rot, Node(s, "Scene/orbits/outer").localRotation);
	}

	[Fact]
	public void J142_SceneFanBlowsWindAndPetalsUntilResetWhileTheHelixAlwaysSpins()
	{
		var s = Zoom<SceneFan>("Petals", false, "Scene/Fan/fanHelix\nScene/Fan/petals: ParticleSystem\nScene/Fan/wind: ParticleSystem");
		var wind = Node(s, "Scene/Fan/wind").GetComponent<ParticleSystem>();
		var petals = Node(s, "Scene/Fan/petals").GetComponent<ParticleSystem>();
		Assert.True(wind.isPlaying);
		Assert.True(petals.isPlaying);
		Back();
		// Back leaves these particles paused, whereas the crystal ball's sparkles are checked as
		// no longer playing.
		Assert.True(wind.isPaused);
		Assert.True(petals.isPaused);
		var helix = Node(s, "Scene/Fan/fanHelix");
		var rot = helix.localRotation;
		// The helix has no reset: 0.1 s after Back is already enough to change its rotation.
		Game.Run(0.1f);
		Assert.NotEqual(rot, helix.localRotation);
	}

	[Fact]
	public void J143_SceneMothsFlyAroundTheLampUntilReset()
	{
		var s = Zoom<SceneMoths>("Moths", false, "Scene/streetlight/mothCont/moth1: ParticleSystem\nScene/streetlight/mothCont/moth2: ParticleSystem");
		var moth = Node(s, "Scene/streetlight/mothCont/moth1");
		Game.Run(0.5f);
		Assert.True(moth.GetComponent<ParticleSystem>().isPlaying);
		Assert.NotEqual(Vector3.zero, moth.localPosition);
		// The moth must have left its origin yet stay within 1.6 units of its container's origin.
		Assert.InRange(Vector3.Distance(Vector3.zero, moth.localPosition), 0f, 1.6f);
		Back();
		Assert.True(moth.GetComponent<ParticleSystem>().isPaused);
		var pos = moth.localPosition;
		Game.Run(1f);
		Assert.Equal(pos, moth.localPosition);
	}

	[Fact]
	public void J144_SceneOrchestraDancesAndResetRestoresTheTransforms()
	{
		// The orchestra's folks, instruments and spectators arrays are wired before the scene
		// wakes. The instrument is scaled to 1.445 so that the reset has a scale other than one to
		// restore.
		Scene.BeforeWake = () =>
		{
			var o = GameObject.Find("ContentLocket").transform.Find("Cockle").GetComponent<SceneOrchestra>();
			o.folks = new[] { Node(o, "Scene/folk") }; o.instruments = new[] { Node(o, "Scene/instrument") }; o.spectators = new[] { Node(o, "Scene/spectator") };
			o.instruments[0].localScale = Vector3.one * 1.445f;
		};
		var s = Zoom<SceneOrchestra>("Cockle", false, "Scene/folk\nScene/instrument\nScene/spectator");
		Transform folk = Node(s, "Scene/folk"), instrument = Node(s, "Scene/instrument"), spectator = Node(s, "Scene/spectator");
		Game.Run(0.4f);
		Assert.NotEqual(Quaternion.identity, folk.localRotation);
		Assert.True(folk.localScale.y > 1.05f);
		Assert.True(instrument.localScale.z > 1.445f);
		Assert.NotEqual(Quaternion.identity, spectator.localRotation);
		Back();
		Game.Run(0.5f);
		Assert.Equal(Quaternion.identity, folk.localRotation);
		Assert.Equal(Vector3.one, folk.localScale);
		Assert.Equal(Vector3.one * 1.445f, instrument.localScale);
		// The spectator's reset target is Euler(0, 180, 180) rather than identity, while the folk
		// returns to identity and unit scale.
		Assert.Equal(Quaternion.Euler(0f, 180f, 180f), spectator.localRotation);
	}

	[Fact]
	public void J146_SceneRocketAstronautWavesUntilReset()
	{
		var s = Zoom<SceneRocket>("Rocket", false, "Scene/astronaut/astronaut_arm");
		var arm = Node(s, "Scene/astronaut/astronaut_arm");
		Game.Run(0.1f);
		Assert.InRange(arm.localEulerAngles.x, 1f, 29.5f);
		Back();
		// 1.3 s after Back let the wave settle. Then the arm's x angle must read 0, to one decimal
		// place, at each of 15 checks 0.1 s apart, covering 1.5 s.
		Game.Run(1.3f);
		for (int i = 0; i < 15; i++)
		{
			Assert.Equal(0f, arm.localEulerAngles.x, 1);
			Game.Run(0.1f);
		}
	}

	[Fact]
	public void J147_SceneSkullSwaysAndChattersUntilResetClosesTheMaw()
	{
		var s = Zoom<SceneSkull>("Skull", true, "Scene/skull/maw\nScene/skull/jewelRight\nScene/skull/jewelLeft");
		var maw = Node(s, "Scene/skull/maw");
		var eye = Node(s, "Scene/skull/jewelRight");
		Game.Run(0.1f);
		Assert.True(maw.localEulerAngles.x > 1f);
		Assert.True(Node(s, "Scene/skull").localEulerAngles.y > 1f);
		Back();
		// The jewel's position is taken right after Back. Half a second later the maw must be
		// closed to identity and the jewel must not have moved.
		var pos = eye.localPosition;
		Game.Run(0.5f);
		Assert.Equal(Quaternion.identity, maw.localRotation);
		Assert.Equal(pos, eye.localPosition);
	}

	[Fact]
	public void J148_SceneSpiderDartsThePupilsAndBlinksUntilReset()
	{
		var s = Zoom<SceneSpider>("Spider", false, "Scene/spider/pupils\nScene/spider/eyes/eye");
		var pupils = Node(s, "Scene/spider/pupils");
		var eye = Node(s, "Scene/spider/eyes/eye");
		Game.Run(0.1f);
		// 0.1 s in, the eye's y scale is below 1, so a blink is under way.
		Assert.True(eye.localScale.y < 1f);
		Game.Run(0.5f);
		Assert.NotEqual(Vector3.zero, pupils.position);
		Back();
		Game.Run(1f);
		// The position is taken 1 s after Back. The 4.5 s that follow must not move the pupils.
		var pos = pupils.position;
		Game.Run(4.5f);
		Assert.Equal(pos, pupils.position);
	}

	[Fact]
	public void J149_SceneSummonWavesTheGhostsAndPlaysItsParticlesUntilReset()
	{
		var s = Zoom<SceneSummon>("Summon", true, "Scene/ghostSpinLocket/ring/ghost1/face\nScene/ghostSpinLocket/ring/ghost2/face\nScene/centerScene\nScene/mist: ParticleSystem");
		var ghost = Node(s, "Scene/ghostSpinLocket/ring/ghost1");
		var mist = Node(s, "Scene/mist").GetComponent<ParticleSystem>();
		Assert.True(mist.isPlaying);
		// Half a second of ghost motion must change the ghost's z. After Back, the same interval
		// must leave it fixed.
		var z = ghost.localPosition.z;
		Game.Run(0.5f);
		Assert.NotEqual(z, ghost.localPosition.z);
		Back();
		Assert.False(mist.isPlaying);
		z = ghost.localPosition.z;
		Game.Run(0.5f);
		Assert.Equal(z, ghost.localPosition.z);
	}

	[Fact]
	public void J150_SceneTVShowsTheLocketFeedOnItsScreenUntilReset()
	{
		var s = Zoom<SceneTV>("TV", false, "Scene/TV/TVscreen: MeshRenderer");
		var screen = Node(s, "Scene/TV/TVscreen").GetComponent<MeshRenderer>();
		// While zoomed, the screen's material shows the first render texture. Back clears it to
		// null.
		Assert.Same(R.get.listRenderTex[0], screen.material.mainTexture);
		Back();
		Assert.Null(screen.material.mainTexture);
	}

	[Fact]
	public void J151_SceneTrumpetPlaysAndLoopsTheSnakeUntilResetIdlesIt()
	{
		Scene.BeforeWake = () => // both states loop (their clips, set in the scene)
		{
			// Infinite clip lengths keep each state running, so no state can end on its own during
			// the test.
			var clips = GameObject.Find("ContentLocket/Trumpet/Scene/trumpetholder/trumpetOld").GetComponent<Animator>().clipLengths;
			clips["AnimPlay"] = clips["Idle"] = float.PositiveInfinity;
		};
		var s = Zoom<SceneTrumpet>("Trumpet", false, "Scene/trumpetholder/trumpetOld: Animator\nScene/centersnake/trail: TrailRenderer");
		var anim = Node(s, "Scene/trumpetholder/trumpetOld").GetComponent<Animator>();
		var snake = Node(s, "Scene/centersnake");
		Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("AnimPlay"));
		Game.Run(0.5f);
		Assert.NotEqual(Quaternion.identity, snake.localRotation);
		Back();
		Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
		var rot = snake.localRotation;
		Game.Run(0.5f);
		Assert.Equal(rot, snake.localRotation);
	}
}
