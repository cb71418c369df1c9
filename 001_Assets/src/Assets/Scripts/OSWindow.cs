/*
 * Opens, closes and drags a window of the computer's OS, keeping ComputerOS's list of open windows
 * in order with the front one at index 0. Show grows a closed window from 85% of its scale and
 * always brings it to the front. HideInstant takes it out of the list, and both ask the OS to
 * refresh the order. A press on the window brings it to the front and, unless freezeDrag is set,
 * starts a drag that Update follows while the left button is held. Init must run first, since os
 * and baseScale come from it.
 */
using UnityEngine;
using DG.Tweening;

// A window of the computer's OS: opens on top, closes at once, is dragged with the mouse
public class OSWindow : MonoBehaviour {
    [HideInInspector]
    public ComputerOS os;
    [HideInInspector]
    public bool open;
    [HideInInspector]
    public bool freezeDrag;

    bool onDrag;
    Vector3 dragOffset;
    Vector3 baseScale;

    public OSWindow() {

    }

    public virtual void Init(ComputerOS _os) {
        os = _os;
        baseScale = transform.localScale;
    }

    public virtual void Show() {
        if(!open) {
            open = true;
            gameObject.SetActive(true);
            DOTween.Kill(this, false);
            transform.localScale = baseScale * 0.85f;
            transform.DOScale(baseScale, 0.2f).SetEase(Ease.OutBack).SetId(this);
        }
        PutOnTop();
    }

    public virtual void HideInstant() {
        open = false;
        onDrag = false;
        DOTween.Kill(this, false);
        // The scale goes back to baseScale so that an open tween that was cut short does not leave
        // the window small for the next Show.
        transform.localScale = baseScale;
        gameObject.SetActive(false);
        os.listOpenWindows.Remove(this);
        os.RefreshWindowOrder();
    }

    public virtual void RefreshEvent(bool onTop) {

    }

    // sorting layer of every renderer shown in the window
    public void SetLayer(string layer) {
        foreach(Renderer r in GetComponentsInChildren<Renderer>()) {
            r.sortingLayerName = layer;
        }
    }

    void PutOnTop() {
        os.listOpenWindows.Remove(this);
        os.listOpenWindows.Insert(0, this);
        os.RefreshWindowOrder();
    }

    void OnMouseDown() {
        if(!open) return;
        PutOnTop();
        if(freezeDrag) return;
        onDrag = true;
        // The offset between the window and the point that was grabbed keeps that point under the
        // mouse, so the window does not jump to it.
        dragOffset = transform.localPosition - MouseLocalPos();
    }

    public virtual void Update() {
        if(!onDrag) return;
        // The drag also stops if freezeDrag is set while the window is being dragged.
        if(freezeDrag || !Input.GetMouseButton(0)) {
            onDrag = false;
            return;
        }
        Vector3 pos = MouseLocalPos() + dragOffset;
        // The local x stays as it is, so the window only slides in its parent's y-z plane.
        transform.localPosition = new Vector3(transform.localPosition.x, pos.y, pos.z);
    }

    // the mouse, at the window's depth, in the parent's space
    Vector3 MouseLocalPos() {
        // Using the window's own depth from the camera puts the mouse point on the window's plane.
        float depth = Camera.main.WorldToScreenPoint(transform.position).z;
        Vector3 world = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, depth));
        return transform.parent.InverseTransformPoint(world);
    }
}
