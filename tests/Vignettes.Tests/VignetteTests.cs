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
		Game.Run(1f);
		Assert.True(digits.enabled);
		Assert.True(clock.listLinks[0].okSwitch);
		Assert.Equal(0, R.get.paletteManager.currentPalette);
		Assert.True(R.get.sound.Get("Alarmclock", 3).isPlaying);
		Assert.Same(R.get.sound.Get("Alarmclock", 4), clock.currentLoop);
	}
}
