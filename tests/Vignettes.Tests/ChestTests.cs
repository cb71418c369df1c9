/*
 * Drives the chest through its key and shortcut rules. Visit plays the scene with the chest, its
 * sound objects and any extra specs, gives each shortcut its zone and writes seenTuto, the keys
 * and shortcutSpooky into the save. Only then does it visit the chest, so the chest reads the
 * prepared save when it is reached. The tests treat a key value of 0 as not earned, 1 as earned
 * and 2 as used, and they check palettes, sounds, shortcut visibility and the vignette reached.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ChestTests
{
	/// <summary>
	/// The order matters: Visit writes keys[i] to Zones[i], so the first eight entries of a keys
	/// array follow this list.
	/// </summary>
	static readonly string[] Zones = { "Base", "Chill", "Kalei", "Secret", "Astrolabe", "Travel", "Spooky", "Seaside" };
	// shortcut in the chest -> the key that opens it (inspector field Shortcut.zone)
	static readonly Dictionary<string, string> Shortcuts = new Dictionary<string, string> { { "Phone", "Base" }, { "Plant", "Base" }, { "Hydrant", "Chill" },
		{ "Hat", "Kalei" }, { "Astrolabe", "Astrolabe" }, { "Doll", "Secret" }, { "Torchlight", "Travel" }, { "Skull", "Spooky" }, { "Cockle", "Seaside" }, { "Heart", "Ending" } };

	/// <summary>
	/// The shortcut and key-slot lines are generated from Shortcuts and Zones, so a pair added
	/// there also gets its object. The key ring's containers are listed separately: seven of them,
	/// with Ending but without Spooky or Seaside.
	/// </summary>
	static readonly string Spec = "Chest: Chest BoxCollider\nchest: MeshRenderer\nchest/chest_lid\nchest/bottomChest: MeshRenderer\nchest/GhostChest: MeshRenderer\n" +
		"chest/KeyEnding: MeshRenderer\nchest/holderUpdate/Update: Shortcut\nKeyRingCont/KeyRing: MeshRenderer\nKeyRingCont/KeyRing/BaseHeart\n" +
		string.Join("\n", Shortcuts.Keys.Select(s => "chest/holderObject/" + s + ": Shortcut BoxCollider")) + "\n" +
		string.Join("\n", Zones.Select(z => "chest/keyCont/" + z + ": MeshRenderer")) + "\n" +
		string.Join("\n", new[] { "Base", "Chill", "Kalei", "Secret", "Astrolabe", "Travel", "Ending" }.Select(k => "KeyRingCont/KeyRing/" + k + "Cont"));

	/// <summary>Sounds of other vignettes that the chest and the computer play (Get(name, n)).</summary>
	internal const string Sounds = "+SoundManager/Tuto2: AudioSource AudioSource AudioSource\nSoundManager/Tuto3: AudioSource AudioSource AudioSource AudioSource\n" +
		"SoundManager/Chalice: AudioSource\nSoundManager/Mantelclock: AudioSource AudioSource AudioSource\nSoundManager/Hourglass: AudioSource AudioSource AudioSource\nSoundManager/Can: AudioSource";

	/// <summary>Plays to the title with the chest (and these vignettes); sets the shortcuts' zones and the save, then visits the chest.</summary>
	static Chest Visit(int seenTuto, int[] keys, int spooky = 0, params string[] more)
	{
		Scene.Play(new[] { Spec, Sounds }.Concat(more).ToArray());
		// The chest is taken from the pool by its id before it is visited, so the shortcuts' zones
		// and the save are in place when it arrives.
		var chest = (Chest)R.get.pool.listObjects[R.get.getID["Chest"]];
		foreach (var s in chest.GetComponentsInChildren<Shortcut>(true))
			if (Shortcuts.ContainsKey(s.name)) s.zone = Shortcuts[s.name];
		var save = R.get.saveManager;
		save.seenTuto = seenTuto;
		// Any index from 8 up writes "Ending": a nine-entry array such as { 2, 2, 2, 2, 2, 2, 2,
		// 2, 2 } marks all eight zones and the ending key as used.
		for (int i = 0; i < keys.Length; i++) save.listKeyChest[i < 8 ? Zones[i] : "Ending"] = keys[i];
		save.shortcutSpooky = spooky;
		return Scene.Visit<Chest>("Chest");
	}

	static GameObject Shortcut(Chest chest, string name)
	{
		// Transform.Find also reaches inactive children, so hidden shortcuts can still be checked.
		return chest.transform.Find("chest/holderObject/" + name).gameObject;
	}

	[Fact]
	public void J33_FirstOpeningShowsTheKeyRingAndMovesTheTutorialOn()
	{
		// With seenTuto 0 the first click moves the tutorial to 1. After 11 s the key ring shows
		// with its own mesh hidden, each of the two sounds has played once, and the chest is back
		// at scale one.
		var chest = Visit(0, new int[0]);
		var ring = chest.transform.Find("KeyRingCont");
		Game.Click(chest);
		Assert.Equal(1, R.get.saveManager.seenTuto);
		Game.Run(11f);
		Assert.True(ring.gameObject.activeSelf);
		Assert.False(ring.Find("KeyRing").GetComponent<MeshRenderer>().enabled);
		Assert.Equal(new Vector3(-20.8f, 15.1f, 0f), ring.Find("KeyRing/BaseCont").localPosition);
		Assert.Equal(1, R.get.sound.Get("Chalice", 1).playCount);
		Assert.Equal(1, R.get.sound.Get("Mantelclock", 3).playCount);
		Assert.Equal(Vector3.one, chest.transform.localScale);
	}

	[Fact]
	public void Chest_AfterATutorialResetTheFirstOpeningSetsTheTutorialTo10()
	{
		var chest = Visit(0, new int[0]);
		var ring = chest.transform.Find("KeyRingCont");
		// After a tutorial reset the first opening jumps seenTuto to 10 instead of 1, and the key
		// ring still shows.
		R.get.saveManager.fromResetTuto = true;
		Game.Click(chest);
		Assert.Equal(10, R.get.saveManager.seenTuto);
		Assert.True(ring.gameObject.activeSelf);
	}

	[Fact]
	public void J34_WithoutKeysTheChestDivesIntoThePhone()
	{
		var chest = Visit(1, new int[0]);
		// Palette 5 is set first so that arriving at the phone can be seen to switch the palette
		// back to 0.
		R.get.paletteManager.SetPalette(5);
		Game.Click(chest);
		Game.Run(4f);
		Assert.True(R.get.sound.Get("Chest", 3).playCount > 0);
		Assert.Equal("Phone", R.get.objHolder.currentObject.name);
		Assert.Equal(0, R.get.paletteManager.currentPalette);
		Assert.True(R.get.sound.Get("Phone", 1).isPlaying);
		Assert.True(R.get.sound.Get("Phone", 2).isPlaying);
	}

	[Fact]
	public void J35_AnEarnedKeyIsUsedAndRevealsItsShortcut()
	{
		// Base is 0 and Chill is 1, so the click uses Chill (1 becomes 2), shows the Hydrant,
		// hides Chill's key slot and stays on the chest.
		var chest = Visit(1, new[] { 0, 1 });
		Assert.False(Shortcut(chest, "Hydrant").activeSelf);
		Game.Click(chest);
		Game.Run(6f);
		Assert.Equal(2, R.get.saveManager.listKeyChest["Chill"]);
		Assert.True(Shortcut(chest, "Hydrant").activeSelf);
		Assert.True(R.get.sound.Get("Chest", 5).playCount > 0);
		Assert.False(chest.transform.Find("chest/keyCont/Chill").GetComponent<MeshRenderer>().enabled);
		Assert.Equal("Chest", R.get.objHolder.currentObject.name);
	}

	[Fact]
	public void J36_AShortcutInTheOpenChestLeadsToItsVignetteInItsPalette()
	{
		// Only Secret is used (2), so the Doll shortcut is open. Clicks on shortcuts are checked
		// only after 2.6 s, once okClickShortcut is set.
		var chest = Visit(2, new[] { 0, 0, 0, 2 }, 0, VignettesATests.DollSpec);
		Game.Click(chest);
		Game.Run(2.6f);
		Assert.True(chest.okClickShortcut);
		Game.Click(Shortcut(chest, "Doll").transform);
		Game.Run(1.5f);
		Assert.Equal("Doll", R.get.objHolder.currentObject.name);
		Assert.Equal(4, R.get.paletteManager.currentPalette);
		Assert.True(R.get.sound.Get("Doll", 1).isPlaying);
		// arriving by the shortcut, the doll puts out the lamp (its secret way)
		var lamp = R.get.pool.listObjects[R.get.getID["Lamp"]].transform;
		Assert.False(lamp.Find("lamp_toplit").GetComponent<MeshRenderer>().enabled);
		Assert.True(lamp.Find("lamp_unlit").GetComponent<MeshRenderer>().enabled);
	}

	[Fact]
	public void J37_EightKeysFormTheMegaKeyThenTheFinalKeyOpensTheHeart()
	{
		// With all eight zone keys used, the opening builds the final key within 21 s but leaves
		// Ending at 0 and the Heart hidden. A second click uses it.
		var chest = Visit(2, new[] { 2, 2, 2, 2, 2, 2, 2, 2 });
		var keyEnding = chest.transform.Find("chest/KeyEnding").GetComponent<MeshRenderer>();
		Game.Click(chest);
		Game.Run(21f);
		Assert.True(keyEnding.enabled);
		Assert.Equal(0, R.get.saveManager.listKeyChest["Ending"]);
		Assert.False(Shortcut(chest, "Heart").activeSelf);
		Game.Click(chest);
		Game.Run(6f);
		Assert.Equal(2, R.get.saveManager.listKeyChest["Ending"]);
		Assert.True(Shortcut(chest, "Heart").activeSelf);
		Assert.False(keyEnding.enabled);
	}

	[Fact]
	public void J38_TheHeartStartsTheCreditsAndAClickOnThemGoesBackToTheTitle()
	{
		var chest = Visit(2, new[] { 2, 2, 2, 2, 2, 2, 2, 2, 2 });
		var spiral = R.get.creditsSpiral;
		var text = R.get.creditsText;
		// in the scene the credits text and the spiral share a parent; the text's inspector meshes and the song's credits
		var credits = new GameObject("Credits").transform;
		spiral.transform.SetParent(credits, false);
		text.transform.SetParent(credits, false);
		text.meshes = new[] { new Mesh(), new Mesh() };
		text.symbolMeshes = new[] { new Mesh(), new Mesh() };
		text.childrenMf = new MeshFilter[0];
		spiral.songCredits = credits.gameObject.AddComponent<UnityEngine.UI.Text>();
		Game.Click(chest);
		Game.Run(2.6f);
		Game.Click(Shortcut(chest, "Heart").transform);
		// Clicking the Heart ends on palette 1 with the chest hidden and the credits running.
		// After 6 s the text's collider accepts a click, and about 12 s after that click the title
		// is back with the chest active again.
		Game.Run(2.5f);
		Assert.Equal(1, R.get.paletteManager.currentPalette);
		Assert.False(chest.gameObject.activeSelf);
		Assert.True(spiral.active);
		Assert.True(text.GetComponent<MeshRenderer>().enabled);
		Assert.True(R.get.sound.creditsSong.isPlaying);
		Game.Run(6f);
		Assert.True(text.GetComponentInChildren<SphereCollider>().enabled);
		Game.Click(text);
		Game.Run(5f);
		Assert.False(spiral.active);
		Assert.True(spiral.songCredits.enabled);
		Game.Run(7f);
		Assert.Equal("Title", R.get.objHolder.currentObject.name);
		Assert.True(chest.gameObject.activeSelf);
	}

	[Fact]
	public void J39_TheUpdateButtonTakesTheShortcutToTheTorchlight()
	{
		// BeforeWake gives the Torchlight prefab an empty pathMats before the scene wakes.
		Scene.BeforeWake = () => VignettesCTests.Set(((GameObject)Resources.Load("Torchlight")).GetComponent<Torchlight>(), "pathMats", new Material[0]);
		// shortcutSpooky 1 is what gives the update panel's spooky button a destination.
		Visit(1, new int[0], 1, VignettesCTests.TorchlightSpec, "+AdventureBackgrounds/meadowRing/hill");
		var button = R.get.uiManager.transform.Find("PanelUpdate/ButtonSpooky");
		Assert.Equal(0f, button.localPosition.y);
		R.get.uiManager.ButtonGoUpdate();
		Game.Run(3.5f);
		// The button slides down to -300 while the torchlight arrives on palette 8. Half a second
		// later the meadow hill has risen to 0 and onAventure is 2.
		Assert.Equal(-300f, button.localPosition.y);
		Assert.Equal("Torchlight", R.get.objHolder.currentObject.name);
		Assert.Equal(8, R.get.paletteManager.currentPalette);
		// the adventure (the meadow) rises around it
		Game.Run(0.5f);
		Assert.Equal(0f, GameObject.Find("AdventureBackgrounds/meadowRing/hill").transform.localPosition.y);
		Assert.Equal(2, R.get.eventManager.onAventure);
	}

	[Fact]
	public void J81_OnArrivalOnlyTheShortcutsOfUsedKeysAndThePhoneAreShown()
	{
		// Base 0, Chill 2 and Kalei 1 give: the Phone shows even without its key, the Hydrant
		// shows because Chill is used, and the Hat stays hidden because Kalei is only earned.
		var chest = Visit(2, new[] { 0, 2, 1 });
		Assert.True(Shortcut(chest, "Phone").activeSelf);
		Assert.True(Shortcut(chest, "Hydrant").activeSelf);
		Assert.False(Shortcut(chest, "Hat").activeSelf);
		Assert.False(Shortcut(chest, "Plant").activeSelf);
		Assert.False(Shortcut(chest, "Heart").activeSelf);
		Assert.False(chest.transform.Find("chest/GhostChest").GetComponent<MeshRenderer>().enabled);
		// with the physics setting on, the chest falls as it is reached
		R.get.eventManager.alwaysPhysics = true;
		// Leaving for the lamp and coming back makes the chest be reached again with alwaysPhysics
		// on. It then ends at y -17 with its BoxCollider off.
		Scene.Visit<ObjectBase>("Lamp");
		Scene.Visit<Chest>("Chest");
		Assert.Equal(-17f, chest.transform.position.y, 3);
		Assert.False(chest.GetComponent<BoxCollider>().enabled);
	}

	[Fact]
	public void J40_TheComputerButtonLeadsFromTheOpenedChestToTheComputer()
	{
		// Nine used keys and the computer's entries make the computer reachable from the opened
		// chest's update panel.
		Visit(2, new[] { 2, 2, 2, 2, 2, 2, 2, 2, 2 }, 0, ComputerTests.Entries());
		var button = R.get.uiManager.transform.Find("PanelUpdate/ButtonComputer");
		Assert.Equal(0f, button.localPosition.y);
		R.get.uiManager.ButtonGoComputer();
		Game.Run(1f);
		Assert.Equal(-300f, button.localPosition.y);
		var computer = Assert.IsType<Computer>(R.get.objHolder.currentObject);
		Assert.Equal(Vector3.one, computer.transform.localScale);
		// The computer arrives at scale one and within 0.1 degree of its resting rotation after
		// one second.
		Assert.True(Quaternion.Angle(Quaternion.Euler(-23.2f, 20.8f, -2.6f), computer.transform.rotation) < 0.1f);
	}
}
