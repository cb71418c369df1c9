using DG.Tweening;
using UnityEngine;

// the big spider seen in the microscope (spiderWatch) : poked enough, it wakes up and leaves the slide
public class BigSpiderInputDetect : MonoBehaviour {

    int nbPokes;
    bool awake;
    Vector3 baseScale;

    void Awake() {
        baseScale = transform.localScale;
    }

    void OnMouseDown() {
        MicroscopeRuin microscope = R.get.objHolder.currentObject as MicroscopeRuin;
        if (microscope == null || !microscope.onFocus || awake) return;

        microscope.PlaySoundPoke();
        nbPokes++;

        if (nbPokes < 3) {
            transform.DOPunchScale(baseScale * 0.15f, 0.3f, 8, 0.5f).SetId("BigSpider");
        } else {
            awake = true;
            microscope.PlaySoundWakey();
            microscope.spiderFound = true;

            DOTween.Kill("BigSpider", true);
            transform.DOShakeRotation(0.6f, new Vector3(0, 0, 25), 12, 90, true).SetId("BigSpider");
            transform.DOScale(0, 0.4f).SetEase(Ease.InBack).SetDelay(0.6f).SetId("BigSpider");
        }
    }

    // the peephole is closed : the spider is back asleep on the slide
    public void reset() {
        DOTween.Kill("BigSpider", true);
        transform.localScale = baseScale;
        nbPokes = 0;
        awake = false;
    }
}
