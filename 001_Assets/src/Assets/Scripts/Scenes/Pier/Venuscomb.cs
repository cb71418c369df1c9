/*
 * Runs a listen-and-repeat tune puzzle on a shell whose ribs each play a note. Clicking the shell
 * focuses it, and if the save shows the puzzle unsolved, a folk character slides out and plays the
 * opening notes of a fixed tune, which the player must repeat on the ribs through ShakeRib. Each
 * correct round lengthens the tune by two notes, up to six. A wrong note resets to round one and
 * leaves focus. While notes play and the folk reacts, the ribs are deactivated and focus is
 * frozen. A win saves progress, sends the folk swimming and closes the view.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Venuscomb : ObjectBase
{
    private VenuscombRib[] ribs;
    private Collider col;

    private SeasideFolk folk;
    private Vector3 folkInitPosition;
    private Vector3 folkBasePosition;
    private Vector3 folkBaseScale;

    /// <summary>
    /// Rib indices making up the tune; round n plays, and then expects, the first 2n entries.
    /// </summary>
    private List<int> song;

    private bool gotFolk;
    private bool onListen;

    /// <summary>
    /// Position in the tune that the player's next rib must match.
    /// </summary>
    private int currentStepListen;
    /// <summary>
    /// Round number from 1 to 3; it is reset to 1 on every focus and after a failure.
    /// </summary>
    private int currentStepPuzzle;

    /// <summary>
    /// ShakeRib and ShakeRibStronger look up a clip by ribID, so each rib needs an entry at its
    /// index.
    /// </summary>
    private List<AudioSource> listRibClip;

    public Transform folkSwimReference;

    private AudioSource successSound;

    public override void Init(ObjectData _objectData)
    {
        base.Init(_objectData);

        col = GetComponent<Collider>();

        folk = transform.Find("model/folk").GetComponent<SeasideFolk>();
        folk.Init();
        folk.SetHead(3);
        folk.SetEyes(0);
        folk.SetMouth(0);
        folk.gameObject.SetActive(false);
        folkBasePosition = folk.transform.localPosition;
        folkBaseScale = folk.transform.localScale;
        // Hidden spot the folk slides out from and back to.
        folkInitPosition = new Vector3(-0.08f, -0.19f, -0.94f);

        ribs = GetComponentsInChildren<VenuscombRib>();
        for (int i = 0; i < ribs.Length; i++)
        {
            // IDs follow the order GetComponentsInChildren returns, and they index both
            // listRibClip and the values in song.
            ribs[i].ribID = i;
            ribs[i].parentScript = this;
            ribs[i].Init();
        }

        listFocusAngles = new List<Vector3>();
        listFocusAngles.Add(new Vector3(85, -124, -50));

        listRibClip = new List<AudioSource>();
        listRibClip.Add(R.get.sound.Get(name, 3));
        listRibClip.Add(R.get.sound.Get(name, 4));
        listRibClip.Add(R.get.sound.Get(name, 5));
        listRibClip.Add(R.get.sound.Get(name, 6));
        listRibClip.Add(R.get.sound.Get(name, 7));
        listRibClip.Add(R.get.sound.Get(name, 8));
        listRibClip.Add(R.get.sound.Get(name, 9));
        listRibClip.Add(R.get.sound.Get(name, 10));
        listRibClip.Add(R.get.sound.Get(name, 11));

        for (int i = 0; i < listRibClip.Count; i++) listRibClip[i].volume = 1.5f;

        successSound = R.get.sound.Get(name, 12);

        song = new List<int>();
        song.Add(2);
        song.Add(7);
        song.Add(4);
        song.Add(2);
        song.Add(8);
        song.Add(4);

        // Starts at round one; OnClick sets this again on each focus.
        currentStepPuzzle = 1;
    }

    protected override void OnClick()
    {
        base.OnClick();

        if (!onFocus)
        {
            currentStepListen = 0;
            currentStepPuzzle = 1;

            if (R.get.mobile)
            {
                SetFocus(1.5f);
            }
            else
            {
                SetFocus(1.3f);
            }
            col.enabled = false;

            ActivateRibs();

            transform.GetChild(0).DOLocalMoveZ(-0.87f, 0.4f).SetEase(Ease.InOutSine);

            // Only an unsolved puzzle brings out the folk; otherwise the ribs simply play their
            // notes.
            if (R.get.saveManager.saveCockle[3] <= 0)
            {
                ShowFolk();
            }
        }
    }

    public override void QuitFocus()
    {
        base.QuitFocus();


        col.enabled = true;

        DeactivateRibs();
        transform.GetChild(0).DOLocalMoveZ(0, 0.25f).SetEase(Ease.InOutSine).OnComplete(QuitFocusLocalPos);

        HideFolk();
    }

    /// <summary>
    /// Snaps the model child exactly to its resting spot once the slide-back tween ends.
    /// </summary>
    private void QuitFocusLocalPos()
    {
        transform.GetChild(0).localPosition = Vector3.zero;
    }



    public void ShakeRib(int ribID)
    {
        // A tap counts toward the tune only while listening, but the note plays either way.
        if (onListen)
        {
            CheckListen(ribID);
        }
        listRibClip[ribID].Play();
    }

    public void ShakeRibStronger(int ribID)
    {
        ribs[ribID].ShakeStrong();
        listRibClip[ribID].Play();
    }

    public void ShowFolk()
    {
        DeactivateRibs();
        R.get.objHolder.FreezeFocus();

        // Killing by id drops any show or hide tween still running, so a pending PlaySong callback
        // from an earlier show never fires.
        DOTween.Kill("VenusFolk");

        folk.gameObject.SetActive(true);
        folk.transform.localPosition = folkInitPosition;
        folk.transform.localScale = folkBaseScale * 0.65f;

        folk.transform.DOLocalMove(folkBasePosition, 0.3f).SetEase(Ease.OutQuad).SetDelay(0.4f).SetId("VenusFolk");
        // The tune starts only when the grow-in finishes, 0.7 s after ShowFolk is called.
        folk.transform.DOScale(folkBaseScale, 0.3f).SetEase(Ease.OutBack).SetDelay(0.4f).SetId("VenusFolk").OnComplete(PlaySong);
    }

    public void HideFolk()
    {
        DOTween.Kill("VenusFolk");

        // Hiding only shrinks the folk and slides it back; the object stays active.
        folk.transform.localScale = folkBaseScale * 0.65f;

        folk.transform.DOLocalMove(folkInitPosition, 0.2f).SetEase(Ease.OutQuad).SetId("VenusFolk");
        folk.transform.DOScale(folkBaseScale * 0.5f, 0.2f).SetEase(Ease.InBack).SetId("VenusFolk");
    }

    public void SwimFolk()
    {
        gotFolk = true;
        R.get.objHolder.FreezeFocus();

        folk.SwimStart(folkSwimReference.position, folkSwimReference.rotation);
        // The folk is hidden and focus released 6 s after the swim starts.
        DOVirtual.DelayedCall(6, EndSwim);
    }

    public void EndSwim()
    {
        folk.EndSwim();
        folk.gameObject.SetActive(false);

        R.get.objHolder.AllowFocus();
        QuitFocus();
    }

    private void PlaySong()
    {
        StartCoroutine(AnimPlaySong(1));
    }

    private IEnumerator AnimPlaySong(int step)
    {
        R.get.objHolder.FreezeFocus();
        yield return new WaitForSeconds(0.5f);

        // Round 2 plays song[0] to song[3], which are ribs 2, 7, 4 and 2, one every 0.7 s.
        for (int i = 0; i < step * 2; i++)
        {
            // Notes on ribs below 7 lean the folk left and all others lean it right, so ribs 2 and
            // 4 go left and ribs 7 and 8 go right.
            StartCoroutine(AnimFolkNote(song[i] >= 7 ? false : true));
            ShakeRibStronger(song[i]);
            yield return new WaitForSeconds(0.7f);
        }

        ActivateRibs();
        R.get.objHolder.AllowFocus();
        onListen = true;
        // The player always repeats a round from its first note.
        currentStepListen = 0;
    }

    private IEnumerator AnimFolkNote(bool left)
    {
        folk.SetEyes(1);
        folk.SetMouth(3);

        // The rotation is captured before the tilt so the folk can return to it 0.45 s later.
        Vector3 baseRot = folk.transform.localRotation.eulerAngles;

        if (left)
        {
            folk.transform.DOLocalRotate(new Vector3(21.22f, 109.95f, 86.3f), 0.35f).SetEase(Ease.InOutQuad);
        }
        else
        {
            folk.transform.DOLocalRotate(new Vector3(17.26f, 110.54f, 99.68f), 0.35f).SetEase(Ease.InOutQuad);
        }

        folk.transform.DOLocalRotate(baseRot, 0.15f).SetEase(Ease.InOutQuad).SetDelay(0.45f);

        folk.transform.DOScaleY(0.7f, 0.32f).SetEase(Ease.OutCubic);
        folk.transform.DOScaleY(0.6f, 0.15f).SetEase(Ease.InOutQuad).SetDelay(0.4f);

        yield return new WaitForSeconds(0.45f);

        folk.SetEyes(0);
        folk.SetMouth(0);
    }

    private void CheckListen(int ribID)
    {
        // In round 2 the expected ribs are 2, 7, 4 and 2, so pressing 7 first fails at once.
        if (ribID != song[currentStepListen])
        {
            StartCoroutine(AnimFail());
            return;
        }

        currentStepListen++;

        // Reaching 2, 4 or 6 correct notes ends rounds 1, 2 or 3 respectively, and the third one
        // wins.
        if (currentStepPuzzle == 1 && currentStepListen == 2)
        {
            StartCoroutine(AnimOk());
        }
        else if (currentStepPuzzle == 2 && currentStepListen == 4)
        {
            StartCoroutine(AnimOk());
        }
        else if (currentStepPuzzle == 3 && currentStepListen == 6)
        {
            StartCoroutine(AnimGameWin());
        }
    }

    private IEnumerator AnimFail()
    {
        R.get.objHolder.FreezeFocus();
        onListen = false;
        DeactivateRibs();

        yield return new WaitForSeconds(0.25f);

        folk.SetEyes(2);
        folk.SetMouth(2);
        folk.transform.DOLocalRotate(new Vector3(26.23f, 111.82f, 97.68f), 0.15f).SetEase(Ease.InOutQuad);
        yield return new WaitForSeconds(0.15f);
        folk.transform.DOLocalRotate(new Vector3(5.09f, 111.177f, 90.73f), 0.15f).SetEase(Ease.InOutQuad).SetLoops(6, LoopType.Yoyo);

        yield return new WaitForSeconds(0.9f);

        folk.transform.DOLocalRotate(new Vector3(19.37f, 111.3f, 95.3f), 0.15f).SetEase(Ease.InOutQuad);

        yield return new WaitForSeconds(0.5f);

        // After a failure the next attempt starts again from round one.
        currentStepListen = 0;
        currentStepPuzzle = 1;

        QuitFocus();
        R.get.objHolder.AllowFocus();
    }

    private IEnumerator AnimGameWin()
    {
        R.get.objHolder.FreezeFocus();
        onListen = false;
        // Progress is saved before any waiting.
        R.get.saveManager.CockleProgress(3, 1);

        DeactivateRibs();

        yield return new WaitForSeconds(0.25f);

        folk.SetEyes(0);
        folk.SetMouth(2);
        folk.transform.DOLocalRotate(new Vector3(18.16f, 123.05f, 97.85f), 0.15f).SetEase(Ease.InOutQuad).SetLoops(6, LoopType.Yoyo);

        yield return new WaitForSeconds(0.4f);

        successSound.Play();

        yield return new WaitForSeconds(1f);

        folk.SwimStart(folk.transform.position, folk.transform.rotation);

        yield return new WaitForSeconds(6.75f);

        folk.EndSwim();
        folk.gameObject.SetActive(false);

        R.get.uiManager.HideFocusMenu();
        R.get.uiManager.ShowButtonMap();
        QuitFocus();

        yield return new WaitForSeconds(0.3f);

        R.get.objHolder.AllowFocus();
    }

    private IEnumerator AnimOk()
    {
        R.get.objHolder.FreezeFocus();
        onListen = false;

        DeactivateRibs();

        yield return new WaitForSeconds(0.25f);

        folk.SetEyes(0);
        folk.SetMouth(2);
        folk.transform.DOLocalRotate(new Vector3(18.16f, 123.05f, 97.85f), 0.15f).SetEase(Ease.InOutQuad).SetLoops(6, LoopType.Yoyo);

        yield return new WaitForSeconds(0.9f);

        // The next round replays a tune two notes longer.
        currentStepPuzzle++;

        StartCoroutine(AnimPlaySong(currentStepPuzzle));
    }

    private void DeactivateRibs()
    {
        for (int i = 0; i < ribs.Length; i++)
        {
            ribs[i].Deactivate();
        }
    }

    private void ActivateRibs()
    {
        for (int i = 0; i < ribs.Length; i++)
        {
            ribs[i].Activate();
        }
    }

    /// <summary>
    /// Shows the focus cursor while the pointer is over the shell, and MouseExit restores the
    /// normal cursor.
    /// </summary>
    protected override void MouseEnter()
    {
        R.get.SetCursorFocus();
    }

    protected override void MouseExit()
    {
        R.get.SetCursorNormal();
    }
}
