/*
 * Drives one clickable bumper that pops out, shakes and fades, then reports a failure to its
 * Radiolaria unless it is clicked first. Init caches the components and the resting scale and
 * local position. Show resets the bumper and pops it out along its forward axis, and when that
 * tween ends a coroutine shakes it. A click stops the shake, shrinks the bumper and reports the
 * click instead. Every tween carries the id "Bump" plus bumpId, so Reset can kill them all before
 * restoring scale, position and alpha.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class RadiolariaBumper : MonoBehaviour
{
    [HideInInspector]
    public int bumpId;
    private Radiolaria refRadio;
    private MeshRenderer mesh;
    private Collider col;
    private Vector3 baseScale;
    private Vector3 basePosition;
    private Vector3 baseLocalPosition;
    /// <summary>
    /// True while the bumper is hidden or already clicked; StartShake checks it so a bumper clicked
    /// during its pop-in never starts shaking.
    /// </summary>
    public bool isFree;
    private Coroutine shakeCoroutine;

    public void Init(int _id, Radiolaria _refRadio)
    {
        bumpId = _id;
        refRadio = _refRadio;
        mesh = transform.GetComponent<MeshRenderer>();
        col = transform.GetComponent<Collider>();
        baseScale = transform.localScale;
        baseLocalPosition = transform.localPosition;
    }

    public void Freeze()
    {
        col.enabled = false;
        if(shakeCoroutine != null)
        {
            StopCoroutine(shakeCoroutine);
        }
    }

    public void Reset()
    {
        // Kills this bumper's scale, move and fade tweens by their shared id, so none keeps
        // running past the restore below.
        DOTween.Kill("Bump" + bumpId);
        if (shakeCoroutine != null)
        {
            StopCoroutine(shakeCoroutine);
        }
        transform.localScale = baseScale;
        col.enabled = false;
        mesh.enabled = false;
        isFree = true;
        mesh.material.SetFloat("_alpha", 1);
        transform.localPosition = baseLocalPosition;
    }

    public void InitBasePosition()
    {
        basePosition = transform.position;
    }

    public void Update()
    {
        
    }

    public void Show()
    {
        Reset();
        mesh.enabled = true;
        // Steps back 0.4 units along forward so the DOMove below can pop it out to where it
        // started, overshooting with OutBack.
        transform.position -= transform.forward * 0.4f;
        transform.localScale = baseScale * 0.2f;
        col.enabled = true;
        transform.DOScale(baseScale * 1.3f, 0.15f).SetEase(Ease.OutBack).SetId("Bump" + bumpId);
        transform.DOMove(transform.position + transform.forward * 0.4f, 0.15f).SetEase(Ease.OutBack).SetId("Bump" + bumpId).OnComplete(() => StartShake());
        isFree = false;
    }

    void StartShake()
    {
        if (isFree)
        {
            return;
        }
        // Captures the world position after the pop-in has ended, so the shake jitters around the
        // shown spot.
        InitBasePosition();
        shakeCoroutine = StartCoroutine(Shake());
    }

    void OnMouseDown()
    {
        isFree = true;
        transform.DOScale(0, 0.1f).SetEase(Ease.InBack).SetId("Bump" + bumpId);
        if (shakeCoroutine != null)
        {
            StopCoroutine(shakeCoroutine);
        }
        col.enabled = false;
        // Reports a point one unit in front of the bumper.
        refRadio.ClickBumper(transform.position + transform.forward);
    }

    IEnumerator Shake()
    {
        // Range starts at zero, so steps 0 to 36 re-target the base position and stay still; above
        // step 36 (0.4 × 90) it is 0.03 and above step 54 (0.6 × 90) it is 0.08. Each new range is
        // set after that step's tween, so it takes effect one step later.
        float rangeMove = 0;
        bool hasColorTween = false;
        int totalMove = 90;
        for (int i = 0; i < totalMove; i++)
        {
            transform.DOMove(basePosition + transform.right * Random.Range(-rangeMove, rangeMove) + transform.up * Random.Range(-rangeMove, rangeMove), 0.04f).SetEase(Ease.OutSine).SetId("Bump" + bumpId);
            if (i > totalMove * 0.6f)
            {
                rangeMove = 0.08f;
                if(!hasColorTween)
                {
                    hasColorTween = true;
                    // The 0.8 s fade starts once, at step 55, and ends before the 90 steps of 0.04
                    // s (3.6 s in all) run out.
                    mesh.material.DOFloat(0, "_alpha", 0.8f).SetEase(Ease.InQuad).SetId("Bump" + bumpId);
                }
            }
            else if (i > totalMove * 0.4f)
            {
                rangeMove = 0.03f;
            }
            yield return new WaitForSeconds(0.04f);
        }
        // Reached only if no click, Freeze or Reset stopped the coroutine first.
        refRadio.GameFail(transform.position + transform.forward);
    }

    void SetFree()
    {
        isFree = true;
    }
    
    private void OnMouseEnter()
    {
        R.get.SetCursorClick();
    }

    private void OnMouseExit()
    {
        R.get.SetCursorNormal();
    }
}
