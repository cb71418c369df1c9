/*
 * Runs a flower-sequence puzzle on a coral. Clicking the coral focuses it and turns on its child
 * flowers, and each flower click arrives through ClickedFlower, which opens flowers only in cyclic
 * index order and closes them all on a wrong pick. Opening every flower starts AnimGameWin, which
 * records progress, resets the flowers and animates the attached SeasideFolk before leaving focus.
 * The succeeded flag, which OnStart can also set from saved progress, lets ClickedFlower open and
 * close flowers freely. When the object is removed, each open flower bursts into petal particles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Coral : ObjectBase
{
    AudioSource interactionClip;
    /// <summary>
    /// Filled in Init from the children of the "Flowers" transform in child order. A flower's list
    /// index is the id passed to its Init and later back to ClickedFlower.
    /// </summary>
    List<coralFlower> flowers;
    Collider col;
    public bool canClickFlower = false;

    SeasideFolk folk;
    /// <summary>
    /// Ids of the open flowers, in the order they were opened. Its last entry decides which flower
    /// may be opened next.
    /// </summary>
    public List<int> activeFlowers;

    [SerializeField] ParticleSystem petalParticles = null;

    List<AudioSource> listFlowerClip;
    AudioSource success, fail;

    /// <summary>
    /// Once true, ClickedFlower stops checking the order and lets flowers open and close freely.
    /// </summary>
    bool succeeded = false;

    public override void Init(ObjectData _objectData)
    {
        base.Init(_objectData);

        interactionClip = R.get.sound.Get (name, 3);
        col = GetComponent<Collider> ();

        flowers = new List<coralFlower> ();

        for (int i = 0; i < transform.Find("Flowers").childCount; i++) 
        {
            flowers.Add (transform.Find ("Flowers").GetChild (i).GetComponent<coralFlower> ());
            flowers [i].Init (i, this);
        }

        folk = transform.Find ("SeasideFolk").GetComponent<SeasideFolk> ();

        folk.Init ();
        folk.SetHead (2);
        folk.SetEyes (1);
        folk.SetMouth (1);
        folk.HideInstant ();

        listFocusAngles = new List<Vector3> ();
        listFocusAngles.Add (new Vector3(-47, -176, 2));

        canClickFlower = false;
        activeFlowers = new List<int>();

        // Holds six clips indexed by flower id, so the coral's flower ids must stay below six.
        listFlowerClip = new List<AudioSource> ();
        listFlowerClip.Add (R.get.sound.Get (name, 3));
        listFlowerClip.Add (R.get.sound.Get (name, 4));
        listFlowerClip.Add (R.get.sound.Get (name, 5));
        listFlowerClip.Add (R.get.sound.Get (name, 6));
        listFlowerClip.Add (R.get.sound.Get (name, 7));
        listFlowerClip.Add (R.get.sound.Get (name, 8));
        success = R.get.sound.Get (name, 9);
        fail = R.get.sound.Get (name, 10);
    }

    public override void OnStart()
    {
        base.OnStart ();

        activeFlowers = new List<int>();

        for (int i = 0; i < flowers.Count; i++) 
        {
            flowers [i].Reset ();
        }

        // Reads index 2, the same index AnimGameWin passes to CockleProgress. A value of at least
        // 1 starts the coral in free mode.
        if (R.get.saveManager.saveCockle[2] >= 1) {
            succeeded = true;
        }
    }

    protected override void OnClick()
    {
        base.OnClick ();

        if (!onFocus) {
            if (R.get.mobile) {
                SetFocus(1.48f);
            }
            else {
                SetFocus (1.3f);
            }

            if (!R.get.mobile) {
                transform.DOMoveY (-0.9f, 0.2f).SetEase (Ease.OutQuad);
            }
            // Turns off the coral's own collider while it is focused; QuitFocus turns it back on.
            col.enabled = false;

            for (int i = 0; i < flowers.Count; i++) 
            {
                flowers [i].Activate ();
            }

            canClickFlower = true;
        }
    }

    public override void QuitFocus()
    {
        base.QuitFocus ();

        col.enabled = true;
        canClickFlower = false;

        DeactivateFlowers ();

        if (!R.get.mobile) {
            transform.DOMoveY (-0.2f, 0.15f).SetEase (Ease.OutQuad);
        }
    }

    protected override void MouseEnter ()
    {
        R.get.SetCursorClick ();
    }

    protected override void MouseExit ()
    {
        R.get.SetCursorNormal ();
    }

    public void DeactivateFlowers()
    {
        for (int i = 0; i < flowers.Count; i++) 
        {
            flowers [i].Deactivate ();
        }
    }

    public void ClickedFlower(int flowerId, bool opened)
    {
        if (!succeeded) {
            if (!opened) {
                // The first flower may be any one, and it fixes where the cycle starts.
                if (activeFlowers.Count == 0) {
                    flowers [flowerId].Open ();
                    activeFlowers.Add (flowerId);
                    listFlowerClip [flowerId].Play ();
                } else {
                    int lastId = activeFlowers [activeFlowers.Count - 1];

                    // The next flower must follow the last one, wrapping with modulo. With six
                    // flowers started at 4 the order is 4, 5, 0, 1, 2, 3, and the sixth open
                    // flower triggers the win.
                    if (flowerId == (lastId + 1) % flowers.Count) {
                        flowers [flowerId].Open ();
                        activeFlowers.Add (flowerId);
                        listFlowerClip [flowerId].Play ();

                        if (activeFlowers.Count == flowers.Count) {
                            StartCoroutine (AnimGameWin ());
                        }
                    } else {
                        // A wrong pick closes every open flower and empties the list, so the
                        // sequence can restart from any flower.
                        for (int i = 0; i < activeFlowers.Count; i++) { 
                            flowers [activeFlowers [i]].Close ();
                            fail.Play ();
                        }

                        activeFlowers = new List<int> ();
                    }
                }
            }
        } else {
            // In free mode a click toggles the flower and keeps activeFlowers in step, so
            // ExploFlowers still finds the open ones.
            if (opened) {
                flowers [flowerId].Close ();
                activeFlowers.Remove (flowerId);
                fail.Play ();
            } else {
                flowers [flowerId].Open ();
                activeFlowers.Add (flowerId);
                listFlowerClip [flowerId].Play ();
            }
        }
    }

    IEnumerator AnimGameWin()
    {
        R.get.saveManager.CockleProgress (2, 1);

        R.get.objHolder.FreezeFocus ();
        // Set before the waits, so flower clicks during the animation already go through the
        // free-mode branch.
        succeeded = true;

        yield return new WaitForSeconds (1);

        // Closes the flowers from index 1 onward, while flower 0 gets Reset instead.
        for (int i = 1; i < flowers.Count; i++) 
        {
            flowers [i].Close ();
        }

        flowers [0].Reset ();

        activeFlowers = new List<int> ();

        folk.HideAllButHat ();
        folk.SetHead (2);

        success.Play ();

        yield return new WaitForSeconds (0.8f);

        folk.transform.DOScale (0.7f, 0.35f).SetEase (Ease.OutQuad);
        folk.transform.DOLocalMoveZ (0.943f, 0.35f).SetEase (Ease.OutQuad);

        yield return new WaitForSeconds (0.32f);

        folk.SetHead (2);
        folk.SetEyes (2);
        folk.SetMouth (2);

        folk.ShowLegs ();

        folk.transform.DOLocalMove (new Vector3 (-0.866f, 0.236f, 2.198f), 0.5f).SetEase (Ease.OutCubic);
        folk.transform.DOLocalRotate (new Vector3 (77.21f, -33.48f, -17.64f), 0.5f).SetEase (Ease.OutQuad);
        folk.transform.DOScale (1.1f, 0.5f).SetEase (Ease.OutCubic);

        yield return new WaitForSeconds (0.3f);

        folk.SwimStartQuick();

        yield return new WaitForSeconds (5.5f);

        folk.EndSwim ();
        folk.gameObject.SetActive (false);

        R.get.uiManager.HideFocusMenu ();
        R.get.uiManager.ShowButtonMap ();
        // QuitFocus re-enables the collider, so it is disabled again right after. It comes back
        // together with AllowFocus 0.3 seconds later.
        QuitFocus ();
        col.enabled = false;

        yield return new WaitForSeconds (0.3f);

        R.get.objHolder.AllowFocus ();
        col.enabled = true;
    }


    public override void OnRemoveBeforeSwitch ()
    {
        base.OnRemoveBeforeSwitch ();

        // Petals burst only when the removal is not from the go-home action.
        if (!R.get.goHomePressed) {
            ExploFlowers ();
        } 
    }

    void ExploFlowers ()
    {
        for (int i = 0; i < flowers.Count; i++) 
        {
            if (activeFlowers.Contains (i)) {
                // Each open flower gets its own particle instance at the flower's position, using
                // the coral's rotation.
                ParticleSystem particle = Instantiate (petalParticles, flowers [i].transform.position, transform.rotation);
                particle.Play ();
            }
        }
    }
}
