/*
 * Plays a timed intro with DOTween tweens. Awake finds the scene objects, hides the pops and hides
 * every title letter. ShowTitle then animates the letters in and starts AnimTitle. AnimTitle turns
 * the title away and brings in pop3. Anim2 then swaps pop3 for pop2 and pop2 for pop1, fans all
 * three out and shrinks them. Each coroutine starts the next one, so the chain needs objects named
 * Pop1, Pop2, Pop3 and Title to exist when Awake runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PopTitle : MonoBehaviour
{
    private Transform pop1;
    private Transform pop2;
    private Transform pop3;
    private Transform title;
    private List<MeshRenderer> letters;
    private List<float> listAlpha;


    private void Awake()
    {
        // This sets the frame rate for the whole application, not only for this object.
        Application.targetFrameRate = 60;

        pop1 = GameObject.Find("Pop1").transform;
        pop2 = GameObject.Find("Pop2").transform;
        pop3 = GameObject.Find("Pop3").transform;
        title = GameObject.Find("Title").transform;
        pop1.gameObject.SetActive(false);
        pop2.gameObject.SetActive(false);
        pop3.gameObject.SetActive(false);
        letters = new List<MeshRenderer>();
        listAlpha = new List<float>();
        // The letters are the children of the title's first child, kept in sibling order. Each
        // letter also gets a matching alpha slot.
        for (int i = 0; i < title.GetChild(0).GetChildCount(); i++)
        {
            letters.Add(title.GetChild(0).GetChild(i).GetComponent<MeshRenderer>());
            listAlpha.Add(0);
        }
        HideLetters();
        StartCoroutine(nameof(ShowTitle));
    }
    private IEnumerator ShowPop()
    {
        title.gameObject.SetActive(false);
        float time = 0.55f;
        yield return new WaitForSeconds(1.5f);

        pop3.gameObject.SetActive(true);
        // The scale starts at zero so that OutBack can overshoot past 1 before it settles.
        pop3.localScale = Vector3.zero;
        pop3.DOScale(1, 0.45f).SetEase(Ease.OutBack);
        pop3.DOLocalRotate(new Vector3(0, 180, 0), 0.4f, RotateMode.Fast).SetEase(Ease.OutQuad);

        yield return new WaitForSeconds(0.4f);
        StartCoroutine(Anim2());

    }
    private void HideLetters()
    {
        for (int i = 0; i < letters.Count; i++)
        {
            // Even letters start above their resting height and odd letters start below it. This
            // makes neighbouring letters slide in from opposite sides. Every letter's `_alpha` is
            // also set to 0 so it starts invisible.
            if (i % 2 == 0) letters[i].transform.localPosition = new Vector3(letters[i].transform.localPosition.x, 1.2f, letters[i].transform.localPosition.z);
            else letters[i].transform.localPosition = new Vector3(letters[i].transform.localPosition.x, -1.2f, letters[i].transform.localPosition.z);
            listAlpha[i] = 0;
            letters[i].material.SetFloat("_alpha", 0.0f);
        }
    }
    private IEnumerator AnimTitle()
    {
        float time = 0.55f;
        yield return new WaitForSeconds(1.5f);

        // Turning the title 90 degrees on Y leaves it edge-on. This hides the moment when it is
        // switched off and pop3 is switched on.
        title.DOLocalRotate(new Vector3(0, 90, 0), time, RotateMode.Fast).SetEase(Ease.InCubic);
        title.DOScale(new Vector3(1.3106f, 1.3106f, 0.13f), time - 0.1f).SetEase(Ease.OutSine).SetDelay(0.1f);

        yield return new WaitForSeconds(time);

        title.gameObject.SetActive(false);
        pop3.gameObject.SetActive(true);
        pop3.DOLocalRotate(new Vector3(0, 180, 0), time, RotateMode.Fast).SetEase(Ease.OutCubic);

        yield return new WaitForSeconds(0.4f);
        StartCoroutine(Anim2());
    }
    private IEnumerator Anim2()
    {
        float time = 0.55f;


        // Pop3 tips forward to 90 degrees on X before pop2 replaces it.
        pop3.DOLocalRotate(new Vector3(90, 180, 0), time, RotateMode.Fast).SetEase(Ease.InCubic);

        yield return new WaitForSeconds(time);

        pop3.gameObject.SetActive(false);
        pop2.gameObject.SetActive(true);
        pop2.DOLocalRotate(new Vector3(0, 180, 0), time, RotateMode.Fast).SetEase(Ease.OutCubic);

        yield return new WaitForSeconds(0.4f);

        pop2.DOLocalRotate(new Vector3(40, -90, 15), time, RotateMode.Fast).SetEase(Ease.InCubic);

        yield return new WaitForSeconds(time);

        pop2.gameObject.SetActive(false);
        pop1.gameObject.SetActive(true);
        pop1.DOLocalRotate(new Vector3(0, 180, 0), time, RotateMode.Fast).SetEase(Ease.OutCubic);

        yield return new WaitForSeconds(0.65f);

        // The three pops are stacked at depths 0, 1 and 2, and all are set to the same facing.
        // Pop1 and pop3 then move to opposite diagonals while pop2 stays in the centre, and each
        // keeps its depth.
        pop1.transform.localPosition = new Vector3(0, 0, 0);
        pop2.transform.localPosition = new Vector3(0, 0, 1);
        pop3.transform.localPosition = new Vector3(0, 0, 2);
        pop2.gameObject.SetActive(true);
        pop3.gameObject.SetActive(true);
        pop1.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
        pop2.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
        pop3.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));

        pop1.DOScale(1.15f, 0.5f).SetEase(Ease.OutBack);
        pop2.DOScale(1.15f, 0.5f).SetEase(Ease.OutBack);
        pop3.DOScale(1.15f, 0.5f).SetEase(Ease.OutBack);
        pop1.DOLocalMove(new Vector3(0.55f, -0.58f, pop1.localPosition.z), 0.45f).SetEase(Ease.OutCubic);
        pop3.DOLocalMove(new Vector3(-0.55f, 0.58f, pop3.localPosition.z), 0.45f).SetEase(Ease.OutCubic);

        yield return new WaitForSeconds(2.2f);

        // After a 2.2 s hold all three pops shrink to zero. Nothing in this class restarts the
        // sequence.
        pop1.DOScale(0, 0.25f).SetEase(Ease.InBack);
        pop2.DOScale(0, 0.25f).SetEase(Ease.InBack);
        pop3.DOScale(0, 0.25f).SetEase(Ease.InBack);
    }
    private IEnumerator ShowTitle()
    {
        yield return new WaitForSeconds(2f);
        for (int i = 0; i < letters.Count; i++)
        {
            if (i % 2 == 0)
            {
                // Two tweens overlap to give an overshoot and then a settle. For i = 2, the first
                // tween starts at 0.66 s and moves the letter to -0.3 until 1.11 s. The second
                // tween starts at 1.01 s and eases the letter back to 0.
                letters[i].transform.DOLocalMoveY(-0.3f, 0.45f).SetEase(Ease.OutQuad).SetDelay(0.5f + (i * 0.08f));
                letters[i].transform.DOLocalMoveY(0f, 0.27f).SetEase(Ease.InOutSine).SetDelay(0.85f + (i * 0.08f));
            }
            else
            {
                letters[i].transform.DOLocalMoveY(0.3f, 0.45f).SetEase(Ease.OutQuad).SetDelay(0.5f + (i * 0.08f));
                letters[i].transform.DOLocalMoveY(0f, 0.27f).SetEase(Ease.InOutQuad).SetDelay(0.85f + (i * 0.08f));
            }
            // The fade starts together with each letter's first move and finishes in 0.15 s.
            letters[i].material.DOFloat(1.0f, "_alpha", 0.15f).SetEase(Ease.InSine).SetDelay(0.5f + (i * 0.08f));
        }
        yield return new WaitForSeconds(0.75f);
        // AnimTitle waits a further 1.5 s, so the title starts turning 2.25 s after the letters
        // start.
        StartCoroutine(nameof(AnimTitle));
    }
    private void Update()
    {
    }

}
