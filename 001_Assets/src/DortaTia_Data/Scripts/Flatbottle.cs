/*
 * Clicking toggles the lid. While it is open, Update watches the angle between the water emitter's
 * down axis and world down; at 87 degrees or less it starts a pour by enabling the LineRenderer,
 * snapping its points and growing it in with transitionWater. Each frame the points follow a curve
 * from the emitter toward y = -6, smoothed so the far end lags. Tilting back, closing or GoMap
 * shrinks the stream from the emitter end, with the popfish riding its head. isOpen, isDrippi and
 * waterTransitionning are shared by Update, the coroutine and the click handlers, and opening
 * freezes object switching until the bottle closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Flatbottle : ObjectBase
{

    Transform lid;
    Vector3 baseLidAngle;
    Vector3 openLidAngle;

    Boolean isOpen;
    Boolean isDrippi;
    bool waterTransitionning;

    LineRenderer water;
    /// <summary>
    /// Sets both the LineRenderer point count and the waterStorage size once in Init; changing it
    /// afterwards would leave the two out of step.
    /// </summary>
    public int nbWaterVertices = 64;
    float baseWaterThick;

    Transform watersrc;
    public float waterDistance = 2f;
    public float waterInertia = 10f;
    /// <summary>
    /// World-space points of the stream, updated every frame while pouring so transitionWater can
    /// draw a partial line from them.
    /// </summary>
    Vector3[] waterStorage;

    AudioSource interactionClip1;
    AudioSource interactionClip2;

    Transform popfish;
    Vector3 popfishLocalPos;
    Quaternion popfishLocalRot;

    public override void Init(ObjectData _objectData)
    {
        base.Init(_objectData);

        water = transform.GetComponentInChildren<LineRenderer>();
        // The points are computed from world positions, so the line must not inherit the bottle's
        // transform.
        water.useWorldSpace = true;
        water.numPositions = nbWaterVertices;
        baseWaterThick = water.startWidth;
        water.enabled = false;
        watersrc = water.transform;
        waterStorage = new Vector3[nbWaterVertices];


        lid = transform.Find("flatbottle_lid");
        baseLidAngle = lid.localEulerAngles;
        // The open pose is the closed pose turned 70 degrees about local x.
        openLidAngle = baseLidAngle + new Vector3(70,0,0);

        popfish = transform.Find("popfish");
        popfishLocalPos = popfish.localPosition;
        popfishLocalRot = popfish.localRotation;
        popfish.gameObject.SetActive(false);

        interactionClip1 = R.get.sound.Get(name, 3);
        interactionClip2 = R.get.sound.Get(name, 4);
    }

    protected override void Update()
    {
        base.Update();

        if (isOpen)
        {
            if (!isDrippi)
            {
                // waterTransitionning blocks starting or stopping a pour while a grow or shrink is
                // still running.
                if (Vector3.Angle(-water.transform.up, -Vector3.up) <= 87 && !waterTransitionning)
                {
                    isDrippi = true;
                    water.enabled = true;
                    ResetWater();
                    StartCoroutine(transitionWater(true));
                }
            }
            else if (Vector3.Angle(-water.transform.up, -Vector3.up) > 87 && !waterTransitionning)
            {
                isDrippi = false;
                StartCoroutine(transitionWater(false));
                popTheFish();
            }
            else
            {
                // These are the control points of a quadratic Bezier: the emitter, a point
                // waterDistance along its down axis, and that point dropped to y = -6.
                Vector3 tempPos1 = watersrc.position - (watersrc.up * waterDistance);
                Vector3 tempPos2 = new Vector3(tempPos1.x, -6, tempPos1.z);

                for (int i = 0; i < nbWaterVertices; i++)
                {
                    float percent = (float)i / (float)nbWaterVertices;
                    // Nested Lerps evaluate the curve. With 64 points, i = 32 gives percent 0.5,
                    // the curve midpoint; percent tops out at 63/64, so the last point stops just
                    // short of y = -6.
                    Vector3 targetpos = Vector3.Lerp(Vector3.Lerp(watersrc.position, tempPos1, percent), Vector3.Lerp(tempPos1, tempPos2, percent), percent);
                    // The blend factor runs from 1 at the emitter, so the first point sticks to
                    // it, down to deltaTime * waterInertia at the tail. At 60 fps and inertia 10
                    // that is about 0.17 per frame, so the tail lags; Vector3.Lerp clamps a factor
                    // above 1.
                    float halfLifeInter = Mathf.Lerp(1, Time.deltaTime * waterInertia, percent);
                    Vector3 storedPos = Vector3.Lerp(waterStorage[i], targetpos, halfLifeInter);
                    waterStorage[i] = storedPos;
                    // During a transition the coroutine owns the rendered points, while storage
                    // keeps updating so it reads current positions.
                    if (!waterTransitionning)
                    {
                        water.SetPosition(i, storedPos);
                    }  
                }
            }
        }

        if (popfish.gameObject.activeSelf)
        {
            // Hides the fish once it has fallen below y = -7.
            if (popfish.transform.position.y < -7)
            {
                popfish.gameObject.SetActive(false);
            }
        }
    }

    void ResetWater()
    {
        Debug.Log("water reset");
        Vector3 tempPos1 = watersrc.position - (watersrc.up * waterDistance);
        Vector3 tempPos2 = new Vector3(tempPos1.x, -6, tempPos1.z);

        for (int i = 0; i < nbWaterVertices; i++)
        {
            float percent = (float)i / (float)nbWaterVertices;
            Vector3 targetpos = Vector3.Lerp(Vector3.Lerp(watersrc.position, tempPos1, percent), Vector3.Lerp(tempPos1, tempPos2, percent), percent);
            water.SetPosition(i, targetpos);
            waterStorage[i] = targetpos;
        }
    }

    void popTheFish()
    {
        popfish.gameObject.SetActive(true);
        popfish.localPosition = popfishLocalPos;

        // Points the fish along the bottle's down axis, then spins it 450 degrees about local x
        // while it grows from 0 to its current scale.
        popfish.LookAt(popfish.position - transform.up, Vector3.up);
        popfish.DOLocalRotate(Vector3.right * 450, 0.7f, RotateMode.LocalAxisAdd).SetEase(Ease.OutQuart);
        popfish.DOScale(0, 0.3f).From().SetEase(Ease.OutSine);
    }

    IEnumerator transitionWater(Boolean start)
    {
        waterTransitionning = true;
        float duration = 0.7f;
        float temp = Time.time;

        while ((Time.time - temp) < duration)
        {
            // The number of drawn points grows with elapsed time: with 64 points, 0.35 of 0.7
            // seconds gives 32.
            int currentLineNb = Mathf.FloorToInt((float)nbWaterVertices * (Time.time - temp) / duration);
            if (start)
            {
                water.numPositions = currentLineNb;

                for (int i = 0; i < currentLineNb; i++)
                {
                    water.SetPosition(i, waterStorage[i]);
                }
            }
            else
            {
                // Stopping keeps the trailing points, so the stream detaches from the emitter. At
                // halfway, indices 32 to 63 are drawn, the width is halved, and the fish sits at
                // index 32, the stream's current head.
                currentLineNb = nbWaterVertices - currentLineNb;
                water.numPositions = currentLineNb;

                for (int i = 0; i < currentLineNb; i++)
                {
                    water.SetPosition(i, waterStorage[nbWaterVertices -currentLineNb + i]);
                }

                water.startWidth = baseWaterThick * (float)currentLineNb / (float)nbWaterVertices;
                popfish.position = waterStorage[nbWaterVertices - currentLineNb];
            }

            yield return null;
        }

        // Restores the full point count so Update's writes to every index stay in range.
        water.numPositions = nbWaterVertices;

        if (!start)
        {
            water.enabled = false;
            popfish.gameObject.SetActive(false);
            water.startWidth = baseWaterThick;
        }

        waterTransitionning = false;
    }


    protected override void OnClick()
    {
        base.OnClick();

        if (isOpen)
        {
            lid.DOLocalRotate(baseLidAngle, 0.2f);
            isOpen = false;
            if (isDrippi)
            {
                // Cancels any grow-in still running on this component before the shrink starts, so
                // two transitions never write the line at once.
                StopAllCoroutines();
                StartCoroutine(transitionWater(false));
                isDrippi = false;
            }

            R.get.objHolder.AllowSwitch();
            interactionClip2.Play();
        }
        else
        {
            lid.DOLocalRotate(openLidAngle, 0.2f);
            isOpen = true;

            // Switching stays frozen while the lid is open; the close branches here and in GoMap
            // allow it again.
            R.get.objHolder.FreezeSwitch();

            interactionClip1.Play();
        }
    }

    public override void OnStart()
    {
        base.OnStart();
        lid.localEulerAngles = baseLidAngle;
        water.enabled = false;
        isOpen = false;
    }
    public override void OnRemove()
    {
        base.OnRemove();
        lid.localEulerAngles = baseLidAngle;
        water.enabled = false;
        isOpen = false;
    }

    protected override void MouseEnter()
    {
        R.get.SetCursorClick();
    }
    protected override void MouseExit()
    {
        R.get.SetCursorNormal();
    }
    /// <summary>
    /// Closes an open bottle the same way a click does, including the shrink and the switch
    /// release.
    /// </summary>
    public override void GoMap()
    {
        base.GoMap();

        if (isOpen)
        {
            lid.DOLocalRotate(baseLidAngle, 0.2f);
            isOpen = false;
            if (isDrippi)
            {
                StopAllCoroutines();
                StartCoroutine(transitionWater(false));
                isDrippi = false;
            }

            R.get.objHolder.AllowSwitch();
            interactionClip2.Play();
        }

    }
}
