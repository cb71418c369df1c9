using UnityEngine;

// A button of a window of the computer's OS (e.g. the close cross)
public class OSButton : MonoBehaviour {
    // ComputerOS method called on click, e.g. "CloseWindowSettings"
    public string method;

    void OnMouseUpAsButton() {
        GetComponentInParent<ComputerOS>().SendMessage(method);
    }
}
