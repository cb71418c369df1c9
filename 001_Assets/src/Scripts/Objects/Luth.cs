/*
 * A lute with three strands that can be plucked while it is focused. Each frame with a touch or
 * the left button down, the pointer is projected into world space at string depth. Any strand
 * whose rest line is within the pointer's band follows it. When the pointer leaves a strand's
 * band, or is released, that strand springs back with an elastic tween, sparks and a pitched
 * sound. A click focuses the lute and disables its collider; QuitFocus re-enables the collider
 * and, off mobile, moves the lute back up.
 */
using UnityEngine;
using DG.Tweening;

public class Luth : ObjectBase
{
    AudioSource interactionClip;

    public Transform[] noodles;
    public Transform[] noodleRefs;
    /// <summary>
    /// Fixed at three entries, so noodles and noodleRefs must have no more than three elements;
    /// index i links a strand, its rest reference and its held flag.
    /// </summary>
    bool[] noodleWasHeld;

    Vector3 lastFingerPos;
    float thPosY;

    ParticleSystem sparks;

    Collider col;

    public override void Init(ObjectData _objectData)
    {
        base.Init(_objectData);
        col = GetComponent<Collider>();

        listFocusAngles = new System.Collections.Generic.List<Vector3>();
        listFocusAngles.Add(new Vector3(20, 16, 84));

        noodleWasHeld = new bool[3];

        sparks = transform.GetComponentInChildren<ParticleSystem>();

        interactionClip = R.get.sound.Get(this.name, 3);
    }
    public override void OnStart()
    {
        base.OnStart();
        if (R.get.saveManager.seenTuto < 4)
            R.get.saveManager.TutoProgress(4);
    }

    protected override void OnClick()
    {
        base.OnClick();
        if (!onFocus)
        {
            if (R.get.mobile)
                SetFocus(1.35f);
            else
            {
                SetFocus(1.15f);
                // Off mobile, focus lowers the lute to y -0.75; QuitFocus raises it to -0.2.
                transform.DOMoveY(-0.75f, 0.2f).SetEase(Ease.OutQuad);
            }
            col.enabled = false;
        }
    }

    protected override void Update()
    {
        base.Update();

        if (onFocus)
        {
            if (Input.touchCount > 0 || Input.GetMouseButton(0))
            {

                // 1. calculate finger pos
                Vector3 fingerPos = calculateFingerPos();
                // 2. calculating the offset
                for (int i = 0; i < noodleRefs.Length; i++)
                {
                    // The pointer is measured in the rest reference's parent space, so the band
                    // checks below use the same axes as the strand's local position.
                    Vector3 localPos = noodleRefs[i].parent.InverseTransformPoint(fingerPos);

                    // Band: within 0.35 above or below the rest y, and x from -1.4 to 3.6.
                    if (Mathf.Abs(localPos.y - noodleRefs[i].localPosition.y) < 0.35f && 
                        localPos.x >= -1.4f && localPos.x <= 3.6f)
                    {
                        // Pull target is 80% of the way from rest to the pointer; for rest 0 and
                        // pointer 0.3 that is 0.24. The lerp factor is deltaTime×7, about 0.117 at
                        // 60 fps, so a strand at 0 moves about 0.028 closer that frame.
                        thPosY = Mathf.Lerp(noodles[i].localPosition.y, Mathf.Lerp(noodleRefs[i].localPosition.y, localPos.y, 0.8f), Time.deltaTime * 7f);
                        noodles[i].localPosition = new Vector3(localPos.x, thPosY, noodleRefs[i].localPosition.z);
                        if (!noodleWasHeld[i])
                        {
                            noodleWasHeld[i] = true;
                            // Kills any spring-back still running on this strand so that it does
                            // not fight the drag.
                            DOTween.Kill("boingNood" + i);
                        }
                    }
                    else if (noodleWasHeld[i])
                    {
                        noodleWasHeld[i] = false;
                        noodles[i].DOLocalMoveY(noodleRefs[i].localPosition.y, 0.3f).SetEase(Ease.OutElastic).SetId("boingNood" + i);

                        sparks.transform.position = noodles[i].position - noodles[i].forward * 0.8f;
                        sparks.Play();
                        // Pitch maps x linearly: -1 gives 0.7, 0.5 gives 1.05 and 2 gives 1.4.
                        // There is no clamp, so x 3.6 gives about 1.77. The tween only moves y, so
                        // x is still the last drag position.
                        playSound(Remap(noodles[i].localPosition.x, -1, 2, 0.7f, 1.4f));
                    }
                }
            }
            else
            {
                // With the pointer released, every strand still held is released at once.
                for (int i = 0; i < noodles.Length; i++)
                {
                    if (noodleWasHeld[i])
                    {
                        // mouse button released
                        noodleWasHeld[i] = false;
                        noodles[i].DOLocalMoveY(noodleRefs[i].localPosition.y, 0.3f).SetEase(Ease.OutElastic).SetId("boingNood" + i);

                        sparks.transform.position = noodles[i].position - noodles[i].forward * 0.8f;
                        sparks.Play();
                        playSound(Remap(noodles[i].localPosition.x, -1, 2, 0.7f, 1.4f));

                    }
                }
            }
        }
    }

    void playSound(float pitch)
    {
        // PlayOneShot plays with the source's pitch, so it is set first; earlier one-shots still
        // playing are not cut off.
        interactionClip.pitch = pitch;
        interactionClip.PlayOneShot(interactionClip.clip);
    }

    Vector3 calculateFingerPos()
    {
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// The depth is the camera's distance to the first rest reference, so the unprojected
			// point lands at about the strings' distance; on phones the first touch is used.
			return Camera.main.ScreenToWorldPoint(new Vector3(Input.touches[0].position.x, Input.touches[0].position.y, Vector3.Distance(noodleRefs[0].position, Camera.main.transform.position)));
		}
		return Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Vector3.Distance(noodleRefs[0].position, Camera.main.transform.position)));
    }

    float Remap(float value, float from1, float to1, float from2, float to2)
    {
        // Linear remap of value from [from1,to1] onto [from2,to2]; from1 equal to to1 would divide
        // by zero.
        return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
    }

    public override void QuitFocus()
    {
        base.QuitFocus();
        col.enabled = true;
        if(!R.get.mobile)
            transform.DOMoveY(-0.2f, 0.15f).SetEase(Ease.OutQuad);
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
