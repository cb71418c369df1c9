/*
 * Clicks the alarm clock and checks over a second of game time that the digits stay lit, then that
 * link 0 opens, palette 0 is set and sound 3 plays with sound 4 as the loop.
 */
using UnityEngine;
using Xunit;

public class VignetteTests
{
	[Fact]
	public void J65_AlarmclockClickStopsTheBlinkShowsTheDigitsAndOpensItsLink()
	{
		Scene.Play("Alarmclock: Alarmclock\ndigits: MeshRenderer");
		var clock = Scene.Visit<Alarmclock>("Alarmclock");
		Assert.False(clock.listLinks[0].okSwitch);
		Game.Click(clock);
		var digits = clock.transform.Find("digits").GetComponent<MeshRenderer>();
		Assert.True(digits.enabled);
		Game.Run(0.15f);
		Assert.True(digits.enabled);
		Game.Run(0.15f);
		Assert.True(digits.enabled); // still on: the blink (on, off each 0.25 s) has stopped
		Game.Run(0.7f);
		Assert.True(clock.listLinks[0].okSwitch);
		Assert.Equal(0, R.get.paletteManager.currentPalette);
		Assert.True(R.get.sound.Get("Alarmclock", 3).isPlaying);
		Assert.Same(R.get.sound.Get("Alarmclock", 4), clock.currentLoop);
	}
}
