/*
 * Runs a spike-tapping puzzle on an urchin object. Init gathers the spikes row by row and hides
 * them, clicking the urchin focuses it and grows them, and each spike tap reported through
 * BumpSpikes sends a ripple along that spike's row. After each ripple the code checks the spikes
 * and then plays the win sequence, turns the urchin to the next unfinished side, or lets taps
 * resume. canClickSpike is cleared while a ripple or turn runs and is set again when it ends. The
 * win is saved, and once it is saved OnStart hides the folk character.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Urchin : ObjectBase
{
    /// <summary>
    /// Spikes indexed [row][spike]; row i is filled from the child named spikeLine i under the
    /// spikes node.
    /// </summary>
    private List<List<UrchinSpike>> spikes;
    /// <summary>
    /// Full-size x scale read from the first spike before the spikes are shrunk to zero; the
    /// grow-in and the punch amount both use it.
    /// </summary>
    private float targetSpikeScale;
    private Collider col;
    public Mesh meshSpike1;
    public Mesh meshSpike2;
    public bool canClickSpike;

    private SeasideFolk folk;

    private AudioSource spike1Clip;
    private AudioSource spike2Clip;
    private AudioSource spike3Clip;
    private AudioSource spike4Clip;
    private AudioSource success;

    /// <summary>
    /// Set on a win, or from the save in OnStart, so the win sequence cannot start twice.
    /// </summary>
    private bool succeeded;

    public override void Init(ObjectData _objectData)
    {
        base.Init(_objectData);

        col = GetComponent<Collider>();

        spikes = new List<List<UrchinSpike>>();
        Transform t = transform.Find("spikes");
        // The row count comes from the child count of spikes, so the children must be named
        // spikeLine0, spikeLine1 and so on with no gaps.
        for (int i = 0; i < t.childCount; i++)
        {
            spikes.Add(new List<UrchinSpike>());
            for (int j = 0; j < t.Find("spikeLine" + i).childCount; j++)
            {
                spikes[i].Add(t.Find("spikeLine" + i).GetChild(j).GetComponent<UrchinSpike>());
                // This has to run before the scale is zeroed a few lines below, or the captured
                // size would be zero.
                if (targetSpikeScale == 0) targetSpikeScale = spikes[i][j].transform.localScale.x;
                spikes[i][j].rowID = i;
                spikes[i][j].spikeID = j;
                spikes[i][j].urchinScript = this;
                // Spikes start invisible and unclickable until the urchin is focused.
                spikes[i][j].GetComponent<Collider>().enabled = false;
                spikes[i][j].transform.localScale = Vector3.zero;
                spikes[i][j].Init();
            }
        }

        folk = transform.Find("SeasideFolk").GetComponent<SeasideFolk>();
        folk.Init();
        folk.SetHead(1);
        folk.SetEyes(0);
        folk.SetMouth(0);
        folk.HideAllButHat();
        folk.transform.localScale = Vector3.zero;

        // One view per side; CheckIfSideComplete maps index 0 to rows 1 and 2, index 1 to rows 5
        // and 0, and index 2 to rows 3 and 4.
        listFocusAngles = new List<Vector3>();
        listFocusAngles.Add(new Vector3(295f, 187f, 21f));
        listFocusAngles.Add(new Vector3(295f, 187f, 147f));
        listFocusAngles.Add(new Vector3(295f, 187f, 265f));

        spike1Clip = R.get.sound.Get(name, 3);
        spike2Clip = R.get.sound.Get(name, 4);
        spike3Clip = R.get.sound.Get(name, 5);
        spike4Clip = R.get.sound.Get(name, 6);
        success = R.get.sound.Get(name, 7);
    }

    public override void OnStart()
    {
        base.OnStart();

        canClickSpike = true;

        // A saved value of 1 or more means the puzzle is already solved.
        if (R.get.saveManager.saveCockle[1] >= 1)
        {
            succeeded = true;
            folk.gameObject.SetActive(false);
        }
    }

    protected override void OnClick()
    {
        base.OnClick();

        if (!onFocus)
        {
            SetFocus(1.6f);
            col.enabled = false;
            for (int i = 0; i < spikes.Count; i++)
            {
                for (int j = 0; j < spikes[i].Count; j++)
                {
                    spikes[i][j].GetComponent<Collider>().enabled = true;
                    // Spikes in a row grow in one after another, 0.08 s apart, so spike 5 starts
                    // 0.4 s after spike 0.
                    spikes[i][j].transform.DOScale(targetSpikeScale, 0.5f).SetEase(Ease.OutBack).SetDelay(0.08f * j);
                }
            }

            folk.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);

            if (!R.get.mobile)
            {
                transform.DOMoveY(-0.8f, 0.2f, false).SetEase(Ease.OutQuad);
            }
        }
    }

    public override void QuitFocus()
    {
        base.QuitFocus();

        col.enabled = true;
        for (int i = 0; i < spikes.Count; i++)
        {
            for (int j = 0; j < spikes[i].Count; j++)
            {
                spikes[i][j].GetComponent<Collider>().enabled = false;
                spikes[i][j].transform.DOScale(0, 0.35f).SetEase(Ease.OutSine).SetDelay(0.04f * j);
            }
        }

        folk.transform.DOScale(0f, 0.35f).SetEase(Ease.OutSine);

        if (!R.get.mobile)
        {
            transform.DOMoveY(-0.2f, 0.15f, false).SetEase(Ease.OutQuad);
        }
    }

    public void BumpSpikes(int SrcRowID, int SrcSpikeID)
    {
        StartCoroutine(AnimBumpSpikes(SrcRowID, SrcSpikeID));
    }

    private IEnumerator AnimBumpSpikes(int SrcRowID, int SrcSpikeID)
    {
        canClickSpike = false;

        float offset = 0.07f;
        // Only spike indices 0 to 3 have a sound, so a tap on any other index plays nothing.
        switch (SrcSpikeID)
        {
            case 0: spike1Clip.Play(); break;
            case 1: spike2Clip.Play(); break;
            case 2: spike3Clip.Play(); break;
            case 3: spike4Clip.Play(); break;
        }

        for (int i = 0; i < spikes[SrcRowID].Count; i++)
        {
            // The delay grows with distance from the tapped spike: tapping spike 3 starts spike 0
            // after 0.21 s and spike 5 after 0.14 s.
            StartCoroutine(BumpDelayed(offset * Mathf.Abs(i - SrcSpikeID), SrcRowID, i));
        }

        // Results are checked only after the ripple has played out.
        yield return new WaitForSeconds(0.4f);

        if (!succeeded && CheckIfComplete())
        {
            StartCoroutine(AnimGameWin());
        }
        else if (!CheckIfComplete() && CheckIfSideComplete(closestAngle))
        {
            RotateToNextAngle();
        }
        else
        {
            canClickSpike = true;
        }
    }

    /// <summary>
    /// Picks the lowest-index side that is still unsolved, stores it as closestAngle and turns to
    /// its view.
    /// </summary>
    private void RotateToNextAngle()
    {
        for (int i = 0; i < listFocusAngles.Count; i++)
        {
            if (!CheckIfSideComplete(i))
            {
                closestAngle = i;
                transform.DORotate(listFocusAngles[i], 0.4f).SetEase(Ease.OutCubic).OnComplete(EnableClickSpike);
                return;
            }
        }
    }

    private void EnableClickSpike()
    {
        canClickSpike = true;
    }

    /// <summary>
    /// Any spike with meshId 1 counts as unsolved; an urchin with no spikes at all counts as
    /// complete.
    /// </summary>
    public bool CheckIfComplete()
    {
        for (int i = 0; i < spikes.Count; i++)
        {
            for (int j = 0; j < spikes[i].Count; j++)
            {
                if (spikes[i][j].meshId == 1)
                {
                    return false;
                }
            }
        }
        return true;
    }

    private bool CheckIfSideComplete(int _angle)
    {
        if (_angle == 0)
        {
            if (CheckIfLineComplete(1) && CheckIfLineComplete(2))
            {
                return true;
            }
        }
        else if (_angle == 1)
        {
            if (CheckIfLineComplete(5) && CheckIfLineComplete(0))
            {
                return true;
            }
        }
        else
        {
            if (CheckIfLineComplete(3) && CheckIfLineComplete(4))
            {
                return true;
            }
        }

        return false;
    }

    private bool CheckIfLineComplete(int _line)
    {
        for (int i = 0; i < spikes[_line].Count; i++)
        {
            if (spikes[_line][i].meshId == 1)
            {
                return false;
            }
        }
        return true;
    }

    private IEnumerator BumpDelayed(float t, int RowID, int SpikeID)
    {
        yield return new WaitForSeconds(t);
        // Finishes any earlier punch on the same spike first, so the new punch starts from full
        // scale.
        DOTween.Kill("spike" + RowID + string.Empty + SpikeID, true);
        spikes[RowID][SpikeID].transform.DOPunchScale(-0.5f * targetSpikeScale * Vector3.one, 0.3f, 1, 1f).SetId("spike" + RowID + string.Empty + SpikeID);
        yield return new WaitForSeconds(0.07f);

        // A zero delay marks the tapped spike itself, or spike 0 of each row during the win, and
        // that spike bumps without calling ChangeColor.
        if (t != 0) spikes[RowID][SpikeID].ChangeColor();
    }

    private IEnumerator AnimGameWin()
    {
        // Progress is saved and focus frozen before any waiting happens.
        R.get.saveManager.CockleProgress(1, 1);
        R.get.objHolder.FreezeFocus();

        succeeded = true;
        yield return new WaitForSeconds(0.5f);

        transform.DORotate(new Vector3(291f, 175f, 210f), 0.25f).SetEase(Ease.InOutQuad);
        yield return new WaitForSeconds(0.2f);

        success.Play();
        yield return new WaitForSeconds(0.8f);

        for (int i = 0; i < spikes.Count; i++)
        {
            for (int j = 0; j < spikes[i].Count; j++)
            {
                // Ripples every row at once, outward from spike 0 at 0.07 s per spike.
                StartCoroutine(BumpDelayed(0.07f * Mathf.Abs(j), i, j));
            }
        }

        folk.SetEyes(0);
        folk.SetMouth(0);
        folk.ShowLegs();
        folk.transform.DOLocalMove(new Vector3(-0.004f, -0.1f, 1.05f), 0.3f).SetEase(Ease.OutQuad).SetDelay(0.15f);
        folk.SwimStart(folk.transform.position, folk.transform.rotation);

        // Waits for the folk's swim before hiding it and leaving focus, and focus is unlocked 0.3
        // s after that.
        yield return new WaitForSeconds(7f);

        folk.EndSwim();
        folk.gameObject.SetActive(false);

        R.get.uiManager.HideFocusMenu();
        R.get.uiManager.ShowButtonMap();
        QuitFocus();

        yield return new WaitForSeconds(0.3f);

        R.get.objHolder.AllowFocus();
    }
}
