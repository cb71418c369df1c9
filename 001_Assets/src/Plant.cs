/*
 * Steps the plant through a three-click cycle of growing, blooming and shrinking. Each step fires
 * an Animator trigger and plays a sound. Clicks are ignored while one of the transition animations
 * is still the current state. Two booleans track the stage: InitFromShortcut jumps straight to the
 * bloomed stage, and OnRemove resets it to empty.
 */
using UnityEngine;
using DG.Tweening;

public class Plant : ObjectBase
{
    private AudioSource interactionClipGrowing;
    private AudioSource interactionClipBlooming;
    private AudioSource interactionClipShrinking;

    private bool isGrown;
    private bool isBloomed;
    private Animator anim;
    private ParticleSystem[] particles;

    public override void Init(ObjectData _objectData)
    {
        base.Init(_objectData);
        // Three clips are fetched under this object's name at indices 3, 4 and 5, and each one is
        // set to volume 2.
        interactionClipGrowing = R.get.sound.Get(name, 3);
        interactionClipBlooming = R.get.sound.Get(name, 4);
        interactionClipShrinking = R.get.sound.Get(name, 5);
        interactionClipGrowing.volume = 2f;
        interactionClipBlooming.volume = 2f;
        interactionClipShrinking.volume = 2f;
        anim = GetComponentInChildren<Animator>();
        particles = GetComponentsInChildren<ParticleSystem>();
    }

    public override void OnStart()
    {
        base.OnStart();
        // This only ever raises the tutorial progress to 4; a save already at 4 or beyond is left
        // unchanged.
        if(R.get.saveManager.seenTuto < 4)
        {
            R.get.saveManager.TutoProgress(4);
        }
    }

    protected override void OnClick()
    {
        base.OnClick();

        // Clicks are dropped while layer 0 is still in a grow, flower or shrink state, so the
        // flags cannot run ahead of what is on screen.
        if (currentlyPlayingAnim() == false)
        {
            if(isGrown)
            {
                // Grown and bloomed means shrink, grown only means bloom, and neither means grow;
                // the next click after a shrink starts the cycle again.
                if(isBloomed)
                {
                    //shrink
                    anim.SetTrigger("poot2");
                    interactionClipShrinking.Play();
                    isGrown = false;
                    isBloomed = false;
                    foreach (ParticleSystem particle in particles)
                    {
                        particle.Play();
                    }

                    //Secret
                    if (R.get.saveManager.listSecrets["Petals"] == 0)
                    {
                        R.get.saveManager.UpdateSecret("Petals", 1);
                    }
                }
                else
                {
                    //bloom
                    anim.SetTrigger("poot");
                    interactionClipBlooming.Play();
                    isBloomed = true;
                }
            }
            else
            {
                //grow
                anim.SetTrigger("poot");
                interactionClipGrowing.Play();
                isGrown = true;
            }
        }
    }

    private bool currentlyPlayingAnim()
    {
        // Only the current state of layer 0 is checked by name.
        if (anim.GetCurrentAnimatorStateInfo(0).IsName("plant_grow"))
            return true;
        if (anim.GetCurrentAnimatorStateInfo(0).IsName("plant_flowers"))
            return true;
        if (anim.GetCurrentAnimatorStateInfo(0).IsName("plant_shrink"))
            return true;
        return false;
    }

    public override void InitFromShortcut()
    {
        // Normalized time 1 jumps to the last frame of the full animation, and the flags are set
        // to match, so the next click shrinks the plant.
        anim.Play("plantFull", 0, 1f);
        isBloomed = true;
        isGrown = true;
    }

    public override void OnRemove()
    {
        base.OnRemove();
        anim.Play("plant_shrink");
        isGrown = false;
        isBloomed = false;
    }

    protected override void MouseEnter()
    {
        R.get.SetCursorClick();
    }

    protected override void MouseExit()
    {
        R.get.SetCursorNormal();
    }
}
