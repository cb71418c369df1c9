using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SystemTests
{
	[Fact]
	public void J20_MuteTogglesTheListenerVolume()
	{
		Engine.Reset();
		var host = new GameObject("R");
		host.SetActive(false);
		var r = host.AddComponent<R>();
		AudioListener.volume = 0.7f;
		r.Mute();
		Assert.Equal(0f, AudioListener.volume);
		r.Mute();
		Assert.Equal(1f, AudioListener.volume);
	}
}
