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
    private UnderwaterBackground uwbcg;


    public void Init(){
        this.target = R.get.objHolder.transform;
        this.uwbcg = GameObject.Find("UnderwaterBackground").transform.GetComponent<UnderwaterBackground>();
        this.active = false;
        this.rings = new Transform[base.transform.childCount];
        for (int i = 0; i < base.transform.childCount; i++){
            this.rings[i] = base.transform.GetChild(i);
            Transform child = this.rings[i].GetChild(0);
            Vector3 position = child.position;
            child.Rotate(UnityEngine.Random.insideUnitSphere * 360f);
            for (int j = 1; j < this.nbCandyPerRing; j++){
                this.rings[i].Rotate(Vector3.up * 360f / this.nbCandyPerRing, Space.Self);
                UnityEngine.Object.Instantiate<Transform>(child, position, child.rotation, child.parent);
                child.Rotate(Vector3.right * 360f / this.nbCandyPerRing, Space.Self);
            }
        }
        base.transform.localScale = Vector3.zero;
    }
    private void Update(){
        if (this.active){
            base.transform.localRotation = this.uwbcg.transform.localRotation;
            base.transform.Rotate(Vector3.forward * UnityEngine.Time.time * this.overalExtraSpin, Space.Self);
            for (int i = 0; i < this.rings.Length; i++){
                this.rings[i].Rotate(Vector3.up * avgRingSpeed * Mathf.Lerp(0.7f, 1.2f, i / (float)base.transform.childCount) * Time.deltaTime, Space.Self);
                for (int j = 0; j < this.rings[i].childCount; j++){
                    this.rings[i].GetChild(j).Rotate(Vector3.right * avgRingSpeed * 2f * Time.deltaTime, Space.Self);
                }
            }
        }
    }
    public void HideToMap(){
        if (R.get.eventManager.alwaysPlankton){
            return;
        }
        DOTween.Kill("carouselzoom", false);
        this.transform.DOScale(10f, 0.7f).SetEase(Ease.InSine).SetId("carouselzoom");
    }
    public void ShowFromMap(){
        DOTween.Kill("carouselzoom", false);
        this.transform.DOScale(1f, 1.3f).SetEase(Ease.OutSine).SetId("carouselzoom");
    }
    public void CarouselLeave(){
        if (R.get.eventManager.alwaysPlankton){
            return;
        }
        this.transform.DOScale(base.transform.localScale.x * 10f, 10f).SetEase(Ease.InSine);
        DOVirtual.DelayedCall(12f, new TweenCallback(this.HideCarousel), true);
        R.get.eventManager.onCarousel = false;
    }
    public void HideCarousel(){
        if (R.get.eventManager.alwaysPlankton){
            return;
        }
        this.active = false;
        R.get.eventManager.onCarousel = false;
    }
    public void SpawnCarousel(){
        base.transform.LookAt(base.transform.position + Vector3.forward);
        base.transform.localScale = Vector3.one;
        for (int i = 0; i < this.rings.Length; i++){
            for (int j = 0; j < this.rings[i].childCount; j++){
                this.rings[i].GetChild(j).DOLocalMove(this.rings[i].GetChild(j).localPosition * 5f, 2.3f, false).From().SetEase(Ease.OutQuad).SetDelay(2f * j / this.rings[i].childCount);
            }
        }
        this.active = true;
        R.get.eventManager.onCarousel = true;
    }
}
