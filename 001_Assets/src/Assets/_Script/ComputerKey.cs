using DG.Tweening;
using UnityEngine;

public class ComputerKey : MonoBehaviour
{
    private Vector3 basePos;
    [SerializeField]
    private float punchAmnt = 0.1f;
    public void Init(){
        this.basePos = base.transform.localPosition;
    }
    private void OnMouseDown(){
        DOTween.Kill("buttonPunch" + base.name, false);
        base.transform.DOLocalMoveZ(this.basePos.z - this.punchAmnt, 0.07f, false).SetEase(Ease.OutQuint).SetId("buttonPunch" + base.name).OnComplete(new TweenCallback(this.GoBack));
        R.get.sound.Get("Hourglass", 3).Play();
    }
    private void GoBack(){
        base.transform.DOLocalMove(this.basePos, 0.15f, false).SetEase(Ease.InOutQuad).SetId("buttonPunch" + base.name);
    }
}
