/*
 * Drives the frames (cadre) menu and the secrets menu through scenes built from path specs, then
 * checks positions, flags, sounds, textures and save data after simulated time. OpenFrames and
 * OpenSecrets each build a scene, set the tutorial step and the visited vignettes, open their menu
 * and run the clock. Each returns the manager that the tests then inspect. Swipe and Press feed
 * drag and click input to those managers frame by frame. FrameArt, Art and Secret build and look
 * up the scene objects the assertions read.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The frames (cadres) menu and the secrets (lockets and cards) menu.
public class FrameSecretTests
{
	/// <summary>
	/// Path prefix of the frame pages under the Canvas. Each page is named after its zone, so Pages
	/// + "Travel" holds that zone's CadreKey and its Cadre/RenderFrame.
	/// </summary>
	const string Pages = "PanelTestCadre/CadreCont/Pages/";

	/// <summary>The cut-down map holds the always-built vignettes and their neighbours: these plain ones give the other zones (Kalei, Astrolabe, Spooky, Seaside) an object each, as the full map does.</summary>
	static readonly string[] OtherZones = { "Mirror: ObjectBase", "Rosezenith: ObjectBase", "Sphinx: ObjectBase", "Radiolaria: ObjectBase" };

	/// <summary>The scene's frame art for these objects of a zone: the object (hidden until seen) and its sprite.</summary>
	static string FrameArt(string zone, params string[] objs)
	{
		// Each object adds two lines, joined by newlines after a leading "+": the object, and the
		// same path with "Sprite" before its name. For example, FrameArt("Travel", "Paperboat")
		// gives
		// "+ContentCadre/Travel/FullScene/Objects/Paperboat\nContentCadre/Travel/FullScene/Objects/SpritePaperboat".
		return "+" + string.Join("\n", objs.Select(o => "ContentCadre/" + zone + "/FullScene/Objects/" + o + "\nContentCadre/" + zone + "/FullScene/Objects/Sprite" + o));
	}

	/// <summary>
	/// Looks the name up relative to the ContentCadre root. Transform.Find returns null when the
	/// path is absent, so a name never passed to FrameArt fails on its first use.
	/// </summary>
	static Transform Art(string zone, string name)
	{
		return GameObject.Find("ContentCadre").transform.Find(zone + "/FullScene/Objects/" + name);
	}

	/// <summary>A player past the tutorial visits these Travel vignettes, then Paperboat (Travel, page 5), and opens the frames menu.</summary>
	static CadreManager OpenFrames(params string[] travel)
	{
		// Runs 1.5 s by default, which is long enough in these tests for the menu to finish
		// opening and the new object to pop in.
		return OpenFrames(1.5f, travel);
	}

	/// <summary>As above, with the frames menu left opening for the seconds given.</summary>
	static CadreManager OpenFrames(float seconds, params string[] travel)
	{
		// Paperboat goes last, so it is the vignette the player is on when the menu opens, and the
		// menu opens on page 5.
		var seen = travel.Concat(new[] { "Paperboat" }).ToArray();
		Scene.Play(OtherZones.Concat(new[] { FrameArt("Travel", seen) }).ToArray());
		// A fresh material is set here so that J24 can read the zone colour the manager writes
		// into it.
		R.get.uiManager.cadreManager.cutoutMat = new Material();
		// The objects are hidden before the visits, so a test can tell that seeing an object and
		// then opening the menu is what shows it again.
		foreach (var o in seen) Art("Travel", o).gameObject.SetActive(false);
		// Step 4 is past the tutorial. J26 uses step 1 instead and gets the tutorial flow, with
		// scrolling locked.
		R.get.saveManager.TutoProgress(4);
		foreach (var o in seen) Scene.Visit<ObjectBase>(o);
		R.get.uiManager.ClickCadre();
		Game.Run(seconds);
		return R.get.uiManager.cadreManager;
	}

	/// <summary>A drag on the frames as the ScrollRect passes it on: the content follows the finger by dx over the time given.</summary>
	static void Swipe(CadreManager cm, float dx, float seconds)
	{
		// This is the content whose anchoredPosition the tests compare with PageX.
		var content = cm.GetComponent<ScrollRect>().content;
		var e = new PointerEventData();
		// One OnDrag runs before any movement and one after every frame, so the manager sees the
		// start position and each step.
		cm.OnBeginDrag(e);
		cm.OnDrag(e);
		// Assumes 60 frames per second, with at least one step. For example, 0.1 s gives 6 steps
		// of dx/6 (50 units each for dx 300), and 1 s gives 60 steps.
		int n = Mathf.Max(1, Mathf.RoundToInt(seconds * 60f));
		for (int i = 0; i < n; i++)
		{
			// y is forced to 0 so that only horizontal travel counts.
			content.anchoredPosition = new Vector2(content.anchoredPosition.x + dx / n, 0f);
			Engine.Frame();
			cm.OnDrag(e);
		}
		cm.OnEndDrag(e);
	}

	/// <summary>
	/// Anchored x of the content with the given page centred, pages 800 apart. For example,
	/// PageX(5) = -(4000 - 3200 + 400) = -1200, PageX(4) = -400, PageX(6) = -2000 and PageX(7) =
	/// -2800. A positive swipe dx moves toward a lower page.
	/// </summary>
	static float PageX(int page) { return -(page * 800f - 3200f + 400f); }

	[Fact]
	public void J23_FramesMenuOpensOnTheCurrentZoneAndPopsInTheNewlySeenObject()
	{
		var cm = OpenFrames();
		var ui = R.get.uiManager;
		Assert.True(ui.cadreOpen);
		Assert.Equal(PageX(5), cm.GetComponent<ScrollRect>().content.anchoredPosition.x, 1);
		Assert.True(Art("Travel", "Paperboat").gameObject.activeSelf);
		Assert.Equal(Vector3.one, Art("Travel", "Paperboat").localScale);
		Assert.False(Art("Travel", "SpritePaperboat").gameObject.activeSelf);
		Assert.Equal(R.get.paletteManager.listColorZones["Travel"], cm.background.color);
		// The frame must show the very texture the Travel camera renders into. The current
		// vignette's loop is muted to 0 while the menu's own loop plays; J25 checks that the
		// volume is restored.
		var frame = GameObject.Find("Canvas").transform.Find(Pages + "Travel/Cadre/RenderFrame").GetComponent<MeshRenderer>();
		Assert.NotNull(frame.sharedMaterial.mainTexture);
		Assert.Same(frame.sharedMaterial.mainTexture, GameObject.Find("ContentCadre").transform.Find("Travel/Camera").GetComponent<Camera>().targetTexture);
		Assert.True(R.get.sound.loopFrameMenu.isPlaying);
		Assert.Equal(0f, R.get.objHolder.currentObject.currentLoop.volume);
	}

	[Fact]
	public void J23_SwipedAwayAndBackWhileTheFramesOpenTheNewObjectStillPopsIn()
	{
		// Opening for only 0.2 s lands the swipes while the menu is still opening. The two
		// opposite 300-unit swipes cancel out, and after 1.5 s more the page and Paperboat's
		// pop-in must still be complete.
		var cm = OpenFrames(0.2f);
		Swipe(cm, 300f, 0.1f);
		Swipe(cm, -300f, 0.1f);
		Game.Run(1.5f);
		Assert.Equal(PageX(5), cm.GetComponent<ScrollRect>().content.anchoredPosition.x, 1);
		Assert.Equal(Vector3.one, Art("Travel", "Paperboat").localScale);
	}

	[Fact]
	public void J24_FastSwipeTurnsToTheNeighbourFrameAndItsZoneColour()
	{
		var cm = OpenFrames();
		// 300 units in 0.1 s is a fast swipe. The content ends one page down, on page 4, and the
		// Astrolabe colour is set on both the background and cutoutMat.
		Swipe(cm, 300f, 0.1f);
		Game.Run(1f);
		Assert.Equal(PageX(4), cm.GetComponent<ScrollRect>().content.anchoredPosition.x, 1);
		Assert.True(R.get.sound.swipeFrame.isPlaying);
		var astrolabe = R.get.paletteManager.listColorZones["Astrolabe"];
		Assert.Equal(astrolabe, cm.background.color);
		Assert.Equal(astrolabe, cm.cutoutMat.GetColor("_Color"));
	}

	[Fact]
	public void J24_SwipingPastTheLastFrameStaysThereAndTheNextSwipeBackTurnsAPage()
	{
		var cm = OpenFrames();
		// From page 5, three -300 swipes reach page 6, then page 7, then stay at page 7, the last
		// page. One +300 swipe then goes back to page 6.
		for (int i = 0; i < 3; i++) { Swipe(cm, -300f, 0.1f); Game.Run(1f); }
		Assert.Equal(PageX(7), cm.GetComponent<ScrollRect>().content.anchoredPosition.x, 1);
		Swipe(cm, 300f, 0.1f);
		Game.Run(1f);
		Assert.Equal(PageX(6), cm.GetComponent<ScrollRect>().content.anchoredPosition.x, 1);
	}

	[Fact]
	public void SwipeThresholds_SlowShortSwipeFallsBack_SlowLongSwipeTurnsWithoutTheFastSound()
	{
		var cm = OpenFrames();
		var content = cm.GetComponent<ScrollRect>().content;
		// 200 units over 1 s is slow and short, so the content falls back to page 5. 300 over 1 s
		// turns to page 6 but plays no swipe sound. The fast 900 swipe then turns just one page,
		// back to page 5, and the play count is still 0.
		Swipe(cm, 200f, 1f);
		Game.Run(1f);
		Assert.Equal(PageX(5), content.anchoredPosition.x, 1);
		Swipe(cm, -300f, 1f);
		Game.Run(1f);
		Assert.Equal(PageX(6), content.anchoredPosition.x, 1);
		Assert.Equal(0, R.get.sound.swipeFrame.playCount);
		Swipe(cm, 900f, 0.1f);
		Game.Run(1f);
		Assert.Equal(PageX(5), content.anchoredPosition.x, 1);
		Assert.Equal(0, R.get.sound.swipeFrame.playCount);
	}

	[Fact]
	public void J25_ClosingTheFramesMenuSlidesItOutReleasesTheTexturesAndRedrawsTheMap()
	{
		var cm = OpenFrames();
		// Kept before quitting so that its loop volume can be compared with baseVolumeLoop once
		// the menu has closed.
		var obj = R.get.objHolder.currentObject;
		R.get.uiManager.ButtonQuitCadre();
		Game.Run(1.5f);
		Assert.False(R.get.uiManager.cadreOpen);
		Assert.False(R.get.uiManager.cadreOpen2);
		// -1800 is the slid-out y. After closing, both the RenderFrame texture and
		// R.get.listRenderTex are null.
		Assert.Equal(-1800f, cm.transform.localPosition.y, 1);
		var frame = GameObject.Find("Canvas").transform.Find(Pages + "Travel/Cadre/RenderFrame").GetComponent<MeshRenderer>();
		Assert.Null(frame.sharedMaterial.mainTexture);
		Assert.Null(R.get.listRenderTex);
		Assert.True(R.get.map.isOn);
		Assert.Equal(obj.baseVolumeLoop, obj.currentLoop.volume, 3);
	}

	[Fact]
	public void J26_FramesTutorialBringsThePhoneInThenTheKeyTapEndsIt()
	{
		// Tutorial step 1 with three Base objects. Only Phone and Bowl are visited, so Pan stays
		// hidden in its frame.
		Scene.Play(OtherZones.Concat(new[] { "Phone: ObjectBase", FrameArt("Base", "Phone", "Bowl", "Pan") }).ToArray());
		R.get.uiManager.cadreManager.cutoutMat = new Material();
		foreach (var o in new[] { "Phone", "Bowl", "Pan" }) Art("Base", o).gameObject.SetActive(false);
		R.get.saveManager.TutoProgress(1);
		Scene.Visit<ObjectBase>("Phone");
		Scene.Visit<ObjectBase>("Bowl");
		var cm = R.get.uiManager.cadreManager;
		R.get.uiManager.ClickCadre();
		Game.Run(0.5f);
		// At 0.5 s the tutorial has locked scrolling and shows Phone's sprite. After 4 s in all,
		// the step is 2, scrolling is back, and the seen objects show at scale one.
		Assert.False(cm.GetComponent<ScrollRect>().enabled);
		Assert.True(Art("Base", "SpritePhone").gameObject.activeSelf);
		Game.Run(3.5f);
		Assert.Equal(2, R.get.saveManager.seenTuto);
		Assert.True(cm.GetComponent<ScrollRect>().enabled);
		foreach (var o in new[] { "Phone", "Bowl" })
		{
			Assert.True(Art("Base", o).gameObject.activeSelf);
			Assert.Equal(Vector3.one, Art("Base", o).localScale);
			Assert.False(Art("Base", "Sprite" + o).gameObject.activeSelf);
		}
		Assert.False(Art("Base", "Pan").gameObject.activeSelf);
		Assert.True(R.get.sound.openLocket.isPlaying);
		// During the tutorial, quitting does not close the menu; the tutorial hand shows instead.
		// Only the tap on the Base key moves the step to 3, slides MenuCadre to y -3 and later
		// shrinks the hand to zero.
		R.get.uiManager.ButtonQuitCadre();
		var hand = R.get.tutoHelpers.hand;
		Game.Run(0.3f);
		Assert.True(R.get.uiManager.cadreOpen);
		Assert.NotEqual(Vector3.zero, hand.localScale);
		Game.Click(GameObject.Find("Canvas").transform.Find(Pages + "Base").GetComponent<CadreKey>());
		Game.Run(0.5f);
		Assert.Equal(3, R.get.saveManager.seenTuto);
		Assert.Equal(-3f, GameObject.Find("Canvas").transform.Find("PanelMenu/MenuCadre").localPosition.y, 1);
		Game.Run(3f);
		Assert.Equal(Vector3.zero, hand.localScale);
	}

	[Fact]
	public void J27_TappingTheKeyOfACompleteZoneEarnsIt()
	{
		// Together with Paperboat, these three make Travel complete in this scene, which lights
		// dotCadre before the key tap.
		OpenFrames("Roundcase", "Pocketknife", "Flatbottle");
		var ui = R.get.uiManager;
		Assert.True(ui.dotCadre.enabled);
		Game.Click(GameObject.Find("Canvas").transform.Find(Pages + "Travel").GetComponent<CadreKey>());
		// The key is stored as 1 in listKeyChest, and the home dot replaces the frames dot. The
		// last analytics design event ends with the zone name.
		Assert.Equal(1, R.get.saveManager.listKeyChest["Travel"]);
		Assert.True(ui.dotHome.enabled);
		Assert.False(ui.dotCadre.enabled);
		Assert.StartsWith("UnlockKey", GameAnalyticsSDK.GameAnalytics.DesignEvents.Last().Key);
		Assert.EndsWith(":Travel", GameAnalyticsSDK.GameAnalytics.DesignEvents.Last().Key);
	}

	[Fact]
	public void ZoneKey_OfAnIncompleteZoneCannotBeTaken()
	{
		// Paperboat alone leaves Travel incomplete, so the tap leaves the count at 0 and lights no
		// home dot.
		OpenFrames();
		Game.Click(GameObject.Find("Canvas").transform.Find(Pages + "Travel").GetComponent<CadreKey>());
		Assert.Equal(0, R.get.saveManager.listKeyChest["Travel"]);
		Assert.False(R.get.uiManager.dotHome.enabled);
	}

	/// <summary>A locket (or card) of the secrets menu, its place on the desktop holder, and its scene under ContentLocket.</summary>
	internal static string Secret(string name, string scene, bool card = false, string sceneSpec = "")
	{
		var c = "Canvas/PanelSecret/LocketCont/";
		// Lockets and cards both live under LocketCont; the card flag picks ContainerCards or
		// Container.
		var d = c + (card ? "ContainerCards/" : "Container/") + name;
		// Cards get an icon and two backs, while lockets get a front with its icon and one back.
		// The four frame and overlay renderers are common to both.
		var parts = card ? new[] { "Icon: MeshRenderer", "BackCard", "BackCardLocked" } : new[] { "FrontLocket/Icon: MeshRenderer", "BackLocket" };
		// The first line gives the root its secret component and a BoxCollider. Then come the
		// parts, a HolderDesktop slot, the scene root and its Camera. Each non-blank sceneSpec
		// line is trimmed and hung under ContentLocket/name. For example,
		// "Scene/box\nScene/targetlook/look" for Box adds ContentLocket/Box/Scene/box and
		// ContentLocket/Box/Scene/targetlook/look.
		return "+" + d + ": " + (card ? "CardSecret" : "LocketSecret") + " BoxCollider\n" + string.Join("\n", new[] { "RenderFrame: MeshRenderer", "SpriteFrame: MeshRenderer", "Overlay: MeshRenderer", "OverlayLocked: MeshRenderer" }.Concat(parts).Select(p => d + "/" + p))
			+ "\n" + c + "HolderDesktop/" + name + "\nContentLocket/" + name + ": " + scene + "\nContentLocket/" + name + "/Camera: Camera"
			+ string.Concat(sceneSpec.Split('\n').Where(l => l.Trim().Length > 0).Select(l => "\nContentLocket/" + name + "/" + l.Trim()));
	}

	/// <summary>The PhotoCamera secret found (as a save holds it), the Box secret not, the Ball card found, the Skull card not; a player on Lamp opens the secrets menu.</summary>
	static SecretManager OpenSecrets()
	{
		Scene.Play(Secret("PhotoCamera", "ScenePhotoCamera"), Secret("Box", "SceneBox", false, "Scene/box\nScene/targetlook/look"),
			Secret("Ball", "SceneCrystalball", true, "Scene/orbits/orbit\nScene/sparkles: ParticleSystem"),
			Secret("Skull", "SceneSkull", true, "Scene/skull/maw\nScene/skull/jewelRight\nScene/skull/jewelLeft"));
		R.get.saveManager.TutoProgress(4);
		// Entries set to 99 count as found here. Box and Skull get no entry and stay locked.
		R.get.saveManager.listSecrets["PhotoCamera"] = 99;
		R.get.saveManager.listSecrets["Ball"] = 99;
		Scene.Visit<Lamp>("Lamp");
		R.get.uiManager.ClickSecret();
		Game.Run(1.5f);
		return R.get.uiManager.secretManager;
	}

	/// <summary>A click on a locket or card: its OnMouseOver sees the button go down.</summary>
	static void Press(Component c)
	{
		// The button must be down while OnMouseOver runs, then released with one more frame, for
		// the press to count as a single click.
		Input.SetMouseButton(0, true);
		c.SendMessage("OnMouseOver");
		Engine.Frame();
		Input.SetMouseButton(0, false);
		Engine.Frame();
	}

	[Fact]
	public void J28_SecretsMenuOpensTheFoundLocketsThenClosesThem()
	{
		var sm = OpenSecrets();
		var found = sm.listLockets["PhotoCamera"];
		var locked = sm.listLockets["Box"];
		Assert.True(R.get.uiManager.secretOpen);
		Assert.True(found.isOpen);
		Assert.True(found.overlayNormal.enabled);
		Assert.False(locked.isOpen);
		Assert.True(locked.overlayLock.enabled);
		Assert.True(sm.listCards["Ball"].isTurned);
		// Exactly one render texture exists while the menu is open; it is null again after
		// closing.
		Assert.Single(R.get.listRenderTex);
		Assert.Equal(0f, sm.transform.Find("Container").localPosition.y, 1);
		Assert.True(R.get.sound.loopSecretMenu.isPlaying);
		R.get.uiManager.ButtonQuitSecret();
		Game.Run(1.5f);
		Assert.False(R.get.uiManager.secretOpen);
		Assert.False(found.isOpen);
		Assert.False(sm.listCards["Ball"].isTurned);
		Assert.True(R.get.sound.closeLocket.isPlaying);
		Assert.Null(R.get.listRenderTex);
		Assert.Equal(-1800f, sm.transform.localPosition.y, 1);
		Assert.False(R.get.sound.loopSecretMenu.isPlaying);
	}

	[Fact]
	public void J29_CardsTabPutsTheLocketsAwayAndTurnsTheFoundCards()
	{
		var sm = OpenSecrets();
		R.get.uiManager.ButtonGoCards();
		// After 0.6 s the lockets have shut. After 1.6 s in all, the cards tab is current (1), the
		// locket container is at -1800 and the cards container is at 0. Going back to lockets
		// mirrors this.
		Game.Run(0.6f);
		Assert.False(sm.listLockets["PhotoCamera"].isOpen);
		Assert.True(R.get.sound.closeLocket.isPlaying);
		Game.Run(1f);
		Assert.Equal(1, sm.currentCat);
		Assert.True(sm.listCards["Ball"].isTurned);
		Assert.Equal(-1800f, sm.transform.Find("Container").localPosition.y, 1);
		Assert.Equal(0f, sm.transform.Find("ContainerCards").localPosition.y, 1);
		R.get.uiManager.ButtonGoLockets();
		Game.Run(0.6f);
		Assert.False(sm.listCards["Ball"].isTurned);
		Game.Run(1f);
		Assert.Equal(0, sm.currentCat);
		Assert.True(sm.listLockets["PhotoCamera"].isOpen);
		Assert.Equal(0f, sm.transform.Find("Container").localPosition.y, 1);
		Assert.Equal(-1800f, sm.transform.Find("ContainerCards").localPosition.y, 1);
	}

	[Fact]
	public void J30_ZoomIntoAFoundLocketRendersItsSceneAndBackRestoresTheMenu()
	{
		var sm = OpenSecrets();
		var found = sm.listLockets["PhotoCamera"];
		var other = sm.listLockets["Box"];
		// On zoom, the other secrets shrink to zero and the scene camera renders into
		// listRenderTex[0]. The render frame shows that texture in place of the sprite, and the
		// locket scales to 2.25. Quitting undoes all of it and returns every locket to its
		// startScale.
		Press(found);
		Game.Run(0.6f);
		Assert.Same(found, sm.secretZoom);
		Assert.Equal(Vector3.zero, other.transform.localScale);
		Assert.Equal(Vector3.zero, sm.listCards["Ball"].transform.localScale);
		Assert.True(found.sceneCamera.enabled);
		Assert.Same(R.get.listRenderTex[0], found.sceneCamera.targetTexture);
		Assert.Same(R.get.listRenderTex[0], found.renderFrame.material.mainTexture);
		Assert.True(found.renderFrame.enabled);
		Assert.False(found.spriteFrame.enabled);
		Assert.Equal(2.25f, found.transform.localScale.x, 3);
		R.get.uiManager.ButtonQuitLocket();
		Game.Run(0.6f);
		Assert.Null(sm.secretZoom);
		Assert.False(found.sceneCamera.enabled);
		Assert.Null(found.sceneCamera.targetTexture);
		Assert.True(found.spriteFrame.enabled);
		Assert.False(found.renderFrame.enabled);
		Assert.Equal(found.startScale, found.transform.localScale);
		Assert.Equal(other.startScale, other.transform.localScale);
		Assert.True(R.get.sound.quitZoomLocket.isPlaying);
	}

	[Fact]
	public void J31_LockedLocketOpensAndShutsWithoutZoomingAndLockedCardTurnsBack()
	{
		var sm = OpenSecrets();
		var locked = sm.listLockets["Box"];
		var front = locked.transform.Find("FrontLocket");
		Press(locked);
		Game.Run(0.8f);
		Assert.True(locked.isOpen);
		// The locked locket swings its front to about 90 degrees (84 to 96 allowed) without
		// zooming, then shuts by itself within 3.3 s. The locked card turns and turns back the
		// same way.
		Assert.InRange(front.localEulerAngles.y, 84f, 96f);
		Assert.Null(sm.secretZoom);
		Assert.False(locked.sceneCamera.enabled);
		Assert.False(locked.renderFrame.enabled);
		Game.Run(2.5f);
		Assert.False(locked.isOpen);
		Assert.Equal(0f, front.localEulerAngles.y, 1);
		Assert.True(R.get.sound.closeLocket.isPlaying);
		var card = sm.listCards["Skull"];
		Press(card);
		Game.Run(0.8f);
		Assert.True(card.isTurned);
		Assert.Null(sm.secretZoom);
		Game.Run(2.5f);
		Assert.False(card.isTurned);
	}

	[Fact]
	public void J32_UnlockedSecretSpinsItsIconSavesAndItsClickOpensTheSecrets()
	{
		// Moths is the only secret in this scene. UpdateSecret sets off the sound, the save list
		// entry, the dot and the analytics event before any time runs.
		Scene.Play(Secret("Moths", "SceneMoths", false, "Scene/streetlight/mothCont"));
		R.get.saveManager.TutoProgress(4);
		Scene.Visit<Lamp>("Lamp");
		var ui = R.get.uiManager;
		var mesh = ui.transform.Find("PanelMenu/MenuCont/SecretsMesh");
		var scale = mesh.localScale.x;
		R.get.saveManager.UpdateSecret("Moths", 99);
		Assert.True(R.get.sound.unlockNewSecret.isPlaying);
		Assert.Contains("Moths", R.get.saveManager.listSecretsForSave);
		Assert.True(ui.dotSecret.enabled);
		Assert.EndsWith(":Moths", GameAnalyticsSDK.GameAnalytics.DesignEvents.Last().Key);
		var panel = GameObject.Find("Canvas").transform.Find("PanelUnlockLocket");
		Game.Run(0.35f); // the first secret: the secrets button pulses to 0.56 and back
		Assert.Equal(0.56f, mesh.localScale.x, 2);
		Game.Run(0.35f);
		Assert.Equal(scale, mesh.localScale.x, 2);
		// After about 2.5 s in all, the unlock panel sits at y 0 with its sparkles playing.
		// Clicking through it slides the panel to -200 and opens the secrets menu with
		// fromFeedback set, Moths open and the dot off.
		Game.Run(1.8f);
		Assert.Equal(0f, panel.localPosition.y, 1);
		Assert.True(panel.Find("Sparkles").GetComponent<ParticleSystem>().isPlaying);
		ui.ClickSecretFromFeedback();
		Game.Run(1.5f);
		Assert.Equal(-200f, panel.localPosition.y, 1);
		Assert.True(ui.secretOpen);
		Assert.True(ui.secretManager.fromFeedback);
		Assert.True(ui.secretManager.listLockets["Moths"].isOpen);
		Assert.False(ui.dotSecret.enabled);
	}
}
