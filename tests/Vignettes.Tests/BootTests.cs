/*
 * Boots the full scene and checks the first-launch flag, the map lookup and the title with its
 * raised letters after three seconds of loading. It then checks that one pressed frame ends the
 * loading and that the letters settle with palette 1.
 */
using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void J1_BootLoadsTheMapAndTheFirstTapShowsTheTitle()
	{
		var r = Scene.Boot();
		Assert.Equal(R.get, r);
		Assert.Equal(1, PlayerPrefs.GetInt("Vignettes_FirstTimeLoad"));
		Assert.True(r.getID.ContainsKey("Lamp"));
		Game.Run(3f);
		Assert.True(r.okEndLoading);
		Assert.Equal("Title", r.objHolder.currentObject.name);
		Assert.Equal(0, r.paletteManager.currentPalette);
		var letter = r.objHolder.currentObject.transform.Find("letters/A").GetComponent<MeshRenderer>();
		Assert.NotEqual(0f, letter.transform.localPosition.y);

		Input.SetMouseButton(0, true);
		Engine.Frame();
		Assert.False(r.okEndLoading);
		Assert.False(r.overlayQuad.enabled);
		Assert.False(r.uiManager.transform.Find("PanelLoading").gameObject.activeSelf);
		Input.SetMouseButton(0, false);
		Game.Run(2.5f); // the title starts: its letters drop in, then the night palette
		Assert.Equal(0f, letter.transform.localPosition.y, 3);
		Assert.Equal(1f, letter.material.GetFloat("_alpha"));
		Assert.Equal(1, r.paletteManager.currentPalette);
	}
}
