/*
 * Runs a settings window of eight checkboxes, each turning a world effect or helper on or off.
 * Each CheckX handler flips its own check flag and sprite, sets the matching "always" flag on the
 * event manager where there is one, and starts or stops the effect at once. The two checkbox
 * sprites are public here, and the paint window reads sprites of the same names through
 * os.settings. Init must run before any handler, because it resolves every checkbox by path.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class OSWindowSettings : OSWindow {
    /// <summary>
    /// Set in the inspector; checkboxNormal marks the off state and checkboxCheck the on state for
    /// every box in both windows.
    /// </summary>
    public Sprite checkboxNormal;
    public Sprite checkboxCheck;
    
    OSCheckbox kalei;
    OSCheckbox spooky;
    OSCheckbox underwater;
    OSCheckbox snake;
    OSCheckbox ghosts;
    OSCheckbox plankton;
    
    OSCheckbox links;
    OSCheckbox physics;
    
    public OSWindowSettings() : base() {

    }

    /// <summary>
    /// Paths are grouped under content/backgrounds, content/summons and content/tech; a renamed
    /// node makes Find return null and GetComponent throw.
    /// </summary>
    public override void Init(ComputerOS _os) {
        base.Init(_os);
        kalei = transform.Find("content/backgrounds/tickbox_kalei").GetComponent<OSCheckbox>();
        spooky = transform.Find("content/backgrounds/tickbox_spooky").GetComponent<OSCheckbox>();
        underwater = transform.Find("content/backgrounds/tickbox_underwater").GetComponent<OSCheckbox>();
        snake = transform.Find("content/summons/tickbox_snake").GetComponent<OSCheckbox>();
        ghosts = transform.Find("content/summons/tickbox_ghosts").GetComponent<OSCheckbox>();
        plankton = transform.Find("content/summons/tickbox_plankton").GetComponent<OSCheckbox>();
        
        links = transform.Find("content/tech/tickbox_links").GetComponent<OSCheckbox>();
        physics = transform.Find("content/tech/tickbox_physics").GetComponent<OSCheckbox>();
        
        kalei.Init();
        spooky.Init();
        underwater.Init();
        snake.Init();
        ghosts.Init();
        plankton.Init();
        
        links.Init();
        physics.Init();
    }
    
    /// <summary>
    /// On uncheck the flag is cleared and QuitKalei runs before palette 1 and interface palette 16
    /// are restored, so the restored palettes are the ones left applied.
    /// </summary>
    public void CheckKalei() {
        if(kalei.check) {         
            kalei.check = false;
            kalei.sprite.sprite = checkboxNormal;
            R.get.eventManager.alwaysKalei = false;
            R.get.eventManager.QuitKalei();
            R.get.paletteManager.SetPalette(1);
            R.get.paletteManager.SetPaletteInterface(16);
        }
        else {
            kalei.check = true;
            kalei.sprite.sprite = checkboxCheck;
            R.get.eventManager.alwaysKalei = true;
            // The "always" flag is set before StartKalei(0) is called.
            R.get.eventManager.StartKalei(0);
        }
    }
    
    /// <summary>
    /// Drives StopNaperon and SetNaperonOn together with the alwaysSpooky flag.
    /// </summary>
    public void CheckSpooky() {
        if(spooky.check) {         
            spooky.check = false;
            spooky.sprite.sprite = checkboxNormal;
            R.get.eventManager.alwaysSpooky = false;
            R.get.eventManager.StopNaperon();
        }
        else {
            spooky.check = true;
            spooky.sprite.sprite = checkboxCheck;
            R.get.eventManager.alwaysSpooky = true;
            R.get.eventManager.SetNaperonOn();
        }
    }
    
    /// <summary>
    /// Unchecking removes the effect instantly rather than through ShowUnderwater's counterpart.
    /// </summary>
    public void CheckUnderwater() {
        if(underwater.check) {         
            underwater.check = false;
            underwater.sprite.sprite = checkboxNormal;
            R.get.eventManager.alwaysUnderwater = false;
            R.get.eventManager.HideUnderwaterInstant();
        }
        else {
            underwater.check = true;
            underwater.sprite.sprite = checkboxCheck;
            R.get.eventManager.alwaysUnderwater = true;
            R.get.eventManager.ShowUnderwater();
        }
    }
    
    public void CheckSnake() {
        if(snake.check) {         
            snake.check = false;
            snake.sprite.sprite = checkboxNormal;
            R.get.eventManager.alwaysSnake = false;
            R.get.freesnake.HideSnake();
        }
        else {
            snake.check = true;
            snake.sprite.sprite = checkboxCheck;
            R.get.eventManager.alwaysSnake = true;
            // The spawn point is a "SnakeHolder" node three parents above this window; the snake
            // takes its position and forward direction, so moving the window in the hierarchy
            // breaks this lookup.
            R.get.freesnake.SpawnSnake(transform.parent.parent.parent.Find("SnakeHolder").position,transform.parent.parent.parent.Find("SnakeHolder").forward);
        }
    }
    
    public void CheckGhosts() {
        if(ghosts.check) {         
            ghosts.check = false;
            ghosts.sprite.sprite = checkboxNormal;
            R.get.eventManager.alwaysGhosts = false;
            R.get.eventManager.HideGhosts();
        }
        else {
            ghosts.check = true;
            ghosts.sprite.sprite = checkboxCheck;
            R.get.eventManager.alwaysGhosts = true;
            R.get.eventManager.ShowGhosts();
        }
    }
    
    public void CheckPlakton() {
        if(plankton.check) {         
            plankton.check = false;
            plankton.sprite.sprite = checkboxNormal;
            R.get.eventManager.alwaysPlankton = false;
            R.get.eventManager.LeaveCarousel();
        }
        else {
            plankton.check = true;
            plankton.sprite.sprite = checkboxCheck;
            R.get.eventManager.alwaysPlankton = true;
            // FindObjectOfType returns the first active Carousel it finds; with none in the scene
            // this throws.
            FindObjectOfType<Carousel>().SpawnCarousel();
        }
    }
    
    /// <summary>
    /// Has no event-manager flag. It only touches objects in the pool at click time, so objects
    /// added later are not updated. Unchecking calls HideLinks and checking calls ShowHints.
    /// </summary>
    public void CheckLinks() {
        if(links.check) {         
            links.check = false;
            links.sprite.sprite = checkboxNormal;
            foreach(KeyValuePair<int, ObjectBase> o in R.get.pool.listObjects) {
                o.Value.HideLinks();
            }
        }
        else {
            links.check = true;
            links.sprite.sprite = checkboxCheck;
            foreach(KeyValuePair<int, ObjectBase> o in R.get.pool.listObjects) {
                o.Value.ShowHints();
            }
        }
    }
    
    /// <summary>
    /// Only flips alwaysPhysics; nothing here changes physics straight away.
    /// </summary>
    public void CheckPhysics() {
        if(physics.check) {         
            physics.check = false;
            physics.sprite.sprite = checkboxNormal;
            R.get.eventManager.alwaysPhysics = false;
        }
        else {
            Debug.Log("WA");
            
            physics.check = true;
            physics.sprite.sprite = checkboxCheck;
            R.get.eventManager.alwaysPhysics = true;
        }
    }
}
