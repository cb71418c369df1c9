/*
 * Each click kills any spin and adds three full turns about local Z from the current angle.
 */
using DG.Tweening;
using UnityEngine;

public class ComputerDisk : MonoBehaviour
{
    private void OnMouseDown(){
        DOTween.Kill("computerdisk", false);
        transform.DOLocalRotate(-Vector3.forward * 360f * 3f, 4f, RotateMode.LocalAxisAdd).SetEase(Ease.OutQuint).SetId("computerdisk");
        R.get.sound.Get("Tuto3", 4).Play();

    }
}
