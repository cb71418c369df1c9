/*
 * Waves the astronaut's arm. Init finds the arm by path, StartScene runs the endless wave
 * coroutine and ResetScene stops it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class SceneRocket : SceneLocket
{
    Transform astronautArm;

    public override void Init()
    {
        base.Init();

        astronautArm = transform.Find("Scene/astronaut/astronaut_arm");
    }


    public override void ResetScene()
    {
        base.ResetScene();
        StopAllCoroutines();
    }

    public override void StartScene()
    {
        base.StartScene();
        // Stopping first prevents repeated starts from running two wave loops at once.
        StopAllCoroutines();
        StartCoroutine("wave");
    }

    IEnumerator wave()
    {
        while (true)
        {
            // Six 0.2s yoyo steps take 1.2s, which matches the wait, so each wave begins as the
            // last ends.
            astronautArm.DOLocalRotate(new Vector3(29, 0, 0), 0.2f).SetEase(Ease.InOutQuad).SetLoops(6, LoopType.Yoyo);
            yield return new WaitForSeconds(1.2f);
        }
    }
}
