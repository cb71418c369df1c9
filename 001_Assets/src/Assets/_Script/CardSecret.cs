using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class CardSecret : DisplaySecret
{
    private Transform back;
    [HideInInspector]
    public bool isTurned;
    [HideInInspector]
    public Vector3 startRotBase;
    private GameObject backCardUnlocked;
    private GameObject backCardLocked;

    public void Init(){
        base.Init();
        this.back = this.transform.Find("BackCard").transform;
        this.iconPuzzle = this.transform.Find("Icon").GetComponent<MeshRenderer>();
        this.iconPuzzle.enabled = false;
        this.backCardLocked = this.transform.Find("BackCardLocked").gameObject;
        this.backCardUnlocked = this.transform.Find("BackCard").gameObject;
        this.backCardUnlocked.SetActive(false);
        this.typeSecret = "card";
    }
    public void TurnIfDiscovered(){
        if (this.discovered){
            this.transform.DOLocalRotate(new Vector3(0f, 165f + UnityEngine.Random.Range(0f, 30f), 0f), 0.6f + UnityEngine.Random.Range(0f, 0.1f), RotateMode.LocalAxisAdd).SetEase(Ease.OutQuart).SetDelay(UnityEngine.Random.Range(0f, 0.15f)).SetId("cardTween").OnComplete(new TweenCallback(this.UpdateStartRot));
            this.isTurned = true;
            R.get.sound.openLocket.Play();
        }
    }
    public void InitState(){
        if (this.discovered){
            this.backCardUnlocked.SetActive(true);
            this.backCardLocked.SetActive(false);
        }
        else{
            this.backCardUnlocked.SetActive(false);
            this.backCardLocked.SetActive(true);
        }
    }
    private void UpdateStartRot(){
        this.startRot = this.transform.rotation.eulerAngles;
    }
    private void OnMouseOver(){
        if (Input.GetMouseButtonDown(0) && this.okClick){
            if (this.discovered){
                foreach (KeyValuePair<string, CardSecret> keyValuePair in R.get.uiManager.secretManager.listCards){
                    if (keyValuePair.Value != this){
                        keyValuePair.Value.HideZoom();
                    }
                }
                if (!R.get.mobile){
                    foreach (KeyValuePair<string, LocketSecret> keyValuePair2 in R.get.uiManager.secretManager.listLockets){
                        keyValuePair2.Value.HideZoom();
                    }
                }
                R.get.sound.zoomLocket.Play();
                R.get.uiManager.secretManager.secretZoom = this;
                R.get.uiManager.OnZoomSecret();
                this.scene.StartScene();
                this.sceneCamera.enabled = true;
                this.Zoom();
                this.spriteFrame.enabled = false;
                this.sceneCamera.targetTexture = R.get.listRenderTex[0];
                this.renderFrame.material.mainTexture = R.get.listRenderTex[0];
                this.renderFrame.enabled = true;
            }
            else if (!this.isTurned){
                DOTween.Kill("cardTween" + base.name, false);
                R.get.sound.openLocket.Play();
                this.transform.DOLocalRotate(new Vector3(0f, 165f + UnityEngine.Random.Range(0f, 30f), 0f), 0.6f + UnityEngine.Random.Range(0f, 0.1f), RotateMode.LocalAxisAdd).SetEase(Ease.OutQuart).SetDelay(UnityEngine.Random.Range(0f, 0.15f)).SetId("cardTween" + base.name);
                this.isTurned = true;
                DOVirtual.DelayedCall(2.6f, new TweenCallback(this.TurnBack), true).SetId("cardTween" + base.name);
            }
            else if (this.isTurned){
                DOTween.Kill("cardTween" + base.name, false);
                this.TurnBack();
            }
        }
    }
    public void ShowTween(){
        base.ShowTween();
        this.startRotBase = this.transform.rotation.eulerAngles;
        this.UpdateStartRot();
        this.InitState();
    }
    public void TurnBack(){
        R.get.sound.closeLocket.Play();
        this.transform.DOLocalRotate(this.startRotBase, 0.5f).SetEase(Ease.OutQuart).SetId("cardTween");
        this.isTurned = false;
    }
    private void Zoom(){
        this.okClick = false;
        this.transform.DOLocalMove(new Vector3(11f, 0f, -192f), 0.35f, false).SetEase(Ease.OutSine);
        this.transform.DOLocalRotate(new Vector3(8f, 7f, -6f), 0.45f, RotateMode.Fast).SetEase(Ease.OutQuart);
        this.transform.DOScale(2f, 0.4f).SetEase(Ease.OutQuart);
    }

}
