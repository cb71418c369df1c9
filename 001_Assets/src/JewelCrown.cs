using UnityEngine;

// the jewel of the crown (crown/skull_jewel) : a click gives it to the player
public class JewelCrown : MonoBehaviour {

    Crown crown;
    bool okClick;

    public void Init(Crown _crown)
    {
        crown = _crown;
        okClick = true;
    }

    void OnMouseUpAsButton()
    {
        if (R.get.objHolder.currentObject.onMap || !okClick) return;

        okClick = false;
        crown.GetJewel ();
    }
}
