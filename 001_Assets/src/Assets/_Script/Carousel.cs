/*
 * Builds and animates rings of candies that follow the underwater background. Init clones each
 * ring's first child into nbCandyPerRing evenly spaced copies, then hides the carousel at scale
 * zero. SpawnCarousel restores scale one, flies every candy in and sets active, after which Update
 * spins the whole carousel, each ring and each candy. HideToMap and ShowFromMap scale it up and
 * back for map transitions. CarouselLeave grows it away over 10 s before HideCarousel stops it,
 * and while alwaysPlankton is set the hide, leave and stop paths return at once.
 */
using DG.Tweening;
using UnityEngine;

public class Carousel : MonoBehaviour
{
    private Transform target;
    public bool active;
    private Transform[] rings;
    public float reactivity = 1.3f;
    public int nbCandyPerRing = 64;
    public float avgRingSpeed = 30f;
    public float overalExtraSpin = 10f;
    private float minSpeed = 10f;
    private UnderwaterBackground underwaterBackground;


    public void Init(){
        target = R.get.objHolder.transform;
        underwaterBackground = GameObject.Find("UnderwaterBackground").transform.GetComponent<UnderwaterBackground>();
        active = false;
        rings = new Transform[transform.childCount];
        for (int i = 0; i < transform.childCount; i++){
            rings[i] = transform.GetChild(i);
            Transform child = rings[i].GetChild(0);
            Vector3 position = child.position;
            child.Rotate(UnityEngine.Random.insideUnitSphere * 360f);
            // Each pass turns the ring by 360/nbCandyPerRing and clones the template at its
            // recorded world position, so copies end evenly spaced in ring space; with 64 that is
            // 5.625 degrees per slot, 63 clones plus the template.
            for (int j = 1; j < nbCandyPerRing; j++){
                rings[i].Rotate(Vector3.up * 360f / nbCandyPerRing, Space.Self);
                Instantiate(child, position, child.rotation, child.parent);
                child.Rotate(Vector3.right * 360f / nbCandyPerRing, Space.Self);
            }
        }
        transform.localScale = Vector3.zero;
    }
    private void Update(){
        if (active){
            transform.localRotation = underwaterBackground.transform.localRotation;
            // Time.time makes this an absolute extra angle over the background rotation set just
            // above: after 3 s with overalExtraSpin 10, it is 30 degrees past the background.
            transform.Rotate(Vector3.forward * Time.time * overalExtraSpin, Space.Self);
            for (int i = 0; i < rings.Length; i++){
                // Speed scales from 0.7x for the first ring toward 1.2x by index; with 4 rings and
                // avgRingSpeed 30 the rates are 21, 24.75, 28.5 and 32.25 degrees per second.
                rings[i].Rotate(Vector3.up * avgRingSpeed * Mathf.Lerp(0.7f, 1.2f, i / (float)transform.childCount) * Time.deltaTime, Space.Self);
                for (int j = 0; j < rings[i].childCount; j++){
                    rings[i].GetChild(j).Rotate(Vector3.right * avgRingSpeed * 2f * Time.deltaTime, Space.Self);
                }
            }
        }
    }
    public void HideToMap(){
        if (R.get.eventManager.alwaysPlankton){
            return;
        }
        DOTween.Kill("carouselzoom", false);
        transform.DOScale(10f, 0.7f).SetEase(Ease.InSine).SetId("carouselzoom");
    }
    public void ShowFromMap(){
        DOTween.Kill("carouselzoom", false);
        transform.DOScale(1f, 1.3f).SetEase(Ease.OutSine).SetId("carouselzoom");
    }
    public void CarouselLeave(){
        if (R.get.eventManager.alwaysPlankton){
            return;
        }
        // Relative to current size, so from scale 1 it reaches 10 over 10 s; HideCarousel then
        // runs 12 s after the call.
        transform.DOScale(transform.localScale.x * 10f, 10f).SetEase(Ease.InSine);
        DOVirtual.DelayedCall(12f, HideCarousel, true);
        R.get.eventManager.onCarousel = false;
    }
    public void HideCarousel(){
        if (R.get.eventManager.alwaysPlankton){
            return;
        }
        active = false;
        R.get.eventManager.onCarousel = false;
    }
    public void SpawnCarousel(){
        transform.LookAt(transform.position + Vector3.forward);
        transform.localScale = Vector3.one;
        for (int i = 0; i < rings.Length; i++){
            for (int j = 0; j < rings[i].childCount; j++){
                // From() starts each candy at five times its local position and moves it back,
                // with delays staggered from 0 to just under 2 s by index.
                rings[i].GetChild(j).DOLocalMove(rings[i].GetChild(j).localPosition * 5f, 2.3f, false).From().SetEase(Ease.OutQuad).SetDelay(2f * j / rings[i].childCount);
            }
        }
        active = true;
        R.get.eventManager.onCarousel = true;
    }
}
