/*
 * Clicking the power button calls QuitFocus on the Computer passed to Init, only while it has
 * focus.
 */
using UnityEngine;

public class ComputerOnOffButton : MonoBehaviour
{
    private Computer computer;
    public void Init(Computer _computer){
        computer = _computer;
    }
    private void OnMouseDown(){
        if (computer.onFocus){
            computer.QuitFocus();
        }
    }
}
