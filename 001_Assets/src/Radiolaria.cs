using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Radiolaria : ObjectBase
{
    private List<RadiolariaBumper> bumpers;
    private float targetBumperScale;
    private Collider col;
    private bool onGame;
    private bool okGame;
    private Coroutine spawnCoroutine;
    private SeasideFolk folk;
    [SerializeField] private ParticleSystem popParticles;
    [SerializeField] private ParticleSystem FailParticles;

    private AudioSource bubble, bubblePop, fail, success;

    public override void Init(ObjectData _objectData)
    {
        base.Init(_objectData);
        col = GetComponent<Collider>();
        bumpers = new List<RadiolariaBumper>();
        Transform bumperContainer = transform.Find("bumpers");
        // Each bumper's ID is its child index, which matches its place in bumpers; BumpBumper
        // indexes the list with that ID.
        for (int i = 0; i < bumperContainer.childCount; i++)
        {
            bumpers.Add(bumperContainer.GetChild(i).GetComponent<RadiolariaBumper>());
            bumpers[i].Init(i, this);
        }

        // The folk is set up and hidden at once; it only appears in the first-win sequence.
        folk = transform.Find("SeasideFolk").GetComponent<SeasideFolk>();
        folk.Init();
        folk.SetHead(0);
        folk.SetEyes(1);
        folk.SetMouth(1);
        folk.HideInstant();

        listFocusAngles = new List<Vector3>();
        listFocusAngles.Add(new Vector3(-82.47f, 72.95f, -161.23f)); //helmet

        okGame = false;

        bubble = R.get.sound.Get(name, 3);
        bubblePop = R.get.sound.Get(name, 4);
        fail = R.get.sound.Get(name, 5);
        success = R.get.sound.Get(name, 6);
    }

    public override void OnStart()
    {
        base.OnStart();
        for (int i = 0; i < bumpers.Count; i++)
        {
            bumpers[i].Reset();
        }
    }

    protected override void OnClick()
    {
        base.OnClick();
        // Only an unfocused click starts a game. The collider stays off until EndFocus, so the
        // object cannot be clicked again mid-game.
        if (onFocus == false)
        {
            SetFocus(4.83f);
            R.get.eventManager.DeactivateColliderFocus();
            transform.DOMove(new Vector3(0.15f, -0.5f, -0.8f), 0.35f).SetEase(Ease.InOutQuad);
            col.enabled = false;

            for (int i = 0; i < bumpers.Count; i++)
            {
                bumpers[i].Reset();
            }

            // The handle is kept so that QuitFocus and a failure can stop spawning early.
            spawnCoroutine = StartCoroutine(MiniGame());
        }
    }

    public override void QuitFocus()
    {
        base.QuitFocus();
        // The object tweens back to the origin and then snaps its local position to zero when the
        // tween completes.
        transform.DOMove(Vector3.zero, 0.2f).SetEase(Ease.InOutQuad).OnComplete(QuitFocusLocalPos);
        if (spawnCoroutine != null)
            StopCoroutine(spawnCoroutine);

        for (int i = 0; i < bumpers.Count; i++)
        {
            bumpers[i].Reset();
        }
    }

    public override void EndFocus()
    {
        base.EndFocus();
        col.enabled = true;
        R.get.objHolder.AllowFocus();
    }

    private void QuitFocusLocalPos()
    {
        transform.localPosition = Vector3.zero;
    }

    public void BumpBumper(int ID)
    {
        // Killing with complete set to true finishes any earlier punch on this bumper first, so
        // repeated bumps do not stack their scale changes.
        DOTween.Kill("bump" + ID, true);
        bumpers[ID].transform.DOPunchScale(-0.5f * targetBumperScale * Vector3.one, 0.3f, 1, 1).SetId("bump" + ID);
    }

    private IEnumerator MiniGame()
    {
        // okGame stays false until the last spawn, so ClickBumper cannot declare a win while
        // bumpers are still due.
        okGame = false;
        yield return new WaitForSeconds(0.75f);

        if (R.get.mobile)
        {
            // On mobile there are 28 spawns. The delay starts at 0.9 s and is multiplied by 0.925
            // after each one. It is held at 0.42 s after about ten spawns, then from the 21st
            // spawn on it may fall to 0.26 s.
            float delay = 0.9f;
            for (int i = 0; i < 28; i++)
            {
                yield return new WaitForSeconds(delay);
                RadiolariaBumper bump = PickFreeBumper();
                bump.Show();
                bubble.Play();
                delay *= 0.925f;
                if (i >= 20)
                {
                    delay = Mathf.Max(delay, 0.26f);
                }
                else
                {
                    delay = Mathf.Max(delay, 0.42f);
                }
            }
        } else
        {
            // Elsewhere there are 25 spawns with a factor of 0.94. The delay hits the 0.45 s floor
            // after about eleven spawns, and from the 20th spawn on it may fall to 0.25 s.
            float delay = 0.9f;
            for (int i = 0; i < 25; i++)
            {
                yield return new WaitForSeconds(delay);
                RadiolariaBumper bump = PickFreeBumper();
                bump.Show();
                bubble.Play();
                delay *= 0.94f;
                if (i >= 19)
                {
                    delay = Mathf.Max(delay, 0.25f);
                }
                else
                {
                    delay = Mathf.Max(delay, 0.45f);
                }
            }

        }



        okGame = true;
    }

    private RadiolariaBumper PickFreeBumper()
    {
        // Up to 51 random picks are made. If none of them is free, the last pick is returned
        // anyway.
        RadiolariaBumper chosen = bumpers[Random.Range(0, bumpers.Count)];
        for (int i = 0; i < 50; i++)
        {
            if (chosen.isFree)
                break;
            chosen = bumpers[Random.Range(0, bumpers.Count)];
        }
        return chosen;
    }

    public void GameFail(Vector3 pos)
    {
        StartCoroutine(AnimGameFail(pos));
    }

    private IEnumerator AnimGameFail(Vector3 pos)
    {
        fail.Play();
        FailParticles.transform.position = pos;
        // Stopping before playing restarts the burst at the new position.
        FailParticles.Stop();
        FailParticles.Play();
        // Focus is frozen, spawning is stopped and every bumper is frozen before the 0.4 s pause.
        R.get.objHolder.FreezeFocus();
        if(spawnCoroutine != null)
            StopCoroutine(spawnCoroutine);
        for (int i = 0; i < bumpers.Count; i++)
        {
            bumpers[i].Freeze();
        }
        yield return new WaitForSeconds(0.4f);

        for (int i = 0; i < bumpers.Count; i++)
        {
            bumpers[i].Reset();
            // Each bumper is reset, and the pop effect is moved to one unit in front of it and
            // restarted.
            popParticles.transform.position = bumpers[i].transform.position + bumpers[i].transform.forward;
            popParticles.Stop();
            popParticles.Play();
        }

        yield return new WaitForSeconds(0.4f);

        R.get.uiManager.HideFocusMenu();
        R.get.uiManager.ShowButtonMap();
        QuitFocus();
    }

    public void ClickBumper(Vector3 pos)
    {
        bubblePop.Play();
        popParticles.transform.position = pos;
        popParticles.Stop();
        popParticles.Play();

        //check if that was the last bumper
        //so win
        if (okGame)
        {
            for (int i = 0; i < bumpers.Count; i++)
            {
                // Any bumper still showing means the game goes on; only a fully clear board after
                // spawning ends counts as a win.
                if (!bumpers[i].isFree)
                {
                    return;
                }
            }

            StartCoroutine(AnimGameWin());



        }
    }

    private IEnumerator AnimGameWin()
    {
        R.get.objHolder.FreezeFocus();
        yield return new WaitForSeconds(0.6f);

        // The folk sequence plays only while the first cockle entry is 0 or less. Recording 1 here
        // makes later wins skip straight to leaving focus.
        if (R.get.saveManager.saveCockle[0] <= 0)
        {
            R.get.saveManager.CockleProgress(0, 1);

            transform.DORotate(new Vector3(-79.3f, 69.2f, -144.8f), 0.3f).SetEase(Ease.InOutQuad).SetDelay(0.15f);
            transform.DOScale(1.5f, 0.45f).SetEase(Ease.InOutQuad);
            success.Play();

            //FOLK APPEAR
            yield return new WaitForSeconds(0.75f);
            folk.SetHead(0);
            folk.SetEyes(2);
            folk.SetMouth(2);
            folk.ShowLegs();
            folk.transform.DOLocalMove(new Vector3(1.44f, -0.02f, 1.27f), 0.5f).SetEase(Ease.OutCubic);
            yield return new WaitForSeconds(0.32f);
            folk.SwimStartQuick();
            // The folk swims for 5.75 s before it is ended and hidden.
            yield return new WaitForSeconds(5.75f);
            folk.EndSwim();
            folk.gameObject.SetActive(false);

        }

        R.get.uiManager.HideFocusMenu();
        R.get.uiManager.ShowButtonMap();
        QuitFocus();
    }

    protected override void MouseEnter()
    {
        R.get.SetCursorFocus();
    }

    protected override void MouseExit()
    {
        R.get.SetCursorNormal();
    }
}
