/*
 * Drives the computer vignette through scene specs, clicks, keys and timed frames, and asserts its
 * boot and shutdown, desk toys, desktop windows, settings ticks, custom palette and snake game.
 * Entries builds the hierarchy that Scene.Play loads: the fixed Spec text, generated lines for
 * each desktop icon, settings tickbox and palette swatch, and a separate colour picker entry.
 * Visit plays that scene with ChestTests.Sounds and visits the computer; PowerOn must come next
 * for any test that uses the OS. Tests set the method string of icons, buttons and checkboxes
 * themselves before clicking them. The snake helpers feed arrow keys frame by frame and read the
 * grid through gridCollider, where the tests treat 2 as the target, 3 as a ghost and 4 as a deadly
 * ghost.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class ComputerTests
{
	/// <summary>
	/// The order matters: J43 clicks index 0 (settings) and 1 (trash) and treats index 4 (internet)
	/// apart.
	/// </summary>
	static readonly string[] Icons = { "settings", "trash", "snake", "audio", "internet", "paint", "readme" };
	/// <summary>
	/// The order must match the names array in J44, which gives each path its Check method by
	/// index.
	/// </summary>
	static readonly string[] Ticks = { "backgrounds/tickbox_kalei", "backgrounds/tickbox_spooky", "backgrounds/tickbox_underwater", "summons/tickbox_snake",
		"summons/tickbox_ghosts", "summons/tickbox_plankton", "tech/tickbox_links", "tech/tickbox_physics" };

	/// <summary>
	/// The first line is the root and its components; later lines are paths with their components
	/// after a colon, or bare objects with none. It ends in a newline so the generated icon lines
	/// follow straight on.
	/// </summary>
	const string Spec = @"Computer: Computer BoxCollider
SnakeHolder
computer/OnOff: ComputerOnOffButton BoxCollider
computer/Disk: ComputerDisk BoxCollider
computer/Key: ComputerKey BoxCollider
computer/Antenna: ComputerAntenna BoxCollider
computer/OS: ComputerOS
computer/OS/boot/Logo: SpriteRenderer
computer/OS/taskbar/time: TextMeshPro
computer/OS/settings: OSWindowSettings
computer/OS/trash: OSWindow
computer/OS/trash/frame: SpriteRenderer
computer/OS/trash/close: OSButton BoxCollider
computer/OS/readme: OSWindow
computer/OS/audio: OSWindowAudio
computer/OS/snake: OSWindowSnake
computer/OS/snake/content/GridCont
computer/OS/snake/content/Snake: OSSnake TrailRenderer
computer/OS/snake/content/Main: SpriteRenderer
computer/OS/snake/content/CurrentScore: TextMeshPro
computer/OS/snake/content/BestScore: TextMeshPro
computer/OS/snake/prefabGridDot: SpriteRenderer
computer/OS/snake/target: SpriteRenderer
computer/OS/snake/prefabGhost: SpriteRenderer
computer/OS/paint: OSWindowPaint
computer/OS/paint/content/Checkbox/tickbox_custom: OSCheckbox SpriteRenderer BoxCollider
computer/OS/paint/content/Palette/Overlay: SpriteRenderer
computer/OS/paint/content/Viewer/Background: SpriteRenderer
computer/OS/paint/content/Viewer/PhoneCont
computer/OS/paint/content/Viewer/ChaliceCont
";

	/// <summary>The computer vignette and the scene's colour picker, for Scene.Play; the snake window's grid dot, target and ghost
	/// are the prefab's inspector fields (its Init reads them while R wakes).</summary>
	internal static string[] Entries()
	{
		// The hook is set here, before Scene.Play runs. It wires the snake window of the prefab
		// loaded from Resources, not a copy placed in the scene.
		Scene.BeforeWake = () => Game.Wire(((GameObject)Resources.Load("Computer")).GetComponentInChildren<OSWindowSnake>());
		// The first entry is one string: Spec, then 7 icon lines, 8 tickbox lines and swatches
		// Color1 to Color8, joined with newlines. The colour picker comes as a second, separate
		// entry.
		return new[] { Spec + string.Join("\n", Icons.Select(i => "computer/OS/desktop/icon_" + i + ": OSIcon BoxCollider")) + "\n" +
			string.Join("\n", Ticks.Select(t => "computer/OS/settings/content/" + t + ": OSCheckbox SpriteRenderer BoxCollider")) + "\n" +
			string.Join("\n", Enumerable.Range(1, 8).Select(i => "computer/OS/paint/content/Palette/Color" + i + ": OSButtonPalette SpriteRenderer BoxCollider")),
			"+ColorPicker: RectTransform OSColorPicker" };
	}

	static Computer Visit()
	{
		// Entries must run before Play because it sets Scene.BeforeWake.
		Scene.Play(Entries().Concat(new[] { ChestTests.Sounds }).ToArray());
		return Scene.Visit<Computer>("Computer");
	}

	/// <summary>Clicks the computer on and lets it boot.</summary>
	static ComputerOS PowerOn(Computer computer)
	{
		Game.Click(computer);
		// 4.5 seconds is enough for the boot: J41 finds the boot object inactive and the logo
		// fully opaque after it.
		Game.Run(4.5f);
		return computer.transform.Find("computer/OS").GetComponent<ComputerOS>();
	}

	static T Part<T>(Computer computer, string path) where T : Component
	{
		// Paths are relative to the "computer" child, so "OS/trash" finds computer/OS/trash. A
		// wrong path makes Find return null and GetComponent then throws.
		return computer.transform.Find("computer/" + path).GetComponent<T>();
	}

	[Fact]
	public void J84_TheComputerHidesQuitAndSettingsWhileVisitedAndShowsItsMenu()
	{
		Visit();
		var ui = R.get.uiManager.transform;
		// -3 is the computer menu's resting y. Quit sits at 1200 while the computer is visited and
		// returns to 1020 once another vignette is visited.
		Assert.Equal(-3f, ui.Find("PanelMenu/MenuComputer").localPosition.y);
		Assert.Equal(1200f, ui.Find("PanelMenu/MenuCont/QuitMesh").localPosition.y);
		Scene.Visit<ObjectBase>("Lamp");
		Assert.Equal(1020f, ui.Find("PanelMenu/MenuCont/QuitMesh").localPosition.y);
	}

	[Fact]
	public void J41_AClickBootsTheComputerAndTheButtonTurnsItOff()
	{
		var computer = Visit();
		var os = PowerOn(computer);
		var menu = R.get.uiManager.transform.Find("PanelMenu/MenuComputer");
		// After boot the computer has focus, its menu sits at -200, it has moved to y -7 and its
		// collider is off, so further clicks go to its parts.
		Assert.True(computer.onFocus);
		Assert.Equal(-200f, menu.localPosition.y);
		Assert.Equal(-7f, computer.transform.position.y, 3);
		Assert.False(computer.GetComponent<BoxCollider>().enabled);
		Assert.True(os.on);
		Assert.Equal(1, R.get.sound.Get("Tuto1", 1).playCount);
		Assert.Equal(1f, os.transform.Find("boot/Logo").GetComponent<SpriteRenderer>().color.a, 3);
		Assert.False(os.transform.Find("boot").gameObject.activeSelf);
		Assert.Equal(DateTime.Now.ToString("HH:mm"), Part<TMPro.TextMeshPro>(computer, "OS/taskbar/time").text);

		// Half a second after the on/off button, every boot effect is undone: OS off and inactive,
		// collider back, menu at -3, unit scale.
		Game.Click(Part<ComputerOnOffButton>(computer, "OnOff"));
		Game.Run(0.5f);
		Assert.False(os.on);
		Assert.False(os.gameObject.activeSelf);
		Assert.False(computer.onFocus);
		Assert.True(computer.GetComponent<BoxCollider>().enabled);
		Assert.Equal(-3f, menu.localPosition.y);
		Assert.Equal(Vector3.one, computer.transform.localScale);
	}

	[Fact]
	public void J42_TheDeskToysSpinPunchAndWiggleWithTheirSounds()
	{
		var computer = Visit();
		var disk = Part<ComputerDisk>(computer, "Disk").transform;
		var key = Part<ComputerKey>(computer, "Key").transform;
		var antenna = Part<ComputerAntenna>(computer, "Antenna").transform;
		// All three toys are clicked before any time passes. The key and antenna move at once,
		// while the disk's turn is checked only after 0.5 seconds.
		Game.Click(disk);
		Game.Click(key);
		Game.Click(antenna);
		Assert.True(key.localPosition.z < 0f);
		Assert.NotEqual(0f, antenna.localEulerAngles.y);
		Game.Run(0.5f);
		Assert.NotEqual(Quaternion.identity, disk.localRotation);
		Assert.Equal(0f, key.localPosition.z, 4);
		Assert.Equal(0f, antenna.localEulerAngles.y, 3);
		// After 4 more seconds the disk settles within 0.1 degree of rest, and each toy has played
		// its sound exactly once.
		Game.Run(4f);
		Assert.True(Quaternion.Angle(Quaternion.identity, disk.localRotation) < 0.1f);
		Assert.Equal(1, R.get.sound.Get("Tuto3", 4).playCount);
		Assert.Equal(1, R.get.sound.Get("Hourglass", 3).playCount);
		Assert.Equal(1, R.get.sound.Get("Tuto2", 3).playCount);
	}

	[Fact]
	public void J43_IconsOpenWindowsOnTopTheCrossClosesAndTheInternetOpensTheSite()
	{
		var computer = Visit();
		var os = PowerOn(computer);
		var icons = Icons.Select(i => Part<OSIcon>(computer, "OS/desktop/icon_" + i)).ToArray();
		// Each icon gets the method named after it, so "settings" becomes "ShowWindowSettings" and
		// index 4 gets "ShowWindowInternet".
		for (int i = 0; i < icons.Length; i++) icons[i].method = i == 4 ? "ShowWindowInternet" : "ShowWindow" + char.ToUpper(Icons[i][0]) + Icons[i].Substring(1);
		var settings = os.settings;
		var trash = Part<OSWindow>(computer, "OS/trash");
		Game.Click(icons[0]);
		Game.Click(icons[1]);
		Assert.True(settings.open && trash.open);
		// The window opened last comes first in listOpenWindows and gets sorting layer computer_0.
		// Settings, opened earlier, is on computer_1 until trash closes, then drops to computer_0.
		Assert.Equal(new OSWindow[] { trash, settings }, os.listOpenWindows);
		Assert.Equal("computer_0", trash.GetComponentInChildren<SpriteRenderer>().sortingLayerName);
		Assert.Equal("computer_1", settings.GetComponentInChildren<SpriteRenderer>().sortingLayerName);
		var close = Part<OSButton>(computer, "OS/trash/close");
		close.method = "CloseWindowTrash";
		Game.Click(close);
		Assert.False(trash.gameObject.activeSelf);
		Assert.Equal("computer_0", settings.GetComponentInChildren<SpriteRenderer>().sortingLayerName);
		Game.Click(icons[4]);
		// The site does not open on the click itself: lastOpenedURL is still null and is set only
		// after 0.4 seconds.
		Assert.Null(Application.lastOpenedURL);
		Game.Run(0.4f);
		Assert.Equal("https://games.example/collection", Application.lastOpenedURL);
	}

	static OSCheckbox Tick(Computer computer, string path, string method)
	{
		// Sets the method before clicking and returns the box so callers can read its check state.
		var box = Part<OSCheckbox>(computer, path);
		box.method = method;
		Game.Click(box);
		return box;
	}

	[Fact]
	public void J44_SettingsTicksTurnOnTheAlwaysFlagsAndTheirEffectsAndUntickingKaleiResetsThePalette()
	{
		var computer = Visit();
		var os = PowerOn(computer);
		os.ShowWindowSettings();
		var ev = R.get.eventManager;
		var holder = computer.transform.Find("SnakeHolder");
		// The holder is moved to a known point so the Snake tick can be checked to place the free
		// snake there.
		holder.position = new Vector3(3f, 2f, -1f);
		// names[i] gives the Check method for Ticks[i]; the strings are used as they stand.
		var names = new[] { "Kalei", "Spooky", "Underwater", "Snake", "Ghosts", "Plakton", "Links", "Physics" };
		for (int i = 0; i < Ticks.Length; i++)
		{
			Assert.True(Tick(computer, "OS/settings/content/" + Ticks[i], "Check" + names[i]).check);
			if (names[i] == "Snake") Assert.True(Vector3.Distance(holder.position, R.get.freesnake.transform.position) < 0.1f);
		}
		// Links has no always flag here; its effect is checked through the links' line renderers
		// below.
		Assert.True(ev.alwaysKalei && ev.alwaysSpooky && ev.alwaysUnderwater && ev.alwaysSnake && ev.alwaysGhosts && ev.alwaysPlankton && ev.alwaysPhysics);
		Assert.True(ev.isKaleiOn && ev.onInvocation && GameObject.Find("UnderwaterBackground").GetComponent<UnderwaterBackground>().isOn);
		Assert.True(GameObject.Find("Main/Naperon/naperon").GetComponent<MeshRenderer>().enabled);
		Assert.True(R.get.pool.listObjects.Values.SelectMany(o => o.listLinks).All(l => l.GetComponent<LineRenderer>().enabled));
		// A second click on the kalei tick unticks it, and the palette goes back to 1.
		Tick(computer, "OS/settings/content/backgrounds/tickbox_kalei", "CheckKalei");
		Assert.False(ev.alwaysKalei);
		Assert.Equal(1, R.get.paletteManager.currentPalette);
	}

	[Fact]
	public void J45_TheCustomPaletteCopiesTheCurrentOneAndTakesThePickedColour()
	{
		var computer = Visit();
		var os = PowerOn(computer);
		var pm = R.get.paletteManager;
		// Palette 3 is set first so the custom palette starts as a copy of it.
		pm.SetPalette(3);
		os.ShowWindowPaint();
		var custom = Tick(computer, "OS/paint/content/Checkbox/tickbox_custom", "CheckCustomPalette");
		Assert.True(custom.check && pm.alwaysPalette);
		Assert.False(Part<SpriteRenderer>(computer, "OS/paint/content/Palette/Overlay").enabled);
		var swatch = Part<OSButtonPalette>(computer, "OS/paint/content/Palette/Color3");
		Assert.Equal(Scene.Palette(3).GetPixel(5, 21), swatch.sprite.color);
		// The swatch shows palette 3's texel (5, 21), and the object material's texture holds the
		// same colour at (5, 20).
		Assert.Equal(Scene.Palette(3).GetPixel(5, 21), ((Texture2D)pm.objectMat.mainTexture).GetPixel(5, 20));

		// the picker's chart (inspector texture) has a colour per texel; the player clicks the swatch, then the chart
		var picker = GameObject.Find("ColorPicker").GetComponent<OSColorPicker>();
		((RectTransform)picker.transform).sizeDelta = new Vector2(100f, 100f);
		// Each texel gets its own colour, red x/100 and green y/100, so texel (10, 90) is (0.1,
		// 0.9, 0.5, 1) and a wrong offset gives another colour.
		Func<int, int, Color> chart = (x, y) => new Color(x / 100f, y / 100f, 0.5f, 1f);
		picker.colors = new Texture2D(100, 100);
		for (int x = 0; x < 100; x++) for (int y = 0; y < 100; y++) picker.colors.SetPixel(x, y, chart(x, y));
		// id 3 makes this swatch edit the third custom colour, read back as paletteMaker.color3.
		swatch.id = 3;
		Game.Click(swatch);
		var at = Camera.main.WorldToScreenPoint(swatch.transform.position);
		// The mouse is placed 10 pixels right of the swatch's rounded screen point and 10 lower
		// (screen y falls downward).
		Input.mousePosition = new Vector3(Mathf.RoundToInt(at.x) + 10, Mathf.RoundToInt(at.y) - 10, 0f);
		// The press and the release each take their own frame, so the picker sees a full click.
		Input.SetMouseButton(0, true);
		Engine.Frame();
		Input.SetMouseButton(0, false);
		Engine.Frame();
		// the picker opens with its top left corner on the swatch: 10 pixels right and down from it is the chart's texel (10, 90)
		Assert.Equal(chart(10, 90), swatch.sprite.color);
		Assert.Equal(chart(10, 90), R.get.paletteMaker.color3);
		Assert.Equal(chart(10, 90), ((Texture2D)pm.objectMat.mainTexture).GetPixel(5, 20));

		// Unticking custom ends alwaysPalette and falls back to palette 1, using that very texture
		// object from listPalette.
		Tick(computer, "OS/paint/content/Checkbox/tickbox_custom", "CheckCustomPalette");
		Assert.False(pm.alwaysPalette);
		Assert.Equal(1, pm.currentPalette);
		Assert.Same(pm.listPalette[1], pm.objectMat.mainTexture);
		Assert.True(Part<SpriteRenderer>(computer, "OS/paint/content/Palette/Overlay").enabled);
	}

	static void Key(KeyCode key)
	{
		// The key is held for exactly one frame, then released so it is not read again on later
		// frames.
		Input.SetKey(key, true);
		Engine.Frame();
		Input.SetKey(key, false);
	}

	static OSWindowSnake StartSnake(Computer computer)
	{
		var os = PowerOn(computer);
		os.ShowWindowSnake();
		// The right arrow starts the game; J46 shows the head then moves along -Y.
		Key(KeyCode.RightArrow);
		return Part<OSWindowSnake>(computer, "OS/snake");
	}

	/// <summary>Plays frames until the head steps to another cell.</summary>
	static void Step(OSSnake head)
	{
		int x = head.currentPosX, y = head.currentPosY;
		// The 60-frame cap ends the wait if the head never moves, such as after a game over.
		for (int f = 0; f < 60 && head.currentPosX == x && head.currentPosY == y; f++) Engine.Frame();
	}

	/// <summary>Steers the head onto the target (cell: x * 12 + y) with the arrows as a player does, a key after each step: toward the target's
	/// column, else its row, or aside where that would be the half turn that the game refuses.</summary>
	static void Steer(OSWindowSnake window, OSSnake head, int cell)
	{
		// Cells are numbered x * 12 + y, so cell 30 is column 2, row 6.
		int tx = cell / 12, ty = cell % 12, x = head.currentPosX, y = head.currentPosY;
		// The first step gives a last move to measure, so a half turn can be recognised.
		Step(head);
		// Stops once the target cell no longer holds 2 (eaten) or the game is over.
		while (window.onGame && window.gridCollider[tx][ty] == 2)
		{
			// lx, ly is the last move and dx, dy the signed direction to the target. Example:
			// moving along -Y (ly = -1) with the target at higher y gives dy = 1 = -ly, a half
			// turn, so the x branch or a side step is used.
			int lx = head.currentPosX - x, ly = head.currentPosY - y, dx = Math.Sign(tx - head.currentPosX), dy = Math.Sign(ty - head.currentPosY);
			// A y move is kept only if it is not the reverse of the last move; otherwise an x
			// move; if neither is possible, the head steps aside toward the grid's middle (x or y
			// below 6 goes +1).
			if (dy != 0 && dy != -ly) dx = 0;
			else if (dx != 0 && dx != -lx) dy = 0;
			else if (lx == 0) { dx = head.currentPosX < 6 ? 1 : -1; dy = 0; }
			else { dx = 0; dy = head.currentPosY < 6 ? 1 : -1; }
			// The position is saved before the key so the next loop measures only the step this
			// key causes.
			x = head.currentPosX; y = head.currentPosY;
			// Keys map to grid axes: Down is +X, Up is -X, Left is +Y, Right is -Y.
			Key(dx > 0 ? KeyCode.DownArrow : dx < 0 ? KeyCode.UpArrow : dy > 0 ? KeyCode.LeftArrow : KeyCode.RightArrow);
			Step(head);
		}
	}

	/// <summary>Puts the snake's head beside the target, on its way (the right arrow steps it along -Y), and plays until it is eaten.</summary>
	static void Eat(Computer computer, OSWindowSnake window)
	{
		// Flattening column by column gives index x * 12 + y, because each column holds 12 cells
		// (J46 asserts this).
		int cell = window.gridCollider.SelectMany(c => c).ToList().IndexOf(2);
		var head = Part<OSSnake>(computer, "OS/snake/content/Snake");
		head.currentPosX = cell / 12;
		// The head is one cell past the target in +Y, so its next -Y step lands on the target.
		head.currentPosY = cell % 12 + 1;
		// Waits at most 40 frames for the target cell to stop holding 2.
		for (int f = 0; f < 40 && window.gridCollider[cell / 12][cell % 12] == 2; f++) Engine.Frame();
	}

	[Fact]
	public void J46_TheSnakeEatsTheTargetSpeedsUpAndItsGameOverSavesTheBestScore()
	{
		var computer = Visit();
		var window = StartSnake(computer);
		var head = Part<OSSnake>(computer, "OS/snake/content/Snake");
		var score = Part<TMPro.TextMeshPro>(computer, "OS/snake/content/CurrentScore");
		Assert.True(window.onGame);
		// The grid is 13 columns of 12 cells.
		Assert.Equal(13, window.gridCollider.Count);
		Assert.Equal(12, window.gridCollider[0].Count);
		Assert.Equal("SCORE: 0", score.text);
		Assert.True(R.get.sound.Get("Computer", 3).isPlaying);
		int target = window.gridCollider.SelectMany(c => c).ToList().IndexOf(2);
		// the right arrow that started the game leads the head from (4, 4) along its row; the left arrow, a half turn, is refused
		Step(head);
		Assert.Equal(new[] { 4, 3 }, new[] { head.currentPosX, head.currentPosY });
		Key(KeyCode.LeftArrow);
		Step(head);
		Assert.Equal(new[] { 4, 2 }, new[] { head.currentPosX, head.currentPosY });
		Steer(window, head, target);
		Assert.Equal("SCORE: 1", score.text);
		Assert.Equal(1, R.get.sound.Get("Can", 1).playCount);
		// One target gives time 4.125 and multiplies the step delay by 0.97, starting from 0.35.
		Assert.Equal(4.125f, window.time);
		Assert.Equal(0.35f * 0.97f, window.delay, 4);
		// straight on to a wall
		Game.Run(6f);
		Assert.False(window.onGame);
		// x % 12 == 0 means column 0 or 12 and y % 11 == 0 means row 0 or 11, the grid's borders.
		Assert.True(head.currentPosX % 12 == 0 || head.currentPosY % 11 == 0);
		Assert.False(R.get.sound.Get("Computer", 3).isPlaying);
		// The saved best score must equal this run's score shown on screen.
		Assert.Equal(score.text, "SCORE: " + PlayerPrefs.GetInt("Vignettes_BestScoreSnake"));
	}

	[Fact]
	public void Snake_AGameOverKeepsAHigherBestScore()
	{
		var computer = Visit();
		// Set before the game starts so the BEST label reads 50.
		PlayerPrefs.SetInt("Vignettes_BestScoreSnake", 50);
		var window = StartSnake(computer);
		Assert.Equal("BEST: 50", Part<TMPro.TextMeshPro>(computer, "OS/snake/content/BestScore").text);
		Assert.True(window.onGame);
		// Closing the window ends the game at score 0, which leaves the higher saved 50 in place.
		window.os.CloseWindowSnake();
		Assert.False(window.onGame);
		Assert.False(window.gameObject.activeSelf);
		Assert.Equal(50, PlayerPrefs.GetInt("Vignettes_BestScoreSnake"));
	}

	[Fact]
	public void Snake_TheSecondTargetLeavesAGhostThatTheThirdMakesDeadly()
	{
		var computer = Visit();
		var window = StartSnake(computer);
		Eat(computer, window);
		// After one target the grid has no ghost cell (3).
		Assert.DoesNotContain(3, window.gridCollider.SelectMany(c => c));
		Eat(computer, window);
		// The second target leaves a ghost; its index uses the same x * 12 + y numbering.
		int ghost = window.gridCollider.SelectMany(c => c).ToList().IndexOf(3);
		Assert.True(ghost >= 0);
		Eat(computer, window);
		// The third target turns that ghost's cell into 4.
		Assert.Equal(4, window.gridCollider[ghost / 12][ghost % 12]);
		Assert.Equal("SCORE: 3", Part<TMPro.TextMeshPro>(computer, "OS/snake/content/CurrentScore").text);
	}
}
