/*
 * Sends a press followed by a release on this collider to ToggleFoot on the Cockle in its parents;
 * okClick is set on press and not cleared here.
 */
using UnityEngine;

public class CockleFoot : MonoBehaviour
{
    private Cockle parentScript;
    private bool okClick;


    private void Start(){
        parentScript = GetComponentInParent<Cockle>();
    }

    protected virtual void OnMouseDown(){
        okClick = true;
    }
    protected virtual void OnMouseUp(){
        if (okClick){
            OnClick();
        }
    }
    private void OnClick(){
        parentScript.ToggleFoot();
    }
}
