/*
 * Animates a skull. Init finds the skull, its maw and two eye jewels by path and records their
 * rest values. StartScene runs anim each frame, which bobs the skull, jiggles the eyes around
 * those rest values and periodically restarts a turn-and-chomp burst tagged "tweenLoop".
 * ResetScene stops the coroutine, closes the maw, and completes and then kills the tagged tweens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TMPro;

public class SceneSkull : SceneLocket
{
    Transform maw;
    Transform skullMain;
    Transform eye1, eye2;
    Vector3 skullMainLocal;
    Quaternion skullMainRot;
    Vector3 eye1local, eye2local;
    public override void Init()
    {
        base.Init();
        skullMain = transform.Find("Scene/skull");
        maw = transform.Find("Scene/skull/maw");
        eye1 = transform.Find("Scene/skull/jewelRight");
        eye2 = transform.Find("Scene/skull/jewelLeft");
        skullMainLocal = skullMain.localPosition;
        skullMainRot = skullMain.localRotation;
        eye1local = eye1.localPosition;
        eye2local = eye2.localPosition;
    }

    public override void ResetScene()
    {
        base.ResetScene();
        StopAllCoroutines();
        maw.localRotation = Quaternion.identity;
        DOTween.Kill("tweenLoop", true);
    }

    public override void StartScene()
    {
        base.StartScene();
        StartCoroutine("anim");

    }

    IEnumerator anim()
    {
        // Starting at the threshold fires the first burst on the very first frame.
        float timer = 1.56f;
        while (true)
        {
            // The maw's burst lasts 12 × 0.13 = 1.56s and matches this period. The head's burst
            // lasts 12 × 0.26 = 3.12s, so it is still running when the next one starts.
            if (timer >= 1.56f)
            {
                skullMain.DOLocalRotate(skullMainRot.eulerAngles + new Vector3(0, 40, 0), 0.26f).SetEase(Ease.InOutSine).SetLoops(12, LoopType.Yoyo).SetId("tweenLoop");
                maw.DOLocalRotate(new Vector3(23, 0), 0.13f).SetEase(Ease.OutSine).SetLoops(12, LoopType.Yoyo).SetId("tweenLoop");
                timer = 0;
            }
            // Offsets are rebuilt each frame from the stored rest positions, so they never drift.
            // Time.time × 31.4 gives about 5 cycles per second.
            eye1.localPosition = eye1local + eye1.right * 0.05f * Mathf.Sin(Time.time * 3.14f * 10);
            eye2.localPosition = eye2local - eye2.up * 0.05f * Mathf.Cos(Time.time * 3.14f * 10);
            skullMain.localPosition = skullMainLocal + Vector3.up * 0.1f * Mathf.Sin(Time.time * 1.4f * 10);
            timer += Time.deltaTime;
            yield return null;
        }
    }
}
