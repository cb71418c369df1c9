/*
 * Moves the player between vignettes and menus with simulated mouse, touch and button input. The
 * tests check the object holder, link switching, save data, the map, focus mode and palettes. Drag
 * and Release hold and drop mouse axes over frames, Aim turns the holder straight at a link, and
 * Press clicks a named UI button after setting its handler. OnBulbWithMap prepares a map scene
 * with the player on Bulb. Several tests visit Lamp first, since that visit brings the tutorial to
 * step 4, which the map-closing and home tests depend on.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameAnalyticsSDK;
using UnityEngine;
using Xunit;

// Moving between vignettes: drag, twist, link switches, discovery, focus, map, home, palettes, hover.
public class MoveTests
{
	/// <summary>
	/// Map slot paths for Bulb and its neighbours, given on newlines after a leading "+" in the
	/// same spec form Scene.Play takes elsewhere.
	/// </summary>
	const string MapSlots = "+MapHolder/MapPlacement/BulbMap/Bulb\nMapHolder/MapPlacement/BulbMap/Lamp\nMapHolder/MapPlacement/BulbMap/TV\n" +
		"MapHolder/MapPlacement/BulbMap/Hydrant\nMapHolder/MapPlacement/BulbMap/Doll\nMapHolder/MapPlacement/BulbMap/Bowl";

	static void Drag(float x, float y, int frames)
	{
		// The axes stay set until Release, so every frame run here applies the same delta. For
		// example, Drag(1f, 0f, 10) gives ten frames of Mouse X 1.
		Input.SetMouseButton(0, true);
		Input.SetAxis("Mouse X", x);
		Input.SetAxis("Mouse Y", y);
		for (int i = 0; i < frames; i++) Engine.Frame();
	}

	static void Release()
	{
		Input.SetAxis("Mouse X", 0f);
		Input.SetAxis("Mouse Y", 0f);
		Input.SetMouseButton(0, false);
		Engine.Frame();
	}

	// Turns the holder (and its target) so that the link points offset degrees away from the camera axis.
	static void Aim(LinkSwitch link, float offset)
	{
		var h = R.get.objHolder.transform;
		// Applied right to left: FromToRotation turns the link's forward onto +Z, then the offset
		// turns it that many degrees about Y. Copying the result to emptyTransform leaves the
		// holder no pending rotation to ease toward.
		h.rotation = Quaternion.Euler(0f, offset, 0f) * Quaternion.FromToRotation(link.transform.forward, Vector3.forward) * h.rotation;
		R.get.objHolder.emptyTransform.rotation = h.rotation;
	}

	static void Press(string button, string method)
	{
		var b = R.get.uiManager.transform.Find(button).GetComponent<ButtonUI>();
		// The handler name is set on the button before the click, because each test states which
		// UI method the button calls.
		b.clickMethod = method;
		Game.Click(b);
	}

	// Lamp then Bulb seen (Lamp brings the tutorial to 4), map prefab and materials as the scene sets them.
	static Bulb OnBulbWithMap()
	{
		Scene.Play(MapSlots);
		var map = R.get.map;
		// Built outside the map as the line prefab, with two arrow meshes under it.
		var line = Game.Root("LineMap: LineRenderer LineMap", "Arrow/Mesh: MeshRenderer\nArrow2/Mesh: MeshRenderer");
		map.linePrefab = line.GetComponent<LineRenderer>();
		map.linkMat = new Material(); map.linkDotMat = new Material();
		// Bulb's slot is moved off the origin so that J08 can see the object travel to it.
		map.transform.Find("MapPlacement/BulbMap/Bulb").localPosition = new Vector3(1f, 2f, 0f);
		// Visiting Lamp brings the tutorial to step 4, so J09 and J10 lower seenTuto themselves to
		// test the block.
		Scene.Visit<Lamp>("Lamp");
		return Scene.Visit<Bulb>("Bulb");
	}

	static LineMap[] Lines() { return R.get.map.GetComponentsInChildren<LineMap>(); }

	[Fact]
	public void J02_DragTurnsTheObjectAndTheHolderFollows()
	{
		Scene.Play();
		var bulb = Scene.Visit<Bulb>("Bulb");
		var h = R.get.objHolder;
		var start = h.emptyTransform.rotation;
		// Angle between Bulb's link to Lamp and the camera axis before the drag.
		float toLamp = Vector3.Angle(bulb.listLinks[0].transform.forward, Vector3.forward);
		Drag(1f, 0f, 10);
		// Turn per frame of Mouse X 1. The target rotation grows by ten of these at once, while
		// the holder lags strictly between zero and that total, then catches up within 1 s. The
		// link ends ten steps nearer the front.
		float step = h.sensitivity * h.screenRatio.x * h.rotationSpeed;
		Assert.Equal(10 * step, Quaternion.Angle(start, h.emptyTransform.rotation), 2);
		float held = Quaternion.Angle(start, h.transform.rotation);
		Assert.InRange(held, 0.5f, 10 * step - 0.5f);
		Assert.True(h.lastRotate > 0f);
		Release();
		Game.Run(1f);
		Assert.Equal(0f, Quaternion.Angle(h.transform.rotation, h.emptyTransform.rotation), 1);
		Assert.Equal(toLamp - 10 * step, Vector3.Angle(bulb.listLinks[0].transform.forward, Vector3.forward), 1);
	}

	[Fact]
	public void J02_FrozenHolderDoesNotTurnAndVerticalDragWaitsUntilTheTitleIsLeft()
	{
		Scene.Play();
		var h = R.get.objHolder;
		Assert.False(h.freezed);
		var start = h.emptyTransform.rotation;
		// Before any vignette is visited, a vertical drag turns nothing. After the Bulb visit the
		// same drag turns ten steps, computed with the horizontal screen ratio.
		Drag(0f, 1f, 10); Release();
		Assert.Equal(0f, Quaternion.Angle(start, h.emptyTransform.rotation), 2);
		Scene.Visit<Bulb>("Bulb");
		start = h.emptyTransform.rotation;
		Drag(0f, 1f, 10); Release();
		Assert.Equal(10 * h.sensitivity * h.screenRatio.x * h.rotationSpeed, Quaternion.Angle(start, h.emptyTransform.rotation), 2);
		// Freezing stops both the target and the holder.
		h.FreezeRotation();
		start = h.emptyTransform.rotation;
		var held = h.transform.rotation;
		Drag(1f, 0f, 10); Release();
		Assert.Equal(0f, Quaternion.Angle(start, h.emptyTransform.rotation), 2);
		Assert.Equal(0f, Quaternion.Angle(held, h.transform.rotation), 2);
	}

	[Fact]
	public void J02_ADragCloseToALinkSnapsToItsAxisAndStillSwitches()
	{
		Scene.Play();
		var bulb = Scene.Visit<Bulb>("Bulb");
		var h = R.get.objHolder;
		Aim(bulb.listLinks[0], 20f);
		Engine.Frame();
		var start = h.emptyTransform.rotation;
		// Aimed 20 degrees off the link, a drag with a vertical part turns only about
		// Vector3.down, so the vertical part is dropped. Continuing for at most 200 more frames
		// still reaches Lamp.
		Drag(1f, 0.3f, 5);
		float angle; Vector3 axis;
		(h.emptyTransform.rotation * Quaternion.Inverse(start)).ToAngleAxis(out angle, out axis);
		Assert.Equal(0f, Vector3.Angle(Vector3.down, axis), 1);
		for (int i = 0; i < 200 && h.currentObject == bulb; i++) Drag(1f, 0.3f, 1);
		Release();
		Assert.Equal("Lamp", h.currentObject.name);
	}

	static void Twist()
	{
		// Two touches start 200 px apart on a horizontal line. The second then moves to 200 px
		// straight above the first, a 90-degree turn of the line between the fingers, which the
		// twist transform reproduces as z = 90.
		Input.SetTouches(new Touch { phase = TouchPhase.Began, position = new Vector2(960f, 540f) }, new Touch { phase = TouchPhase.Began, position = new Vector2(1160f, 540f) });
		Engine.Frame();
		Input.SetTouches(new Touch { phase = TouchPhase.Moved, position = new Vector2(960f, 540f) }, new Touch { phase = TouchPhase.Moved, position = new Vector2(960f, 740f) });
		Engine.Frame();
		Input.SetTouches();
		Engine.Frame();
	}

	[Fact]
	public void J03_TwoFingerTwistTurnsAboutTheViewAxisOnlyWhenFree()
	{
		Scene.Play();
		Assert.False(R.get.objHolder.freezed);
		var twist = R.get.dualTouchRot.transform;
		Twist();
		Assert.Equal(0f, Quaternion.Angle(Quaternion.identity, twist.rotation), 2);
		Scene.Visit<Bulb>("Bulb");
		Twist();
		Assert.Equal(90f, twist.eulerAngles.z, 1);
		twist.rotation = Quaternion.identity;
		// F with the mouse performs the same twist. The mouse acts as the second finger, going
		// from (1160, 540) to (960, 740) around (960, 540).
		Input.SetKey(KeyCode.F, true);
		Input.mousePosition = new Vector3(1160f, 540f, 0f);
		Input.SetMouseButton(0, true);
		Engine.Frame();
		Input.mousePosition = new Vector3(960f, 740f, 0f);
		Engine.Frame();
		Input.SetMouseButton(0, false);
		Input.SetKey(KeyCode.F, false);
		Engine.Frame();
		Assert.Equal(90f, twist.eulerAngles.z, 1);
		twist.rotation = Quaternion.identity;
		R.get.objHolder.FreezeRotation();
		Twist();
		Assert.Equal(0f, Quaternion.Angle(Quaternion.identity, twist.rotation), 2);
	}

	[Fact]
	public void J04_DraggingALinkToTheFrontSwitchesToItsVignette()
	{
		Scene.Play();
		var bulb = Scene.Visit<Bulb>("Bulb");
		var h = R.get.objHolder;
		// Runs at most 400 one-frame drags and stops as soon as the holder's current object
		// changes.
		for (int i = 0; i < 400 && h.currentObject == bulb; i++) Drag(1f, 0f, 1);
		var lamp = h.currentObject;
		// the new vignette arrives turned so that its link back (Lamp link 0 → Bulb) matches the silhouette
		Assert.InRange(Vector3.Angle(lamp.listLinks[0].transform.forward, Vector3.forward), 0f, 3f);
		Release();
		Assert.Equal("Lamp", lamp.name);
		// The vignette just left is recorded, disabled and parked under the pool, while the new
		// one is parented to the holder.
		Assert.Equal(bulb.id, R.get.map.lastVisitedObject1);
		Assert.False(bulb.enabled);
		Assert.True(lamp.enabled);
		Assert.Same(R.get.pool.transform, bulb.transform.parent);
		Assert.Same(h.transform, lamp.transform.parent);
		Assert.Equal(4, R.get.saveManager.seenTuto);
		Assert.True(R.get.sound.Get("Lamp", 1).isPlaying);
		Assert.True(R.get.sound.Get("Lamp", 2).isPlaying);
		Game.Run(1.5f);
		Assert.False(R.get.sound.Get("Bulb", 2).isPlaying);
	}

	[Fact]
	public void J04_ALinkSwitchesOnlyWithinItsAngleWhenOpenAndSwitchingAllowed()
	{
		Scene.Play();
		var bulb = Scene.Visit<Bulb>("Bulb");
		var link = bulb.listLinks[0];
		var h = R.get.objHolder;
		// 2 degrees off is outside the link's switch angle, while 0.5 degrees is inside it.
		// Deactivation and FreezeSwitch each block the switch even at 0 degrees.
		Aim(link, 2f);
		Game.Run(0.3f);
		Assert.Same(bulb, h.currentObject);
		Aim(link, 0f);
		link.Deactivate();
		Game.Run(0.3f);
		Assert.Same(bulb, h.currentObject);
		link.Activate();
		h.FreezeSwitch();
		Game.Run(0.3f);
		Assert.Same(bulb, h.currentObject);
		h.AllowSwitch();
		// With onSnake set, the switch happens in a single frame and plays Lamp sound 1 but not
		// sound 2.
		R.get.eventManager.onSnake = true;
		Aim(link, 0.5f);
		Engine.Frame();
		Assert.Equal("Lamp", h.currentObject.name);
		Assert.True(R.get.sound.Get("Lamp", 1).isPlaying);
		Assert.False(R.get.sound.Get("Lamp", 2).isPlaying);
	}

	[Fact]
	public void J05_ANewVignetteIsRecordedSavedAndShownInTheUnlockMenu()
	{
		Scene.Play();
		var sm = R.get.saveManager;
		int id = R.get.getID["Bulb"];
		Assert.DoesNotContain(id, sm.listSeenObjects);
		// The x of a zone's entry counts its seen vignettes and rises by one on the first visit.
		float seen = sm.listZones["Base"].x;
		Scene.Visit<Bulb>("Bulb");
		Game.Run(0.5f);
		Assert.Contains(id, sm.listSeenObjects);
		Assert.Equal(seen + 1, sm.listZones["Base"].x);
		// The design event's value is the seen count after the visit.
		Assert.Contains(new KeyValuePair<string, float>("UnlockItemItch101:Bulb", sm.listSeenObjects.Count), GameAnalytics.DesignEvents);
		var grid = R.get.uiManager.transform.Find("PanelUnlock/Grid");
		// Grid icons are shown up to index y - 1 and hidden from index y onward. Only the first
		// icon's dot is opaque.
		int zone = (int)sm.listZones["Base"].y;
		Assert.True(grid.GetChild(zone - 1).gameObject.activeSelf);
		Assert.False(grid.GetChild(zone).gameObject.activeSelf);
		Assert.Equal(1f, grid.GetChild(0).GetComponent<IconUnlock>().iconDot.color.a);
		Assert.Equal(0f, grid.GetChild(1).GetComponent<IconUnlock>().iconDot.color.a);
		// The save file is read back with BinaryFormatter and its listSeenObjects field is fetched
		// by reflection, so the id must be on disk and not just in memory.
		using (var f = File.OpenRead(Path.Combine(Application.persistentDataPath, "SaveVignettesItch101.dat")))
		{
			var data = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Deserialize(f);
			Assert.Contains(id, (List<int>)data.GetType().GetField("listSeenObjects").GetValue(data));
		}
	}

	[Fact]
	public void J05_TheFramesDotLightsWhenTheLastVignetteOfAZoneIsSeenAndRevisitsCountOnce()
	{
		Scene.Play();
		var sm = R.get.saveManager;
		// Every Base-tagged pool object. The frames dot stays off until the last of them is
		// visited.
		var zone = R.get.pool.listObjects.Values.Where(o => o.tags == "Base").Select(o => o.name).ToList();
		foreach (var n in zone)
		{
			Assert.False(R.get.uiManager.dotCadre.enabled);
			Scene.Visit<ObjectBase>(n);
		}
		Assert.True(R.get.uiManager.dotCadre.enabled);
		// A revisit does not count again, so x and y both stay at the zone's size.
		Scene.Visit<ObjectBase>(zone[0]);
		Assert.Equal(zone.Count, sm.listZones["Base"].x);
		Assert.Equal(zone.Count, sm.listZones["Base"].y);
	}

	[Fact]
	public void J63_HoverShowsTheClickCursorExceptOnTheMap()
	{
		Scene.Play();
		var bulb = Scene.Visit<Bulb>("Bulb");
		bulb.SendMessage("OnMouseOver");
		Assert.Same(R.get.texCursorClick, Cursor.current);
		bulb.SendMessage("OnMouseExit");
		Assert.Same(R.get.texCursor, Cursor.current);
		// While the map is open, hovering leaves the normal cursor.
		bulb.GoMap();
		bulb.SendMessage("OnMouseOver");
		Assert.Same(R.get.texCursor, Cursor.current);
	}
	/// <summary>
	/// Compares red, green and blue to 3 decimals and ignores alpha.
	/// </summary>
	static void Same(Color a, Color b)
	{
		Assert.Equal(a.r, b.r, 3); Assert.Equal(a.g, b.g, 3); Assert.Equal(a.b, b.b, 3);
	}

	static float Y(string path) { return R.get.uiManager.transform.Find(path).localPosition.y; }

	/// <summary>
	/// Scene spec for a Compass vignette with lid and needle children.
	/// </summary>
	const string Compass = "Compass: Compass\ncompass_lid\ncompass_needle";

	[Fact]
	public void J06_FocusTurnsAndEnlargesTheVignetteAndFreezesItUntilTheCloseButton()
	{
		Scene.Play(Compass);
		Scene.Visit<Lamp>("Lamp");
		var compass = Scene.Visit<Compass>("Compass");
		var h = R.get.objHolder;
		// Turned and settled first, so the focus has a rotation to leave and closing has one to
		// restore.
		Drag(1f, 0f, 20); Release();
		Game.Run(1f);
		var before = compass.transform.rotation;
		Game.Click(compass); // its click calls SetFocus(2.6f)
		Game.Run(0.5f);
		Assert.True(compass.onFocus);
		Assert.Equal(0f, Quaternion.Angle(Quaternion.Euler(compass.listFocusAngles[0]), compass.transform.rotation), 1);
		Assert.Equal(2.6f, compass.transform.localScale.x, 3);
		Assert.True(h.freezed);
		Assert.True(h.noSwitch);
		Assert.True(R.get.sound.focusObject.isPlaying);
		// The focus menu slides in to y -3 while the map button leaves to -200; closing swaps them
		// back.
		Assert.Equal(-3f, Y("PanelMenu/MenuFocus"), 2);
		Assert.Equal(-200f, Y("PanelMenu/ButtonMap"), 2);
		Press("PanelMenu/MenuFocus/CloseFocus", "ButtonQuitFocus");
		// Just after the close press, freezeFocus is held. After 0.5 s, every freeze flag is
		// clear.
		Assert.True(h.freezeFocus);
		Assert.True(R.get.sound.unfocusObject.isPlaying);
		Game.Run(0.5f);
		Assert.False(compass.onFocus);
		Assert.Equal(0f, Quaternion.Angle(before, compass.transform.rotation), 1);
		Assert.Equal(1f, compass.transform.localScale.x, 3);
		Assert.False(h.freezed || h.noSwitch || h.freezeFocus || h.freezeGoMenu);
		Assert.Equal(-200f, Y("PanelMenu/MenuFocus"), 2);
		Assert.Equal(0f, Y("PanelMenu/ButtonMap"), 2);
	}

	[Fact]
	public void J06_FocusTurnsToTheNearestOfSeveralFocusAngles()
	{
		Scene.Play(Compass);
		var compass = Scene.Visit<Compass>("Compass");
		// From z = 100 the gaps are 79, 47 and 165 degrees, so index 1 (147 degrees) is closest.
		compass.listFocusAngles = new List<Vector3> { new Vector3(0f, 0f, 21f), new Vector3(0f, 0f, 147f), new Vector3(0f, 0f, 265f) };
		compass.transform.rotation = Quaternion.Euler(0f, 0f, 100f);
		Game.Click(compass);
		Game.Run(0.5f);
		Assert.Equal(1, compass.closestAngle);
		Assert.Equal(0f, Quaternion.Angle(Quaternion.Euler(0f, 0f, 147f), compass.transform.rotation), 1);
		// the focus without a scale turns to the same nearest angle
		R.get.uiManager.ButtonQuitFocus();
		Game.Run(0.5f);
		compass.transform.rotation = Quaternion.Euler(0f, 0f, 100f);
		compass.SetFocus();
		Game.Run(0.5f);
		Assert.Equal(0f, Quaternion.Angle(Quaternion.Euler(0f, 0f, 147f), compass.transform.rotation), 1);
	}

	[Fact]
	public void J07_ClickingOutsideAFocusDoesNothingAsItsCollidersAreNeverSwitchedOn()
	{
		// A single focus collider. Its Collider2D stays off, so clicking outside neither quits the
		// focus nor unfreezes the holder.
		Scene.Play("+ColliderFocusCont/Left: ColliderFocus Collider2D");
		var bulb = Scene.Visit<Bulb>("Bulb");
		bulb.SetFocus(1.5f);
		Game.Run(0.5f);
		var outside = GameObject.Find("ColliderFocusCont").transform.Find("Left").GetComponent<ColliderFocus>();
		Assert.False(R.get.eventManager.colliderFocusOn);
		Assert.False(outside.GetComponent<Collider2D>().enabled);
		outside.SendMessage("OnMouseOver");
		Assert.Same(R.get.texCursorFocusQuit, Cursor.current);
		Game.Click(outside);
		Game.Run(0.5f);
		Assert.True(bulb.onFocus);
		Assert.True(R.get.objHolder.freezed);
	}

	[Fact]
	public void J08_TheMapShowsSeenAndUnseenNeighboursWithTheirLinksAndMovesTheObjectToItsSlot()
	{
		var bulb = OnBulbWithMap();
		var map = R.get.map;
		Press("PanelMenu/ButtonMap/ButtonMapMesh", "ButtonShowMap");
		Assert.True(map.isOn);
		Assert.True(R.get.objHolder.freezed);
		Assert.True(bulb.onMap && bulb.freezed);
		Assert.True(R.get.sound.openMap.isPlaying);
		Game.Run(1f);
		var objs = map.transform.Find("ObjectsMap");
		var lamp = objs.Find("Lamp");
		var tv = objs.Find("TV");
		// Lamp is seen, so its object shows and its mark hides. TV is an unseen neighbour and
		// shows only as a mark. Paperboat is not a neighbour and stays inactive.
		Assert.True(lamp.gameObject.activeSelf && lamp.Find("Object").GetComponent<MeshRenderer>().enabled && !lamp.Find("Mark").GetComponent<MeshRenderer>().enabled);
		Assert.Equal(1f, lamp.localScale.x, 2);
		Assert.True(tv.gameObject.activeSelf && !tv.Find("Object").GetComponent<MeshRenderer>().enabled && tv.Find("Mark").GetComponent<MeshRenderer>().enabled);
		Assert.False(objs.Find("Paperboat").gameObject.activeSelf);
		// Five link lines: one of them double, two with a start width of 0.2.
		Assert.Equal(5, Lines().Length);
		Assert.Single(Lines(), l => l.isDouble);
		Assert.Equal(2, Lines().Count(l => l.line.startWidth == 0.2f));
		// Bulb now sits on the slot moved to (1, 2, 0) in OnBulbWithMap.
		Assert.Equal(0f, Vector3.Distance(map.transform.Find("MapPlacement/BulbMap/Bulb").position, bulb.transform.position), 2);
	}

	[Fact]
	public void J09_ClosingTheMapPutsTheObjectBackAndFreesItButNotBeforeTheFramesTutorial()
	{
		var bulb = OnBulbWithMap();
		var map = R.get.map;
		var before = bulb.transform.rotation;
		Press("PanelMenu/ButtonMap/ButtonMapMesh", "ButtonShowMap");
		Game.Run(1f);
		// At step 1 the close button is ignored and the map stays on; at step 4 it closes.
		R.get.saveManager.seenTuto = 1;
		Press("PanelMenu/MenuCont/CloseMapMesh", "ButtonQuitMap");
		Assert.True(map.isOn);
		R.get.saveManager.seenTuto = 4;
		Press("PanelMenu/MenuCont/CloseMapMesh", "ButtonQuitMap");
		Assert.False(map.isOn);
		Assert.True(R.get.sound.closeMap.isPlaying);
		Game.Run(1f);
		Assert.Empty(Lines());
		Assert.False(map.transform.Find("ObjectsMap/Lamp").gameObject.activeSelf);
		// Bulb returns to (0, -0.2, 0) at scale 1 with its pre-map rotation, and all freeze and
		// map flags are cleared.
		Assert.Equal(0f, Vector3.Distance(new Vector3(0f, -0.2f, 0f), bulb.transform.position), 3);
		Assert.Equal(1f, bulb.transform.localScale.x, 3);
		Assert.Equal(0f, Quaternion.Angle(before, bulb.transform.rotation), 1);
		Assert.False(R.get.objHolder.freezed || bulb.freezed || bulb.onMap);
	}

	[Fact]
	public void J10_HomeLeavesTheMapForTheChestWithTheHomePaletteButNotBeforeTheFramesTutorial()
	{
		var bulb = OnBulbWithMap();
		var r = R.get;
		var p = r.paletteManager;
		Press("PanelMenu/ButtonMap/ButtonMapMesh", "ButtonShowMap");
		Game.Run(1f);
		// Day and the home dot are set so the test can see that going home picks palette 1 and
		// clears the dot.
		r.eventManager.SetDay();
		r.uiManager.SetDotHome();
		r.saveManager.seenTuto = 1;
		Press("PanelMenu/MenuCont/HomeMesh", "ClickHome");
		Assert.Same(bulb, r.objHolder.currentObject);
		r.saveManager.seenTuto = 4;
		Press("PanelMenu/MenuCont/HomeMesh", "ClickHome");
		Game.Run(0.5f);
		Assert.Equal("Chest", r.objHolder.currentObject.name);
		Assert.False(r.map.isOn || bulb.onMap);
		Assert.Equal(1, p.currentPalette);
		Assert.Same(p.listPalette[1], p.objectMat.mainTexture);
		// The interface material takes palette 16 while the object material takes palette 1.
		Assert.Same(p.listPalette[16], p.interfaceMat.mainTexture);
		Same(p.listPalette[1].GetPixel(5, 5), Camera.main.backgroundColor);
		Assert.False(r.uiManager.dotHome.enabled);
		Assert.False(r.objHolder.noSwitch);
		Assert.Equal(0f, Quaternion.Angle(Quaternion.identity, r.objHolder.emptyTransform.rotation), 1);
		Assert.Equal(1f, r.objHolder.currentObject.transform.localScale.x, 3);
	}

	[Fact]
	public void J21_DayAndNightSetTheZonePaletteOnMaterialsCameraAndMainColour()
	{
		Scene.Play();
		var p = R.get.paletteManager;
		var bulb = Scene.Visit<Bulb>("Bulb");
		// The first click sets palette 1 at once; the second returns to palette 0 after 1 s, on
		// all three materials. Pixel (5, 5) gives the background colour and (4, 36) the main
		// colour.
		Game.Click(bulb);
		Assert.Equal(1, p.currentPalette);
		Game.Click(bulb);
		Game.Run(1f);
		Assert.Equal(0, p.currentPalette);
		foreach (var m in new[] { p.objectMat, p.interfaceMat, p.shinyMat }) Assert.Same(p.listPalette[0], m.mainTexture);
		Same(p.listPalette[0].GetPixel(5, 5), Camera.main.backgroundColor);
		Same(p.listPalette[0].GetPixel(4, 36), p.mainColor);
	}

	[Fact]
	public void J21_PaletteLerpBlendsTowardEitherSideAndTheOSPaletteBlocksChanges()
	{
		Scene.Play();
		var p = R.get.paletteManager;
		// The three palettes go to the gradient material's _tex0, _tex1 and _tex2.
		// LerpPalette(0.5) blends the first two, and LerpPalette(-1) gives the third.
		p.InitLerpPalette(5, 6, 7);
		Assert.Same(p.listPalette[5], p.gradientMat.GetTexture("_tex0"));
		Assert.Same(p.listPalette[6], p.gradientMat.GetTexture("_tex1"));
		Assert.Same(p.listPalette[7], p.gradientMat.GetTexture("_tex2"));
		p.LerpPalette(0.5f);
		Assert.Equal(0.5f, p.gradientMat.GetFloat("_lerpVal"));
		Same(Color.Lerp(p.listPalette[5].GetPixel(5, 5), p.listPalette[6].GetPixel(5, 5), 0.5f), Camera.main.backgroundColor);
		p.LerpPalette(-1f);
		Same(p.listPalette[7].GetPixel(5, 5), p.backgroundColor);
		Same(p.listPalette[7].GetPixel(4, 36), p.mainColor);
		var os = Scene.Palette(12);
		// While an OS palette is set, SetPalette keeps it. After StopPaletteOS, SetPalette applies
		// normally again.
		p.SetPaletteOS(os);
		p.SetPalette(3);
		Assert.Same(os, p.objectMat.mainTexture);
		Same(os.GetPixel(5, 5), Camera.main.backgroundColor);
		p.StopPaletteOS();
		p.SetPalette(3);
		Assert.Same(p.listPalette[3], p.objectMat.mainTexture);
	}

	[Fact]
	public void J22_DebugToolsBuildAPaletteFromEightColoursSaveItAndApplyATestPalette()
	{
		Scene.Play();
		var maker = R.get.paletteMaker;
		var p = R.get.paletteManager;
		var cols = Enumerable.Range(0, 8).Select(i => new Color(i / 8f, 1f - i / 8f, (i % 3) / 3f, 1f)).ToArray();
		maker.color1 = cols[0]; maker.color2 = cols[1]; maker.color3 = cols[2]; maker.color4 = cols[3];
		maker.color5 = cols[4]; maker.color6 = cols[5]; maker.color7 = cols[6]; maker.color8 = cols[7];
		maker.ChangePalette();
		Assert.True(p.debugPalette);
		var tex = (Texture2D)p.objectMat.mainTexture;
		// Colours sit in pairs per row: even i at x 5 and odd i at x 40, with rows at y 5, 21, 38
		// and 54 for i/2 = 0 to 3. So cols[0] lands at (5, 5) as the background, and cols[4] at
		// (5, 38) as the main colour.
		for (int i = 0; i < 8; i++) Same(cols[i], tex.GetPixel(i % 2 == 0 ? 5 : 40, new[] { 5, 21, 38, 54 }[i / 2]));
		Same(cols[4], p.mainColor);
		Same(cols[0], Camera.main.backgroundColor);

		// dataPath points at an Assets folder in persistent data, and the PNG is expected in
		// ExportTextures beside it.
		Application.dataPath = Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "Assets")).FullName;
		var export = Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "ExportTextures"));
		maker.SavePaletteAsPNG();
		var png = Assert.Single(export.GetFiles("palette-*.png"));
		// These four bytes are the start of the PNG file signature.
		Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, File.ReadAllBytes(png.FullName).Take(4).ToArray());

		var test = p.gameObject.AddComponent<testPalette>();
		test.paletteToTest = Scene.Palette(9);
		// One frame applies the test palette and resets the trigger.
		test.trigger = true;
		Engine.Frame();
		Assert.False(test.trigger);
		Assert.Same(test.paletteToTest, p.objectMat.mainTexture);
		Same(test.paletteToTest.GetPixel(5, 5), Camera.main.backgroundColor);
	}
}
