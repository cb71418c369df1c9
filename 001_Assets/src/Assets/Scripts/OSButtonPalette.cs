using UnityEngine;

// A colour of the paint window's custom palette: a click opens the colour picker for it
public class OSButtonPalette : MonoBehaviour {
    // 1 to 8: calls OSWindowPaint.ClickPalette1..8
    public int id;

    [HideInInspector]
    public SpriteRenderer sprite;

    OSWindowPaint paint;
    Collider col;

    public void Init() {
        sprite = GetComponent<SpriteRenderer>();
        col = GetComponent<Collider>();
        paint = GetComponentInParent<OSWindowPaint>();
    }

    public void Enable() {
        col.enabled = true;
    }

    public void Disable() {
        col.enabled = false;
    }

    void OnMouseUpAsButton() {
        paint.SendMessage("ClickPalette" + id);
    }
}
