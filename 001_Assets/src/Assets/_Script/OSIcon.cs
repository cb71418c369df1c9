using UnityEngine;

// A desktop icon of the computer's OS: a click opens its window
public class OSIcon : MonoBehaviour {
    // ComputerOS method called on click, e.g. "ShowWindowSettings" or "ShowWindowInternet"
    public string method;

    ComputerOS os;

    public void Init() {
        os = GetComponentInParent<ComputerOS>();
    }

    void OnMouseUpAsButton() {
        os.SendMessage(method);
    }
}
