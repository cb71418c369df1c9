using UnityEngine;

public class ComputerOnOffButton : MonoBehaviour
{
    private Computer prt;
    public void Init(Computer _prt){
        this.prt = _prt;
    }
    private void OnMouseDown(){
        if (this.prt.onFocus){
            this.prt.QuitFocus();
        }
    }
}
