/*
 * Shrinks this fragment to zero scale with DOTween and then destroys its GameObject, after a
 * random five-to-six-second delay or at once.
 */
using DG.Tweening;
using UnityEngine;

public class CageFragment : MonoBehaviour
{
    public void Jettison()
    {
        transform.DOScale(0, 0.7f).SetDelay(Random.Range(5.0f, 6.0f)).SetEase(Ease.InCubic).OnComplete(DestroySelf).SetId("jettison");
    }

    public void JettisonImmediate()
    {
        DOTween.Kill("jettison");
        transform.DOScale(0, 0.3f).SetEase(Ease.InCubic).OnComplete(DestroySelf);

    }

    void DestroySelf()
    {
        Destroy(gameObject);
    }
}
