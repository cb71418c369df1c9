/*
 * Draws an animated two-point LineRenderer with optional arrowheads at either end. Init must run
 * first to fetch the renderer and the Arrow and Arrow2 children and to create listPositions.
 * SetPosition then records the endpoints and starts AnimLine, which tweens a temporary GameObject
 * from the first point to the second. Each frame, Update copies that object's position into the
 * line's second vertex. SetArrow and SetArrow2 read listPositions, so they need SetPosition first,
 * and they hide the arrows at zero scale until ShowArrow grows them. Each tween is tagged with an
 * id built from the object's name so that OnDestroy can kill them.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class LineMap : MonoBehaviour
{
    [HideInInspector]
    public LineRenderer line;
    [HideInInspector]
    public List<Vector3> listPositions;
    [HideInInspector]
    public bool isDouble;

    Transform movingPoint;
    bool onAnim;
    bool isDotted;
    Transform arrow;
    Transform arrow2;

    public void Init()
    {
        line = transform.GetComponent<LineRenderer>();
        listPositions = new List<Vector3>();
        line.useWorldSpace = false;
        arrow = transform.Find("Arrow");
        arrow2 = transform.Find("Arrow2");
    }

    public void Update()
    {
        if (onAnim)
        {
            line.SetPosition(1, movingPoint.position);
            if (isDotted)
            {
                // Dotted lines retile the texture to the current drawn length at two repeats per
                // whole unit; for example, 3.7 units truncates to 3, giving a scale of 6.
                int d = (int)Vector3.Distance(listPositions[0], movingPoint.position);
                line.material.mainTextureScale = new Vector2(d * 2, 1f);
            }
        }
    }

    public void SetPosition(Vector3 pos1, Vector3 pos2, int delay)
    {
        listPositions.Add(pos1);
        listPositions.Add(pos2);
        line.SetPosition(0, pos1);
        // Both vertices start at pos1, so the line begins with zero length and grows as the moving
        // point tweens out.
        line.SetPosition(1, pos1);
        AnimLine(delay);
    }

    public void SetArrow(Vector3 posArrow)
    {
        arrow.position = posArrow;
        // The arrow's rotation is chosen from the direction of first point to second: an x
        // difference wins, then y, and equal points fall to the last case.
        if (listPositions[1].x > listPositions[0].x)
        {
            arrow.GetChild(0).localRotation = Quaternion.Euler(new Vector3(0f, 90f, 180f));
        }
        else if (listPositions[1].x < listPositions[0].x)
        {
            arrow.GetChild(0).localRotation = Quaternion.Euler(new Vector3(0f, -90f, 0f));
        }
        else if (listPositions[1].y > listPositions[0].y)
        {
            arrow.GetChild(0).localRotation = Quaternion.Euler(new Vector3(-90f, -90f, 0f));
        }
        else
        {
            arrow.GetChild(0).localRotation = Quaternion.Euler(new Vector3(90f, -90f, 0f));
        }
        arrow.LookAt(listPositions[0]);
        // arrow2 is zeroed here too, so a line that never gets SetArrow2 keeps its second arrow
        // hidden.
        arrow.localScale = Vector3.zero;
        arrow2.localScale = Vector3.zero;
        arrow.GetChild(0).GetComponent<MeshRenderer>().material.color = R.get.paletteManager.mainColor;
    }

    /// <summary>
    /// Mirrors SetArrow for the far end by comparing the points in reverse, and marks the line
    /// double so that ShowArrow grows both arrows.
    /// </summary>
    public void SetArrow2(Vector3 posArrow)
    {
        arrow2.position = posArrow;
        if (listPositions[0].x > listPositions[1].x)
        {
            arrow2.GetChild(0).localRotation = Quaternion.Euler(new Vector3(0f, 90f, 180f));
        }
        else if (listPositions[0].x < listPositions[1].x)
        {
            arrow2.GetChild(0).localRotation = Quaternion.Euler(new Vector3(0f, -90f, 0f));
        }
        else if (listPositions[0].y > listPositions[1].y)
        {
            arrow2.GetChild(0).localRotation = Quaternion.Euler(new Vector3(-90f, -90f, 0f));
        }
        else
        {
            arrow2.GetChild(0).localRotation = Quaternion.Euler(new Vector3(90f, -90f, 0f));
        }
        arrow2.LookAt(listPositions[1]);
        arrow2.localScale = Vector3.zero;
        arrow2.GetChild(0).GetComponent<MeshRenderer>().material.color = R.get.paletteManager.mainColor;
        isDouble = true;
    }

    public void SetDotted()
    {
        int d = (int)Vector3.Distance(listPositions[0], listPositions[1]);
        line.material.mainTextureScale = new Vector2(d * 2, 1f);
        isDotted = true;
        line.SetWidth(0.2f, 0.2f);
    }

    public void SetNormal()
    {
        line.SetWidth(0.1f, 0.1f);
    }

    public void SetPoint()
    {
        line.SetWidth(0.1f, 0.1f);
    }

    public void AnimLine(int delay)
    {
        onAnim = true;
        movingPoint = new GameObject().transform;
        movingPoint.transform.position = listPositions[0];
        // The tween waits 0.2 s plus 0.2 s per delay step, so delay 2 starts at 0.6 s, then runs
        // for 0.4 s.
        movingPoint.transform.DOMove(listPositions[1], 0.4f).SetEase(Ease.OutQuint).OnComplete(EndAnim).SetDelay(0.2f + delay * .2f).SetId("LineMapTween"+name);
        // The arrows appear 0.16 s after the line starts moving, behind the same start delay; the
        // true argument makes the call ignore Time.timeScale.
        DOVirtual.DelayedCall(0.16f, ShowArrow, true).SetDelay(0.2f + delay * .2f).SetId("LineMapTween" + name);
    }

    public void HideAnim()
    {
        if (movingPoint != null)
        {
            Destroy(movingPoint.gameObject);
        }
    }

    void ShowArrow()
    {
        arrow.localScale = new Vector3(1, 0f, 1);
        arrow.DOScaleY(1f, 0.25f).SetEase(Ease.OutBack).SetId("LineMapTween" + name);
        if (isDouble == true)
        {
            arrow2.localScale = new Vector3(1, 0f, 1);
            arrow2.DOScaleY(1f, 0.25f).SetEase(Ease.OutBack).SetId("LineMapTween" + name);
        }
    }

    void EndAnim()
    {
        // Clearing onAnim first stops Update from reading movingPoint once it is destroyed; the
        // second vertex keeps the last copied position.
        onAnim = false;
        int d = (int)Vector3.Distance(listPositions[0], listPositions[1]);
        Destroy(movingPoint.gameObject);
    }

    void OnDestroy()
    {
        // Kills every tween tagged with this name, including a pending ShowArrow call, so none of
        // them runs on a destroyed object.
        DOTween.Kill("LineMapTween" + name);
        if (movingPoint != null)
        {
            Destroy(movingPoint.gameObject);
        }
    }
}
