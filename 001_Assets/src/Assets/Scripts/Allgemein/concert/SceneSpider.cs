/*
 * Makes a spider look around and blink. Init finds the pupils and every Transform under the eyes
 * node, StartScene runs eyesMove and ResetScene stops it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class SceneSpider : SceneLocket
{
    Transform pupils;
    Transform[] eyewhites;
    Vector3 basePupilsPos;

    public override void Init()
    {
        base.Init();
        pupils = transform.Find("Scene/spider/pupils");
        // GetComponentsInChildren also returns the eyes node itself, so that node blinks together
        // with its children.
        eyewhites = transform.Find("Scene/spider/eyes").GetComponentsInChildren<Transform>();
        // A world position is stored, so the pupil targets are world-space and DOMove is used
        // instead of a local move.
        basePupilsPos = pupils.position;
    }

    public override void ResetScene()
    {
        base.ResetScene();
        StopAllCoroutines();
    }

    public override void StartScene()
    {
        base.StartScene();
        StopAllCoroutines();
        StartCoroutine("eyesMove");
    }


    IEnumerator eyesMove()
    {
        while (true)
        {
            pupils.DOMove(basePupilsPos + (Vector3)Random.insideUnitCircle * 0.35f, 0.3f).SetDelay(0.25f).SetEase(Ease.OutQuad);
            foreach (Transform t in eyewhites)
            {
                float s = Random.Range(0.1f, 0.4f);
                // Y is squashed to 40% over s seconds. The second tween then waits s and sets all
                // three axes to the current x scale.
                t.DOScale(new Vector3(t.localScale.x, t.localScale.y * 0.4f, t.localScale.z), s).SetEase(Ease.OutQuad);
                t.DOScale(t.localScale.x, Random.Range(0.3f, 0.5f)).SetDelay(s).SetEase(Ease.OutQuad);
            }
            // A random pause of 1–4s between glances keeps the blinking irregular.
            yield return new WaitForSeconds(Random.Range(1f, 4f));
        }
    }

}
