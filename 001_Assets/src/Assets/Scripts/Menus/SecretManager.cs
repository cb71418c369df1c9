/*
 * Collects the locket and card secrets under two containers into dictionaries keyed by child name,
 * places each one from a mobile or desktop layout holder, and animates the secret menu in and out
 * with DOTween. Init must run before Show or Hide, because they use the containers and background
 * it looks up. On mobile only one category is on screen at a time, chosen by currentCat and
 * switched by GoCards or GoLockets; on desktop both are shown together. The delayed calls tagged
 * "ShowSecretMenu" and "HideSecretMenu" let Hide and Show cancel each other's pending step.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SecretManager : MonoBehaviour
{

    /// <summary>
    /// Keyed by the locket's GameObject name, which must match a child of the same name in the
    /// layout holder.
    /// </summary>
    [HideInInspector]
    public Dictionary<string, LocketSecret> listLockets;
    [HideInInspector]
    public Dictionary<string, CardSecret> listCards;
    /// <summary>
    /// Set while one secret is zoomed; QuitZoom needs it non-null and clears it.
    /// </summary>
    [HideInInspector]
    public DisplaySecret secretZoom;
    Image background;
    [HideInInspector]
    public bool hasDot, fromFeedback;
    RectTransform rectBackground;
    Transform cont, cardCont;
    /// <summary>
    /// 0 means lockets, any other value means cards; only mobile paths read it.
    /// </summary>
    [HideInInspector]
    public int currentCat = 0;
    public Sprite backgroundDesktop, backgroundMobile;

    public void Init()
    {
        cont = transform.Find("Container");
        cardCont = transform.Find("ContainerCards");

        rectBackground = GetComponent<RectTransform>();

        background = transform.GetComponent<Image>();

        listLockets = new Dictionary<string, LocketSecret>();
        // Dictionary.Add throws on a repeated key, so two children with the same name would abort
        // Init.
        for (int i = 0; i < cont.childCount; i++)
        {
            LocketSecret s = cont.GetChild(i).GetComponent<LocketSecret>();
            listLockets.Add(cont.GetChild(i).name, s);
        }
        listCards = new Dictionary<string, CardSecret>();
        for (int i = 0; i < cardCont.childCount; i++)
        {
            CardSecret s = cardCont.GetChild(i).GetComponent<CardSecret>();
            listCards.Add(cardCont.GetChild(i).name, s);
        }
        PlaceLocketsAndCards();

        currentCat = 0;
    }

    void PlaceLocketsAndCards()
    {
        Transform holder;

        // Mobile gets a square background, larger on iphoneX; desktop height depends on reso1610.
        if (R.get.mobile)
        {
            background.sprite = backgroundMobile;
            
            if (R.get.iphoneX)
                rectBackground.sizeDelta = new Vector2(1186f, 1186f);
            else
                rectBackground.sizeDelta = new Vector2(1024f, 1024f);

            holder = transform.Find("HolderMobile");

            transform.Find("HolderDesktop").gameObject.SetActive(false);
        }
        else
        {
            background.sprite = backgroundDesktop;
            if (R.get.reso1610)
                rectBackground.sizeDelta = new Vector2(1320f, 802f);
            else
                rectBackground.sizeDelta = new Vector2(1320f, 768f);

            background.sprite = backgroundDesktop;

            holder = transform.Find("HolderDesktop");

            transform.Find("HolderMobile").gameObject.SetActive(false);
        }

        // Each secret copies the world pose of its same-named holder child; if that child is
        // missing, Find returns null and this line throws.
        foreach (KeyValuePair<string, LocketSecret> s in listLockets)
        {
            s.Value.transform.position = holder.Find(s.Key).position;
            s.Value.transform.localScale = holder.Find(s.Key).localScale;
            s.Value.transform.rotation = holder.Find(s.Key).rotation;
            s.Value.Init();
        }
        foreach (KeyValuePair<string, CardSecret> s in listCards)
        {
            s.Value.transform.position = holder.Find(s.Key).position;
            s.Value.transform.localScale = holder.Find(s.Key).localScale;
            s.Value.transform.rotation = holder.Find(s.Key).rotation;
            s.Value.Init();
        }

        // The holder only supplies poses, so it is hidden once they are copied.
        holder.gameObject.SetActive(false);
    }

    public void SetCurrentCat(int cat)
    {
        currentCat = cat;
    }

    public void Show()
    {
        // Only the desktop size is reapplied here; the mobile size is set once in
        // PlaceLocketsAndCards.
        if (!R.get.mobile)
        {
            if (R.get.reso1610)
                rectBackground.sizeDelta = new Vector2(1320f, 802f);
            else
                rectBackground.sizeDelta = new Vector2(1320f, 768f);
        }

        // Killing "HideSecretMenu" stops a pending EndHide from a recent Hide from pushing the
        // menu back off-screen mid-show.
        StartCoroutine("_Show");
        DOTween.Kill("HideSecretMenu");
        R.get.uiManager.HideDotSecret();
    }

    IEnumerator _Show()
    {
        // Containers start 1800 units below and slide up; EndHide had reset them to y 0.
        cont.localPosition = new Vector3(0f, -1800f, -30f);
        cardCont.localPosition = new Vector3(0f, -1800f, -30f);

        transform.localPosition = Vector3.zero;
        background.DOColor(Color.white, 0.25f).SetDelay(0.15f);

        // Hide releases every render texture again with ReleaseRenderTextureAll.
        if (R.get.saveManager.CheckIfAnySecrets())
        {
            R.get.CreateRenderTexture(1);
        }

        if (R.get.mobile)
        {
            if (currentCat == 0)
            {
                // The coroutine waits the same 0.25s as this yield, so the items' show tweens
                // start with the container slide.
                StartCoroutine("ShowLocketsWithDelay");
                yield return new WaitForSeconds(0.25f);
                cont.DOLocalMoveY(0f, 0.45f).SetEase(Ease.OutBack).SetDelay(0.1f);
            }
            else
            {
                StartCoroutine("ShowCardsWithDelay");
                yield return new WaitForSeconds(0.25f);
                cardCont.DOLocalMoveY(0f, 0.45f).SetEase(Ease.OutBack).SetDelay(0.1f);
            }
        }
        else
        {
            StartCoroutine("ShowLocketsWithDelay");
            StartCoroutine("ShowCardsWithDelay");
            yield return new WaitForSeconds(0.25f);
            cont.DOLocalMoveY(0f, 0.45f).SetEase(Ease.OutBack).SetDelay(0.1f);
            cardCont.DOLocalMoveY(0f, 0.45f).SetEase(Ease.OutBack).SetDelay(0.1f);
        }
                
        // This runs after the 0.25s wait, so discovered secrets open about 1s after Show.
        DOVirtual.DelayedCall(.75f, OpenSecrets).SetId("ShowSecretMenu");
    }

    /// <summary>
    /// Opens only the category that is visible: both on desktop, one on mobile.
    /// </summary>
    void OpenSecrets()
    {
        if (R.get.mobile)
        {
            if (currentCat == 0)
            {
                foreach(KeyValuePair<string, LocketSecret> s in listLockets)
                {
                    s.Value.OpenIfDiscovered();
                }
            }
            else
            {
                foreach (KeyValuePair<string, CardSecret> s in listCards)
                {
                    s.Value.TurnIfDiscovered();
                }
            }
        }
        else
        {
            foreach (KeyValuePair<string, LocketSecret> s in listLockets)
            {
                s.Value.OpenIfDiscovered();
            }
            foreach (KeyValuePair<string, CardSecret> s in listCards)
            {
                s.Value.TurnIfDiscovered();
            }
        }
    }
    /// <summary>
    /// currentCat is set last, but OpenSecrets runs 1s later, so it already sees cards.
    /// </summary>
    public void GoCards()
    {
        HideLockets();
        StartCoroutine("ShowCardsWithDelay");
        cont.DOLocalMoveY(-1800f, 0.35f).SetEase(Ease.InBack).SetDelay(0.15f);
        cardCont.DOLocalMoveY(0f, 0.45f).SetEase(Ease.OutBack).SetDelay(0.25f);
        DOVirtual.DelayedCall(1f, OpenSecrets).SetId("ShowSecretMenu");
        currentCat = 1;
    }
    public void GoLockets()
    {
        HideCards();
        StartCoroutine("ShowLocketsWithDelay");
        cardCont.DOLocalMoveY(-1800f, 0.35f).SetEase(Ease.InBack).SetDelay(0.15f);
        cont.DOLocalMoveY(0f, 0.45f).SetEase(Ease.OutBack).SetDelay(0.25f);
        DOVirtual.DelayedCall(1f, OpenSecrets).SetId("ShowSecretMenu");
        currentCat = 0;
    }

    IEnumerator ShowLocketsWithDelay()
    {
        yield return new WaitForSeconds(0.25f);
        ShowLockets();
    }
    IEnumerator ShowCardsWithDelay()
    {
        yield return new WaitForSeconds(0.25f);
        ShowCards();
    }

    public void ShowLockets()
    {
        foreach (KeyValuePair<string, LocketSecret> s in listLockets)
        {
            s.Value.ShowTween();
        }
    }
    public void ShowCards()
    {
        foreach (KeyValuePair<string, CardSecret> s in listCards)
        {
            s.Value.ShowTween();
        }
    }

    /// <summary>
    /// Returns true if at least one locket was open; every locket gets HideTween either way.
    /// </summary>
    public bool HideLockets()
    {
        bool hasClosed = false;
        foreach (KeyValuePair<string, LocketSecret> s in listLockets)
        {
            if (s.Value.isOpen)
            {
                hasClosed = true;
                s.Value.Close();
            }
            s.Value.HideTween();
        }
        return hasClosed;
    }
    public bool HideCards()
    {
        bool hasClosed = false;
        foreach (KeyValuePair<string, CardSecret> s in listCards)
        {
            if (s.Value.isTurned)
            {
                hasClosed = true;
                s.Value.TurnBack();
            }
            s.Value.HideTween();
        }
        return hasClosed;
    }

    /// <summary>
    /// Returns whether any secret had to be closed or turned back.
    /// </summary>
    public bool Hide()
    {
        R.get.objHolder.currentObject.UnmuteClipTemp();
        R.get.sound.FadeLoopOut(R.get.sound.loopSecretMenu);
        StopAllCoroutines();
        DOTween.Kill("ShowSecretMenu");

        bool hasClosed;
        if (R.get.mobile)
        {
            if (currentCat == 0)
            {
                hasClosed = HideLockets();
            }
            else
            {
                hasClosed = HideCards();
            }
        }
        else
        {
            hasClosed = HideLockets();
            // HideCards comes first in the || so it still runs when lockets already set hasClosed.
            hasClosed = HideCards() || hasClosed;
        }
        background.DOColor(Color.clear, 0.2f).SetDelay(0.5f);

        cont.DOLocalMoveY(-1800f, 0.35f).SetEase(Ease.InBack).SetDelay(0.15f);
        cardCont.DOLocalMoveY(-1800f, 0.35f).SetEase(Ease.InBack).SetDelay(0.15f);

        // Containers finish at 0.15 + 0.35 = 0.5s and the background fade at 0.5 + 0.2 = 0.7s, so
        // EndHide at 0.75s runs after both.
        DOVirtual.DelayedCall(0.75f, EndHide).SetId("HideSecretMenu");

        R.get.ReleaseRenderTextureAll();
        return hasClosed;
    }

    void EndHide()
    {
        // Parks the whole menu 1800 below and returns the containers to y 0; _Show moves them down
        // again before sliding.
        transform.localPosition = new Vector3(0f, -1800f, 0f);
        cont.localPosition = new Vector3(0f, 0f, -30f);
        cardCont.localPosition = new Vector3(0f, 0f, -30f);
    }

    /// <summary>
    /// Every secret except the zoomed one gets ShowZoom after 0.12s; the zoomed one leaves zoom
    /// through its own QuitZoom.
    /// </summary>
    public void QuitZoom()
    {
        foreach (KeyValuePair<string, LocketSecret> s in listLockets)
        {
            if (s.Value != secretZoom)
            {
                DOVirtual.DelayedCall(0.12f, s.Value.ShowZoom);
            }
        }
        foreach (KeyValuePair<string, CardSecret> s in listCards)
        {
            if (s.Value != secretZoom)
            {
                DOVirtual.DelayedCall(0.12f, s.Value.ShowZoom);
            }
        }

        // Any typeSecret other than "locket" is treated as a card.
        if (secretZoom.typeSecret == "locket")
        {
            (secretZoom as LocketSecret).QuitZoom();
        }
        else
        {
            (secretZoom as CardSecret).QuitZoom();
        }

        secretZoom = null;
    }
}
