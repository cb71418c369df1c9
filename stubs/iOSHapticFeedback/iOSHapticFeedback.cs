// Stand-in for the iOSHapticFeedback plug-in (Taptic Engine feedback on iPhone); no device here, triggers are only counted.
using UnityEngine;

public class iOSHapticFeedback : MonoBehaviour
{
	public enum iOSFeedbackType { ImpactLight, Success }

	static iOSHapticFeedback instance;

	public int triggerCount;

	public static iOSHapticFeedback Instance
	{
		get
		{
			if (instance == null) instance = FindObjectOfType<iOSHapticFeedback>();
			if (instance == null) instance = new GameObject("iOSHapticFeedback").AddComponent<iOSHapticFeedback>();
			return instance;
		}
	}

	public void Trigger(iOSFeedbackType feedbackType) { triggerCount++; }
}
