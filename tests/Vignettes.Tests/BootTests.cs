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

		Input.SetMouseButton(0, true);
		Engine.Frame();
		Assert.False(r.okEndLoading);
		Assert.False(r.overlayQuad.enabled);
		Assert.False(r.uiManager.transform.Find("PanelLoading").gameObject.activeSelf);
	}
}
