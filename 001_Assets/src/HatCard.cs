/*
 * A card on a Hat that opens when clicked. OnMouseDown arms a click, Update disarms it if the
 * pointer moves more than 5 pixels, and OnMouseUp forwards it to the parent Hat only when not on
 * the map and okClick is set. okClick clears on each click and returns only when Hide or GoMap
 * finishes. Show and Hide tween the card between its stored rest pose and a raised pose, tagged
 * "TweenCardHat" so GoMap can cancel them. Init must run before Reset or any tween, to cache the
 * Hat and the rest pose.
 */
using UnityEngine;
using DG.Tweening;

public class HatCard : MonoBehaviour
{
    bool okClick;
    bool okClick2;
    private bool okAnyClick;
    Hat hat;
    Vector3 initAngle;
    Vector3 initPos;

    Vector3 mouseDownPosition;

    public void Init()
    {
        hat = transform.parent.GetComponent<Hat>();
        initAngle = transform.localRotation.eulerAngles;
        initPos = transform.localPosition;
    }

    void OnMouseDown()
    {
        okAnyClick = true;
        mouseDownPosition = Input.mousePosition;
    }

    public void Reset()
    {
        okClick = true;
        okClick2 = false;
        transform.localPosition = initPos;
        transform.localRotation = Quaternion.Euler(initAngle);
        transform.localScale = Vector3.one;
    }

    protected virtual void OnMouseUp()
    {
        if (R.get.objHolder.currentObject.onMap) return;

        if (!okAnyClick) return;

        if (okClick)
        {
            OnClick();
        }
    }

    void OnClick()
    {
        okClick = false;
        hat.ClickCard();

    }

    public void Show()
    {
        transform.DOLocalMove(new Vector3(-1.47f, -0.21f, 1.16f), .5f).SetEase(Ease.OutQuart).SetDelay(0.2f).SetId("TweenCardHat");
        // Starts at 0.5 s while the first move still runs until 0.7 s, so the card bends from one
        // path into the next.
        transform.DOLocalMove(new Vector3(-2.44f, -1.06f, 1.19f), .6f).SetEase(Ease.OutSine).SetDelay(0.5f).SetId("TweenCardHat");
        transform.DOLocalRotate(new Vector3(35, -42, -46), 0.6f).SetEase(Ease.OutSine).SetDelay(0.5f).SetId("TweenCardHat");
        transform.DOScale(6, 0.5f).SetEase(Ease.OutQuart).SetDelay(0.6f).OnComplete(AllowClick2).SetId("TweenCardHat");

    }
    void AllowClick()
    {
        okClick = true;
    }
    void AllowClickFromMap()
    {
        okClick = true;
    }
    void AllowClick2()
    {
        okClick2 = true;
    }
    public void Hide()
    {
        okClick2 = false;
        hat.PlayInteractionSound2();
        transform.DOLocalMove(new Vector3(-1.47f, -0.21f, 1.16f), .5f).SetEase(Ease.OutSine).SetDelay(0.15f).SetId("TweenCardHat");
        transform.DOLocalRotate(initAngle, .5f).SetEase(Ease.OutSine).SetDelay(0.15f).SetId("TweenCardHat");
        transform.DOScale(1, 0.42f).SetEase(Ease.OutQuart).SetDelay(0.15f).SetId("TweenCardHat");
        // Starts at 0.65 s, right after the 0.5 s move delayed by 0.15 s, and re-enables clicks
        // only once the card is home.
        transform.DOLocalMove(initPos, .4f).SetEase(Ease.OutQuart).SetDelay(0.65f).OnComplete(AllowClick).SetId("TweenCardHat");
    }
    public void GoMap()
    {
        okClick2 = false;
        // Killing without completing skips the OnComplete of Show or Hide, so okClick is set only
        // by the quick return below.
        DOTween.Kill("TweenCardHat");

        transform.DOLocalRotate(initAngle, 0.15f).SetEase(Ease.OutSine);
        transform.DOScale(1, 0.1f).SetEase(Ease.OutQuart);
        transform.DOLocalMove(initPos, .1f).SetEase(Ease.OutQuart).OnComplete(AllowClickFromMap);
    }

    private void Update()
    {
        // mouseDownPosition is in screen pixels; moving more than 5 of them since the press turns
        // it into a drag, not a click.
        if (Vector3.Distance(mouseDownPosition, Input.mousePosition) > 5) okAnyClick = false;
    }
}
