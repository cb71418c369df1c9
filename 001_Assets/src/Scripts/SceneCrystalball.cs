/*
 * Locket scene that spins each child of Scene/orbits about its own up axis at a different speed
 * and plays the first particle system in its children while shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneCrystalball : SceneLocket
{
    List<Transform> orbits = new List<Transform>();
    public Vector2 speedSpinRange = new Vector2(10f, 60f);

    public override void Init()
    {
        base.Init();
        for (int i = 0; i < this.transform.Find("Scene/orbits").childCount; i++)
        {
            orbits.Add(this.transform.Find("Scene/orbits").GetChild(i));
        }
    }

    public override void ResetScene()
    {
        base.ResetScene();
        StopAllCoroutines();
        // Clear before Stop removes the particles already emitted, so none linger after a reset.
        GetComponentInChildren<ParticleSystem>().Clear();
        GetComponentInChildren<ParticleSystem>().Stop();
    }

    public override void StartScene()
    {
        base.StartScene();
        StopAllCoroutines();
        StartCoroutine("spin");
        GetComponentInChildren<ParticleSystem>().Play();
    }

    IEnumerator spin()
    {
        int nbOrbs = orbits.Count;
        while (true)
        {
            for (int i = 0; i < orbits.Count; i++)
            {
                // Orbit i spins at lerp(x, y, i / count) degrees per second; with five orbits and
                // the default 10 to 60 that gives 10, 20, 30, 40 and 50, so y itself is never
                // reached.
                orbits[i].Rotate( Vector3.up * Time.deltaTime * Mathf.Lerp(speedSpinRange.x, speedSpinRange.y,(float)i/nbOrbs));
            }
            yield return null;
        }
    }
}
