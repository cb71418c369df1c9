using UnityEngine;

public class ComputerOnOffButton : MonoBehaviour
{
    private Computer prt;
    public void Init(Computer _prt){
        prt = _prt;
    }
    private void OnMouseDown(){
        if (prt.onFocus){
            prt.QuitFocus();
        }
    }
}
