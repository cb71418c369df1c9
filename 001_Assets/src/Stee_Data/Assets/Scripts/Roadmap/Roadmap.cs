/*
 * Shows a map the player opens by clicking it. The object grows and blendshape 0 animates from 100
 * to 0, while a separate camera renders the map content into a render texture shown on the map
 * surface. Each click also moves a cursor one cell of a 4×4 grid in the direction the event
 * manager's compass returns, along a curved path. If the new cell lies in another zone, the zone
 * transition starts. Focus stays frozen until the cursor reappears, and the collider stays off
 * until the close animation ends.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Roadmap : ObjectBase {

    //Map
    SkinnedMeshRenderer mapMain;
    SkinnedMeshRenderer mapTexture;
    Transform mapCenter;
    /// <summary>
    /// Blendshape 0 weight in 0..1, shared by mapMain and mapTexture and multiplied by 100 when
    /// applied: 1 is the closed shape and 0 the open one. Both coroutines start from it, so an
    /// interrupted animation continues from the shape reached.
    /// </summary>
    float currentBlendshapeWeight;
    bool mapOpen;

    //Pas
    float pasX;
    /// <summary>
    /// Local size of one grid cell. Move places cell n at -1.5 × step + n × step, so with a step of
    /// 5 the cells 0..3 sit at -7.5, -2.5, 2.5 and 7.5.
    /// </summary>
    float pasY;

    //Cursor
    float timeMove;
    /// <summary>
    /// Grid cell of the cursor, with each axis kept in 0..3 by Move. It is stored as floats, so
    /// readers round it before comparing.
    /// </summary>
    Vector2 currentPosition;
    Vector3 previousRotation;
    Transform mapCursor;
    SpriteRenderer mapCursorInside1;
    SpriteRenderer mapCursorInside2;

    //Camera
    Camera cameraRoadmap;
    SpriteRenderer witchHouse;
    AudioSource interactionClip1;
    AudioSource interactionClip2;
    AudioSource interactionClip3;
    /// <summary>
    /// Scale before opening, restored by CloseMapAnim and OnRemove after OpenMapAnim scales the
    /// object to 1.9.
    /// </summary>
    Vector3 stretchedScale;
    Collider col;

    public override void Init(ObjectData _objectData) {
        base.Init(_objectData);

        pasX = 5;
        pasY = 5;

        mapCenter = transform.Find("roadMapCenter");
        mapMain = GetComponent<SkinnedMeshRenderer>();
        mapTexture = transform.Find("roadMapTexture").GetComponent<SkinnedMeshRenderer>();

        //Set cursor position
        mapCursor = GameObject.Find("ContentRoadmap/CursorPosition").transform;
        mapCursorInside1 = mapCursor.Find("SpriteCursor1").GetComponent<SpriteRenderer>();
        mapCursorInside2 = mapCursor.Find("SpriteCursor2").GetComponent<SpriteRenderer>();
        witchHouse = GameObject.Find("ContentRoadmap/WitchHouse").transform.GetComponent<SpriteRenderer>();
        // Matches cell (1,1) in Move's formula: -1.5 × 5 + 1 × 5 = -2.5 on each axis, the cell
        // currentPosition starts at below.
        mapCursor.localPosition = new Vector3(-(pasX / 2f), -(pasY / 2f), -0.1f);

        mapOpen = false;
        listFocusAngles = new List<Vector3>();
        listFocusAngles.Add(new Vector3(-71.8f, -25.6f, -82.3f));
        currentPosition = new Vector2(1, 1);

        stretchedScale = transform.localScale;

        // Start in the closed shape with the render-texture surface scaled to zero; OpenMapAnim
        // reverses both.
        currentBlendshapeWeight = 1;
        mapMain.SetBlendShapeWeight(0, currentBlendshapeWeight * 100);
        mapTexture.SetBlendShapeWeight(0, currentBlendshapeWeight * 100);
        mapTexture.transform.localScale = Vector2.zero;

        //Take map content
        cameraRoadmap = GameObject.Find("ContentRoadmap/Camera").transform.GetComponent<Camera>();
        cameraRoadmap.enabled = false;

        //Slower movement on default
        timeMove = 1.5f;

        //Sound
        interactionClip1 = R.get.sound.Get(name, 3);
        interactionClip2 = R.get.sound.Get(name, 4);
        interactionClip3 = R.get.sound.Get(name, 5);
        
        col = GetComponent<Collider>();
    }

    protected override void OnClick() {
        base.OnClick();
        // The collider goes off here and only CloseMapAnim turns it back on. FreezeFocus is
        // released by Move when no step happens, and otherwise by ShowCursor after the move.
        if (!mapOpen) {
            col.enabled = false;
            SetFocus(1.9f);
            R.get.objHolder.FreezeFocus();
            Move();
            interactionClip1.Play();
            mapOpen = true;
            // Both coroutines are started by name, so they can be stopped by name. Stopping the
            // other one keeps the two from driving the blendshape at once.
            StopCoroutine("CloseMapAnim");
            StartCoroutine("OpenMapAnim");
        }
    }

    public override void QuitFocus() {
        // Assigned before the base call, so any use of it inside base.QuitFocus sees this fixed
        // angle.
        saveAngleBeforeFocus = new Vector3(312, 120, 191);
        base.QuitFocus();
        mapOpen = false;
        StopCoroutine("OpenMapAnim");
        StartCoroutine("CloseMapAnim");
        interactionClip3.Play();


    }

    public override void OnStart() {
        base.OnStart();
        UpdateLinkSpook();
    }

    void UpdateLinkSpook() {
        // Cell (2,3) is the cell GetZoneFromMap names spooky. There links 3 and 4 are active and
        // links 1 and 2 inactive; everywhere else it is the reverse. listLinks needs at least five
        // entries.
        if (Mathf.RoundToInt(currentPosition.x) == 2 && Mathf.RoundToInt(currentPosition.y) == 3) {
            listLinks[1].Deactivate();
            listLinks[2].Deactivate();
            listLinks[3].Activate();
            listLinks[4].Activate();
        }
        else {
            listLinks[1].Activate();
            listLinks[2].Activate();
            listLinks[3].Deactivate();
            listLinks[4].Deactivate();
        }
    }

    public override void OnRemove() {
        base.OnRemove();
        mapOpen = false;
        transform.localScale = stretchedScale;
    }

    void Move() {
        Vector2 compassPosition = R.get.eventManager.GetCompassPosition();

        float currentX = currentPosition.x + compassPosition.x;
        float currentY = currentPosition.y + compassPosition.y;

        // Steps that leave the grid are refused. For example, at (3,1) a compass of (1,0) gives
        // currentX = 4, so the cursor stays put and focus is released at once.
        if (currentX > 3 || currentX < 0 || currentY > 3 || currentY < 0) {
            R.get.objHolder.AllowFocus();
            return;
        }

        if (compassPosition.x == 0 && compassPosition.y == 0) {
            R.get.objHolder.AllowFocus();
            return;
        }

        //Update current position
        currentPosition.x += compassPosition.x;
        currentPosition.y += compassPosition.y;

        // Example: cell (2,3) with a step of 5 gives x = -7.5 + 10 = 2.5 and y = -7.5 + 15 = 7.5.
        float x = (-1.5f * pasX) + (currentPosition.x * pasX);
        float y = (-1.5f * pasY) + (currentPosition.y * pasY);

        Vector3 _targetPosition = new Vector3(x, y, mapCursor.localPosition.z);

        //Cursor hide
        DOVirtual.DelayedCall(0.75f, HideCursor);

        //Move cursor
        DOVirtual.DelayedCall(1.45f + timeMove, ShowCursor);


        // Timeline: the sprites fade at 0.75 s, and the tweens wait f = 1.25 s and then run 1.5 s,
        // until 2.75 s. ShowCursor runs at 1.45 + 1.5 = 2.95 s.
        float f = 1.25f;
        if (compassPosition.x == 1) {
            // Diagonal steps tween X and Y with different easings, so the path curves.
            if (compassPosition.y == 1) {
                mapCursor.DOLocalMoveX(_targetPosition.x, timeMove).SetEase(Ease.InOutSine).SetDelay(f);
                mapCursor.DOLocalMoveY(_targetPosition.y, timeMove).SetEase(Ease.OutQuad).SetDelay(f);
            }
            else if (compassPosition.y == -1) {
                mapCursor.DOLocalMoveX(_targetPosition.x, timeMove).SetEase(Ease.OutCubic).SetDelay(f);
                mapCursor.DOLocalMoveY(_targetPosition.y, timeMove).SetEase(Ease.InOutSine).SetDelay(f);
            }
            else if (compassPosition.y == 0) {
                mapCursor.DOLocalMoveX(_targetPosition.x, timeMove).SetEase(Ease.InOutSine).SetDelay(f);
                // Horizontal step: Y rises by pasY / 3.5 (about 1.43) over half the time, then
                // yoyos back, so the cursor arcs and ends on its unchanged row.
                mapCursor.DOLocalMoveY(_targetPosition.y + pasY / (3.5f), timeMove / 2f).SetEase(Ease.InOutSine).SetDelay(f).SetLoops(2, LoopType.Yoyo);
            }
        }

        else if (compassPosition.x == 0) {
            if (compassPosition.y == 1) {
                // Vertical step: X bows sideways and returns, to the left when moving up and to
                // the right when moving down.
                mapCursor.DOLocalMoveX(_targetPosition.x - pasX / (3.5f), timeMove / 2f).SetEase(Ease.InOutSine).SetDelay(f).SetLoops(2, LoopType.Yoyo);
                mapCursor.DOLocalMoveY(_targetPosition.y, timeMove).SetEase(Ease.InOutSine).SetDelay(f);
            }
            else if (compassPosition.y == -1) {
                mapCursor.DOLocalMoveX(_targetPosition.x + pasX / (3.5f), timeMove / 2f).SetEase(Ease.InOutSine).SetDelay(f).SetLoops(2, LoopType.Yoyo);
                mapCursor.DOLocalMoveY(_targetPosition.y, timeMove).SetEase(Ease.InOutSine).SetDelay(f);
            }
        }

        else if (compassPosition.x == -1) {
            if (compassPosition.y == 1) {
                mapCursor.DOLocalMoveX(_targetPosition.x, timeMove).SetEase(Ease.InOutSine).SetDelay(f);
                mapCursor.DOLocalMoveY(_targetPosition.y, timeMove).SetEase(Ease.OutQuad).SetDelay(f);
            }
            else if (compassPosition.y == -1) {
                mapCursor.DOLocalMoveX(_targetPosition.x, timeMove).SetEase(Ease.OutCubic).SetDelay(f);
                mapCursor.DOLocalMoveY(_targetPosition.y, timeMove).SetEase(Ease.InOutSine).SetDelay(f);
            }
            else if (compassPosition.y == 0) {
                mapCursor.DOLocalMoveX(_targetPosition.x, timeMove).SetEase(Ease.InOutSine).SetDelay(f);
                // Moving left, the arc dips below the row instead.
                mapCursor.DOLocalMoveY(_targetPosition.y - pasY / (3.5f), timeMove / 2f).SetEase(Ease.InOutSine).SetDelay(f).SetLoops(2, LoopType.Yoyo);
            }
        }

        // The zone comes from the already updated cell, so the transition starts at once, before
        // the delayed tweens begin.
        string zone = GetZoneFromMap();
        if (zone != R.get.eventManager.currentAventureName) {
            StartCoroutine(R.get.eventManager.AventureTransitionMap(zone));
        }

        UpdateLinkSpook();

    }

    void HideCursor() {
        mapCursorInside1.DOFade(0, 0.15f).SetEase(Ease.InSine);
        mapCursorInside2.DOFade(0, 0.15f).SetEase(Ease.InSine);
        interactionClip2.Play();
    }

    void ShowCursor() {
        // Scales both sprites to zero, then pops them to 0.7 with 0.1 s and 0.35 s delays so they
        // appear one after the other. AllowFocus ends the freeze begun in OnClick.
        mapCursorInside1.transform.localScale = new Vector3(0, 0, 0);
        mapCursorInside2.transform.localScale = new Vector3(0, 0, 0);
        mapCursorInside1.DOFade(1, 0.05f);
        mapCursorInside2.DOFade(1, 0.05f);
        mapCursorInside1.transform.DOScale(0.7f, 0.2f).SetEase(Ease.OutSine).SetDelay(0.1f);
        mapCursorInside2.transform.DOScale(0.7f, 0.23f).SetEase(Ease.OutSine).SetDelay(0.35f);
        R.get.objHolder.AllowFocus();
    }

    IEnumerator OpenMapAnim() {
        //Affect current render tex
        R.get.CreateRenderTexture(1);
        // Uses the first render texture in the shared list as both the camera target and the map
        // texture. CloseMapAnim releases all of them.
        mapTexture.material.mainTexture = R.get.listRenderTex[0];
        cameraRoadmap.targetTexture = R.get.listRenderTex[0];
        cameraRoadmap.enabled = true;
        //Scale on object
        float duration = 0.4f;
        transform.DOScale(Vector3.one * 1.9f, duration).SetEase(Ease.InOutSine);
        // The center mesh shrinks away in 0.16 s and the texture surface grows in 0.12 s, while
        // the object grows over 0.4 s.
        mapCenter.DOScale(0, duration * 0.4f);
        mapTexture.transform.DOScale(1, duration * 0.3f);

        //Blendshapes
        float temp = Time.time;
        // Example: if a close stopped at weight 0.6, this lerps from 60 to 0 over 0.4 s.
        float prevBlendshapeWeight = currentBlendshapeWeight;
        while (Time.time - temp < duration) {
            currentBlendshapeWeight = Mathf.Lerp(prevBlendshapeWeight, 0, (Time.time - temp) / duration);
            mapMain.SetBlendShapeWeight(0, currentBlendshapeWeight * 100);
            mapTexture.SetBlendShapeWeight(0, currentBlendshapeWeight * 100);
            yield return null;
        }
        // The loop exits before t reaches 1, so the final value is set explicitly.
        currentBlendshapeWeight = 0;
        mapMain.SetBlendShapeWeight(0, currentBlendshapeWeight * 100);
        mapTexture.SetBlendShapeWeight(0, currentBlendshapeWeight * 100);

        // The house sprite pops in with an overshoot only while it is not yet at full scale.
        if (witchHouse.transform.localScale.x != 1) {
            witchHouse.transform.DOScale(1, 0.35f).SetDelay(0.2f).SetEase(Ease.OutBack);
        }

    }

    IEnumerator CloseMapAnim() {
        //Set map state to closed
        R.get.eventManager.onAventure = 2;

        //Scale on object
        float duration = 0.4f;
        transform.DOScale(stretchedScale, duration).SetEase(Ease.InOutSine);
        // Center and texture swap back after a 0.2 s delay, so the texture stays visible through
        // the first half of the shrink.
        mapCenter.DOScale(1, duration * 0.4f).SetDelay(duration * 0.5f);
        mapTexture.transform.DOScale(0, duration * 0.4f).SetDelay(duration * 0.5f);

        float temp = Time.time;
        float prevBlendshapeWeight = currentBlendshapeWeight;
        while (Time.time - temp < duration) {
            currentBlendshapeWeight = Mathf.Lerp(prevBlendshapeWeight, 1, (Time.time - temp) / duration);
            mapMain.SetBlendShapeWeight(0, currentBlendshapeWeight * 100);
            mapTexture.SetBlendShapeWeight(0, currentBlendshapeWeight * 100);
            yield return null;
        }

        currentBlendshapeWeight = 1;
        mapMain.SetBlendShapeWeight(0, currentBlendshapeWeight * 100);
        mapTexture.SetBlendShapeWeight(0, currentBlendshapeWeight * 100);

        // Only once the shape is fully closed are the texture detached, the camera stopped and the
        // render textures released. Re-enabling the collider then allows the next click.
        mapTexture.material.mainTexture = null;
        cameraRoadmap.targetTexture = null;
        cameraRoadmap.enabled = false;
        R.get.ReleaseRenderTextureAll();
        col.enabled = true;
    }

    string GetZoneFromMap() {
        // Columns 0 and 1 are meadow in rows 0–1 and mountain in rows 2–3. Column 2 is forest at
        // row 1, spooky at row 3 and meadow otherwise. Column 3 is forest in rows 1–2 and meadow
        // in rows 0 and 3. Cells outside 0..3 fall through to meadow.
        if (Mathf.RoundToInt(currentPosition.x) == 0) {
            switch (Mathf.RoundToInt(currentPosition.y)) {
                case 0: return "meadow";
                case 1: return "meadow";
                case 2: return "mountain";
                case 3: return "mountain";
            }
        } else if (Mathf.RoundToInt(currentPosition.x) == 1) {
            switch (Mathf.RoundToInt(currentPosition.y)) {
                case 0: return "meadow";
                case 1: return "meadow";
                case 2: return "mountain";
                case 3: return "mountain";
            }
        } else if (Mathf.RoundToInt(currentPosition.x) == 2) {
            switch (Mathf.RoundToInt(currentPosition.y)) {
                case 0: return "meadow";
                case 1: return "forest";
                case 2: return "meadow";
                case 3: return "spooky";
            }
        } else if (Mathf.RoundToInt(currentPosition.x) == 3) {
            switch (Mathf.RoundToInt(currentPosition.y)) {
                case 0: return "meadow";
                case 1: return "forest";
                case 2: return "forest";
                case 3: return "meadow";
            }
        }
        return "meadow";
    }

    public override void InitFromShortcut() {
        // Restores the current zone without any click or move animation, and leaves onAventure at
        // 2, as CloseMapAnim does.
        R.get.eventManager.ActivateAventureZone(R.get.eventManager.currentAventureName);
        R.get.eventManager.ShowAventure();
        R.get.paletteManager.SetPalette(8);
        R.get.eventManager.onAventure = 2;
    }

    protected override void MouseEnter() {
        R.get.SetCursorFocus();
    }

    protected override void MouseExit() {
        R.get.SetCursorNormal();
    }



}
