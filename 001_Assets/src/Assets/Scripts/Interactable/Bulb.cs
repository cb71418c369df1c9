/*
 * Bulb switches the scene between night, day and a secret day through the event manager, and swaps
 * its looping sound to match. Two flags choose the branch. Other code sets them through LitBulb,
 * UnlitBulb, LitSecretBulb and ResetBulb, and OnClick only reads them. Init must run first,
 * because it fetches the audio sources and marks both loops as looping.
 */
using UnityEngine;
using UnityEngine.UI;

public class Bulb : ObjectBase
{
    private bool isLit;
    private bool isSecret;
    
    //! AUDIO
    private AudioSource interactionClip;
    private AudioSource loopNight;
    private AudioSource loopSecret;

    public override void Init(ObjectData _objectData)
    {
        base.Init(_objectData);

        isLit = true;
        isSecret = true;

        //! AUDIO
        interactionClip = R.get.sound.Get(name, 3);
        loopNight = R.get.sound.Get(name, 4);
        loopSecret = R.get.sound.Get(name, 5);
        loopNight.loop = true;
        loopSecret.loop = true;

    }

    override protected void OnClick()
    {
        base.OnClick();

        // Example: after LitBulb then UnlitBulb, both flags are false, so a click takes the
        // secret-day branch. After ResetBulb then UnlitBulb, isSecret is still true, so the click
        // takes the plain day branch and goes back to the base loopClip.
        if (isLit)
        {
            R.get.eventManager.SetNight();
            currentLoop.Stop();
            currentLoop = loopNight;
            currentLoop.Play();
        }
        else
        {
            if (!isSecret)
            {
                R.get.eventManager.SetSecretDay();
                currentLoop.Stop();
                currentLoop = loopSecret;
                currentLoop.Play();
            }
            else
            {
                R.get.eventManager.SetDay();
                currentLoop.Stop();
                currentLoop = loopClip;
                currentLoop.Play();
            }
        }

        interactionClip.Play();
    }

    public void LitBulb() { isLit = true; isSecret = false; }
    public void UnlitBulb() { isLit = false; }
    public void LitSecretBulb() { isLit = true; isSecret = true; }
    public void ResetBulb() { isLit = true; isSecret = true; }

    override protected void MouseEnter()
    {
        R.get.SetCursorClick();
    }
    override protected void MouseExit()
    {
        R.get.SetCursorNormal();
    }
}
