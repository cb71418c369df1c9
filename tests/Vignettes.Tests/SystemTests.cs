/*
 * Checks that the mute button drops the listener volume from any level to 0, and that a second
 * click sets it to 1.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SystemTests
{
	[Fact]
	public void J20_MuteTogglesTheListenerVolume()
	{
		var ui = Scene.Boot().uiManager;
		AudioListener.volume = 0.7f;
		ui.ClickMute();
		Assert.Equal(0f, AudioListener.volume);
		ui.ClickMute();
		Assert.Equal(1f, AudioListener.volume);
	}
}
