using UnityEngine;

// A tickbox of a window of the computer's OS: the window's method ticks it and swaps its sprite
public class OSCheckbox : MonoBehaviour {
    // method of the window called on click, e.g. "CheckKalei" or "CheckCustomPalette"
    public string method;

    [HideInInspector]
    public bool check;
    [HideInInspector]
    public SpriteRenderer sprite;

    OSWindow window;

    public void Init() {
        sprite = GetComponent<SpriteRenderer>();
        window = GetComponentInParent<OSWindow>();
    }

    void OnMouseUpAsButton() {
        window.SendMessage(method);
    }
}
