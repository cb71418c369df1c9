// Stand-in for the KTAppRater plug-in (the scene object "KTAppRater" that opens the store's rating page); no store here: nothing opens, requests are counted.
using UnityEngine;

public class KTAppRater : MonoBehaviour
{
	// Recorded for tests: how many times the rating page was asked for.
	public int rateRequests;

	void OpenRateURLJS() { rateRequests++; }
}
