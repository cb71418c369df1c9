// Stand-in for the GameAnalytics Unity SDK (GameAnalyticsSDK); nothing goes over the network, events are recorded for tests to read.
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
	public static class GameAnalytics
	{
		public static readonly List<KeyValuePair<string, float>> DesignEvents = new List<KeyValuePair<string, float>>();

		public static void NewDesignEvent(string eventName, float eventValue)
		{
			DesignEvents.Add(new KeyValuePair<string, float>(eventName, eventValue));
		}
	}
}
