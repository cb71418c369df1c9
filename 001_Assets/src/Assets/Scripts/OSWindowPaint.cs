/*
 * Runs a paint window where the player switches between the default palette and a custom palette
 * of eight colors. Init looks up the checkbox, overlay, viewer and eight swatch buttons by path,
 * then leaves the swatches disabled and the viewer hidden. Turning the custom box on enables the
 * swatches, fills them from the current palette the first time only, and pushes them to the
 * palette maker. Turning it off disables them, hides the picker and restores palette 1 through the
 * palette manager. Each swatch click opens the shared color picker at that swatch with its index,
 * and SelectColor writes a color back by the same index and pushes the whole palette again.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class OSWindowPaint : OSWindow {
    OSButton test;
    [HideInInspector]
    public OSColorPicker picker;
    Transform phoneCont;
    Transform chaliceCont;
    SpriteRenderer backgroundViewer;
    
    /// <summary>
    /// Covers the swatches while custom mode is off: enabled on uncheck, disabled on check.
    /// </summary>
    SpriteRenderer overlayPalette;
    Transform viewer;
    
    OSCheckbox customPalette;
    
    /// <summary>
    /// Holds exactly eight swatches in the order Color1..Color8, so index i pairs with
    /// paletteMaker.color(i+1) in CopyCurrentPalette and SetPalette.
    /// </summary>
    List<OSButtonPalette> listPalette;
    
    /// <summary>
    /// Set on the first switch to custom mode so the current palette is copied into the swatches
    /// once; later toggles keep the player's edited colors.
    /// </summary>
    bool hasInitPalette;
    
    public OSWindowPaint() : base() {

    }

    public override void Init(ComputerOS _os) {
        base.Init(_os);
        customPalette = transform.Find("content/Checkbox/tickbox_custom").GetComponent<OSCheckbox>();
        picker = GameObject.Find("ColorPicker").GetComponent<OSColorPicker>();
        overlayPalette = transform.Find("content/Palette/Overlay").GetComponent<SpriteRenderer>();
        viewer = transform.Find("content/Viewer").transform;
        backgroundViewer = viewer.Find("Background").GetComponent<SpriteRenderer>();
        phoneCont = transform.Find("content/Viewer/PhoneCont").transform;
        chaliceCont = transform.Find("content/Viewer/ChaliceCont").transform;
        listPalette = new List<OSButtonPalette>();
        listPalette.Add(transform.Find("content/Palette/Color1").GetComponent<OSButtonPalette>());
        listPalette.Add(transform.Find("content/Palette/Color2").GetComponent<OSButtonPalette>());
        listPalette.Add(transform.Find("content/Palette/Color3").GetComponent<OSButtonPalette>());
        listPalette.Add(transform.Find("content/Palette/Color4").GetComponent<OSButtonPalette>());
        listPalette.Add(transform.Find("content/Palette/Color5").GetComponent<OSButtonPalette>());
        listPalette.Add(transform.Find("content/Palette/Color6").GetComponent<OSButtonPalette>());
        listPalette.Add(transform.Find("content/Palette/Color7").GetComponent<OSButtonPalette>());
        listPalette.Add(transform.Find("content/Palette/Color8").GetComponent<OSButtonPalette>());
        // All swatches are initialised before any is disabled, so the window starts in
        // default-palette mode with every swatch inert.
        for(int i = 0; i < listPalette.Count; i++) {
            listPalette[i].Init();
        }
        for(int i = 0; i < listPalette.Count; i++) {
            listPalette[i].Disable();
        }
        customPalette.Init();
        // Kept hidden until Show turns it on.
        viewer.gameObject.SetActive(false);
    }
    
    public override void Show() {
        // The viewer background is synced to the palette manager's background color before the
        // base window shows.
        viewer.gameObject.SetActive(true);
        UpdateViewer();
        
        base.Show();
    }
    
    public override void RefreshEvent(bool onTop) {
        base.RefreshEvent(onTop);
    }
    
    public void UpdateViewer() {
        backgroundViewer.color = R.get.paletteManager.backgroundColor;
    }

    public void CheckCustomPalette() {
        // The checkbox state and sprite are flipped by hand here; the sprites come from
        // os.settings.
        if(customPalette.check) {         
            customPalette.check = false;
            customPalette.sprite.sprite = os.settings.checkboxNormal;
            overlayPalette.enabled = true;
            picker.Hide();
            for(int i = 0; i < listPalette.Count; i++) {
                listPalette[i].Disable();
            }
            // The OS palette is stopped before palette 1 is applied, so the default palette is not
            // overridden afterwards.
            R.get.paletteManager.StopPaletteOS();
            R.get.paletteManager.SetPalette(1);
        }
        else {
            customPalette.check = true;
            customPalette.sprite.sprite = os.settings.checkboxCheck;
            overlayPalette.enabled = false;
            picker.Hide();
            for(int i = 0; i < listPalette.Count; i++) {
                listPalette[i].Enable();
            }
            if(!hasInitPalette) {
                hasInitPalette = true;
                CopyCurrentPalette(); 
            }
            // Also runs right after the first copy, sending the just-copied colors straight back
            // to the palette maker.
            SetPalette();
        }
    }
    
    /// <summary>
    /// WorldToScreenPoint gives pixels from the bottom-left, so y is flipped to Screen.height - y
    /// before it goes to the picker. For example, with a 1080-pixel screen and a swatch at y 800
    /// the picker gets 280. The third argument is the swatch index and the window itself is passed
    /// along with it.
    /// </summary>
    public void ClickPalette1() {
        float xPos = Camera.main.WorldToScreenPoint(listPalette[0].transform.position).x;
        int x = Mathf.RoundToInt(xPos);
        float yPos = Camera.main.WorldToScreenPoint(listPalette[0].transform.position).y;
        int y = Mathf.RoundToInt(yPos);
        
        picker.Show(x, Screen.height-y, 0, this);
    }
    /// <summary>
    /// Same steps as ClickPalette1; each ClickPaletteN uses swatch N-1 and passes N-1 as the index.
    /// </summary>
    public void ClickPalette2() {
        float xPos = Camera.main.WorldToScreenPoint(listPalette[1].transform.position).x;
        int x = Mathf.RoundToInt(xPos);
        float yPos = Camera.main.WorldToScreenPoint(listPalette[1].transform.position).y;
        int y = Mathf.RoundToInt(yPos);
        
        picker.Show(x, Screen.height-y, 1, this);
    }
    public void ClickPalette3() {
        float xPos = Camera.main.WorldToScreenPoint(listPalette[2].transform.position).x;
        int x = Mathf.RoundToInt(xPos);
        float yPos = Camera.main.WorldToScreenPoint(listPalette[2].transform.position).y;
        int y = Mathf.RoundToInt(yPos);
        
        picker.Show(x, Screen.height-y, 2, this);
    }
    public void ClickPalette4() {
        float xPos = Camera.main.WorldToScreenPoint(listPalette[3].transform.position).x;
        int x = Mathf.RoundToInt(xPos);
        float yPos = Camera.main.WorldToScreenPoint(listPalette[3].transform.position).y;
        int y = Mathf.RoundToInt(yPos);
        
        picker.Show(x, Screen.height-y, 3, this);
    }
    public void ClickPalette5() {
        float xPos = Camera.main.WorldToScreenPoint(listPalette[4].transform.position).x;
        int x = Mathf.RoundToInt(xPos);
        float yPos = Camera.main.WorldToScreenPoint(listPalette[4].transform.position).y;
        int y = Mathf.RoundToInt(yPos);
        
        picker.Show(x, Screen.height-y, 4, this);
    }
    public void ClickPalette6() {
        float xPos = Camera.main.WorldToScreenPoint(listPalette[5].transform.position).x;
        int x = Mathf.RoundToInt(xPos);
        float yPos = Camera.main.WorldToScreenPoint(listPalette[5].transform.position).y;
        int y = Mathf.RoundToInt(yPos);
        
        picker.Show(x, Screen.height-y, 5, this);
    }
    public void ClickPalette7() {
        float xPos = Camera.main.WorldToScreenPoint(listPalette[6].transform.position).x;
        int x = Mathf.RoundToInt(xPos);
        float yPos = Camera.main.WorldToScreenPoint(listPalette[6].transform.position).y;
        int y = Mathf.RoundToInt(yPos);
        
        picker.Show(x, Screen.height-y, 6, this);
    }
    
    public void ClickPalette8() {
        float xPos = Camera.main.WorldToScreenPoint(listPalette[7].transform.position).x;
        int x = Mathf.RoundToInt(xPos);
        float yPos = Camera.main.WorldToScreenPoint(listPalette[7].transform.position).y;
        int y = Mathf.RoundToInt(yPos);
        
        picker.Show(x, Screen.height-y, 7, this);
    }
    
    /// <summary>
    /// _idPalette must be 0 to 7 or the list index throws. Alpha is forced to 1 so a translucent
    /// pick still gives an opaque swatch, and the whole palette is then resent, not only this
    /// color.
    /// </summary>
    public void SelectColor(int _idPalette, Color color) {
        listPalette[_idPalette].sprite.color = color.WithAlpha(1f);
        SetPalette();
    }
    
    /// <summary>
    /// Runs the palette maker's own CopyCurrentPalette first and then reads its color1..color8 into
    /// the swatches as opaque colors. SetPaletteOS then applies them, and the viewer background
    /// follows color1.
    /// </summary>
    public void CopyCurrentPalette() {
        R.get.paletteMaker.CopyCurrentPalette();
        listPalette[0].sprite.color = R.get.paletteMaker.color1.WithAlpha(1f);
        listPalette[1].sprite.color = R.get.paletteMaker.color2.WithAlpha(1f);
        listPalette[2].sprite.color = R.get.paletteMaker.color3.WithAlpha(1f);
        listPalette[3].sprite.color = R.get.paletteMaker.color4.WithAlpha(1f);
        listPalette[4].sprite.color = R.get.paletteMaker.color5.WithAlpha(1f);
        listPalette[5].sprite.color = R.get.paletteMaker.color6.WithAlpha(1f);
        listPalette[6].sprite.color = R.get.paletteMaker.color7.WithAlpha(1f);
        listPalette[7].sprite.color = R.get.paletteMaker.color8.WithAlpha(1f);
        R.get.paletteMaker.SetPaletteOS();
        backgroundViewer.color = R.get.paletteMaker.color1.WithAlpha(1f);
    }
        
    /// <summary>
    /// Works the opposite way from CopyCurrentPalette: the swatch colors are written into the
    /// palette maker and applied. The viewer background here takes color1, whereas UpdateViewer
    /// reads the palette manager's backgroundColor.
    /// </summary>
    public void SetPalette() {
        R.get.paletteMaker.color1 = listPalette[0].sprite.color.WithAlpha(1f);
        R.get.paletteMaker.color2 = listPalette[1].sprite.color.WithAlpha(1f);
        R.get.paletteMaker.color3 = listPalette[2].sprite.color.WithAlpha(1f);
        R.get.paletteMaker.color4 = listPalette[3].sprite.color.WithAlpha(1f);
        R.get.paletteMaker.color5 = listPalette[4].sprite.color.WithAlpha(1f);
        R.get.paletteMaker.color6 = listPalette[5].sprite.color.WithAlpha(1f);
        R.get.paletteMaker.color7 = listPalette[6].sprite.color.WithAlpha(1f);        
        R.get.paletteMaker.color8 = listPalette[7].sprite.color.WithAlpha(1f);
        R.get.paletteMaker.SetPaletteOS();
        backgroundViewer.color = R.get.paletteMaker.color1.WithAlpha(1f);
    }
}
