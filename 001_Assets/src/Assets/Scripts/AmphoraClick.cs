using UnityEngine;

// the amphora found at the end of the Torchlight's path : a click goes to it
public class AmphoraClick : MonoBehaviour {

	Torchlight torchlight;

	public void Init(Torchlight _torchlight) {
		torchlight = _torchlight;
	}

	void OnMouseUpAsButton() {
		torchlight.AmphoraClicked();
	}
}
