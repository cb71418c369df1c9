/*
 * Drives a summoning scene. Init collects the ghosts as children of ghostSpinLocket's first child
 * and finds centerScene. StartScene runs anim and plays every particle system below this object,
 * and ResetScene stops the coroutine and clears and stops those systems. Each frame the spinner
 * turns, each ghost bobs and is re-aimed, and centerScene tracks the first ghost.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneSummon : SceneLocket
{
    List<Transform> ghosts= new List<Transform>();
    Transform centerScene;
    Transform generalRotator;
    Transform spiritSpin;

    public float spiritSpinSpeed = 0.2f;
    public float ghostWaveFreq = 0.5f;
    public float ghostWaveAmplitude = 0.1f;
    public override void Init()
    {
        base.Init();
        spiritSpin = transform.Find("Scene/ghostSpinLocket");

        for (int i = 0; i < spiritSpin.GetChild(0).childCount; i++)
        {
            ghosts.Add(spiritSpin.GetChild(0).GetChild(i));
        }
        centerScene = transform.Find("Scene/centerScene");
    }

    public override void ResetScene()
    {
        base.ResetScene();
        StopAllCoroutines();
        foreach (ParticleSystem ps in transform.GetComponentsInChildren<ParticleSystem>())
        {
            ps.Clear();
            ps.Stop();
        }
    }

    public override void StartScene()
    {
        base.StartScene();
        StartCoroutine("anim");
        foreach (ParticleSystem ps in transform.GetComponentsInChildren<ParticleSystem>())
        {
            ps.Play();
        }
    }


    IEnumerator anim()
    {
        while (true)
        {
            // The spinner turns spiritSpinSpeed degrees per second, so the default of 0.2 gives
            // 0.2 degrees each second.
            spiritSpin.Rotate(Vector3.forward, spiritSpinSpeed * Time.deltaTime, Space.Self);
            for (int i = 0; i < ghosts.Count; i++)
            {
                // Adding the index i shifts each ghost's phase by one radian, so they bob out of
                // step. With the defaults, each ghost moves ±0.1 along local Z.
                ghosts[i].localPosition = new Vector3(ghosts[i].localPosition.x, ghosts[i].localPosition.y, Mathf.Sin(Time.time * ghostWaveFreq + i) * ghostWaveAmplitude);
                // Each ghost points straight down in world space, with world forward as its up
                // hint.
                ghosts[i].LookAt(ghosts[i].position - Vector3.up, Vector3.forward);
                // The child faces the parent's XY position at the ghost's own Z, so it turns
                // toward the ring's centre.
                ghosts[i].GetChild(0).LookAt(new Vector3(ghosts[i].parent.position.x, ghosts[i].parent.position.y, ghosts[i].position.z), Vector3.forward);
            }
            // Reading ghosts[0] requires at least one ghost.
            centerScene.LookAt(ghosts[0].position + Vector3.up * 10, -Vector3.forward);
            yield return null;
        }
    }
}
