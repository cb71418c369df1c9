/*
 * Each click pushes the key punchAmnt back along local Z from the position Init saved, then
 * returns it; the name-based id keeps each key's tween separate.
 */
using DG.Tweening;
using UnityEngine;

public class ComputerKey : MonoBehaviour
{
    private Vector3 basePos;
    [SerializeField]
    private float punchAmnt = 0.1f;
    public void Init(){
        basePos = transform.localPosition;
    }
    private void OnMouseDown(){
        DOTween.Kill("buttonPunch" + name, false);
        transform.DOLocalMoveZ(basePos.z - punchAmnt, 0.07f, false).SetEase(Ease.OutQuint).SetId("buttonPunch" + name).OnComplete(GoBack);
        R.get.sound.Get("Hourglass", 3).Play();
    }
    private void GoBack(){
        transform.DOLocalMove(basePos, 0.15f, false).SetEase(Ease.InOutQuad).SetId("buttonPunch" + name);
    }
}
