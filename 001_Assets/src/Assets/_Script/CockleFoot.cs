using UnityEngine;

public class CockleFoot : MonoBehaviour
{
    private Cockle parentScript;
    private bool okClick;


    private void Start(){
        this.parentScript = (Cockle)base.GetComponentInParent(typeof(Cockle));
    }

    protected virtual void OnMouseDown(){
        this.okClick = true;
    }
    protected virtual void OnMouseUp(){
        if (this.okClick){
            this.OnClick();
        }
    }
    private void OnClick(){
        this.parentScript.ToggleFoot();
    }
}
