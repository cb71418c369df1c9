/*
 * Waves the astronaut's arm and plays the moon's dude sound when clicked; Init must run first to
 * set the Moon reference and find the arm.
 */
using DG.Tweening;
using UnityEngine;

public class MoonDude : MonoBehaviour
{
    Transform arm;
    bool onAnim;

    Moon refMoon;
    #region

    public void Init(Moon moon)
    {
        refMoon = moon;
        arm = transform.Find("astronaut_arm");
    }
    #endregion
    #region system 
    protected void OnMouseDown()
    {
        if (!onAnim)
        {
            onAnim = true;
            // Six yoyo loops swing the arm out and back three times, and onAnim ignores clicks
            // until SetOkAnim runs at the end.
            arm.DOLocalRotate(new Vector3(29, 0, 0), 0.2f).SetEase(Ease.InOutQuad).SetLoops(6, LoopType.Yoyo).OnComplete(SetOkAnim);
            refMoon.PlaySoundDude();
        }
    }
    #endregion

    void SetOkAnim()
    {
        onAnim = false;
    }
}
