/*
 * Runs the moon object: its look depends on whether the "Rocket" secret is unlocked. Init fetches
 * the sound sources and passes this object to the MoonRocket and MoonDude children, which can then
 * call the public PlaySound methods. While the rocket is locked, a click plays a short animation.
 * Once unlocked, a click zooms in and lowers the moon. Quitting that focus raises it again and
 * marks the secret as 99.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class Moon : ObjectBase
{
    AudioSource interactionClip;
    Animator animator;
    float lengthAnim;
    bool playingAnim;
    Transform rocketScene;
    AudioSource interactionClip1;
    AudioSource interactionClip2;
    AudioSource interactionClip3;
    AudioSource interactionClip4;
    AudioSource interactionClip5;
    AudioSource interactionClip6;
    
    public override void Init(ObjectData _objectData)
    {
        base.Init(_objectData);
        
        rocketScene = transform.Find("rocketScene");
        // Sounds are fetched by this object's name plus an index, so index 3 here and below must
        // match the sound table entries for this name.
        interactionClip = R.get.sound.Get(this.name, 3);
        animator = GetComponentInChildren<Animator>();
        lengthAnim = 0.7f;
        playingAnim = false;
        
        listFocusAngles = new List<Vector3>();
        listFocusAngles.Add(new Vector3(72.3f, 3.4f, 3.5f));
        
        // The rocket scene must be found before these calls, because both children are reached
        // through it.
        rocketScene.Find("rocket").GetComponent<MoonRocket>().Init(this);
        rocketScene.Find("astronaut").GetComponent<MoonDude>().Init(this);
        interactionClip1 = R.get.sound.Get(this.name, 3);
        interactionClip2 = R.get.sound.Get(this.name, 4);
        interactionClip3 = R.get.sound.Get(this.name, 5);
        interactionClip4 = R.get.sound.Get(this.name, 6);
        interactionClip5 = R.get.sound.Get(this.name, 7);
        interactionClip6 = R.get.sound.Get(this.name, 8);
    }
    
    public override void OnStart()
    {
        base.OnStart();
        
        R.get.eventManager.SetNightGradientOn();
        // The rocket scene shows for any positive secret value, so both 1 (just unlocked) and 99
        // (already visited) show it.
        if (R.get.saveManager.listSecrets["Rocket"] > 0)
        {
            rocketScene.gameObject.SetActive(true);
        }
        else
        {
            rocketScene.gameObject.SetActive(false);
        }
    }
    
    protected override void OnClick()
    {
        base.OnClick();
        
        // With the rocket unlocked, the click zooms in instead of playing the animation, and the
        // animation branch below cannot run.
        if (onFocus == false && R.get.saveManager.listSecrets["Rocket"] >= 1)
        {
            SetFocus(3.9f);
            transform.DOMoveY(-4.6f, 0.45f).SetEase(Ease.InOutSine);
            interactionClip2.Play();
        }
        else if (onFocus == false && playingAnim == false)
        {
            interactionClip.Play();
            animator.SetTrigger("poot");
            // The coroutine is started by its string name, so renaming waitForEndAnim stops it
            // from being found.
            StartCoroutine("waitForEndAnim");
            interactionClip1.Play();
        }
    }
    
    public override void QuitFocus()
    {
        transform.DOMoveY(0f, 0.2f).SetEase(Ease.InOutSine);
        interactionClip6.Play();
        
        base.QuitFocus();
        
        // Setting 99 after the first visit lets any value other than 99 mean the rocket scene has
        // not been visited yet.
        if (R.get.saveManager.listSecrets["Rocket"] != 99)
        {
            R.get.saveManager.UpdateSecret("Rocket", 99);
        }
    }
    
    IEnumerator waitForEndAnim()
    {
        // The flag blocks repeat clicks for lengthAnim (0.7 s), so the trigger cannot be stacked
        // while the animation plays.
        playingAnim = true;
        yield return new WaitForSeconds(lengthAnim);
        playingAnim = false;
    }
    
    public void PlaySoundDude()
    {
        interactionClip3.Play();
    }
    
    public void PlaySoundLadderDown()
    {
        interactionClip5.Play();
    }
    
    public void PlaySoundLadderUp()
    {
        interactionClip4.Play();
    }
    
    protected override void MouseEnter()
    {
        // Same condition as OnClick: a focus cursor where a click would zoom, a click cursor where
        // it would animate, and no change while focused.
        if (onFocus == false && R.get.saveManager.listSecrets["Rocket"] >= 1 )
        {
            R.get.SetCursorFocus();
        }
        else if (onFocus == false)
        {
            R.get.SetCursorClick();
        }
    }
    protected override void MouseExit()
    {
        R.get.SetCursorNormal();
    }
}
