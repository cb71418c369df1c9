using DG.Tweening;
using UnityEngine;

public class CocklePearl : MonoBehaviour
{
    private Collider col;
    private Cockle prt;
    private float baseX;
    private bool active;

    public void Init(Cockle _prt){
        this.prt = _prt;
        this.col = base.GetComponent<Collider>();
        this.col.enabled = false;
        this.baseX = base.transform.localPosition.x;
    }
    public void Activate(){
        if (!this.active){
            this.col.enabled = true;
            base.transform.DOLocalMoveX(-0.223f, 0.6f).SetEase(Ease.OutBack);
            this.active = true;
        }
    }

    private void Update(){
        if (active){
            base.transform.Rotate(Vector3.right * -180f * Time.deltaTime);
        }

    }
    private void OnMouseDown(){
        if (this.active){
            this.active = false;
            base.transform.DOLocalMoveX(this.baseX, 0.3f).SetEase(Ease.OutQuad).SetLoops(2, LoopType.Yoyo);
            this.prt.StartConcert();
        }
    }
}
