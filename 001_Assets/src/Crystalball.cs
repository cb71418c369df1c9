/*
 * Drives a crystal ball whose sphere shader gradient follows how far the ball has turned away from
 * world forward, and whose disc turns every frame toward a fixed point. A SpinningInput found in
 * the scene is hidden during Init, shown in OnStart and on leaving the map, and takes input only
 * while the ball is focused. Focusing resets its progression and, after a short wait, clears and
 * enables every trail. Leaving focus stops that wait, turns the trails off and shrinks enlarged
 * lines. OkSecret marks the secret, and the save is updated the next time focus is left.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Crystalball : ObjectBase {

    MeshRenderer mr;
    Transform forwardAxis;

    Transform disc;
    SpinningInput insideElements;

    Transform line1;
    Transform line2;
    Transform line3;

    bool okSecret;
    AudioSource secretSFX;

    public override void Init(ObjectData _objectData)
    {
        base.Init (_objectData);

        secretSFX = R.get.sound.Get (name, 3);

        mr = transform.Find ("crystalBall_sphere").GetComponent<MeshRenderer> ();
        forwardAxis = transform.Find ("transitionDirection");

        disc = transform.Find ("renderTexture");

        line1 = transform.Find ("renderTexture/line1");
        line2 = transform.Find ("renderTexture/line2");
        line3 = transform.Find ("renderTexture/line3");

        // FindObjectOfType does not return inactive objects, so the search has to run before the
        // next line deactivates the object.
        insideElements = Object.FindObjectOfType<SpinningInput> ();
        insideElements.gameObject.SetActive (false);

        listFocusAngles = new List<Vector3> ();
        listFocusAngles.Add (new Vector3(-65, 178, 165));

        TrailRenderer[] trails = transform.GetComponentsInChildren<TrailRenderer> ();

        for (int i = 0; i < trails.Length; i++) {
            trails[i].enabled = false;
        }

        insideElements.Init (this);
    }

    protected override void Update ()
    {
        base.Update ();

        // One minus the cosine of the angle to world forward. This gives 0 when facing forward, 1
        // at 90 degrees, and stays clamped at 1 beyond that; a 60-degree turn gives 1 - 0.5 = 0.5.
        float dot1 = Mathf.Clamp01 (1 - Vector3.Dot(Vector3.forward, transform.forward));
        float dot2 = Mathf.Clamp01 (1 - Vector3.Dot(Vector3.forward, forwardAxis.forward));

        // Taking the minimum means the gradient only rises when both the ball and its
        // transitionDirection child have turned away.
        mr.material.SetFloat ("_progGradient", Mathf.Min(dot1, dot2));

        // Re-aimed every frame, and again in OnStart, so the disc keeps facing the point (0, 0,
        // -20), with -right as its up direction, while the ball rotates.
        disc.LookAt (new Vector3 (0, 0, -20), -Vector3.right);
    }

    protected override void OnClick()
    {
        base.OnClick ();

        if (!onFocus) {
            SetFocus (1.6f);
            insideElements.catchInput = true;

            insideElements.resetStartingProgression ();

            // Started by name so that QuitFocus can stop it with StopCoroutine using the same
            // string.
            StartCoroutine ("waitForFinishFocus");
        }
    }

    public override void QuitFocus ()
    {
        base.QuitFocus ();

        insideElements.catchInput = false;

        // Stops a pending wait, so leaving focus within 0.4 seconds cannot let the coroutine
        // re-enable the trails afterwards.
        StopCoroutine ("waitForFinishFocus");

        TrailRenderer[] trails = transform.GetComponentsInChildren<TrailRenderer> ();

        for (int i = 0; i < trails.Length; i++) {
            trails[i].enabled = false;
        }

        // Only lines grown above 0.044 on X are eased back to 0.5, over 0.7, 0.6 or 0.5 seconds
        // respectively.
        if (line1.localScale.x > 0.044f) {
            line1.DOScale (0.5f, 0.7f).SetEase (Ease.OutSine);
        }

        if (line2.localScale.x > 0.044f) {
            line2.DOScale (0.5f, 0.6f).SetEase (Ease.OutSine);
        }

        if (line3.localScale.x > 0.044f) {
            line3.DOScale (0.5f, 0.5f).SetEase (Ease.OutSine);
        }

        // Writes 99 for "Ball" only when it is not already 99, so later exits after the secret
        // skip the save call.
        if (okSecret && R.get.saveManager.listSecrets ["Ball"] != 99) {
            R.get.saveManager.UpdateSecret ("Ball", 99);
        }
    }

    public override void OnStart ()
    {
        base.OnStart ();

        mr.material.SetFloat ("_progGradient", 0);
        mr.material.SetColor ("_solidColor", R.get.paletteManager.GetMainColorFromPalette(R.get.paletteManager.currentPalette));

        insideElements.gameObject.SetActive (true);

        insideElements.Activate ();

        TrailRenderer[] trails = transform.GetComponentsInChildren<TrailRenderer> ();

        for (int i = 0; i < trails.Length; i++) {
            trails[i].enabled = false;
        }

        disc.LookAt (new Vector3 (0, 0, -20), -Vector3.right);
    }

    IEnumerator waitForFinishFocus()
    {
        yield return new WaitForSeconds (0.4f);

        TrailRenderer[] trails = transform.GetComponentsInChildren<TrailRenderer> ();

        for (int i = 0; i < trails.Length; i++) {
            // Clear drops any old trail points, so each trail starts from the element's current
            // position when it is re-enabled.
            trails[i].Clear ();
            trails[i].enabled = true;
        }
    }

    public override void OnRemove()
    {
        base.OnRemove ();

        mr.material.SetFloat ("_progGradient", 0);

        insideElements.gameObject.SetActive (false);
    }

    public override void GoMap ()
    {
        base.GoMap ();

        insideElements.gameObject.SetActive (false);

        line1.gameObject.SetActive (false);
        line2.gameObject.SetActive (false);
        line3.gameObject.SetActive (false);
    }

    public override void LeaveMap ()
    {
        base.LeaveMap ();

        insideElements.gameObject.SetActive (true);

        line1.gameObject.SetActive (true);
        line2.gameObject.SetActive (true);
        line3.gameObject.SetActive (true);
    }

    public void OkSecret()
    {
        okSecret = true;
        secretSFX.Play ();
    }

    /// <summary>
    /// Shows the focus cursor only while the ball is not yet focused.
    /// </summary>
    protected override void MouseEnter ()
    {
        if (!onFocus) {
            R.get.SetCursorFocus ();
        } else {
            R.get.SetCursorNormal ();
        }
    }

    protected override void MouseExit ()
    {
        R.get.SetCursorNormal ();
    }
}
