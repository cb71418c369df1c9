/*
 * Candelabra switches between a normal and a spooky mesh, and clicking it runs a timed move into
 * or out of the potion zone. The state field (0 normal, 1 spooky) picks the move. okAnim blocks
 * further clicks until a move has finished, plus one more second. OnStart picks the look from the
 * event manager's activePotion: any value other than -1 shows the spooky mesh, the flames and the
 * spooky loop. Each move freezes the object holder's rotation, switching and menu access, tweens
 * the object, then gives control back.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Candelabra : ObjectBase
{
    private MeshRenderer normalVersion;
    private MeshRenderer spookyVersion;
    private List<ParticleSystem> listParticleFume;
    private List<ParticleSystem> listParticleFlame;
    /// <summary>
    /// Only SetNormalState and SetSpookyState write this. OnClick reads it, and the coroutines it
    /// starts do not change it.
    /// </summary>
    private int state;
    private bool okAnim;

    //! AUDIO
    private AudioSource toSpookyClip;
    private AudioSource toAventureClip;
    private AudioSource loopSpooky;

    public override void Init(ObjectData _objectData)
    {
        base.Init(_objectData);

        //! AUDIO
        loopSpooky = R.get.sound.Get(name, 3);
        loopSpooky.loop = true;
        toSpookyClip = R.get.sound.Get(name, 4);
        toAventureClip = R.get.sound.Get(name, 5);

        //--------------------

        normalVersion = transform.Find("candelabra_normal").GetComponent<MeshRenderer>();
        spookyVersion = transform.Find("candelabra_spooky").GetComponent<MeshRenderer>();        
        listParticleFume = new List<ParticleSystem>();
        listParticleFlame = new List<ParticleSystem>();
        Transform flame = spookyVersion.transform.Find("ParticleFlame").transform;

        // The flames are the particle systems under ParticleFlame in the spooky mesh. Init stops
        // them here because SetNormalState does not touch particles.
        for (int i = 0; i < flame.GetChildCount(); i++)
        {
            listParticleFlame.Add(flame.GetChild(i).GetComponent<ParticleSystem>());
        }

        SetNormalState();
        for (int i = 0; i < listParticleFlame.Count; i++)
        {
            listParticleFlame[i].Stop();
        }
    }

    public void SetNormalState()
    {
        spookyVersion.enabled = false;
        normalVersion.enabled = true;

        // In the normal state link 1 is on and link 0 is off, and the spooky state reverses this.
        listLinks[0].Deactivate();
        listLinks[1].Activate();
        state = 0;
    }

    public void SetSpookyState()
    {
        spookyVersion.enabled = true;
        normalVersion.enabled = false;

        listLinks[0].Activate();
        listLinks[1].Deactivate();
        state = 1;
    }

    override public void OnStart()
    {
        base.OnStart();

        if (R.get.eventManager.activePotion != -1)
        {
            SetSpookyState();

            for (int i = 0; i < listParticleFlame.Count; i++)
            {
                listParticleFlame[i].Play();
            }

            // currentLoop comes from the base class. The old loop is stopped before the swap so
            // only one loop plays.
            currentLoop.Stop();
            currentLoop = loopSpooky;
            currentLoop.Play();
        }
        else
        {
            SetNormalState();
            for (int i = 0; i < listParticleFlame.Count; i++)
            {
                listParticleFlame[i].Stop();
            }

            currentLoop.Stop();
            currentLoop = loopClip;
            currentLoop.Play();
        }

        okAnim = true;

    }

    override public void OnRemove()
    {
        base.OnRemove();
        for (int i = 0; i < listParticleFlame.Count; i++)
        {
            listParticleFlame[i].Stop();
        }
    }

    override protected void OnClick()
    {
        base.OnClick();

        if (okAnim)
        {
            okAnim = false;

            if (state == 0)
            {
                StartCoroutine(ToSpookZone());
            }
            else
            {
                StartCoroutine(ToAventureZone());
            }
        }
    }

    IEnumerator ToSpookZone()
    {
        R.get.objHolder.FreezeRotation();
        R.get.objHolder.FreezeSwitch();
        R.get.objHolder.FreezeGoMenu();

        R.get.eventManager.HideAventureForMap();        

        Vector3 saveAngle = transform.localRotation.eulerAngles;
        transform.DORotate(new Vector3(-87f, 33, 156), 0.35f, RotateMode.Fast).SetEase(Ease.OutBack);
        // The 0.45 s wait lets the 0.35 s rotation tween finish before the sound, loop and zone
        // change.
        yield return new WaitForSeconds(0.45f);

        //! AUDIO
        if (toSpookyClip != null)
        {
            toSpookyClip.Play();
        }

        currentLoop.Stop();
        currentLoop = loopSpooky;
        currentLoop.Play();

        R.get.eventManager.SetPotion(0);
        
        R.get.eventManager.FadeColorBackgroundMidSlow();
        R.get.eventManager.QuitAventure();
        R.get.eventManager.onAventure = 0;

        R.get.uiManager.ShowIngMenu();

        for (int i = 0; i < listParticleFlame.Count; i++)
        {
            listParticleFlame[i].Play();
        }

        R.get.objHolder.AllowRotation();
        R.get.objHolder.AllowSwitch();
        R.get.objHolder.AllowGoMenu();

        //Shortcut to  spooky zone
        if (R.get.saveManager.shortcutSpooky == 1)
        {
            // A stored shortcutSpooky of 1 is raised to 2 and saved at once, and other values stay
            // as they are.
            R.get.saveManager.shortcutSpooky = 2;
            R.get.saveManager.Save();
        }

        // Control is already back at this point, but okAnim stays false for one more second, so a
        // quick second click is ignored.
        yield return new WaitForSeconds(1f);
        okAnim = true;
    }

    IEnumerator ToAventureZone()
    {
        R.get.objHolder.FreezeRotation();
        R.get.objHolder.FreezeSwitch();
        R.get.objHolder.FreezeGoMenu();       

        Vector3 saveAngle = transform.localRotation.eulerAngles;
        transform.DORotate(new Vector3(-87f, 33, 156), 0.35f, RotateMode.Fast).SetEase(Ease.OutBack);

        //! AUDIO
        if (toAventureClip!=null)
        {
            // Here the sound starts together with the tween, while ToSpookZone plays its sound
            // only after the 0.45 s wait.
            toAventureClip.Play();
        }

        yield return new WaitForSeconds(0.45f);


        currentLoop.Stop();
        currentLoop = loopClip;
        currentLoop.Play();

        R.get.eventManager.QuitPotionToAdventure();        

        R.get.uiManager.HideIngMenu();

        for (int i = 0; i < listParticleFlame.Count; i++)
        {
            listParticleFlame[i].Stop();
        }

        R.get.objHolder.AllowRotation();
        R.get.objHolder.AllowSwitch();
        R.get.objHolder.AllowGoMenu();

        yield return new WaitForSeconds(1f);
        okAnim = true;
    }

    override protected void MouseEnter()
    {
        R.get.SetCursorClick();
    }
    override protected void MouseExit()
    {
        R.get.SetCursorNormal();
    }
}
