/*
 * Turns a press and release that began on this collider into one call to landing on the current
 * object, cast to Binoculars; hasSentRocket makes every later click do nothing.
 */
using UnityEngine;

public class MoonLandingDetect : MonoBehaviour {
    bool okClick;
    bool hasSentRocket;
    protected virtual void OnMouseDown()
    {
        okClick = true;
    }

    protected virtual void OnMouseUp()
    {
        if (okClick)
            OnClick();
    }

    protected virtual void OnClick()
    {
        okClick = false;
        if (!hasSentRocket)
        {
            hasSentRocket = true;
            Binoculars b = (Binoculars)R.get.objHolder.currentObject;
            b.landing();        // fusée arrive
        }

    }
}
