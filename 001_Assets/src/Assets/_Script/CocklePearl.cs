/*
 * A pearl that its Cockle enables with Activate: it slides out and spins while active, and one
 * click per activation calls StartConcert.
 */
using DG.Tweening;
using UnityEngine;

public class CocklePearl : MonoBehaviour
{
    private Collider col;
    private Cockle cockle;
    private float baseX;
    private bool active;

    public void Init(Cockle _cockle){
        cockle = _cockle;
        col = GetComponent<Collider>();
        col.enabled = false;
        baseX = transform.localPosition.x;
    }
    public void Activate(){
        if (!active){
            col.enabled = true;
            transform.DOLocalMoveX(-0.223f, 0.6f).SetEase(Ease.OutBack);
            active = true;
        }
    }

    private void Update(){
        if (active){
            transform.Rotate(Vector3.right * -180f * Time.deltaTime);
        }

    }
    private void OnMouseDown(){
        if (active){
            active = false;
            // A two-loop yoyo goes to baseX and back, so the pearl ends at -0.223 where Activate
            // left it.
            transform.DOLocalMoveX(baseX, 0.3f).SetEase(Ease.OutQuad).SetLoops(2, LoopType.Yoyo);
            cockle.StartConcert();
        }
    }
}
