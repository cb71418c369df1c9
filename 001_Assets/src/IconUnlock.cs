/*
 * Shows an unlock marker as two child Images, a dot and a mini dot, whose state is only the alpha
 * of a palette color: both clear when hidden, both opaque when full, and only the mini dot opaque
 * when empty. The Zone variants take the color for a given zone instead of the main color. Init
 * must run first to fetch the Images from children 0 and 1.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class IconUnlock : MonoBehaviour
{

    public Image iconDot;
    public Image iconMiniDot;

    public void Init()
    {
        iconDot = transform.GetChild(0).GetComponent<Image>();
        iconMiniDot = transform.GetChild(1).GetComponent<Image>();

        // Off mobile the icon is drawn at three quarters size.
        if (!R.get.mobile) transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
    }

    public void Hide()
    {
        iconMiniDot.color = U.WithAlpha(R.get.paletteManager.mainColor, 0);
        iconDot.color = U.WithAlpha(R.get.paletteManager.mainColor, 0);
    }

    public void ShowFull()
    {
        iconMiniDot.color = U.WithAlpha(R.get.paletteManager.mainColor, 1);
        iconDot.color = U.WithAlpha(R.get.paletteManager.mainColor, 1);
    }

    public void ShowEmpty()
    {
        iconMiniDot.color = U.WithAlpha(R.get.paletteManager.mainColor, 1);
        iconDot.color = U.WithAlpha(R.get.paletteManager.mainColor, 0);
    }
    public void ShowFullZone(string zone)
    {
        iconMiniDot.color = U.WithAlpha(R.get.paletteManager.GetMainColorFromZone(zone), 1);
        iconDot.color = U.WithAlpha(R.get.paletteManager.GetMainColorFromZone(zone), 1);
    }

    public void ShowEmptyZone(string zone)
    {
        iconMiniDot.color = U.WithAlpha(R.get.paletteManager.GetMainColorFromZone(zone), 1);
        iconDot.color = U.WithAlpha(R.get.paletteManager.GetMainColorFromZone(zone), 0);
    }

}
