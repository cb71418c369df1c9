/*
 * Exercises the game's persistence and system menus: the binary save file under
 * Application.persistentDataPath, the settings panel with its reset, tutorial, volume,
 * sensitivity, window, resolution, Game Center, rate and credits controls, and the quit,
 * back-button, demo-mode and debug-menu paths. Most tests launch to a title vignette, drive
 * buttons or keys, advance time with Game.Run so animations and saves complete, then check scene
 * state or read the save back through BinaryFormatter and reflection. Relaunch boots a second
 * instance on the first one's save folder, so progress written by one run can be checked as loaded
 * by the next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The save file, the settings panel and the system menus (quit, back button, debug menu).
public class SaveSettingsTests
{
	/// <summary>
	/// ReadSave and WriteOldSave both combine this name with the save folder; if it differs from
	/// the file the game writes, File.OpenRead throws FileNotFoundException instead of an assertion
	/// failing.
	/// </summary>
	const string SaveName = "SaveVignettesItch101.dat";
	// the title's letters take clicks (collider)
	const string Title = "Title: Title\nletters/A: MeshRenderer BoxCollider TapTitle\nletters/B: MeshRenderer BoxCollider TapTitle";

	/// <summary>Launches to the title.</summary>
	static R Launch(params string[] vignettes)
	{
		// The title is always appended last, after any vignettes or extra scene lines the caller
		// passes, as J19 does with its added Text node.
		var all = new List<string>(vignettes) { Title };
		return Scene.Play(all.ToArray());
	}

	/// <summary>A later launch on the save folder of an earlier one: R wakes on it.</summary>
	static R Relaunch(string path, params string[] vignettes)
	{
		// The folder is set in the BeforeWake hook rather than after Boot so the new instance
		// already sees the earlier run's path when it loads.
		Scene.BeforeWake = () => Application.persistentDataPath = path;
		return Scene.Boot(vignettes);
	}

	/// <summary>
	/// Returns object because the saved type is only reached through reflection; callers pull
	/// fields out with Field. The using block closes the stream so the handle is released before
	/// the game writes the file again.
	/// </summary>
	static object ReadSave()
	{
		using (var f = File.OpenRead(Path.Combine(Application.persistentDataPath, SaveName)))
			return new BinaryFormatter().Deserialize(f);
	}

	/// <summary>
	/// Type.GetField(string) finds only public fields, so a misspelt or non-public name gives null
	/// and a NullReferenceException, and a wrong T gives InvalidCastException.
	/// </summary>
	static T Field<T>(object o, string name) { return (T)o.GetType().GetField(name).GetValue(o); }

	/// <summary>A save as an older version wrote it (GameSave, fewer chest keys, no cockle list).</summary>
	static void WriteOldSave(string path, List<int> seen, List<int> keys)
	{
		// The save class is looked up by name in the game's assembly, and passing true to
		// CreateInstance lets a non-public parameterless constructor be used; fields not set below
		// keep their defaults.
		var type = typeof(SaveManager).Assembly.GetType("GameSave");
		var data = Activator.CreateInstance(type, true);
		type.GetField("listSeenObjects").SetValue(data, seen);
		type.GetField("listKeyChest").SetValue(data, keys);
		type.GetField("listCockle").SetValue(data, null);
		type.GetField("seenTuto").SetValue(data, 4);
		// File.Create overwrites any save already in the folder, which the padding test relies on
		// when it writes a second old save.
		using (var f = File.Create(Path.Combine(path, SaveName))) new BinaryFormatter().Serialize(f, data);
	}

	/// <summary>
	/// Paths are relative to the settings panel's Cont child; a missing node returns null and the
	/// caller's next member access throws.
	/// </summary>
	static Transform Settings(string path) { return R.get.uiManager.settingsManager.transform.Find("Cont/" + path); }

	/// <summary>
	/// One frame with the key held, then one with it released, so a check made in Update sees both
	/// the press and the release.
	/// </summary>
	static void Key(KeyCode key)
	{
		Input.SetKey(key, true);
		Engine.Frame();
		Input.SetKey(key, false);
		Engine.Frame();
	}

	[Fact]
	public void J11_DiscoveringAVignetteWritesItToTheSaveFile()
	{
		var r = Launch();
		int lamp = r.getID["Lamp"];
		// Reading before any action requires a save file to exist already right after launch.
		Assert.DoesNotContain(lamp, Field<List<int>>(ReadSave(), "listSeenObjects"));
		Scene.Visit<Lamp>("Lamp");
		r.saveManager.UpdateSecret("Box", 99);
		r.saveManager.CockleProgress(1, 2);
		// One second of game time lets the pending save reach the file.
		Game.Run(1f);

		var save = ReadSave();
		Assert.Contains(lamp, Field<List<int>>(save, "listSeenObjects"));
		Assert.Equal(new List<string> { "Box" }, Field<List<string>>(save, "listSecrets"));
		// CockleProgress(1, 2) puts 2 at index 1 of the four-entry list, giving { 0, 2, 0, 0 }.
		Assert.Equal(new List<int> { 0, 2, 0, 0 }, Field<List<int>>(save, "listCockle"));
		// Even a fresh save holds nine chest-key entries, the count old saves are padded to.
		Assert.Equal(9, Field<List<int>>(save, "listKeyChest").Count);
		Assert.Equal(4, Field<int>(save, "seenTuto"));
	}

	[Fact]
	public void J12_ANewLaunchLoadsTheSavedProgress()
	{
		var r = Launch();
		var path = Application.persistentDataPath;
		Scene.Visit<Lamp>("Lamp");
		Scene.Visit<Bulb>("Bulb");
		r.saveManager.UpdateSecret("Box", 99);
		r.saveManager.CockleProgress(2, 1);
		r.saveManager.UseKey("Chill");
		Game.Run(1f);
		string zone = r.objHolder.currentObject.tags;
		float seenInZone = r.saveManager.listZones[zone].x;

		var next = Relaunch(path).saveManager;
		Assert.Contains(R.get.getID["Lamp"], next.listSeenObjects);
		// Checks that a seen object's state is restored in the scene, not only in the id list.
		Assert.False(R.get.contentCadre.Find("Base/FullScene/Objects/SpriteBulb").gameObject.activeSelf);
		Assert.Equal(99, next.listSecrets["Box"]);
		// A secret never touched still has an entry, with value 0, after loading.
		Assert.Equal(0, next.listSecrets["Moths"]);
		Assert.Equal(2, next.listKeyChest["Chill"]);
		// CockleProgress(2, 1) gives { 0, 0, 1, 0 } after the round trip.
		Assert.Equal(new List<int> { 0, 0, 1, 0 }, next.saveCockle);
		Assert.Equal(4, next.seenTuto);
		Assert.False(next.fromResetTuto);
		// The first component of the current zone's entry must survive the relaunch unchanged.
		Assert.Equal(seenInZone, next.listZones[zone].x);
	}

	[Fact]
	public void OldSavesWithSevenOrEightKeysArePadded()
	{
		var path = Directory.CreateTempSubdirectory("vignettes").FullName;
		// A throwaway boot just learns the Torchlight id, so the old save can list it before the
		// real relaunch.
		var torch = Scene.Boot("Torchlight: ObjectBase").getID["Torchlight"];
		// Seven key values: after loading, the named chests hold 1, 2, 1, 0, 0 and shortcutSpooky
		// holds 1, and the null cockle list comes back as four zeros.
		WriteOldSave(path, new List<int> { torch }, new List<int> { 1, 2, 1, 0, 0, 2, 1 });
		var s = Relaunch(path, "Torchlight: ObjectBase").saveManager;
		Assert.Equal(1, s.listKeyChest["Base"]);
		Assert.Equal(2, s.listKeyChest["Chill"]);
		Assert.Equal(1, s.listKeyChest["Ending"]);
		Assert.Equal(0, s.listKeyChest["Spooky"]);
		Assert.Equal(0, s.listKeyChest["Seaside"]);
		Assert.Equal(1, s.shortcutSpooky);
		Assert.Equal(new List<int> { 0, 0, 0, 0 }, s.saveCockle);
		// Loading rewrites the file with the padded nine entries.
		Assert.Equal(9, Field<List<int>>(ReadSave(), "listKeyChest").Count);

		// An eight-entry save: its last value 2 ends up in Spooky while shortcutSpooky stays 0.
		WriteOldSave(path, new List<int>(), new List<int> { 0, 0, 0, 0, 0, 0, 0, 2 });
		s = Relaunch(path, "Torchlight: ObjectBase").saveManager;
		Assert.Equal(2, s.listKeyChest["Spooky"]);
		Assert.Equal(0, s.listKeyChest["Seaside"]);
		Assert.Equal(0, s.shortcutSpooky);
	}

	[Fact]
	public void J13_ResetSavedDataAsksThenEmptiesTheSaveAndRestarts()
	{
		var r = Launch();
		var path = Application.persistentDataPath;
		Scene.Visit<Lamp>("Lamp");
		r.saveManager.UpdateSecret("Box", 99);
		var settings = r.uiManager.settingsManager;
		r.uiManager.ClickSettings();
		Game.Run(1f);

		settings.ButtonResetData();
		// Time for the confirmation prompt to scale in before its text and scale are checked.
		Game.Run(0.6f);
		Assert.Equal("Reset saved data?", Settings("ResetCont/TextReset").GetComponent<Text>().text);
		Assert.Equal(Vector3.one, Settings("ResetCont/SpriteResetYes").localScale);
		settings.ResetDataNo();
		Game.Run(0.5f);
		Assert.Equal(Vector3.zero, Settings("ResetCont/SpriteResetYes").localScale);
		// Declining loads no level and leaves the saved progress in place.
		Assert.Null(Application.lastLoadedLevel);
		Assert.Contains(r.getID["Lamp"], Field<List<int>>(ReadSave(), "listSeenObjects"));

		settings.ButtonResetData();
		Game.Run(0.5f);
		settings.ResetDataYes();
		Game.Run(0.5f);
		// Confirming reloads the "newproto" level; the relaunch then finds seen objects, secrets
		// and tutorial progress all back at zero.
		Assert.Equal("newproto", Application.lastLoadedLevel);
		var next = Relaunch(path).saveManager;
		Assert.Empty(next.listSeenObjects);
		Assert.Equal(0, next.listSecrets["Box"]);
		Assert.Equal(0, next.seenTuto);
	}

	[Fact]
	public void J14_ReplayTutorialRestartsWithTheTutorialFromTheStart()
	{
		var r = Launch();
		var path = Application.persistentDataPath;
		Scene.Visit<Lamp>("Lamp");
		var settings = r.uiManager.settingsManager;
		r.uiManager.ClickSettings();
		Game.Run(1f);
		settings.ButtonResetTuto();
		Game.Run(0.5f);
		Assert.Equal("Replay tutorial?", Settings("ResetCont/TextReset").GetComponent<Text>().text);
		// The same confirm handler serves both prompts; after ButtonResetTuto it resets only the
		// tutorial.
		settings.ResetDataYes();
		Game.Run(0.5f);
		Assert.Equal("newproto", Application.lastLoadedLevel);

		var next = Relaunch(path).saveManager;
		Assert.Equal(0, next.seenTuto);
		// The tutorial restarts from zero and is flagged as coming from a reset, while seen
		// objects are kept.
		Assert.True(next.fromResetTuto);
		Assert.Contains(R.get.getID["Lamp"], next.listSeenObjects);
	}

	[Fact]
	public void J15_SettingsOpenOverTheTitleAndSaveSensitivityAndVolumeOnClose()
	{
		var r = Launch();
		var title = r.objHolder.currentObject;
		var button = r.uiManager.transform.Find("PanelMenu/MenuCont/SettingsMesh").GetComponent<ButtonUI>();
		// Setting clickMethod routes Game.Click on this button to ClickSettings.
		button.clickMethod = "ClickSettings";
		Game.Click(button);
		Game.Run(1f);
		Assert.True(r.uiManager.settingsOpen);
		Assert.True(r.objHolder.freezed);
		// While settings are open the title shrinks to 0.6 scale, the panel's controls scale in
		// and its menu bar sits at -3.
		Assert.Equal(0.6f, title.transform.localScale.x, 3);
		Assert.Equal(Vector3.one, Settings("SpriteReset").localScale);
		Assert.Equal(Vector3.one, Settings("SliderSensitivity").localScale);
		Assert.Equal(-3f, r.uiManager.transform.Find("PanelMenu/MenuSettings").localPosition.y, 3);

		var slider = Settings("SliderSensitivity").GetComponent<Slider>();
		slider.value = 0.7f;
		r.uiManager.settingsManager.ChangeSensitivitySlider(slider);
		var sound = Settings("SliderSound").GetComponent<Slider>();
		sound.value = 0.3f; // the prefs hold 1
		r.uiManager.settingsManager.ChangeVolumeSlider(sound);
		// Closing moves the panel back to -1800, restores the title to scale 1 and writes both
		// slider values to PlayerPrefs.
		r.uiManager.ButtonQuitSettings();
		Game.Run(1f);
		Assert.False(r.uiManager.settingsOpen);
		Assert.False(r.uiManager.settingsOpen2);
		Assert.False(r.objHolder.freezed);
		Assert.Equal(Vector3.zero, Settings("SliderSensitivity").localScale);
		Assert.Equal(-1800f, r.uiManager.settingsManager.transform.localPosition.y, 3);
		Assert.Equal(1f, title.transform.localScale.x, 3);
		Assert.Equal(0.7f, PlayerPrefs.GetFloat("Vignettes_Sensitivity"), 3);
		Assert.Equal(0.3f, PlayerPrefs.GetFloat("Vignettes_Volume"), 3);
	}

	[Fact]
	public void J16_VolumeAndSensitivityFollowTheSlidersAndTheirButtons()
	{
		var r = Launch();
		var settings = r.uiManager.settingsManager;
		// Two fresh meshes give distinct instances, so Assert.Same can tell which icon is shown.
		settings.soundOn = new Mesh(); settings.soundOff = new Mesh();
		r.uiManager.ClickSettings();
		Game.Run(1f);
		var sound = Settings("SliderSound").GetComponent<Slider>();
		var mesh = Settings("SliderSound/MeshSound").GetComponent<MeshFilter>();
		// On opening, the sound slider shows the current listener volume.
		Assert.Equal(AudioListener.volume, sound.value);

		sound.value = 0.4f;
		settings.ChangeVolumeSlider(sound);
		Assert.Equal(0.4f, AudioListener.volume);
		Assert.Same(settings.soundOn, mesh.mesh);
		// The first press mutes: volume goes to 0 and the icon swaps; the second press brings back
		// 0.4, not a default.
		settings.ButtonVolume();
		settings.ChangeVolumeSlider(sound); // the slider's OnValueChanged
		Assert.Equal(0f, AudioListener.volume);
		Assert.Same(settings.soundOff, mesh.mesh);
		settings.ButtonVolume();
		settings.ChangeVolumeSlider(sound);
		Assert.Equal(0.4f, AudioListener.volume);

		var sensi = Settings("SliderSensitivity").GetComponent<Slider>();
		sensi.value = 1.5f;
		settings.ChangeSensitivitySlider(sensi);
		Assert.Equal(1.5f, r.objHolder.sensitivity);
		// The button drops sensitivity from 1.5 to 0.5, and a second press returns it to 1.5.
		settings.ButtonSensitivity();
		settings.ChangeSensitivitySlider(sensi);
		Assert.Equal(0.5f, r.objHolder.sensitivity);
		settings.ButtonSensitivity();
		settings.ChangeSensitivitySlider(sensi);
		Assert.Equal(1.5f, r.objHolder.sensitivity);
	}

	[Fact]
	public void J17_WindowModeTogglesAndAChosenResolutionIsSetAndShown()
	{
		var r = Launch();
		var settings = r.uiManager.settingsManager;
		r.uiManager.ClickSettings();
		Game.Run(1f);
		bool full = Screen.fullScreen;
		// The window button flips Screen.fullScreen immediately, without waiting a frame.
		settings.ButtonWindow();
		Assert.Equal(!full, Screen.fullScreen);

		var list = Settings("Resolutions");
		// The template entry is gone from the list, entry "2" exists but is hidden, and there is
		// no "3".
		Assert.Null(list.Find("ResoBase"));
		Assert.Equal(Vector3.zero, list.Find("2").localScale);
		// Opening the list hides the reset button and shows the entries.
		settings.ButtonResolution();
		Game.Run(0.6f);
		Assert.Equal(Vector3.zero, Settings("SpriteReset").localScale);
		Assert.Equal(Vector3.one, list.Find("2").localScale);
		Assert.Null(list.Find("3"));
		// Picking entry "2" applies 1280 x 720 in the window mode already chosen, hides the list,
		// shows the reset button again and updates the label.
		Game.Click(list.Find("2").GetComponent<ButtonResolution>());
		Game.Run(1f);
		Assert.Equal(1280, Screen.width);
		Assert.Equal(720, Screen.height);
		Assert.Equal(!full, Screen.fullScreen);
		Assert.Equal(Vector3.zero, list.Find("2").localScale);
		Assert.Equal(Vector3.one, Settings("SpriteReset").localScale);
		Assert.Equal("1280 x 720", Settings("SpriteResolution/MeshResolution/Text").GetComponent<Text>().text);
	}

	[Fact]
	public void J18_GameCenterSignInFailureLeavesItOffAndRateIsMarkedShown()
	{
		var r = Launch();
		var settings = r.uiManager.settingsManager;
		r.uiManager.ClickSettings();
		Game.Run(1f);
		// Forcing the flag on shows that a failed sign-in clears it, while hasQuitSocial is left
		// at 1.
		r.okGameCenter = true;
		r.saveManager.hasQuitSocial = 1;
		settings.ButtonGameCenter(); // Social here answers "not signed in"
		Assert.False(r.okGameCenter);
		Assert.Equal(1, r.saveManager.hasQuitSocial);
		Assert.False(r.saveManager.hasShownRate);
		// The rate button only marks the prompt as shown.
		settings.ButtonRate();
		Assert.True(r.saveManager.hasShownRate);
	}

	[Fact]
	public void J18_GameCenterSignInTurnsItOnAndSavesThatSocialIsBack()
	{
		var r = Launch();
		r.saveManager.hasQuitSocial = 1;
		// Saving first puts 1 in the file, so the final check proves a successful sign-in rewrites
		// it as 0.
		r.saveManager.Save();
		Social.SignIn();
		r.uiManager.settingsManager.ButtonGameCenter();
		Assert.True(r.okGameCenter);
		Assert.Equal(0, r.saveManager.hasQuitSocial);
		Assert.Equal(0, Field<int>(ReadSave(), "hasQuitSocial"));
	}

	const string Streetlight = "Streetlight: Streetlight\nmothCont/m0: MothMovement ParticleSystem";

	[Fact]
	public void J59_OnMobileASecretFoundReportsItsAchievementToGameCenter()
	{
		// Both the platform and the sign-in are set before wake, because the loading does the
		// signing in.
		Scene.BeforeWake = () => { Application.platform = RuntimePlatform.IPhonePlayer; Social.SignIn(); };
		var r = Scene.Play(Streetlight); // the loading signs in
		Assert.True(r.okGameCenter);
		r.saveManager.listSecrets["Moths"] = 1;
		Scene.Visit<Streetlight>("Streetlight");
		// Finding the moth secret reports exactly one achievement, SecretMoths at 100 percent.
		Assert.Equal(new[] { new KeyValuePair<string, double>("SecretMoths", 100.0) }, Social.Reported);
	}

	[Fact]
	public void Achievements_OnDesktopTheItchBuildReportsNone()
	{
		var r = Scene.Play(Streetlight);
		Social.SignIn();
		r.saveManager.listSecrets["Moths"] = 1;
		Scene.Visit<Streetlight>("Streetlight");
		// On desktop the secret still moves from 1 to 99 on the visit, but nothing is reported.
		Assert.Equal(99, r.saveManager.listSecrets["Moths"]);
		Assert.Empty(Social.Reported);
	}

	[Fact]
	public void J19_CreditsPopInAndThanksShowALocalizedTitle()
	{
		var r = Launch("+Canvas/PanelSettings/SettingsCont/Cont/CreditsCont/ThanksCont/Special: Text");
		// Set after launch yet before the thanks panel opens, so its title is localized in French.
		Application.systemLanguage = SystemLanguage.French;
		var menu = r.uiManager.transform.Find("PanelMenu");
		r.uiManager.ClickSettings();
		Game.Run(1f);
		r.uiManager.settingsManager.ButtonCredits();
		Game.Run(1f);
		foreach (var m in new[] { "MemberA", "MemberB", "MemberC", "MemberD", "Skeleton", "Draririx", "Font" })
			Assert.Equal(Vector3.one, Settings("CreditsCont/" + m).localScale);
		Assert.Equal(Vector3.zero, Settings("SpriteReset").localScale);
		// The open menu's bar sits at -3 and the one it replaced moves to -200; each step through
		// credits and thanks repeats this swap.
		Assert.Equal(-3f, menu.Find("MenuCredits").localPosition.y, 3);
		Assert.Equal(-200f, menu.Find("MenuSettings").localPosition.y, 3);

		r.uiManager.ButtonShowThanks();
		Game.Run(1f);
		Assert.Equal("Remerciements", Settings("CreditsCont/ThanksCont/Special").GetComponent<Text>().text);
		Assert.Equal(Vector3.one, Settings("CreditsCont/ThanksCont/Name").localScale);
		Assert.Equal(Vector3.zero, Settings("CreditsCont/MemberA").localScale);
		Assert.Equal(-3f, menu.Find("MenuThanks").localPosition.y, 3);
		Assert.Equal(-200f, menu.Find("MenuCredits").localPosition.y, 3);

		r.uiManager.ButtonQuitThanks();
		Game.Run(1f);
		Assert.Equal(Vector3.zero, Settings("CreditsCont/ThanksCont/Name").localScale);
		Assert.Equal(Vector3.one, Settings("SpriteReset").localScale);
		Assert.Equal(-200f, menu.Find("MenuThanks").localPosition.y, 3);
		Assert.Equal(-3f, menu.Find("MenuSettings").localPosition.y, 3);
	}

	[Fact]
	public void J60_PClearsThePrefsAndSetsAWindowed1080p()
	{
		var r = Launch();
		Screen.SetResolution(1280, 1024, true);
		// Launch sets the first-time-load pref to 1, so seeing 0 shows P cleared the prefs.
		Assert.Equal(1, PlayerPrefs.GetInt("Vignettes_FirstTimeLoad"));
		Key(KeyCode.P);
		// An extra frame lets the resolution change made on P settle.
		Engine.Frame();
		Assert.Equal(0, PlayerPrefs.GetInt("Vignettes_FirstTimeLoad"));
		Assert.Equal(1920, Screen.width);
		Assert.Equal(1080, Screen.height);
		Assert.False(Screen.fullScreen);
	}

	[Fact]
	public void DemoModeResetsOnSpaceOrAfter40IdleSecondsOffTheTitle()
	{
		var r = Launch();
		r.demoMode = true; // a kiosk build's flag; no code sets it
		// Sitting on the title for 41 seconds does not trigger the demo reset.
		Game.Run(41f, 0.25f);
		Assert.Null(Application.lastLoadedLevel);
		Key(KeyCode.C);
		Scene.Visit<Lamp>("Lamp");
		// After a visit, 38 idle seconds still keep the save; two more pass the 40-second limit,
		// reload "newproto" and empty the seen list.
		Game.Run(38f, 0.25f);
		Assert.Null(Application.lastLoadedLevel);
		Assert.NotEmpty(Field<List<int>>(ReadSave(), "listSeenObjects"));
		Game.Run(2f, 0.25f);
		Assert.Equal("newproto", Application.lastLoadedLevel);
		Assert.Empty(Field<List<int>>(ReadSave(), "listSeenObjects"));

		// Cleared so the Space check cannot pass on the earlier reload.
		Application.lastLoadedLevel = null;
		Launch().demoMode = true;
		Key(KeyCode.Space);
		Game.Run(0.5f);
		Assert.Equal("newproto", Application.lastLoadedLevel);
	}

	[Fact]
	public void J61_EscapeOffersToQuit_NoPutsTheMenuBack_YesQuits()
	{
		var r = Launch();
		var menu = r.uiManager.transform.Find("PanelMenu/MenuCont");
		var mat = menu.Find("QuitMesh").GetComponent<MeshRenderer>().sharedMaterial;
		Key(KeyCode.Escape);
		// Escape is ignored until tutorial progress reaches 3.
		Assert.False(r.uiManager.onEchapMenu); // not before the tutorial is done
		r.saveManager.TutoProgress(3);
		Key(KeyCode.Escape);
		Game.Run(0.5f);
		Assert.True(r.uiManager.onEchapMenu);
		// The quit prompt slides the buttons to -140, -50 and 35, and the quit button loses its
		// collider and fades to 0.3 alpha.
		Assert.Equal(-140f, menu.Find("QuitMesh").localPosition.x, 3);
		Assert.Equal(-50f, menu.Find("QuitYesMesh").localPosition.x, 3);
		Assert.Equal(35f, menu.Find("QuitNoMesh").localPosition.x, 3);
		Assert.False(menu.Find("QuitMesh").GetComponent<Collider>().enabled);
		Assert.Equal(0.3f, menu.Find("QuitMesh").GetComponent<MeshRenderer>().sharedMaterial.color.a, 3);

		r.uiManager.ClickButtonQuitNo();
		Game.Run(0.5f);
		Assert.False(r.uiManager.onEchapMenu);
		Assert.Equal(0f, menu.Find("QuitMesh").localPosition.x, 3);
		Assert.Equal(180f, menu.Find("QuitNoMesh").localPosition.x, 3);
		Assert.True(menu.Find("QuitMesh").GetComponent<Collider>().enabled);
		// Declining restores positions, the collider and the very same shared material instance.
		Assert.Same(mat, menu.Find("QuitMesh").GetComponent<MeshRenderer>().sharedMaterial);

		r.uiManager.ClickButtonQuitYes();
		Game.Run(0.1f);
		// Quitting is delayed: nothing after 0.1 s, one quit by 0.3 s.
		Assert.Equal(0, Application.quitCount);
		Game.Run(0.2f);
		Assert.Equal(1, Application.quitCount);
	}

	[Fact]
	public void J62_AndroidBackClosesTheSettingsThenQuitsFromTheTitle()
	{
		var r = Launch();
		Application.platform = RuntimePlatform.Android; // the back button comes to Main.Update as Escape
		r.uiManager.ClickSettings();
		Game.Run(1f);
		Key(KeyCode.Escape);
		Game.Run(1f);
		// The first back press only closes the settings, moving the panel back to -1800.
		Assert.False(r.uiManager.settingsOpen);
		Assert.Equal(-1800f, r.uiManager.settingsManager.transform.localPosition.y, 3);
		Assert.Equal(0, Application.quitCount);
		Key(KeyCode.Escape);
		// From the title the next back press quits at once, with no time advanced.
		Assert.Equal(1, Application.quitCount);
	}

	[Fact]
	public void J64_TwoClicksWithin06SecondsOpenTheDebugMenu()
	{
		var r = Launch();
		var view = r.uiManager.transform.Find("PanelDebugMenu/ScrollView").gameObject;
		view.SetActive(false); // hidden in the scene
		r.uiManager.ClickSecretDebug();
		// Clicks 0.7 s apart are too slow; 0.3 s apart open the menu.
		Game.Run(0.7f);
		r.uiManager.ClickSecretDebug();
		Assert.False(view.activeSelf);
		Game.Run(0.3f);
		r.uiManager.ClickSecretDebug();
		Assert.True(view.activeSelf);
		r.uiManager.HideDebugMenu();
		Assert.False(view.activeSelf);
	}
}
