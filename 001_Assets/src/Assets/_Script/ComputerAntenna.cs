/*
 * Each click kills the running tween and swings the antenna 70 degrees about local Y from the
 * rotation saved in Init, then eases it back.
 */
using DG.Tweening;
using UnityEngine;

public class ComputerAntenna : MonoBehaviour
{
    private Vector3 baseRot;

    public void Init(){
        baseRot = transform.localEulerAngles;
    }
    private void OnMouseDown(){
        DOTween.Kill("computerAntenna", false);
        transform.DOLocalRotate(baseRot + Vector3.up * 70f, 0.2f, RotateMode.Fast).SetEase(Ease.OutQuad).SetId("computerAntenna").OnComplete(GoBack);
        R.get.sound.Get("Tuto2", 3).Play();
    }
    private void GoBack(){
        transform.DOLocalRotate(baseRot, 0.3f, RotateMode.Fast).SetEase(Ease.InOutQuad).SetId("computerAntenna");
    }
}
