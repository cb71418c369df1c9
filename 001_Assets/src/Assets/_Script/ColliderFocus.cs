/*
 * A 2D collider that swaps the cursor on hover and, only while colliderFocusOn is set, quits focus
 * on click; Init must run before Activate or Deactivate.
 */
using UnityEngine;

public class ColliderFocus : MonoBehaviour
{
    private Collider2D col;
    public void Init(){
        col = transform.GetComponent<Collider2D>();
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
        col.enabled = true;
    }
    public void Deactivate(){
        col.enabled = false;
    }
}
