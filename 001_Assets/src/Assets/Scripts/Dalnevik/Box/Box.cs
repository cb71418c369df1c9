/*
 * Runs a lockable box whose clicks move through three stages. While the saved "Box" secret count
 * is 0, a click shakes the locket. Once the count is at least 1, the first click plays a one-time
 * chain: AnimBox1, AnimBox2, AnimBox3, then EndAnimBox turns the box, flies a key in and out, and
 * sets okKey. Later clicks toggle the box open or closed by sliding its halves and growing or
 * shrinking the lys flower. Most tweens share the id "boxTween" so each toggle kills the previous
 * ones, and OnRemove resets the pose and re-allows object switching.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using static R;

public class Box : ObjectBase
{
    bool open;
    /// <summary>
    /// Set when the unlock chain starts; only Init sets it back to false, so the key animation
    /// plays once per Init.
    /// </summary>
    bool hasDoneKey;
    /// <summary>
    /// Becomes true only when EndAnimBox finishes, so clicks made while the key animation is
    /// playing do nothing.
    /// </summary>
    bool okKey;
    /// <summary>
    /// Guards ActivateJewels so the growth animation cannot restart while the flower is already
    /// shown.
    /// </summary>
    bool hasActivatedJewels;

    Transform boxTop;
    Transform boxBottom;
    Transform key;

    AudioSource interactionClipLocked;
    AudioSource interactionClipUnlocking;
    AudioSource interactionClipOpening;
    AudioSource interactionClipClosing;

    Transform locket;
    Transform lys;
    /// <summary>
    /// Only the x component is kept and reapplied uniformly; for example, base x 2 gives scale 1
    /// when folded and 2 when grown.
    /// </summary>
    float lysBaseScale;
    Vector3 lysBaseRot;

    /// <summary>
    /// Each petal maps to its rest rotation, which serves as the target of the settle tweens in
    /// ActivateJewels.
    /// </summary>
    Dictionary<Transform, Vector3> lysPetals = new Dictionary<Transform, Vector3>();
    Dictionary<Transform, Vector3> leafs = new Dictionary<Transform, Vector3>();
    Dictionary<Transform, Vector3> leafsScale = new Dictionary<Transform, Vector3>();

    public override void Init(ObjectData _objectData)
    {
        base.Init(_objectData);

        // Rest rotations are captured before any change; if a path is missing, Find returns null
        // and Dictionary.Add throws.
        lysPetals.Add(transform.Find("roundBox/roundBox_bottom/lys/lys_base/lys_highpetal1"), transform.Find("roundBox/roundBox_bottom/lys/lys_base/lys_highpetal1").localEulerAngles);
        lysPetals.Add(transform.Find("roundBox/roundBox_bottom/lys/lys_base/lys_highpetal2"), transform.Find("roundBox/roundBox_bottom/lys/lys_base/lys_highpetal2").localEulerAngles);
        lysPetals.Add(transform.Find("roundBox/roundBox_bottom/lys/lys_base/lys_highpetal3"), transform.Find("roundBox/roundBox_bottom/lys/lys_base/lys_highpetal3").localEulerAngles);
        lysPetals.Add(transform.Find("roundBox/roundBox_bottom/lys/lys_base/lys_lowpetal1"), transform.Find("roundBox/roundBox_bottom/lys/lys_base/lys_lowpetal1").localEulerAngles);
        lysPetals.Add(transform.Find("roundBox/roundBox_bottom/lys/lys_base/lys_lowpetal2"), transform.Find("roundBox/roundBox_bottom/lys/lys_base/lys_lowpetal2").localEulerAngles);
        lysPetals.Add(transform.Find("roundBox/roundBox_bottom/lys/lys_base/lys_lowpetal3"), transform.Find("roundBox/roundBox_bottom/lys/lys_base/lys_lowpetal3").localEulerAngles);

        Transform leafsParent = transform.Find("roundBox/roundBox_bottom/lys/leafs");
        // Leaves are read as every direct child of "leafs", with rest rotation and scale saved in
        // two parallel maps under the same key.
        for (int i = 0; i < leafsParent.childCount; i++)
        {
            leafs.Add(leafsParent.GetChild(i), leafsParent.GetChild(i).localEulerAngles);
            leafsScale.Add(leafsParent.GetChild(i), leafsParent.GetChild(i).localScale);
        }
        lys = transform.Find("roundBox/roundBox_bottom/lys");
        lysBaseScale = lys.localScale.x;
        lysBaseRot = lys.localEulerAngles;

        // The base values are read first so they keep the rest pose; the flower then starts folded
        // at half scale and tilted -25° about its local z axis.
        lys.localScale = Vector3.one * 0.5f * lysBaseScale;
        lys.Rotate(-25 * Vector3.forward, Space.Self);

        boxTop = transform.Find("roundBox/roundBox_top");
        boxBottom = transform.Find("roundBox/roundBox_bottom");
        key = transform.Find("roundBox/roundBox_top/Object/key");

        interactionClipLocked = R.get.sound.Get(name, 3);
        interactionClipUnlocking = R.get.sound.Get(name, 4);
        interactionClipOpening = R.get.sound.Get(name, 5);
        interactionClipClosing = R.get.sound.Get(name, 6);

        locket = transform.Find("roundBox/roundBox_top/Object");

        hasDoneKey = false;
        okKey = false;
    }

    protected override void OnClick()
    {
        base.OnClick();

        if (!hasDoneKey)
        {
            // The indexer throws KeyNotFoundException if no "Box" entry is saved.
            if (R.get.saveManager.listSecrets["Box"] >= 1)
            {
                hasDoneKey = true;
                AnimBox1();
                interactionClipUnlocking.Play();
            }
            else
            {
                // Killing the previous shake and zeroing the rotation makes repeated clicks
                // restart the shake instead of stacking it.
                DOTween.Kill("BoxLocketLocked");
                locket.localRotation = Quaternion.Euler(Vector3.zero);
                // Four yoyo loops of 0.15 s give two out-and-back swings to -10°, 0.6 s in total.
                locket.DOLocalRotate(new Vector3(0, 0, -10f), 0.15f, RotateMode.Fast).SetEase(Ease.InOutSine).SetLoops(4, LoopType.Yoyo).SetId("BoxLocketLocked");
                interactionClipLocked.Play();
            }
        }
        else if (okKey)
        {
            if (!open)
            {
                // Requires at least three links at indices 0 to 2.
                listLinks[0].Deactivate();
                listLinks[1].Deactivate();
                listLinks[2].Deactivate();
                DOTween.Kill("boxTween");
                interactionClipOpening.Play();

                locket.localRotation = Quaternion.Euler(Vector3.zero);
                locket.DOLocalRotate(new Vector3(0, 0, -60f), 0.35f, RotateMode.Fast).SetEase(Ease.OutBack);

                // Adds another -25° tilt; ActivateJewels then rotates the flower back to
                // lysBaseRot over 1.5 s.
                lys.Rotate(-25 * Vector3.forward, Space.Self);

                DOVirtual.DelayedCall(0.1f, ActivateJewels);

                // After a shared 0.3 s delay, the top slides to x -3 over 1.3 s and the bottom
                // slides to x 1 over 0.5 s.
                boxTop.DOLocalMoveX(-3f, 1.3f).SetEase(Ease.OutQuart).SetDelay(0.3f).SetId("boxTween");
                boxBottom.DOLocalMoveX(1f, 0.5f).SetEase(Ease.OutQuart).SetDelay(0.3f).SetId("boxTween");

                open = true;
                // A count of exactly 1 is raised to 99 silently; any other count plays the
                // new-secret sound on every opening.
                if (R.get.saveManager.listSecrets["Box"] == 1)
                {
                    R.get.saveManager.UpdateSecret("Box", 99);
                }
                else
                {
                    R.get.sound.unlockNewSecret.Play();
                }
                // Switching stays frozen while the box is open, until closing calls ActivateLinks.
                DeactivateLinks();

            }
            else
            {
                DOTween.Kill("boxTween");
                listLinks[0].Activate();
                listLinks[1].Activate();
                listLinks[2].Activate();
                interactionClipClosing.Play();
                DeactivateJewels();
                // Both delayed calls carry "boxTween", so reopening within 0.7 s cancels them and
                // switching stays frozen, as an open box needs.
                DOVirtual.DelayedCall(0.3f, AnimClose).SetId("boxTween");
                DOVirtual.DelayedCall(0.7f, ActivateLinks).SetId("boxTween");


                boxTop.DOLocalMoveX(0, 0.7f).SetEase(Ease.OutQuart).SetId("boxTween");
                boxBottom.DOLocalMoveX(0, 0.5f).SetEase(Ease.OutQuart).SetId("boxTween");

                open = false;
            }
        }
    }

    /// <summary>
    /// Resets the flower to half scale, then grows it to base over 1 s after 0.3 s. Each petal
    /// starts at (0.4, 0.44, 0.4) and grows to 1 over 1 to 3.2 s. Each leaf starts at 0.4 and
    /// returns to its saved scale in 0.6 to 0.9 s. Every part is turned 25° about local y and eased
    /// back to its rest rotation over 4 s.
    /// </summary>
    void ActivateJewels()
    {
        if (!hasActivatedJewels)
        {
            hasActivatedJewels = true;

            lys.localScale = Vector3.one * lysBaseScale * 0.5f;
            lys.DOScale(lysBaseScale, 1f).SetDelay(0.3f);
            lys.DOLocalRotate(lysBaseRot, 1.5f, RotateMode.Fast);

            foreach (KeyValuePair<Transform, Vector3> t in lysPetals)
            {
                t.Key.localScale = new Vector3(0.4f, 0.44f, 0.4f);
                t.Key.DOScale(1, 1 + Random.Range(0f, 2.2f)).SetDelay(Random.Range(0f, 0.15f)).SetEase(Ease.OutQuad);
                t.Key.localEulerAngles = t.Value;
                t.Key.Rotate(Vector3.up * 25, Space.Self);
                t.Key.DOLocalRotate(t.Value, 4f, RotateMode.Fast);
            }
            foreach (KeyValuePair<Transform, Vector3> t in leafs)
            {
                t.Key.localScale = new Vector3(0.4f, 0.4f, 0.4f);
                t.Key.DOScale(leafsScale[t.Key], 0.6f + Random.Range(0f, 0.3f)).SetDelay(Random.Range(0f, 0.09f)).SetEase(Ease.OutQuad);
                t.Key.localEulerAngles = t.Value;
                t.Key.Rotate(Vector3.up * 25, Space.Self);
                t.Key.DOLocalRotate(t.Value, 4f, RotateMode.Fast);
            }
        }
    }

    /// <summary>
    /// Only the whole flower shrinks back to half scale. Petals and leaves keep their state until
    /// the next activation resets them.
    /// </summary>
    void DeactivateJewels()
    {
        if (hasActivatedJewels)
        {
            hasActivatedJewels = false;
            lys.DOScale(Vector3.one * lysBaseScale * 0.5f, 0.5f);
        }
    }

    void AnimClose()
    {
        locket.DOLocalRotate(new Vector3(0, 0, 0), 0.15f, RotateMode.Fast).SetEase(Ease.OutQuad);
    }

    void ActivateLinks()
    {
        R.get.objHolder.AllowSwitch();
    }

    void DeactivateLinks()
    {
        R.get.objHolder.FreezeSwitch();
    }

    public override void OnStart()
    {
        base.OnStart();
        key.gameObject.SetActive(false);
    }

    /// <summary>
    /// Resets the halves and locket at once while the flower shrinks over 0.7 s. hasDoneKey and
    /// okKey are kept, so an unlocked box stays unlocked.
    /// </summary>
    public override void OnRemove()
    {
        base.OnRemove();

        DOTween.Kill("boxTween");
        lys.DOScale(Vector3.one * lysBaseScale * 0.5f, 0.7f);
        open = false;
        hasActivatedJewels = false;

        locket.localRotation = Quaternion.Euler(Vector3.zero);

        boxTop.localPosition = Vector3.zero;
        boxBottom.localPosition = Vector3.zero;

        ActivateLinks();
    }

    /// <summary>
    /// Freezes switching and rotation for the whole key chain, then turns the box over 0.45 s
    /// before starting AnimBox2.
    /// </summary>
    void AnimBox1()
    {
        R.get.objHolder.FreezeSwitch();
        R.get.objHolder.FreezeRotation();
        transform.DORotate(new Vector3(19f, 152f, -104f), 0.45f).SetEase(Ease.OutSine).OnComplete(AnimBox2);
    }

    /// <summary>
    /// Timeline: from 0 to 0.6 s the key moves out and grows to scale 4. At 0.62 s it moves and
    /// rotates over 0.75 s and shrinks to 1. At 0.62 × 2.7 = 1.674 s the final approach starts and
    /// ends near 2.32 s, which triggers AnimBox3.
    /// </summary>
    void AnimBox2()
    {
        key.gameObject.SetActive(true);
        key.DOLocalMove(new Vector3(-0.81f, -3.38f, -1.89f), 0.6f).SetEase(Ease.OutQuad);
        key.DOScale(4f, 0.6f).SetEase(Ease.InQuart).SetDelay(0f);
        float t = 0.62f;
        key.DOLocalMove(new Vector3(0.32f, -3.76f, -0.5f), 0.75f).SetEase(Ease.OutSine).SetDelay(t);
        key.DOLocalRotate(new Vector3(-80f, 35f, -126f), 0.75f).SetEase(Ease.OutSine).SetDelay(t);
        key.DOScale(1f, 0.55f).SetEase(Ease.OutQuart).SetDelay(t);

        key.DOLocalMove(new Vector3(0.65f, -0.238f, -0.01f), 0.65f).SetEase(Ease.OutQuart).SetDelay(t * 2.7f).OnComplete(AnimBox3);
    }

    /// <summary>
    /// Turns the key to z 137 between 0.1 and 0.45 s and back to -126 by 0.8 s, drops it away from
    /// 1 s to 1.65 s, then calls EndAnimBox.
    /// </summary>
    void AnimBox3()
    {
        key.DOLocalRotate(new Vector3(-80f, 35f, 137f), 0.35f).SetEase(Ease.OutQuart).SetDelay(0.1f);
        key.DOLocalRotate(new Vector3(-80f, 35f, -126f), 0.35f).SetEase(Ease.InOutQuart).SetDelay(0.45f);
        key.DOLocalMove(new Vector3(-0.98f, -16.32f, -2.33f), 0.65f).SetEase(Ease.InQuart).SetDelay(1f).OnComplete(EndAnimBox);
    }

    /// <summary>
    /// Undoes both freezes from AnimBox1, hides the key and lets later clicks open the box.
    /// </summary>
    void EndAnimBox()
    {
        R.get.objHolder.AllowSwitch();
        R.get.objHolder.AllowRotation();
        key.gameObject.SetActive(false);
        okKey = true;
    }

    protected override void MouseEnter()
    {
        R.get.SetCursorClick();
    }

    protected override void MouseExit()
    {
        R.get.SetCursorNormal();
    }

}
