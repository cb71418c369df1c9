/*
 * Toggles the rocket's ladder between lowered and raised on each click, sliding and squashing it
 * with tweens and playing the matching Moon sound. Init must run first to store the Moon and find
 * the ladder child.
 */
using DG.Tweening;
using UnityEngine;

public class MoonRocket : MonoBehaviour
{
    Transform ladder;
    bool isUp;

    Moon refMoon;
    #region

    public void Init(Moon moon)
    {
        refMoon = moon;
        ladder = transform.Find("ladderCont/ladder");
    }
    #endregion
    #region
    /// <summary>
    /// isUp starts false, so the first click raises the ladder, moving it to local x -1.75 and
    /// shrinking its x scale to 0.37.
    /// </summary>
    protected void OnMouseDown()
    {
        if (isUp)
        {
            isUp = false;
            ladder.DOLocalMoveX(0, 0.35f).SetEase(Ease.OutQuad);
            ladder.DOScale(new Vector3(0.72f, 0.72f, 0.72f), 0.35f).SetEase(Ease.OutQuad);
            refMoon.PlaySoundLadderDown();
        }
        else
        {
            isUp = true;
            ladder.DOLocalMoveX(-1.75f, 0.35f).SetEase(Ease.InQuad);
            ladder.DOScale(new Vector3(0.37f, 0.72f, 0.72f), 0.35f).SetEase(Ease.InQuad);
            refMoon.PlaySoundLadderUp();
        }
    }
    #endregion
}
