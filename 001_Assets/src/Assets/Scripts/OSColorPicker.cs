using UnityEngine;
using DG.Tweening;

// The colour picker of the paint window ("ColorPicker", on the screen's canvas):
// a colour chart shown at a palette colour; a click on it gives its colour to the paint window
public class OSColorPicker : MonoBehaviour {
    // the chart's picture, one texel per screen pixel (same size as the picker)
    public Texture2D colors;

    bool open;
    int posX;
    int posY;
    int idPalette;
    OSWindowPaint caller;

    void Start() {
        Hide();
    }

    // x, y: screen pixels from the top left corner
    public void Show(int x, int y, int _idPalette, OSWindowPaint _caller) {
        posX = x;
        posY = y;
        idPalette = _idPalette;
        caller = _caller;
        open = true;
        ((RectTransform)transform).anchoredPosition = new Vector2(x, -y);
        DOTween.Kill(this, false);
        transform.localScale = Vector3.zero;
        transform.DOScale(1f, 0.2f).SetEase(Ease.OutBack).SetId(this);
    }

    public void Hide() {
        open = false;
        DOTween.Kill(this, false);
        transform.localScale = Vector3.zero;
    }

    void Update() {
        if(open && Input.GetMouseButtonDown(0)) {
            Pick(Input.mousePosition);
        }
    }

    // a click on the chart picks its colour; any click closes the picker
    void Pick(Vector3 mouse) {
        Vector2 size = ((RectTransform)transform).sizeDelta;
        int px = Mathf.FloorToInt(mouse.x) - posX;
        int py = Mathf.FloorToInt(mouse.y) - (Screen.height - posY - Mathf.RoundToInt(size.y));
        if(px >= 0 && px < size.x && py >= 0 && py < size.y) {
            caller.SelectColor(idPalette, colors.GetPixel(px, py));
        }
        Hide();
    }
}
