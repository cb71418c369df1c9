/*
 * Boot rebuilds the whole scene from text on each call. It clears the engine and R.get, builds and
 * registers each vignette prefab along with the defaults in Always, and writes a map cut down to
 * them. It then creates the manager, camera, canvas and effect roots, and wakes R on an inactive
 * host only once all of that exists. The spec strings follow Game.Build's grammar, so several
 * lines sharing a path reuse one node, and a line with no colon makes a bare node. Play, Tap and
 * Visit play frames through Game.Run on a booted scene, while BeforeWake is a static hook that a
 * caller sets between boots.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Linq;
using UnityEngine;

// Unity's part: the scene "newproto" as far as the game's code looks it up by name (the managers that R.Awake finds
// and initialises) and the vignettes' prefabs, built from the children their code looks up. The scene and the prefabs
// are Unity assets that are not in the repository. Used by the start (Program.cs) and the tests.
public static class Scene
{
	/// <summary>
	/// These are the map tags that get a frame page under PanelTestCadre and a camera and art under
	/// ContentCadre. A vignette whose tag is not listed gets no art nodes.
	/// </summary>
	public static readonly string[] Zones = { "Base", "Chill", "Kalei", "Secret", "Astrolabe", "Travel", "Spooky", "Seaside" };

	/// <summary>
	/// Each letter has a BoxCollider because Game.Hit lets mouse messages reach TapTitle only when
	/// an enabled collider is present.
	/// </summary>
	public const string Title = "Title: Title\nletters/A: MeshRenderer TapTitle BoxCollider\nletters/B: MeshRenderer TapTitle BoxCollider";
	public const string Lamp = "Lamp: Lamp Animator\nlamp_toplit: MeshRenderer\nlamp_unlit: MeshRenderer";
	public const string Bulb = "Bulb: Bulb";
	public const string Candle = "Candle: Candle BoxCollider\nparticleFlame: ParticleSystem\nparticleFume: ParticleSystem";
	/// <summary>
	/// A line with no colon only makes nodes: "roundcase/lid/lock" creates roundcase, lid and lock
	/// nested in that order, and the sock line reuses the existing roundcase node.
	/// </summary>
	public const string Roundcase = "Roundcase: Roundcase\nroundcase/lid/lock\nroundcase/socks/sock: Rigidbody MeshRenderer BoxCollider Sock";
	/// <summary>
	/// Program counts a boot as successful when currentObject ends up as this Tuto1 component. The
	/// four plates are bare children.
	/// </summary>
	public const string Tuto1 = "Tuto1: Tuto1\nplate1\nplate2\nplate3\nplate4";
	public const string Paperboat = "Paperboat: Paperboat\npaperboat_1: MeshRenderer\npaperboat_2: MeshRenderer\npaperboat_3: MeshRenderer\npaperboat_4: MeshRenderer\npaperboat_5: MeshRenderer\nsparkles: ParticleSystem";
	/// <summary>The vignettes that the shared paths (loading, ResetEvents, GoHome, the day and the night) reach by name.</summary>
	public static readonly string[] Always = { Title, Lamp, Bulb, Candle, Roundcase, Paperboat };

	/// <summary>Boots, plays the loading through and taps: the title is shown, as after a launch.</summary>
	public static R Play(params string[] vignettes)
	{
		// With no arguments, only the vignettes in Always are built.
		var r = Boot(vignettes);
		// At the default dt of 1/60 this is 180 frames, the same time Program gives the loading
		// screen before it taps.
		Game.Run(3f);
		Tap();
		return r;
	}

	/// <summary>The first tap on the loading screen, then the time the title takes to come.</summary>
	public static void Tap()
	{
		// The button is held down for exactly one frame, so a script polling Input sees it pressed
		// once, and it is released before the wait starts.
		Input.SetMouseButton(0, true);
		Engine.Frame();
		Input.SetMouseButton(0, false);
		// This is 150 frames: t grows by 1/60 until it is no longer below 2.5 - 1e-4, which
		// happens after the 150th step.
		Game.Run(2.5f);
	}

	/// <summary>Runs once, just before R wakes, for what a scene or prefab sets in the inspector (cleared by each Boot).</summary>
	public static System.Action BeforeWake;

	/// <summary>The menu sounds that SoundManager's inspector names.</summary>
	static readonly string[] MenuSounds = { "tapButton", "openAnyMenu", "closeAnyMenu", "openMap", "closeMap", "loopFrameMenu", "loopSecretMenu", "loopSnake",
		"openLocket", "closeLocket", "zoomLocket", "quitZoomLocket", "swipeFrame", "creditsSong", "focusObject", "unfocusObject", "unlockNewSecret" };
	/// <summary>
	/// Each secret becomes a MeshRenderer child of PanelUnlockLocket/SpinnyIcon/Symbol in
	/// CanvasSpec.
	/// </summary>
	static readonly string[] Secrets = { "Moths", "Petals", "Trumpet", "Rocket", "Spider", "Box", "PhotoCamera", "TV", "Ball", "Skull", "Summon", "Cockle" };

	/// <summary>Brings a vignette in as ChangeObject does (its OnStart runs) and lets its entry settle.</summary>
	public static T Visit<T>(string name) where T : ObjectBase
	{
		// getID turns the name into the id that ChangeObject takes. The name must be a built
		// vignette or a link target that Boot added.
		R.get.objHolder.ChangeObject(R.get.getID[name], Vector3.zero);
		Game.Run(1f);
		// The cast throws if the current vignette after those 60 frames is not a T, for example
		// when the change did not happen.
		return (T)R.get.objHolder.currentObject;
	}

	/// <summary>Boots the scene with these vignettes: each is "Name: Types" then its children, one "path: Types" a line;
	/// an entry that starts with "+" adds scene objects instead ("+Root/path: Types" lines).</summary>
	public static R Boot(params string[] vignettes)
	{
		// Both resets are needed so that tweens, objects and the R singleton from an earlier boot
		// do not leak into this one.
		Engine.Reset();
		R.get = null;
		// Each boot gets a new, uniquely named empty folder, so files written under
		// persistentDataPath by an earlier boot are not seen.
		Application.persistentDataPath = Directory.CreateTempSubdirectory("vignettes").FullName;
		var names = new List<string>();
		var extras = vignettes.Where(v => v.StartsWith("+")).ToList();
		// Except also drops duplicates, so a vignette passed twice is built once.
		vignettes = vignettes.Except(extras).ToArray();
		// A default from Always is skipped when a given vignette has the same name before its
		// colon. Passing a custom "Lamp: ..." spec therefore replaces Scene.Lamp instead of adding
		// a second Lamp.
		foreach (var v in vignettes.Concat(Always.Where(a => !vignettes.Any(v => v.Split(':')[0] == a.Split(':')[0]))))
		{
			// The text is split only at the first newline. The header goes to Game.Root, which
			// builds the children before it adds and wires the root's components, so fields named
			// like children can find them.
			var lines = v.Split(new[] { '\n' }, 2);
			var prefab = Game.Root(lines[0].Trim(), lines.Length > 1 ? lines[1] : "");
			// the player clicks a vignette on its mesh: its prefab holds a collider at its root
			if (prefab.GetComponent<Collider>() == null) prefab.AddComponent<MeshCollider>();
			// The prefab is registered under the trimmed name before the colon, which is also the
			// key looked up in the map below.
			Resources.Register(prefab.name, prefab);
			names.Add(prefab.name);
		}
		// the shipped map, cut down to these vignettes and the ones their links lead to (plain ObjectBase stand-ins)
		var map = JsonDocument.Parse(File.ReadAllText(Path.Combine(Resources.folder, "mapNewNew.txt"))).RootElement;
		// The first real entries of names are the vignettes that were built. Every name after them
		// is a link target added below.
		int real = names.Count;
		// This loop iterates over a copy because names grows inside it, so only the links of the
		// real vignettes are followed, one level deep. GetProperty throws if a real vignette's
		// name is not a key in mapNewNew.txt.
		foreach (var n in names.ToList())
			foreach (var link in map.GetProperty(n).GetProperty("links").EnumerateArray())
			{
				var to = link.GetProperty("to").GetString();
				if (names.Contains(to)) continue;
				// A link target becomes a bare ObjectBase root. Unlike the real vignettes, it gets
				// no MeshCollider.
				Resources.Register(to, Game.Root(to + ": ObjectBase"));
				names.Add(to);
			}
		// The map is JSON assembled by hand. Real vignettes keep their raw entries including their
		// links, while link targets go through Entry, whose empty links keep the map from reaching
		// any further.
		Resources.Register("mapNewNew", new TextAsset("{" + string.Join(",", names.Select((n, i) => "\"" + n + "\":" + (i < real ? map.GetProperty(n).GetRawText() : Entry(map.GetProperty(n))))) + "}"));
		// Every name, link targets included, gets a child with twelve AudioSources, and each menu
		// sound gets one under Menu. Game.Build gives each AudioSource an empty clip.
		var sound = Game.Root("SoundManager: SoundManager", string.Join("\n", names.Select(n => n + ": AudioSource AudioSource AudioSource AudioSource AudioSource AudioSource AudioSource AudioSource AudioSource AudioSource AudioSource AudioSource")
			.Concat(MenuSounds.Select(m => "Menu/" + m + ": AudioSource"))));
		var cam = Game.Root("Main Camera: Camera", @"
FadeQuad: MeshRenderer
CircleBackground: MeshRenderer
KaleiBackground: MeshRenderer");
		// This tag is how Unity's Camera.main finds a camera.
		cam.tag = "MainCamera";
		// The Main header names no types, so Game.Root wires nothing here. The components added
		// just below are not wired either, which is why the PaletteManager fields are set by hand.
		Game.Root("Main", @"
MainMenuSparkles: ParticleSystem
MainMenuSparkles2: ParticleSystem
NightGradient/nightGradient: MeshRenderer NightGradient
Naperon/naperon: MeshRenderer NightGradient");
		var main = GameObject.Find("Main");
		foreach (var t in new[] { "Main", "PaletteManager", "EventManager", "SaveManager", "PaletteMaker" })
			main.AddComponent(System.Type.GetType(t + ", Vignettes"));
		var palettes = main.GetComponent<PaletteManager>();
		palettes.objectMat = new Material(); palettes.interfaceMat = new Material();
		palettes.shinyMat = new Material(); palettes.gradientMat = new Material();
		// Palettes 0 to 16 are built, 17 in all.
		palettes.listPalette = Enumerable.Range(0, 17).Select(Palette).ToList();
		Game.Root("Pool: Pool");
		Game.Root("ObjectHolder: ObjectHolder");
		Game.Root("EmptyTransform");
		// each zone's frame scene holds the art of its vignettes: the object (shown once seen) and its sprite
		var art = from n in names let z = map.GetProperty(n).GetProperty("tags").GetString() where Zones.Contains(z)
			select z + "/FullScene/Objects/" + n + "\n" + z + "/FullScene/Objects/Sprite" + n;
		// Every zone gets its Camera and Objects nodes even when no vignette carries its tag.
		Game.Root("ContentCadre", string.Join("\n", Zones.Select(z => z + "/Camera: Camera\n" + z + "/FullScene/Objects").Concat(art)));
		Game.Root("ContentLocket");
		Game.Root("OverlayQuad: MeshRenderer BoxCollider");
		Game.Root("EmptyMap");
		// Each name, including the link targets, gets an ObjectsMap entry with an ObjectMap and
		// Object and Mark children.
		Game.Root("MapHolder: Map", string.Join("\n", names.Select(n => "ObjectsMap/" + n + ": ObjectMap\nObjectsMap/" + n + "/Object: MeshRenderer MeshFilter\nObjectsMap/" + n + "/Mark: MeshRenderer")));
		Game.Root("Kalei", @"
KaleiCamera: Camera KaleidoscopeEffect
KaleiCube: KaleiCube
KaleiCubeSpooky: KaleiCube");
		Game.Root("AdventureBackgrounds", "meadowRing\nforestRing\nmountainRing\nspookyRing\nmainmenuRing");
		Game.Root("ColliderFocusCont");
		Game.Root("Invocation: InvocationSpooky", "rotator/ghostSpin/ghosts/ghost/body\nrotator/Camera: Camera\nrotator/Camera/CameraBack: Camera");
		var under = Game.Root("UnderwaterBackground: UnderwaterBackground", "particles: ParticleSystem\nray").GetComponent<UnderwaterBackground>();
		// This is set by hand because Wire fills an array only from the children of a descendant
		// named like the field, and no "lightrays" node exists; the ray is a direct child.
		under.lightrays = new[] { under.transform.Find("ray") };
		// CanvasSpec ends in a newline, so SettingsSpec's first line starts a new line. The icon
		// lines make Icon0 to Icon17, and each zone gets a page under Pages.
		var canvas = Game.Root("Canvas: UIManager CanvasScaler AudioSource AudioSource", CanvasSpec + SettingsSpec() + "\n" +
			string.Join("\n", Enumerable.Range(0, 18).Select(i => "PanelUnlock/Grid/Icon" + i + "/Dot: Image\nPanelUnlock/Grid/Icon" + i + "/MiniDot: Image\nPanelUnlock/Grid/Icon" + i + ": IconUnlock")) + "\n" + string.Join("\n", Zones.Select(z =>
			"PanelTestCadre/CadreCont/Pages/" + z + ": RectTransform BoxCollider CadreKey\nPanelTestCadre/CadreCont/Pages/" + z + "/Cadre/RenderFrame: MeshRenderer\nPanelTestCadre/CadreCont/Pages/" + z + "/Key\nPanelTestCadre/CadreCont/Pages/" + z + "/Fade: Image")));
		var cadres = canvas.transform.Find("PanelTestCadre/CadreCont");
		// ScrollRect.content is a property, and Wire only sets public fields, so it is assigned
		// here.
		cadres.GetComponent<UnityEngine.UI.ScrollRect>().content = (RectTransform)cadres.Find("Pages");
		((RectTransform)cadres).sizeDelta = new Vector2(800f, 600f);
		var spiral = Game.Root("CreditsSpiral: CreditsSpiral", "Objs/A\nObjs/B").GetComponent<CreditsSpiral>();
		// Wire would only look for a node named objsScr, so the array is filled by hand.
		spiral.objsScr = new[] { spiral.transform.Find("Objs/A"), spiral.transform.Find("Objs/B") };
		Game.Root("CreditsText: CreditsText MeshFilter MeshRenderer SphereCollider");
		var tuto = Game.Root("TutoHelpers: TutoHelpers", "hand\narrow: TrailRenderer\nblipCont/blip\neyeoutline\neyepupil\ncarre\nphone\nbowl\npan").GetComponent<TutoHelpers>();

		Game.Root("KaleiShards: KaleiShards");
		Game.Root("FreeSnake: FreeSnake", "snake/tail_trailrend: TrailRenderer\ntrail: TrailRenderer");
		Game.Root("DualTouchRotation: DualTouchRotation");
		Game.Root("Carousel: Carousel", "Ring/Candy");
		// "+Root/path: Types" entries add what a job's own code looks up in the scene (the root is found or made)
		foreach (var line in extras.SelectMany(e => e.Substring(1).Split('\n')))
		{
			var path = line.Trim();
			if (path.Length == 0) continue;
			// The root is the text before the first slash or colon. For "+Main/extra: BoxCollider"
			// that is Main, and Build receives "extra: BoxCollider". For "+Foo: Bar" the rest is
			// ": Bar", whose empty path makes Node return the root, so Bar is added to Foo itself.
			var rootName = path.Split('/', ':')[0].Trim();
			// Extras run after the other roots are built, so they can add to roots such as Main,
			// and before R is added, so R sees them.
			var root = GameObject.Find(rootName) ?? new GameObject(rootName);
			Game.Build(root.transform, path.Substring(rootName.Length).TrimStart('/'));
		}
		var linkSwitch = Game.Root("LinkSwitch: LineRenderer LinkSwitch", "Mesh: MeshRenderer\nLine\nArrow1: MeshRenderer\nArrow2: MeshRenderer\nHolderIcon: MeshRenderer MeshFilter");
		// The same LinkSwitch object is registered as a resource and is also given to R below.
		Resources.Register("LinkSwitch", linkSwitch);
		var host = Game.Root("R", "PhoneLoading: MeshRenderer\nTVLoading: MeshRenderer");
		// The host is inactive while R is added and set up, so R wakes only at SetActive(true)
		// below, after BeforeWake has run.
		host.SetActive(false);
		var r = host.AddComponent<R>();
		r.prefabLinkSwitch = linkSwitch.GetComponent<LinkSwitch>();
		r.texCursor = new Texture2D(1, 1); r.texCursorClick = new Texture2D(1, 1);
		r.texCursorFocus = new Texture2D(1, 1); r.texCursorFocusQuit = new Texture2D(1, 1);
		if (BeforeWake != null) BeforeWake();
		// The hook is cleared before waking, so a callback runs for only one boot.
		BeforeWake = null;
		host.SetActive(true);
		return r;
	}

	static string Entry(JsonElement e)
	{
		// Only title, id and tags are copied. The links are always empty.
		return "{\"title\":\"" + e.GetProperty("title").GetString() + "\",\"id\":\"" + e.GetProperty("id").GetString() + "\",\"tags\":\"" + e.GetProperty("tags").GetString() + "\",\"links\":[]}";
	}

	/// <summary>Palette art is not in the repository: palette i is a blank texture of one colour that tells i apart.</summary>
	public static Texture2D Palette(int i)
	{
		// Palette i is one colour of red i/20, green 0.5 and blue 1 - i/20. Palette 0 is (0, 0.5,
		// 1) and palette 16 is (0.8, 0.5, 0.2).
		var tex = new Texture2D(64, 64);
		for (int x = 0; x < 64; x++)
			for (int y = 0; y < 64; y++) tex.SetPixel(x, y, new Color(i / 20f, 0.5f, 1f - i / 20f, 1f));
		return tex;
	}

	/// <summary>
	/// Each name becomes a node under Cont/CreditsCont and also under each holder's CreditsCont.
	/// </summary>
	static readonly string[] Credits = { "MemberA", "MemberB", "MemberC", "MemberD", "Skeleton", "Zalmevel", "Draririx", "Font" };
	static readonly string[] SettingsHeld = { "SpriteReset", "SpriteTuto", "SpriteCredits", "SpriteGameCenter", "SpriteRate", "SpriteWindow", "SpriteResolution",
		"ResetCont", "SliderSound", "SliderSensitivity", "CreditsCont", "CreditsCont/ThanksCont", "ResetCont/SpriteResetYes", "ResetCont/SpriteResetNo", "ResetCont/TextReset" };
	static string SettingsSpec()
	{
		// This makes 8 Cont/CreditsCont lines, then 23 lines for each of the two holders (15 held
		// nodes and 8 credits), and then the SettingsManager line last, 55 lines in all.
		// SettingsCont already exists from CanvasSpec, so Node reuses it.
		return string.Join("\n", Credits.Select(m => "PanelSettings/SettingsCont/Cont/CreditsCont/" + m)
			.Concat(new[] { "HolderMobile", "HolderDesktop" }.SelectMany(h => SettingsHeld.Concat(Credits.Select(m => "CreditsCont/" + m)).Select(n => "PanelSettings/SettingsCont/" + h + "/" + n)))
			.Concat(new[] { "PanelSettings/SettingsCont: SettingsManager" }));
	}

	/// <summary>
	/// Paths repeat across lines, and Node finds existing children by name, so PanelMenu, MenuCont
	/// and the rest each stay a single node. The Symbol line is followed by one MeshRenderer child
	/// for each secret.
	/// </summary>
	static readonly string CanvasSpec = @"
PanelMenu: RectTransform
PanelMenu/ButtonMap/ButtonMapMesh: MeshRenderer BoxCollider ButtonUI
PanelMenu/ButtonMap/ButtonMapMesh/Dot: MeshRenderer
PanelUpdate: RectTransform
PanelUpdate/ButtonSpooky/ButtonSpookyMesh: MeshRenderer BoxCollider ButtonUI
PanelUpdate/ButtonComputer/ButtonComputerMesh: MeshRenderer BoxCollider ButtonUI
PanelMenu/MenuCont/HomeMesh: MeshRenderer BoxCollider ButtonUI
PanelMenu/MenuCont/HomeMesh/Dot: MeshRenderer
PanelMenu/MenuCont/CadreMesh: MeshRenderer BoxCollider ButtonUI
PanelMenu/MenuCont/CadreMesh/Dot: MeshRenderer
PanelMenu/MenuCont/SettingsMesh: MeshRenderer BoxCollider ButtonUI
PanelMenu/MenuCont/QuitMesh: MeshRenderer BoxCollider ButtonUI
PanelMenu/MenuCont/QuitYesMesh: MeshRenderer BoxCollider ButtonUI
PanelMenu/MenuCont/QuitNoMesh: MeshRenderer BoxCollider ButtonUI
PanelMenu/MenuCont/SecretsMesh: MeshRenderer BoxCollider ButtonUI
PanelMenu/MenuCont/SecretsMesh/Dot: MeshRenderer
PanelMenu/MenuCont/CloseMapMesh: MeshRenderer BoxCollider ButtonUI
PanelMenu/MenuCadre/BackCadre: MeshRenderer BoxCollider ButtonUI
PanelUnlock: RectTransform
PanelUnlock/Grid: RectTransform
PanelMenu/MenuSecret/BackSecret: MeshRenderer BoxCollider ButtonUI
PanelMenu/MenuSecret/GoCards: MeshRenderer BoxCollider ButtonUI
PanelMenu/MenuSecret/GoLockets: MeshRenderer BoxCollider ButtonUI
PanelMenu/MenuSettings/BackSettings: MeshRenderer BoxCollider ButtonUI
PanelMenu/MenuCredits/GoThanks: MeshRenderer BoxCollider ButtonUI
PanelMenu/MenuThanks/BackThanks: MeshRenderer BoxCollider ButtonUI
PanelMenu/MenuComputer/BackComputer: MeshRenderer BoxCollider ButtonUI
PanelMenu/MenuFocus/CloseFocus: MeshRenderer BoxCollider ButtonUI
PanelMenu/MenuLocket/BackLocket: MeshRenderer BoxCollider ButtonUI
PanelMenu/MenuIng/Slot0
PanelMenu/MenuIng/Slot1
PanelTestCadre/CadreCont: RectTransform ScrollRect CadreManager
PanelTestCadre/CadreCont/Background: Image
PanelTestCadre/CadreCont/Pages: RectTransform
PanelSecret/LocketCont: RectTransform Image SecretManager
PanelSecret/LocketCont/Container
PanelSecret/LocketCont/ContainerCards
PanelSecret/LocketCont/HolderMobile
PanelSecret/LocketCont/HolderDesktop
PanelSettings/SettingsCont: Image
PanelSettings/SettingsCont/Cont/SpriteReset/MeshReset: MeshRenderer BoxCollider ButtonUI
PanelSettings/SettingsCont/Cont/SpriteTuto/MeshTuto: MeshRenderer BoxCollider ButtonUI
PanelSettings/SettingsCont/Cont/SpriteCredits/MeshCredits: MeshRenderer BoxCollider ButtonUI
PanelSettings/SettingsCont/Cont/SpriteGameCenter/MeshGameCenter: MeshRenderer BoxCollider ButtonUI
PanelSettings/SettingsCont/Cont/SpriteRate/MeshRate: MeshRenderer BoxCollider ButtonUI
PanelSettings/SettingsCont/Cont/SpriteWindow/MeshWindow: MeshRenderer BoxCollider ButtonUI
PanelSettings/SettingsCont/Cont/SpriteResolution/MeshResolution/Text: Text
PanelSettings/SettingsCont/Cont/SpriteResolution/MeshResolution: MeshRenderer BoxCollider ButtonUI
PanelSettings/SettingsCont/Cont/Resolutions/ResoBase: BoxCollider ButtonResolution
PanelSettings/SettingsCont/Cont/Resolutions/ResoBase/Text: Text
PanelSettings/SettingsCont/Cont/SliderSound: Slider
PanelSettings/SettingsCont/Cont/SliderSound/MeshSound: MeshRenderer MeshFilter BoxCollider ButtonUI
PanelSettings/SettingsCont/Cont/SliderSensitivity: Slider
PanelSettings/SettingsCont/Cont/SliderSensitivity/MeshSensi: MeshRenderer MeshFilter BoxCollider ButtonUI
PanelSettings/SettingsCont/Cont/ResetCont/SpriteResetYes/MeshResetYes: MeshRenderer BoxCollider ButtonUI
PanelSettings/SettingsCont/Cont/ResetCont/SpriteResetNo/MeshResetNo: MeshRenderer BoxCollider ButtonUI
PanelSettings/SettingsCont/Cont/ResetCont/TextReset: Text
PanelSettings/SettingsCont/Cont/CreditsCont/ThanksCont/Special: TextMeshProUGUI
PanelSettings/SettingsCont/Cont/CreditsCont/ThanksCont/Name: TextMeshProUGUI
PanelLoading/Point1: Image
PanelLoading/Point2: Image
PanelLoading/Point3: Image
PanelLoading/LogoZalmevel: Image
PanelUnlockLocket/SpinnyIcon/Symbol: MeshRenderer BoxCollider ButtonUI" + string.Join("", Secrets.Select(n => "\nPanelUnlockLocket/SpinnyIcon/Symbol/" + n + ": MeshRenderer")) + @"
PanelUnlockLocket/Sparkles: ParticleSystem
PanelDebugMenu/ScrollView: RectTransform
PanelDebugMenu/ScrollView/Content/Background: Image
PanelDebugMenu/ScrollView/Content/Grid: RectTransform
";
}
