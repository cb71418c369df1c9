using UnityEngine;

public class ColliderFocus : MonoBehaviour
{
    private Collider2D col;
    public void Init(){
        this.col = base.transform.GetComponent<Collider2D>();
    }
    protected void OnMouseOver(){
        R.get.SetCursorFocusQuit();
    }

    protected void OnMouseExit(){
        R.get.SetCursorNormal();
    }

    protected void OnMouseDown(){
        if (!R.get.eventManager.colliderFocusOn){
            return;
        }
        R.get.uiManager.ButtonQuitFocus();
    }
    public void Activate(){
        this.col.enabled = true;
    }
    public void Deactivate(){
        this.col.enabled = false;
    }
}
