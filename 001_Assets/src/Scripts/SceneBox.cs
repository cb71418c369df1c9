/*
 * Locket scene whose box keeps turning to face a child of a rotating target; StartScene starts the
 * spin coroutine and ResetScene stops it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneBox : SceneLocket
{
    Transform box;
    Transform targetlook;

    public override void Init()
    {
        base.Init();
        box = this.transform.Find("Scene/box");
        targetlook = this.transform.Find("Scene/targetlook");
    }

    public override void ResetScene()
    {
        base.ResetScene();
        StopAllCoroutines();
    }

    public override void StartScene()
    {
        base.StartScene();
        // Skipped during the first second after startup, so a StartScene call then leaves the box
        // still.
        if (Time.time > 1)
        {
            StopAllCoroutines();
            StartCoroutine("spinbox");
        }
    }

    IEnumerator spinbox()
    {
        while (true)
        {
            // Turns the target 30 degrees per second about its own x axis; the box then faces the
            // target's first child, with its current up as the up hint.
            targetlook.Rotate(Vector3.right * Time.deltaTime * 30);
            box.LookAt(targetlook.GetChild(0), box.up);

            yield return null;
        }
    }
}
