/*
 * A coral flower whose collider stays off until Activate is called. When the coral allows clicks,
 * a press sends it the flower's id and whether the flower is open. Open grows it to 1.35 times its
 * base scale, Close shrinks it back, and Reset snaps it back at once. Each of these first kills
 * the tween tagged with the flower's id, so only one scale tween runs at a time. Init must run
 * first.
 */
using UnityEngine;
using DG.Tweening;

// a flower of the coral (Flowers/*) : clicked in focus, it tells the coral whether it was open
public class coralFlower : MonoBehaviour
{
    int id;
    Coral coral;
    Collider col;
    bool opened;
    Vector3 baseScale;

    public void Init(int _id, Coral _coral)
    {
        id = _id;
        coral = _coral;
        col = GetComponent<Collider> ();
        baseScale = transform.localScale;
        col.enabled = false;
        opened = false;
    }

    void OnMouseDown()
    {
        if (coral.canClickFlower) {
            coral.ClickedFlower (id, opened);
        }
    }

    public void Activate()
    {
        col.enabled = true;
    }

    public void Deactivate()
    {
        col.enabled = false;
    }

    public void Open()
    {
        opened = true;
        DOTween.Kill ("coralFlower" + id);
        transform.DOScale (baseScale * 1.35f, 0.3f).SetEase (Ease.OutBack).SetId ("coralFlower" + id);
    }

    public void Close()
    {
        opened = false;
        DOTween.Kill ("coralFlower" + id);
        transform.DOScale (baseScale, 0.25f).SetEase (Ease.InQuad).SetId ("coralFlower" + id);
    }

    public void Reset()
    {
        opened = false;
        DOTween.Kill ("coralFlower" + id);
        transform.localScale = baseScale;
    }
}
