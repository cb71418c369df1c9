/*
 * Runs a horizontally paged menu of framed zone scenes: each page is a child of the ScrollRect
 * content, and each page's picture is rendered by a disabled per-zone camera into a render
 * texture. Init lays out the pages, builds the name/index maps and the camera and scene lists, and
 * restores unlocked objects from the save. ShowMenuCadre binds the textures, jumps to the current
 * object's zone and animates the frames in; HideMenuCadre slides the menu out and releases the
 * textures. Drag callbacks choose a target page and tween the content there, and Update blends
 * colors from the content position once isOn is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class CadreManager : MonoBehaviour, IBeginDragHandler,IEndDragHandler, IDragHandler
{
    private int startingPage = 0;
    private List<Vector2> _pagePositions = new List<Vector2>();
    /// <summary>
    /// Upper bound on a fast swipe's travel, set to one page width; a drag this long or longer is
    /// judged by the normal-swipe rule instead.
    /// </summary>
    private float _fastSwipeThresholdMaxLimit;

    private ScrollRect _scrollRectComponent;
    private RectTransform _scrollRectRect;
    private RectTransform _container;

    private bool _horizontal;
    private int _pageCount;
    private int _currentPage;

    /// <summary>
    /// Only ever written as false; page movement is done by DOTween tweens with the id
    /// "CadreTween".
    /// </summary>
    private bool _lerp;
    private Vector2 _lerpTo;

    public bool _dragging;
    /// <summary>
    /// Unscaled time of the first OnDrag of a gesture, used by OnEndDrag to measure how fast the
    /// swipe was.
    /// </summary>
    private float _timeStamp;
    private Vector2 _startPosition;

    private bool _showPageSelection;
    private int _previousPageSelectionIndex;
    private List<Image> _pageSelectionImages;

    float distanceBetweenCadre;
    /// <summary>
    /// Page name to page index, and its inverse below; both are filled in container child order by
    /// SetPagePositions.
    /// </summary>
    Dictionary<string, int> listZonesToId;
    List<string> listIdToZones;
    [HideInInspector]
    public Image background;
    float width;
    bool isOn = false;

    /// <summary>
    /// Index i of this list is used as the camera for page i, so the children of R.get.contentCadre
    /// must be in the same order as the pages in the scroll content.
    /// </summary>
    List<Camera> listCamera;
    Dictionary<string, Transform> listScenes;
    public Material cutoutMat;
    List<string> listZonesToUpdate;
    List<int> listSoundsUnlockObject;
    List<Transform> listCadres;
    List<CadreKey> listCadreKeys;
    List<MeshRenderer> listTextures;
    /// <summary>
    /// Per zone, names of objects unlocked since that zone's page was last shown;
    /// CheckObjectAppears empties a zone's list and reveals them. Only the eight keys created in
    /// Init exist, so indexing with any other zone name throws.
    /// </summary>
    Dictionary<string, List<string>> dicoUpdates;

    /// <summary>
    /// Set once per gesture after the drag direction is known, so a neighbouring camera is
    /// pre-rendered only once per drag.
    /// </summary>
    bool hasSetDestinationDrag = false;

    /// <summary>
    /// A release within 0.35 seconds of the first drag event counts as a fast swipe, provided the
    /// content moved more than 2 units.
    /// </summary>
    float fastSwipeThresholdTime = 0.35f;
    float fastSwipeThresholdDistance = 2;

    [HideInInspector]
    public bool hasDot = false;

    /// <summary>
    /// Must run before any other member is used, because it fills the lists every other method
    /// indexes into. The calls keep their order: SetPagePositions fills listCadres and the zone
    /// maps, GetScenes fills the cameras and scenes that SetUnlockObjectsFromSave uses, and the
    /// texture and key lists are built from listCadres afterwards.
    /// </summary>
    public void Init()
    {
        background = transform.Find("Background").GetComponent<Image>();

        _scrollRectComponent = GetComponent<ScrollRect>();
        _scrollRectRect = GetComponent<RectTransform>();
        _container = _scrollRectComponent.content;

        _pageCount = _container.childCount;

        _horizontal = true;

        // is something currently lerping? (moving to a page)
        _lerp = false;

        listZonesToId = new Dictionary<string, int>();
        listIdToZones = new List<string>();
        listCadres = new List<Transform>();
        listCadreKeys = new List<CadreKey>();
        listTextures = new List<MeshRenderer>();
        SetPagePositions();
        GetScenes();
        SetPageTitleZone();
        SetUnlockObjectsFromSave();
        for (int i = 0; i < listCadres.Count; i++)
        {
            listTextures.Add(listCadres[i].Find("Cadre/RenderFrame").GetComponent<MeshRenderer>());
            listCadreKeys.Add(listCadres[i].GetComponent<CadreKey>());
        }
        RenderAllFrames();

        listZonesToUpdate = new List<string>();
        dicoUpdates = new Dictionary<string, List<string>>();
        dicoUpdates["Base"] = new List<string>();
        dicoUpdates["Chill"] = new List<string>();
        dicoUpdates["Kalei"] = new List<string>();
        dicoUpdates["Secret"] = new List<string>();
        dicoUpdates["Astrolabe"] = new List<string>();
        dicoUpdates["Travel"] = new List<string>();
        dicoUpdates["Spooky"] = new List<string>();
        dicoUpdates["Seaside"] = new List<string>();
        // Sound pattern for revealed objects, picked by an object's position in the reveal queue:
        // positions 0 to 17 cycle through 0,1,2,3,2,1.
        listSoundsUnlockObject = new List<int>() { 0, 1, 2, 3, 2, 1, 0, 1, 2, 3, 2, 1, 0, 1, 2, 3, 2, 1 };
    }

    /// <summary>
    /// Lays the pages side by side one width apart and centres the content. Example with width 1000
    /// and 3 pages: content is 3000 wide at x 1500, children sit at x -1000, 0 and 1000, and the
    /// stored page positions are their negatives, 1000, 0 and -1000, so moving the content to a
    /// stored value centres that page.
    /// </summary>
    void SetPagePositions()
    {
        width = 0;
        float distBtnPage = 0;
        float posForPage = 0;
        float distBtnFirstAndLast = 0;
        float posFirstPage = 0;
        float posLastPage = 0;
        float spaceBetweenPages = 0;
        width = _scrollRectRect.rect.width;
        posForPage = width / 2;
        distBtnFirstAndLast = width * _pageCount;
        _fastSwipeThresholdMaxLimit = width;
        spaceBetweenPages = width;

        Vector2 newWidth = new Vector2(distBtnFirstAndLast, 0);
        _container.sizeDelta = newWidth;
        Vector2 newPos = new Vector2(distBtnFirstAndLast / 2, 0);
        _container.anchoredPosition = newPos;

        _pagePositions.Clear();
        for (int i = 0; i < _pageCount; i++)
        {
            RectTransform child = _container.GetChild(i).GetComponent<RectTransform>();
            Vector2 childPosition = new Vector2(i * width - distBtnFirstAndLast / 2 + posForPage, 0);
            child.anchoredPosition = childPosition;
            _pagePositions.Add(-childPosition);

            listZonesToId[child.name] = i;
            listIdToZones.Add(child.name);

            // Off mobile, pages shrink to a third, so neighbouring frames are visible next to the
            // current one.
            if (!R.get.mobile)
            {
                child.localScale = new Vector3(0.33f, 0.33f, 0.33f);
                child.transform.localPosition = new Vector3(child.transform.localPosition.x, -12.0f, child.transform.localPosition.z);
            }

            // Spooky's y is set after the non-mobile offset, so it ends at -40 on every platform.
            if (child.name == "Spooky")
            {
                child.transform.localPosition = new Vector3(child.transform.localPosition.x, -40.0f + 0, child.transform.localPosition.z);
            }

            child.GetComponent<CadreKey>().Init(R.get.saveManager.listKeyChest[child.name]);
            listCadres.Add(child);
        }

        // Page spacing equals the width, which the swipe threshold and Update's page calculation
        // rely on.
        distanceBetweenCadre = spaceBetweenPages;
    }

    void GetScenes()
    {
        listScenes = new Dictionary<string, Transform>();
        listCamera = new List<Camera>();
        for (int i = 0; i < R.get.contentCadre.GetChildCount(); i++)
        {
            Camera cam = R.get.contentCadre.GetChild(i).Find("Camera").GetComponent<Camera>();
            Transform tr = R.get.contentCadre.GetChild(i).Find("FullScene").Find("Objects");
            listCamera.Add(cam);
            listScenes.Add(R.get.contentCadre.GetChild(i).name, tr);

            // Cameras stay disabled and draw only on explicit Render calls or while a reveal
            // animation enables them.
            cam.enabled = false;
        }
    }

    /// <summary>
    /// Restores each seen object into its scene, then renders every camera once so each frame's
    /// picture shows the restored objects.
    /// </summary>
    void SetUnlockObjectsFromSave()
    {
        foreach (KeyValuePair<int, ObjectBase> entry in R.get.pool.listObjects)
        {
            if (R.get.saveManager.listSeenObjects.Contains(entry.Value.id))
            {
                UnlockObjectCadreFromSave(entry.Value.tags, entry.Value.name);
            }
        }

        for (int i = 0; i < listCamera.Count; i++)
        {
            listCamera[i].Render();
        }
    }

    void RenderAllFrames()
    {
    }
    
    /// <summary>
    /// Starts on page 0 with the palette's background color.
    /// </summary>
    void SetPageTitleZone()
    {
        int indexPage = 0;

        _container.anchoredPosition = _pagePositions[indexPage];
        _currentPage = indexPage;

        background.color = R.get.paletteManager.backgroundColor;
    }

    /// <summary>
    /// Jumps straight to the page named by the current object's tags and renders its camera. Off
    /// mobile the neighbouring pages are on screen too, so their cameras are rendered as well.
    /// </summary>
    void SetPageCurrentZone()
    {
        int indexPage = listZonesToId[R.get.objHolder.currentObject.tags];

        _container.anchoredPosition = _pagePositions[indexPage];
        _currentPage = indexPage;

        background.color = R.get.paletteManager.backgroundColor;


        listCamera[indexPage].Render();
        
        if (!R.get.mobile)
        {
            if (indexPage < listCadres.Count - 1)
            {
                listCamera[indexPage + 1].Render();
            }
            if (indexPage > 0)
            {
                listCamera[indexPage - 1].Render();
            }
        }
    }

    /// <summary>
    /// Animates back to a page without firing the reveal check and without changing _currentPage.
    /// Duration is 0.4 times distance over 200, clamped to 0.3 to 0.5 seconds: a distance of 100
    /// gives 0.2, raised to 0.3; a distance of 300 gives 0.6, lowered to 0.5.
    /// </summary>
    private void LerpBackToCurrentPage(int aPageIndex)
    {
        if (R.get.saveManager.seenTuto < 3)
        {
            return;
        }

        // OnEndDrag may pass one past either end; clamping keeps the index valid.
        aPageIndex = Mathf.Clamp(aPageIndex, 0, _pageCount - 1);
        float distance = Vector3.Distance(_pagePositions[aPageIndex], _container.localPosition) / 200;
        float duration = 0.4f * distance;
        duration = Mathf.Clamp( duration, 0.3f, 0.5f);
        _container.DOLocalMove(_pagePositions[aPageIndex], duration).SetEase(Ease.OutCubic).SetId("CadreTween");
        R.get.uiManager.ShowUnlockMenuCadre(listIdToZones[aPageIndex]);
    }

    /// <summary>
    /// Like LerpToPage but with a fixed 0.25 second tween and a swipe sound.
    /// </summary>
    private void FastLerpToPage(int aPageIndex)
    {
        if (R.get.saveManager.seenTuto < 3)
        {
            return;
        }

        R.get.sound.swipeFrame.Play();

        aPageIndex = Mathf.Clamp(aPageIndex, 0, _pageCount - 1);
        _container.DOLocalMove(_pagePositions[aPageIndex],0.25f).SetEase(Ease.OutCubic).SetId("CadreTween");
        R.get.uiManager.ShowUnlockMenuCadre(listIdToZones[aPageIndex]);
        StartCoroutine(CheckObjectAppears(listIdToZones[aPageIndex]));
        // Writes the clamped index back, so a _currentPage pushed past an end by OnEndDrag is
        // corrected.
        EndLerpOnPage(aPageIndex);
    }

    /// <summary>
    /// Tweens to the page with the distance-based duration, shows that zone's unlock menu, starts
    /// its reveal check and records the page as current.
    /// </summary>
    private void LerpToPage(int aPageIndex)
    {
        if (R.get.saveManager.seenTuto < 3)
        {
            return;
        }

        aPageIndex = Mathf.Clamp(aPageIndex, 0, _pageCount - 1);
        float distance = Vector3.Distance(_pagePositions[aPageIndex], _container.localPosition) / 200;
        float duration = 0.4f * distance;
        duration = Mathf.Clamp(duration, 0.3f, 0.5f);
        _container.DOLocalMove(_pagePositions[aPageIndex], duration).SetEase(Ease.OutCubic).SetId("CadreTween");
        R.get.uiManager.ShowUnlockMenuCadre(listIdToZones[aPageIndex]);
        StartCoroutine(CheckObjectAppears(listIdToZones[aPageIndex]));
        EndLerpOnPage(aPageIndex);
    }

    private void EndLerpOnPage(int aPageIndex)
    {
        _currentPage = aPageIndex;
    }

    #region INTERFACES
    public void OnBeginDrag(PointerEventData aEventData)
    {
        if (R.get.saveManager.seenTuto < 3)
        {
            return;
        }

        // Clearing _dragging makes the next OnDrag treat itself as the start of the gesture.
        _lerp = false;
        _dragging = false;
        hasSetDestinationDrag = false;
    }

    public void OnEndDrag(PointerEventData aEventData)
    {
        if (R.get.saveManager.seenTuto < 3)
        {
            return;
        }

        // Positive difference means the content moved left, so the next page is wanted. Example
        // with width 1000: moving 400 units in 0.5 seconds is not fast but exceeds 1000/3.2 =
        // 312.5, so it is a normal swipe; moving 200 units in 0.2 seconds is a fast swipe; moving
        // 200 units slowly snaps back.
        float difference = _startPosition.x - _container.anchoredPosition.x;

        if (Time.unscaledTime - _timeStamp < fastSwipeThresholdTime &&
                Mathf.Abs(difference) > fastSwipeThresholdDistance &&
                Mathf.Abs(difference) < _fastSwipeThresholdMaxLimit)
        {
            // fast swipe
            if (difference > 0)
            {
                _currentPage++;
                FastLerpToPage(_currentPage);
            }
            else
            {
                _currentPage--;
                FastLerpToPage(_currentPage);
            }
        }
        else if (Mathf.Abs(difference) >= distanceBetweenCadre / 3.2f)
        {
            // normal swipe
            if (difference > 0)
            {
                _currentPage++;
                LerpToPage(_currentPage);
            }
            else
            {
                _currentPage--;
                LerpToPage(_currentPage);
            }
        }
        else
        {
            LerpBackToCurrentPage(_currentPage);
        }

        _dragging = false;
    }

    /// <summary>
    /// The first event stops any running page tween and records the start time and position; the
    /// second event knows the direction and pre-renders the page that will come into view.
    /// </summary>
    public void OnDrag(PointerEventData aEventData)
    {
        if (R.get.saveManager.seenTuto < 3)
        {
            return;
        }

        if (!_dragging)
        {
            DOTween.Kill("CadreTween");
            _dragging = true;
            _timeStamp = Time.unscaledTime;
            _startPosition = _container.anchoredPosition;

            R.get.uiManager.HideUnlockMenuCadre();
        }
        else if (!hasSetDestinationDrag)
        {
            hasSetDestinationDrag = true;
            float difference = _startPosition.x - _container.anchoredPosition.x;

            // Mobile shows one page at a time, so the adjacent page is rendered. Off mobile the
            // adjacent pages were already rendered by SetPageCurrentZone, so the page two away,
            // which becomes visible, is rendered instead.
            if (R.get.mobile)
            {
                if (difference > 0 && _currentPage < listCadres.Count - 1)
                {
                    hasSetDestinationDrag = true;
                    listCamera[_currentPage + 1].Render();
                }
                else if (difference < 0 && _currentPage > 0)
                {
                    hasSetDestinationDrag = true;
                    listCamera[_currentPage - 1].Render();
                }
            } else
            {
                if (difference > 0 && _currentPage < listCadres.Count - 2)
                {
                    hasSetDestinationDrag = true;
                    listCamera[_currentPage + 2].Render();
                }
                else if (difference < 0 && _currentPage > 1)
                {
                    hasSetDestinationDrag = true;
                    listCamera[_currentPage - 2].Render();
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// Runs only once isOn is set, so it does not fight the opening color tweens of
    /// CheckGradientBackground.
    /// </summary>
    void Update()
    {
        if (R.get.saveManager.seenTuto < 3)
        {
            return;
        }

        if (isOn)
        {
            float distBtnFirstAndLast = width * _pageCount;
            float posLastPage = distBtnFirstAndLast / 2;
            float posCurrentPage;
            Vector3 pos = _container.localPosition;
            // Turns the content x into a fractional page. Width 1000, 3 pages: x 1000 gives 1500 -
            // 1000 - 500 = 0, page 0; x 500 gives 500, page 0.5, blending zones 0 and 1 equally.
            posCurrentPage = posLastPage - pos.x - distanceBetweenCadre / 2;

            float floatPage = posCurrentPage / distanceBetweenCadre;
            float excess = floatPage - Mathf.Floor(floatPage);
            int currentFloat = (int)Mathf.Floor(floatPage);
            int nextFloat = currentFloat + 1;

            // For slight overscroll the clamped pair collapses onto an end page. For example,
            // floatPage -0.3 gives indices 0 and 0, so the color stays that zone's color.
            currentFloat = Mathf.Max(currentFloat, 0);
            nextFloat = Mathf.Min(nextFloat, (_pageCount-1));

            Color currentSkybox = R.get.paletteManager.listColorZones[listIdToZones[currentFloat]];
            Color nextSkybox = R.get.paletteManager.listColorZones[listIdToZones[nextFloat]];

            background.color = Color.Lerp(currentSkybox, nextSkybox, excess);
            cutoutMat.SetColor("_Color", Color.Lerp(currentSkybox, nextSkybox, excess));

            for (int i = 0; i < listCadreKeys.Count; i++)
            {
                // Frames within 0.35 pages of centre are clear and may turn. Beyond that, alpha
                // rises linearly, reaching 0.8 at 0.75 pages: at 0.55 the factor is 0.5, giving
                // alpha 0.4.
                if (Mathf.Abs(floatPage - i) < 0.35f)
                {
                    listCadreKeys[i].SetFadeColor(background.color.WithAlpha(0.0f));
                    listCadreKeys[i].AllowTurn2();
                }
                else
                {
                    float factor = (Mathf.Abs(floatPage - i) - 0.35f) / 0.40f;
                    factor = Mathf.Min(factor, 1);
                    factor = Mathf.Max(factor, 0);
                    listCadreKeys[i].SetFadeColor(background.color.WithAlpha(0.8f * factor));
                    listCadreKeys[i].FreezeTurn2();
                }
            }
        }
    }

    /// <summary>
    /// Stops Update's blending, hands the blended color to the palette, and fades it back to the
    /// saved palette color 0.5 seconds later. The menu slides down to y -1800, and EndHide frees
    /// the render textures after the slide.
    /// </summary>
    public void HideMenuCadre()
    {
        isOn = false;
        Color bgColor = R.get.paletteManager.backgroundColor;
        R.get.paletteManager.ForceBackgroundColor(background.color);
        DOVirtual.DelayedCall(0.50f, () => {
            R.get.paletteManager.FadeBackgroundTo(bgColor);
        });

        transform.DOLocalMoveY(-1800, 0.35f).SetEase(Ease.InQuart).SetDelay(0.2f).OnComplete(EndHide);

        for (int i = 0; i < listCadres.Count; i++)
        {
            listCadreKeys[i].Reset();
        }
    }

    void EndHide()
    {
        for (int i = 0; i < listCadres.Count; i++)
        {
            listTextures[i].sharedMaterial.mainTexture = null;
            listCamera[i].targetTexture = null;
        }
        R.get.ReleaseRenderTextureAll();
    }

    /// <summary>
    /// Render textures are created before they are assigned below. Mobile gets only two: even pages
    /// share the first and odd pages the second, so the current page and its neighbour never share
    /// one.
    /// </summary>
    public void ShowMenuCadre()
    {
        if (R.get.mobile)
        {
            R.get.CreateRenderTexture(2);
        } else
        {
            R.get.CreateRenderTexture(listCadres.Count);
        }

        // Before tutorial step 2, Base's real objects are swapped for sprite placeholders, and
        // scrolling is disabled until TutoAnimCadre finishes.
        if (R.get.saveManager.seenTuto < 2)
        {
            listScenes["Base"].Find("Phone").transform.gameObject.SetActive(false);
            listScenes["Base"].Find("SpritePhone").gameObject.SetActive(true);

            if (R.get.saveManager.CheckSeenObject(R.get.getID["Bowl"]))
            {
                listScenes["Base"].Find("Bowl").transform.gameObject.SetActive(false);
                listScenes["Base"].Find("SpriteBowl").gameObject.SetActive(true);
            }

            if (R.get.saveManager.CheckSeenObject(R.get.getID["Pan"]))
            {
                listScenes["Base"].Find("Pan").transform.gameObject.SetActive(false);
                listScenes["Base"].Find("SpritePan").gameObject.SetActive(true);
            }

            _scrollRectComponent.enabled = false;
            StartCoroutine("TutoAnimCadre");
        }

        if (R.get.mobile)
        {
            for (int i = 0; i < listCadres.Count; i++)
            {
                if (i % 2 == 0)
                {
                    listTextures[i].sharedMaterial.mainTexture = R.get.listRenderTex[0];
                    listCamera[i].targetTexture = R.get.listRenderTex[0];
                } else
                {
                    listTextures[i].sharedMaterial.mainTexture = R.get.listRenderTex[1];
                    listCamera[i].targetTexture = R.get.listRenderTex[1];
                }
            }
        } else
        {
            for (int i = 0; i < listCadres.Count; i++)
            {
                listTextures[i].sharedMaterial.mainTexture = R.get.listRenderTex[i];
                listCamera[i].targetTexture = R.get.listRenderTex[i];
            }
        }

        listZonesToUpdate = new List<string>();
        SetPageCurrentZone();

        // Each frame hops up 35 to 40 units and drops back, with slightly random durations and
        // delays. Every key starts faded and frozen, then the current page's key is cleared and
        // allowed to turn.
        for (int i = 0; i < listCadres.Count; i++)
        {
            float ranx = UnityEngine.Random.Range(0.95f, 1.05f);
            float ranDelay = UnityEngine.Random.Range(0.0f, 0.08f) ;
            float ypos = listCadres[i].localPosition.y;
            listCadres[i].DOLocalMoveY(ypos + 35f + UnityEngine.Random.Range(0.0f, 5.0f), 0.3f*ranx).SetDelay(0.1f + ranDelay).SetEase(Ease.OutSine);
            listCadres[i].DOLocalMoveY(ypos, 0.25f * ranx).SetDelay(0.3f * ranx + 0.1f + ranDelay).SetEase(Ease.InOutSine);
            listCadreKeys[i].Show();
            listCadreKeys[i].SetFadeColor(background.color.WithAlpha(0.8f));
            listCadreKeys[i].FreezeTurn2();
            if (R.get.saveManager.CheckZoneComplete(listCadres[i].name))
            {
                listCadreKeys[i].SetComplete();
            }
        }
        listCadreKeys[_currentPage].SetFadeColor(background.color.WithAlpha(0.0f));
        listCadreKeys[_currentPage].AllowTurn2();

        transform.DOLocalMoveY(0, 0.45f).SetDelay(0.1f).SetEase(Ease.OutCubic);
        // The color check runs at 0.35 seconds, during the slide in; the reveal check runs at 0.45
        // seconds, after it.
        DOVirtual.DelayedCall(0.35f, CheckGradientBackground);
        DOVirtual.DelayedCall(0.45f, DelayedCheckAppear);
    }

    void DelayedCheckAppear()
    {
        StartCoroutine(CheckObjectAppears(listIdToZones[_currentPage]));
    }

    /// <summary>
    /// When the zone color differs from the palette background, the background and cutout material
    /// tween to it, and Update is enabled when a tween completes. When the colors match, Update is
    /// enabled at once.
    /// </summary>
    void CheckGradientBackground()
    {
        Color currentSkybox = R.get.paletteManager.listColorZones[listIdToZones[_currentPage]];
        if (currentSkybox != R.get.paletteManager.backgroundColor)
        {
            background.DOColor(currentSkybox, 0.25f).OnComplete(SetOn);
            for (int i = 0; i < listCadres.Count; i++)
            {
                if (i != _currentPage)
                {
                    listCadreKeys[i].FadeToColor(currentSkybox.WithAlpha(0.8f));
                    listCadreKeys[i].FreezeTurn2();
                }
            }
            cutoutMat.DOColor(currentSkybox, 0.25f).OnComplete(SetOn);
        } else
        {
            SetOn();
        }
    }

    void SetOn()
    {
        isOn = true;
    }

    /// <summary>
    /// Ignores the four non-scene zones and queues nothing before tutorial step 2; otherwise the
    /// name waits in the zone's queue until that page is reached.
    /// </summary>
    public void UnlockObjectCadre(string zone, string nameObject)
    {
        if (zone == "None" || zone == "Title" || zone == "Occult" || zone == "OSEF")
        {
            return;
        }

        if (R.get.saveManager.seenTuto >= 2)
        {
            dicoUpdates[zone].Add(nameObject);
        }
    }

    /// <summary>
    /// Shows the object and hides its "Sprite"-prefixed placeholder; both children must exist in
    /// the zone's scene.
    /// </summary>
    void UnlockObjectCadreFromSave(string zone, string nameObject)
    {
        if (zone == "None" || zone == "Title" || zone == "Occult" || zone == "OSEF")
        {
            return;
        }

        listScenes[zone].Find(nameObject).gameObject.SetActive(true);
        listScenes[zone].Find("Sprite" + nameObject).gameObject.SetActive(false);
    }

    public void ResetAllCadres()
    {
        foreach (KeyValuePair<string, Transform> entry in listScenes)
        {
        }
    }

    /// <summary>
    /// Tutorial reveal on the Base page: camera 0 is enabled so it renders every frame while
    /// objects grow from zero scale to their stored scale. Bowl and Pan appear only if already
    /// seen, and their placeholders are hidden after the growth. Tutorial progress is then set to
    /// 2, the camera is disabled and scrolling is restored.
    /// </summary>
    IEnumerator TutoAnimCadre()
    {
        yield return new WaitForSeconds(1.5f);
        listCamera[0].enabled = true;

        Transform phone = listScenes["Base"].Find("Phone");
        Transform bowl = listScenes["Base"].Find("Bowl");
        Transform pan = listScenes["Base"].Find("Pan");

        phone.gameObject.SetActive(true);
        Vector3 scalePhone = phone.localScale;
        phone.localScale = Vector3.zero;
        phone.transform.DOScale(scalePhone, 0.4f).SetEase(Ease.OutQuad);
        R.get.sound.openLocket.Play();

        bool okBowl = false;
        if (R.get.saveManager.CheckSeenObject(R.get.getID["Bowl"]))
        {
            bowl.gameObject.SetActive(true);
            Vector3 scaleBowl = bowl.localScale;
            bowl.localScale = Vector3.zero;
            bowl.transform.DOScale(scaleBowl, 0.4f).SetEase(Ease.OutQuad).SetDelay(0.35f);
            okBowl = true;
            yield return new WaitForSeconds(0.15f);
            R.get.sound.closeLocket.Play();
        }

        bool okPan = false;
        if (R.get.saveManager.CheckSeenObject(R.get.getID["Pan"]))
        {
            pan.gameObject.SetActive(true);
            Vector3 scalePan = pan.localScale;
            pan.localScale = Vector3.zero;
            pan.transform.DOScale(scalePan, 0.4f).SetEase(Ease.OutQuad).SetDelay(0.35f);
            okPan = true;
            yield return new WaitForSeconds(0.15f);
            R.get.sound.zoomLocket.Play();
        }

        yield return new WaitForSeconds(0.15f);
        listScenes["Base"].Find("SpritePhone").gameObject.SetActive(false);

        yield return new WaitForSeconds(0.55f);
        if (okBowl)
        {
            listScenes["Base"].Find("SpriteBowl").gameObject.SetActive(false);
        }
        if (okPan)
        {
            listScenes["Base"].Find("SpritePan").gameObject.SetActive(false);
        }

        yield return new WaitForSeconds(0.4f);

        R.get.saveManager.TutoProgress(2);
        listCamera[0].enabled = false;

        listCadreKeys[0].StartCoroutine("TapIconCadre");
        _scrollRectComponent.enabled = true;
    }

    /// <summary>
    /// Stops the tutorial animation on the first key, moves tutorial progress to 3 and reopens the
    /// menu.
    /// </summary>
    public void StopAllTutoCadres()
    {
        for (int i = 0; i < listCadres.Count; i++)
        {
            listCadreKeys[0].StopAnimTuto();
        }

        R.get.saveManager.TutoProgress(3);
        R.get.tutoHelpers.reset();
        R.get.uiManager.ShowCadreMenu();
    }

    /// <summary>
    /// Waits 0.1 seconds, then reveals each queued object of the zone one by one, 0.25 seconds
    /// apart. Each object scales up from zero while the zone camera is enabled, and its placeholder
    /// is hidden after the wait. An empty queue ends the check without enabling the camera.
    /// </summary>
    IEnumerator CheckObjectAppears(string zone)
    {
        yield return new WaitForSeconds(0.1f);

        // the objects to show are taken at once, so that another check of the zone shows them only once
        List<string> updates = dicoUpdates[zone];
        dicoUpdates[zone] = new List<string>();
        if (updates.Count == 0)
        {
            yield break;
        }

        listCamera[listZonesToId[zone]].enabled = true;

        for (int i = 0; i < updates.Count; i++)
        {
            Transform obj = listScenes[zone].Find(updates[i]);
            obj.gameObject.SetActive(true);
            Vector3 scale = obj.localScale;
            obj.localScale = Vector3.zero;
            obj.transform.DOScale(scale, 0.38f).SetEase(Ease.OutQuad);

            switch (listSoundsUnlockObject[i])
            {
                case 0:
                    R.get.sound.closeLocket.Play();
                    break;
                case 1:
                    R.get.sound.quitZoomLocket.Play();
                    break;
                case 2:
                    R.get.sound.zoomLocket.Play();
                    break;
                case 3:
                    R.get.sound.openLocket.Play();
                    break;
                default:
                    break;
            }

            yield return new WaitForSeconds(0.25f);
            listScenes[zone].Find("Sprite" + updates[i]).gameObject.SetActive(false);
        }

        yield return new WaitForSeconds(0.1f);
        listCamera[listZonesToId[zone]].enabled = false;
    }
}
