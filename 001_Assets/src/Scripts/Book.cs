/*
 * Animates an openable photo book: the first click opens the covers and fans out two pages, later
 * clicks flip one page at a time and then wrap back, and leaving focus closes everything. After
 * each opening or flip finishes, SetOkTurnPage checks whether the selfie for the visible spread
 * has been taken but not yet placed. If so, AddSelfieToBook flies a copy of the hidden photo
 * template onto that spread's marker, draws four text lines, marks it in saveBook and calls
 * SetOkTurnPage again when done. The okTurnPage flag ignores clicks while any of this runs, and
 * SetPhotoFromSave rebuilds placed photos and full lines on load without animation.
 */
using UnityEngine;
using DG.Tweening;

public class Book : ObjectBase
{
    /// <summary>
    /// Pivots found in Init; the text lines of the first spread are children of coverFront, those
    /// of the second of page1, and those of the third of page2.
    /// </summary>
    Transform coverFront;
    Transform coverBack;
    Transform locketArm;
    Transform locket;

    /// <summary>
    /// Target points for the three selfies: marker1 and marker2 sit on page1 and page2, and marker3
    /// sits on the back cover, so each photo moves with its page once parented.
    /// </summary>
    Transform marker1;
    Transform marker2;
    Transform marker3;

    /// <summary>
    /// Open rotations of -79 and 79 degrees on Y; pages reuse them, so a page at coverBackOpen lies
    /// on the back cover's side and a page at coverFrontOpen has been flipped onto the front
    /// cover's side.
    /// </summary>
    Vector3 coverFrontOpen;
    Vector3 coverBackOpen;

    Transform page1;
    Transform page2;
    Transform photo;

    /// <summary>
    /// isOpen picks between opening and page turning in OnClick; okTurnPage is false from each
    /// click until the matching SetOkTurnPage call, so clicks during an animation are ignored;
    /// currentPage counts flipped pages from 0 to 2 and selects which selfie SetOkTurnPage may
    /// place.
    /// </summary>
    bool isOpen;
    bool okTurnPage;
    int currentPage;
    float scaleFullPage;

    /// <summary>
    /// While true, Update copies each cursor's local position into point 1 of its LineRenderer, so
    /// tweening the cursor draws the line; SetOkTurnPage clears all three flags.
    /// </summary>
    bool onAnimPage1;
    LineRenderer page1line1;
    Transform page1line1Cursor;
    LineRenderer page1line2;
    Transform page1line2Cursor;
    LineRenderer page1line3;
    Transform page1line3Cursor;
    LineRenderer page1line4;
    Transform page1line4Cursor;

    bool onAnimPage2;
    LineRenderer page2line1;
    Transform page2line1Cursor;
    LineRenderer page2line2;
    Transform page2line2Cursor;
    LineRenderer page2line3;
    Transform page2line3Cursor;
    LineRenderer page2line4;
    Transform page2line4Cursor;

    bool onAnimPage3;
    LineRenderer page3line1;
    Transform page3line1Cursor;
    LineRenderer page3line2;
    Transform page3line2Cursor;
    LineRenderer page3line3;
    Transform page3line3Cursor;
    LineRenderer page3line4;
    Transform page3line4Cursor;



    /// <summary>
    /// Played in order of use: open, page turn, selfie placement and close.
    /// </summary>
    AudioSource interactionClip1;
    AudioSource interactionClip2;
    AudioSource interactionClip3;
    AudioSource interactionClip4;

    public override void Init(ObjectData _objectData)
    {
        base.Init(_objectData);

        // Transform.Find returns null for a missing path, and the later Find and GetComponent
        // calls on that result would throw, so these child names must match the prefab.
        coverFront = this.transform.Find("book_back/book_cover2");
        coverBack = this.transform.Find("book_back/book_cover1");

        locketArm = coverBack.Find("locketarm");
        locket = locketArm.Find("locket");

        page1 = this.transform.Find("book_back/book_page1");
        page2 = this.transform.Find("book_back/book_page2");

        photo = this.transform.Find("photo");
        // The photo stays inactive as a template; every placed selfie is an active clone of it.
        photo.gameObject.SetActive(false);

        marker1 = page1.Find("markerSelfie");
        marker2 = page2.Find("markerSelfie");
        marker3 = coverBack.Find("markerSelfie");

        page1line1 = coverFront.Find("Text/line1").GetComponent<LineRenderer>();
        page1line1Cursor = coverFront.Find("Text/line1/cursor");
        page1line2 = coverFront.Find("Text/line2").GetComponent<LineRenderer>();
        page1line2Cursor = coverFront.Find("Text/line2/cursor");
        page1line3 = coverFront.Find("Text/line3").GetComponent<LineRenderer>();
        page1line3Cursor = coverFront.Find("Text/line3/cursor");
        page1line4 = coverFront.Find("Text/line4").GetComponent<LineRenderer>();
        page1line4Cursor = coverFront.Find("Text/line4/cursor");

        page2line1 = page1.Find("Text/line1").GetComponent<LineRenderer>();
        page2line1Cursor = page1.Find("Text/line1/cursor");
        page2line2 = page1.Find("Text/line2").GetComponent<LineRenderer>();
        page2line2Cursor = page1.Find("Text/line2/cursor");
        page2line3 = page1.Find("Text/line3").GetComponent<LineRenderer>();
        page2line3Cursor = page1.Find("Text/line3/cursor");
        page2line4 = page1.Find("Text/line4").GetComponent<LineRenderer>();
        page2line4Cursor = page1.Find("Text/line4/cursor");

        page3line1 = page2.Find("Text/line1").GetComponent<LineRenderer>();
        page3line1Cursor = page2.Find("Text/line1/cursor");
        page3line2 = page2.Find("Text/line2").GetComponent<LineRenderer>();
        page3line2Cursor = page2.Find("Text/line2/cursor");
        page3line3 = page2.Find("Text/line3").GetComponent<LineRenderer>();
        page3line3Cursor = page2.Find("Text/line3/cursor");
        page3line4 = page2.Find("Text/line4").GetComponent<LineRenderer>();
        page3line4Cursor = page2.Find("Text/line4/cursor");

        // Open angles are set here rather than read from the model, so changing the book's pivots
        // means changing these two values.
        coverFrontOpen = new Vector3(0,-79,0);
        coverBackOpen = new Vector3(0, 79, 0);

        listFocusAngles = new System.Collections.Generic.List<Vector3>();
        listFocusAngles.Add(new Vector3(0.7f, -84.3f, 158.6f));

        // The authored page scale is stored, then both pages start at scale 1 while the book is
        // closed; OnClick stretches them to 1.61 on X when opening and QuitFocus shrinks them back
        // to 1.
        scaleFullPage = page1.localScale.x;
        page1.localScale = new Vector3(1,1,1);
        page2.localScale = new Vector3(1, 1, 1);


        // Sounds 3 to 6 for this object's name; the open, turn, selfie and close sounds map to
        // them in that order.
        interactionClip1 = R.get.sound.Get(this.name, 3);
        interactionClip2 = R.get.sound.Get(this.name, 4);
        interactionClip3 = R.get.sound.Get(this.name, 5);
        interactionClip4 = R.get.sound.Get(this.name, 6);
    }

    public override void InitFromSave()
    {
        base.InitFromSave();
        SetPhotoFromSave();
    }

    /// <summary>
    /// Restores each selfie already placed in a saved game: the clone is parented first and then
    /// placed at the marker's world position, with the final rotation and scale that
    /// AddSelfieToBook's tweens end on. Point 1 of each text line is set straight to its goal
    /// child, so the lines appear fully written without the cursor animation.
    /// </summary>
    void SetPhotoFromSave()
    {
        if (R.get.saveManager.saveBook["meadow"] == 1)
        {
            GameObject tempoPhoto = GameObject.Instantiate(photo.gameObject);
            Transform transTempoPhoto = tempoPhoto.transform;
            transTempoPhoto.gameObject.SetActive(true);
            transTempoPhoto.parent = page1;
            transTempoPhoto.position = marker1.position;
            transTempoPhoto.localRotation = Quaternion.Euler(new Vector3(0, -90, 90));
            transTempoPhoto.localScale = new Vector3(0.7f, 0.7f, 0.45f);
            transTempoPhoto.GetChild(0).GetComponent<MeshRenderer>().material.mainTexture = (Texture2D)Resources.Load("meadowSelfie");
            page1line1.SetPosition(1, page1line1.transform.Find("goal").localPosition);
            page1line2.SetPosition(1, page1line2.transform.Find("goal").localPosition);
            page1line3.SetPosition(1, page1line3.transform.Find("goal").localPosition);
            page1line4.SetPosition(1, page1line4.transform.Find("goal").localPosition);
        }
        if (R.get.saveManager.saveBook["forest"] == 1)
        {
            GameObject tempoPhoto = GameObject.Instantiate(photo.gameObject);
            Transform transTempoPhoto = tempoPhoto.transform;
            transTempoPhoto.gameObject.SetActive(true);
            transTempoPhoto.parent = page2;
            transTempoPhoto.position = marker2.position;
            transTempoPhoto.localRotation = Quaternion.Euler(new Vector3(0, -90, 90));
            transTempoPhoto.localScale = new Vector3(0.7f, 0.7f, 0.45f);
            transTempoPhoto.GetChild(0).GetComponent<MeshRenderer>().material.mainTexture = (Texture2D)Resources.Load("forestSelfie");
            page2line1.SetPosition(1, page2line1.transform.Find("goal").localPosition);
            page2line2.SetPosition(1, page2line2.transform.Find("goal").localPosition);
            page2line3.SetPosition(1, page2line3.transform.Find("goal").localPosition);
            page2line4.SetPosition(1, page2line4.transform.Find("goal").localPosition);
        }
        if (R.get.saveManager.saveBook["mountain"] == 1 )
        {
            GameObject tempoPhoto = GameObject.Instantiate(photo.gameObject);
            Transform transTempoPhoto = tempoPhoto.transform;
            transTempoPhoto.gameObject.SetActive(true);
            transTempoPhoto.parent = coverBack;
            transTempoPhoto.position = marker3.position;
            transTempoPhoto.localRotation = Quaternion.Euler(new Vector3(0, -90, 90));
            // The mountain photo on the back cover uses 0.7 on Z where the page photos use 0.45,
            // matching the end scale in AddSelfieToBook.
            transTempoPhoto.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            transTempoPhoto.GetChild(0).GetComponent<MeshRenderer>().material.mainTexture = (Texture2D)Resources.Load("mountainSelfie");
            page3line1.SetPosition(1, page3line1.transform.Find("goal").localPosition);
            page3line2.SetPosition(1, page3line2.transform.Find("goal").localPosition);
            page3line3.SetPosition(1, page3line3.transform.Find("goal").localPosition);
            page3line4.SetPosition(1, page3line4.transform.Find("goal").localPosition);
        }
    }

    /// <summary>
    /// Opening is staggered: the locket turns at 0.1 s, its arm at 0.15 s, then the covers and
    /// pages start at 0.25 s. page2's rotation is shortest (0.37 s), so it finishes first, at about
    /// 0.62 s, and its completion hands control to SetOkTurnPage with currentPage 0.
    /// </summary>
    protected override void OnClick()
    {
        base.OnClick();
        if (!isOpen)
        {
            isOpen = true;
            SetFocus(1.2f);
            locket.DOLocalRotate(new Vector3(0, 51, 0), 0.2f).SetEase(Ease.OutQuad).SetDelay(0.1f);
            locketArm.DOLocalRotate(new Vector3(0, 40, 0), 0.2f).SetEase(Ease.OutQuad).SetDelay(0.15f);
            coverFront.DOLocalRotate(coverFrontOpen, 0.4f).SetEase(Ease.OutQuad).SetDelay(0.25f);
            coverBack.DOLocalRotate(coverBackOpen, 0.4f).SetEase(Ease.OutQuad).SetDelay(0.25f);
            page1.DOLocalRotate(coverBackOpen, 0.4f).SetEase(Ease.Linear).SetDelay(0.25f);
            page2.DOLocalRotate(coverBackOpen, 0.37f).SetEase(Ease.Linear).SetDelay(0.25f).OnComplete(SetOkTurnPage);
            // Pages widen to 1.61 on X while they open, so the open spread shows full-width pages.
            page1.DOScaleX(1.61f, 0.4f).SetEase(Ease.OutQuad).SetDelay(0.25f);
            page2.DOScaleX(1.61f, 0.4f).SetEase(Ease.OutQuad).SetDelay(0.25f);

            interactionClip1.Play();
        }
        else
        {
            if (okTurnPage)
            {
                okTurnPage = false;
                // After both pages have been flipped (currentPage 2), the next click brings both
                // back to the back cover and resets the count. page2 starts at 0.08 s and its
                // completion calls SetOkTurnPage, and page1 follows at 0.3 s. Both X positions
                // return to 0.63 and 0.59, the same values QuitFocus uses.
                if (currentPage >= 2)
                {
                    page1.DOLocalRotate(coverBackOpen, 0.4f).SetEase(Ease.OutQuad).SetDelay(0.3f);
                    page2.DOLocalRotate(coverBackOpen, 0.4f).SetEase(Ease.OutQuad).SetDelay(0.08f).OnComplete(SetOkTurnPage);
                    page1.DOLocalMoveX(0.63f, 0.1f).SetDelay(0.2f);
                    page2.DOLocalMoveX(0.59f, 0.1f).SetDelay(0.2f);
                    currentPage = 0;
                }
                else if (currentPage == 0)
                {
                    // currentPage is increased before the tween so that SetOkTurnPage, run on
                    // completion, checks the spread that is now visible (1, the forest spread).
                    currentPage += 1;
                    page1.DOLocalRotate(coverFrontOpen, 0.6f).SetEase(Ease.OutQuad).SetDelay(0.1f).OnComplete(SetOkTurnPage);
                    // The X scale drops to 1 during the first 0.2 s and grows back to 1.61 from
                    // 0.3 s, so the page narrows mid-flip and is full width again once it lies
                    // flat.
                    page1.DOScaleX(1.0f, 0.2f).SetEase(Ease.OutSine).SetDelay(0.1f);
                    page1.DOScaleX(1.61f, 0.4f).SetEase(Ease.OutSine).SetDelay(0.3f);
                }
                else if (currentPage == 1)
                {
                    currentPage += 1;
                    page2.DOLocalRotate(coverFrontOpen, 0.6f).SetEase(Ease.OutQuad).SetDelay(0.1f).OnComplete(SetOkTurnPage);
                    page2.DOScaleX(1.0f, 0.2f).SetEase(Ease.OutSine).SetDelay(0.1f);
                    page2.DOScaleX(1.61f, 0.4f).SetEase(Ease.OutSine).SetDelay(0.3f);
                    // With both pages flipped, their local X is moved to 0.55 and 0.62; these
                    // offsets are undone both in the wraparound branch and in QuitFocus.
                    page1.DOLocalMoveX(0.55f, 0.01f).SetDelay(0.42f);
                    page2.DOLocalMoveX(0.62f, 0.01f).SetDelay(0.2f);
                }
                interactionClip2.Play();
            }
        }
    }

    /// <summary>
    /// Closes the book in about 0.25 s, then folds the locket arm from 0.2 s and the locket from
    /// 0.37 s, reversing the opening order. The state is reset so the next click opens the book
    /// again from the first spread.
    /// </summary>
    public override void QuitFocus()
    {
        base.QuitFocus();

        interactionClip4.Play();
        coverFront.DOLocalRotate(new Vector3(0, 0, 0), 0.25f).SetEase(Ease.OutQuad);
        coverBack.DOLocalRotate(new Vector3(0, 0, 0), 0.25f).SetEase(Ease.OutQuad);
        page1.DOLocalRotate(new Vector3(0, 0, 0), 0.25f).SetEase(Ease.OutQuad);
        page2.DOLocalRotate(new Vector3(0, 0, 0), 0.25f).SetEase(Ease.OutQuad);
        page1.DOScaleX(1.0f, 0.25f).SetEase(Ease.OutQuad);
        page2.DOScaleX(1.0f, 0.25f).SetEase(Ease.OutQuad);
        locketArm.DOLocalRotate(new Vector3(0, 0, 0), 0.22f).SetEase(Ease.InOutQuad).SetDelay(0.2f);
        locket.DOLocalRotate(new Vector3(0, 0, 0), 0.2f).SetEase(Ease.InQuad).SetDelay(0.37f);
        page1.DOLocalMoveX(0.63f, 0.01f).SetDelay(0.2f);
        page2.DOLocalMoveX(0.59f, 0.01f).SetDelay(0.2f);

        currentPage = 0;
        isOpen = false;

        // The secret is raised only once all three selfies are in the book, and the check below 99
        // keeps it from being written again on later closes.
        if (R.get.saveManager.listSecrets["PhotoCamera"] < 99 && R.get.saveManager.saveBook["mountain"] == 1 
            && R.get.saveManager.saveBook["meadow"] == 1 && R.get.saveManager.saveBook["forest"] == 1)
        {
            R.get.saveManager.UpdateSecret("PhotoCamera", 99);
        }
    }


    /// <summary>
    /// Only the spread being written is tracked each frame; the flags are set by AddSelfieToBook
    /// and cleared in SetOkTurnPage after the last cursor tween.
    /// </summary>
    void Update()
    {
        base.Update();

        if (onAnimPage1)
        {
            page1line1.SetPosition(1, page1line1Cursor.localPosition);
            page1line2.SetPosition(1, page1line2Cursor.localPosition);
            page1line3.SetPosition(1, page1line3Cursor.localPosition);
            page1line4.SetPosition(1, page1line4Cursor.localPosition);
        }

        if (onAnimPage2)
        {
            page2line1.SetPosition(1, page2line1Cursor.localPosition);
            page2line2.SetPosition(1, page2line2Cursor.localPosition);
            page2line3.SetPosition(1, page2line3Cursor.localPosition);
            page2line4.SetPosition(1, page2line4Cursor.localPosition);
        }

        if (onAnimPage3)
        {
            page3line1.SetPosition(1, page3line1Cursor.localPosition);
            page3line2.SetPosition(1, page3line2Cursor.localPosition);
            page3line3.SetPosition(1, page3line3Cursor.localPosition);
            page3line4.SetPosition(1, page3line4Cursor.localPosition);
        }
    }

    /// <summary>
    /// Called only from SetOkTurnPage, with 0, 1 or 2 for the meadow, forest or mountain spread.
    /// Focus is frozen until the final cursor tween calls SetOkTurnPage, which allows focus again.
    /// </summary>
    void AddSelfieToBook(int page)
    {
        R.get.objHolder.FreezeFocus();
        interactionClip3.Play();
        GameObject tempoPhoto = GameObject.Instantiate(photo.gameObject);
        Transform transTempoPhoto = tempoPhoto.transform;
        transTempoPhoto.gameObject.SetActive(true);
        // The clone starts at a fixed world point with a large scale. Because the scale is set
        // before parenting and Transform.parent keeps the world transform, the later scale tweens
        // run in the page's local space.
        transTempoPhoto.position = new Vector3(0, -15.5f, -8f);
        transTempoPhoto.rotation = Quaternion.Euler(new Vector3(3, -91, -124f));

        Transform setPhotoMarker = marker1;
        if (page == 0)
        {
            transTempoPhoto.localScale = new Vector3(6, 6, 4);
            transTempoPhoto.parent = page1;
            transTempoPhoto.GetChild(0).GetComponent<MeshRenderer>().material.mainTexture = (Texture2D)Resources.Load("meadowSelfie");
            setPhotoMarker = marker1;
            // Path of the photo: Y rises to 0.5 above the marker over 0 to 1 s, X moves from 0.3
            // to 0.8 s, Z from 0.6 to 1.6 s, and Y then settles onto the marker from 1.0 to 1.6 s.
            // Meanwhile the scale shrinks and the local rotation turns to the pose
            // SetPhotoFromSave uses.
            transTempoPhoto.DOMoveY(setPhotoMarker.position.y + 0.5f, 1).SetEase(Ease.OutSine);
            transTempoPhoto.DOMoveX(setPhotoMarker.position.x, 0.5f).SetEase(Ease.InOutSine).SetDelay(0.3f);
            transTempoPhoto.DOMoveZ(setPhotoMarker.position.z, 1).SetEase(Ease.InOutSine).SetDelay(0.6f);
            transTempoPhoto.DOMoveY(setPhotoMarker.position.y, 0.6f).SetEase(Ease.InOutSine).SetDelay(1f);
            transTempoPhoto.DOScaleZ(0.45f, 0.99f).SetEase(Ease.InOutSine);
            transTempoPhoto.DOScaleY(0.7f, 0.99f).SetEase(Ease.InOutSine);
            transTempoPhoto.DOScaleX(0.7f, 0.99f).SetEase(Ease.InOutSine);
            transTempoPhoto.DOLocalRotate(new Vector3(0, -90, 90), 0.82f).SetEase(Ease.InOutSine);

            // Line cursors move to their goal children at 1.7, 2.2, 2.7 and 3.3 s, after the photo
            // lands at 1.6 s. The last one ends at 3.8 s and its completion calls SetOkTurnPage.
            onAnimPage1 = true;
            page1line1Cursor.DOLocalMove(page1line1.transform.Find("goal").localPosition, 0.6f).SetEase(Ease.OutSine).SetDelay(1.7f);
            page1line2Cursor.DOLocalMove(page1line2.transform.Find("goal").localPosition, 0.6f).SetEase(Ease.OutSine).SetDelay(2.2f);
            page1line3Cursor.DOLocalMove(page1line3.transform.Find("goal").localPosition, 0.6f).SetEase(Ease.OutSine).SetDelay(2.7f);
            page1line4Cursor.DOLocalMove(page1line4.transform.Find("goal").localPosition, 0.5f).SetEase(Ease.OutQuad).SetDelay(3.3f).OnComplete(SetOkTurnPage);
            // Marked as placed right away, so when SetOkTurnPage runs again after the animation it
            // falls through to re-enabling page turns instead of adding the photo a second time.
            R.get.saveManager.saveBook["meadow"] = 1;
        }
        else if (page == 1)
        {
            transTempoPhoto.localScale = new Vector3(6, 6, 4);
            transTempoPhoto.parent = page2;
            transTempoPhoto.GetChild(0).GetComponent<MeshRenderer>().material.mainTexture = (Texture2D)Resources.Load("forestSelfie");
            setPhotoMarker = marker2;
            transTempoPhoto.DOMoveY(setPhotoMarker.position.y + 0.5f, 1).SetEase(Ease.OutSine);
            transTempoPhoto.DOMoveX(setPhotoMarker.position.x, 0.5f).SetEase(Ease.InOutSine).SetDelay(0.3f);
            transTempoPhoto.DOMoveZ(setPhotoMarker.position.z, 1).SetEase(Ease.InOutSine).SetDelay(0.6f);
            transTempoPhoto.DOMoveY(setPhotoMarker.position.y, 0.6f).SetEase(Ease.InOutSine).SetDelay(1f);
            transTempoPhoto.DOScaleZ(0.45f, 0.99f).SetEase(Ease.InOutSine);
            transTempoPhoto.DOScaleY(0.7f, 0.99f).SetEase(Ease.InOutSine);
            transTempoPhoto.DOScaleX(0.7f, 0.99f).SetEase(Ease.InOutSine);
            transTempoPhoto.DOLocalRotate(new Vector3(0, -90, 90), 0.82f).SetEase(Ease.InOutSine);

            onAnimPage2 = true;
            page2line1Cursor.DOLocalMove(page2line1.transform.Find("goal").localPosition, 0.6f).SetEase(Ease.OutSine).SetDelay(1.7f);
            page2line2Cursor.DOLocalMove(page2line2.transform.Find("goal").localPosition, 0.6f).SetEase(Ease.OutSine).SetDelay(2.2f);
            page2line3Cursor.DOLocalMove(page2line3.transform.Find("goal").localPosition, 0.6f).SetEase(Ease.OutSine).SetDelay(2.7f);
            page2line4Cursor.DOLocalMove(page2line4.transform.Find("goal").localPosition, 0.5f).SetEase(Ease.OutQuad).SetDelay(3.3f).OnComplete(SetOkTurnPage);
            R.get.saveManager.saveBook["forest"] = 1;
        }
        else if (page == 2)
        {
            transTempoPhoto.localScale = new Vector3(6, 6, 6);
            transTempoPhoto.parent = coverBack;
            transTempoPhoto.GetChild(0).GetComponent<MeshRenderer>().material.mainTexture = (Texture2D)Resources.Load("mountainSelfie");
            setPhotoMarker = marker3;
            transTempoPhoto.DOMoveY(setPhotoMarker.position.y + 0.5f, 1).SetEase(Ease.OutSine);
            transTempoPhoto.DOMoveX(setPhotoMarker.position.x, 0.5f).SetEase(Ease.InOutSine).SetDelay(0.3f);
            transTempoPhoto.DOMoveZ(setPhotoMarker.position.z, 1).SetEase(Ease.InOutSine).SetDelay(0.6f);
            transTempoPhoto.DOMoveY(setPhotoMarker.position.y, 0.6f).SetEase(Ease.InOutSine).SetDelay(1f);
            transTempoPhoto.DOScaleZ(0.7f, 0.99f).SetEase(Ease.InOutSine);
            transTempoPhoto.DOScaleY(0.7f, 0.99f).SetEase(Ease.InOutSine);
            transTempoPhoto.DOScaleX(0.7f, 0.99f).SetEase(Ease.InOutSine);
            transTempoPhoto.DOLocalRotate(new Vector3(0, -90, 90), 0.82f).SetEase(Ease.InOutSine);

            onAnimPage3 = true;
            page3line1Cursor.DOLocalMove(page3line1.transform.Find("goal").localPosition, 0.6f).SetEase(Ease.OutSine).SetDelay(1.7f);
            page3line2Cursor.DOLocalMove(page3line2.transform.Find("goal").localPosition, 0.6f).SetEase(Ease.OutSine).SetDelay(2.2f);
            page3line3Cursor.DOLocalMove(page3line3.transform.Find("goal").localPosition, 0.6f).SetEase(Ease.OutSine).SetDelay(2.7f);
            page3line4Cursor.DOLocalMove(page3line4.transform.Find("goal").localPosition, 0.5f).SetEase(Ease.OutQuad).SetDelay(3.3f).OnComplete(SetOkTurnPage);
            R.get.saveManager.saveBook["mountain"] = 1;
        }
    }

    /// <summary>
    /// Runs at the end of every opening, flip and selfie animation. Example: the meadow selfie is
    /// taken and not yet placed, and the book is opened. page2's tween completes with currentPage
    /// 0, so AddSelfieToBook(0) runs and saveBook["meadow"] becomes 1. At 3.8 s this method runs
    /// again, the first test now fails, and okTurnPage becomes true.
    /// </summary>
    void SetOkTurnPage()
    {
        R.get.objHolder.AllowFocus();
        onAnimPage1 = false;
        onAnimPage2 = false;
        onAnimPage3 = false;

        // A selfie is added only when it has been taken (saveSelfie) and is not yet in the book
        // (saveBook is 0); otherwise clicks are allowed again.
        if (currentPage == 0 && R.get.saveManager.saveSelfie["meadow"] && R.get.saveManager.saveBook["meadow"] == 0)
        {
            AddSelfieToBook(0);
        }
        else if (currentPage == 1 && R.get.saveManager.saveSelfie["forest"] && R.get.saveManager.saveBook["forest"] == 0)
        {
            AddSelfieToBook(1);
        }
        else if (currentPage == 2 && R.get.saveManager.saveSelfie["mountain"] && R.get.saveManager.saveBook["mountain"] == 0)
        {
            AddSelfieToBook(2);
        }
        else
        {
            okTurnPage = true;
        }
    }

    public override void OnStart()
    {
        base.OnStart();
        R.get.eventManager.onAventure = 2;
    }

    protected override void MouseEnter()
    {
        // The cursor shows focus while the book is not focused and click while it is, which
        // matches OnClick opening or turning pages.
        if (!onFocus)
        {
            R.get.SetCursorFocus();
        }
        else
        {
            R.get.SetCursorClick();
        }
    }

    protected override void MouseExit()
    {
        R.get.SetCursorNormal();
    }
}
