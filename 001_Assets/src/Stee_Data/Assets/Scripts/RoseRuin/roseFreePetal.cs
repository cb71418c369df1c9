/*
 * Throws a petal off the rose once. It moves 2.5 units away from the rose's centre and 1.5 up,
 * spins at random and shrinks to zero over 1.4 s, then it is deactivated. Ini must run before
 * free, to find the rose.
 */
using DG.Tweening;
using UnityEngine;

// a petal of the rose that the spinning tears off (free)
public class roseFreePetal : MonoBehaviour {

    Transform rose;
    bool isFree;

    public void Ini() {
        rose = GetComponentInParent<Roseruin>().transform;
        isFree = false;
    }

    public void free() {
        // Calls after the first are ignored, so the tweens are never stacked.
        if (isFree) return;
        isFree = true;

        Vector3 away = (transform.position - rose.position).normalized;
        transform.DOMove(transform.position + away * 2.5f + Vector3.up * 1.5f, 1.4f).SetEase(Ease.OutQuad);
        transform.DOLocalRotate(new Vector3(Random.Range(-360f, 360f), Random.Range(-360f, 360f), 0), 1.4f, RotateMode.LocalAxisAdd).SetEase(Ease.OutQuad);
        transform.DOScale(0, 1.4f).SetEase(Ease.InQuad).OnComplete(Hide);
    }

    void Hide() {
        gameObject.SetActive(false);
    }
}
