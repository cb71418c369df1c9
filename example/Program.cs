using System;
using UnityEngine;

// Starts the game as Unity does when the scene "newproto" loads: Scene builds what the scripts look up and wakes R,
// frames play through the loading screen, a tap brings the title, and a drag takes the player to the first vignette.
public static class Program
{
	public static int Main()
	{
		var r = Scene.Boot(Scene.Tuto1);
		Show(r, "R awake, the map read, the vignettes in the pool");
		Game.Run(3f);
		Show(r, "the loading has ended: tap to start");
		Scene.Tap();
		Show(r, "after the tap: the title has come");
		Input.SetMouseButton(0, true);
		Input.SetAxis("Mouse X", 1f);
		for (int i = 0; i < 600 && r.objHolder.currentObject.name == "Title"; i++) Engine.Frame();
		Input.SetAxis("Mouse X", 0f);
		Input.SetMouseButton(0, false);
		Game.Run(1f);
		Show(r, "after the drag: the title's link gave way");
		return r.objHolder.currentObject is Tuto1 ? 0 : 1;
	}

	static void Show(R r, string step)
	{
		Console.WriteLine(step + ": vignette " + r.objHolder.currentObject.name + ", loading panel " +
			(r.uiManager.transform.Find("PanelLoading").gameObject.activeSelf ? "up" : "down") + ", palette " +
			r.paletteManager.currentPalette + ", seenTuto " + r.saveManager.seenTuto);
	}
}
