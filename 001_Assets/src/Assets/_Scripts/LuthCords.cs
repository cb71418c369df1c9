/*
 * Shows the click cursor while the pointer hovers this collider.
 */
using UnityEngine;

public class LuthCords : MonoBehaviour
{
    void OnMouseEnter()
    {
        R.get.SetCursorClick();
    }

    void OnMouseExit()
    {
        R.get.SetCursorNormal();
    }
}
