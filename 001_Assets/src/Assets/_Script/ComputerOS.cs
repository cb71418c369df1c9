using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class ComputerOS : MonoBehaviour
{
    [HideInInspector]
    public OSWindowSettings settings;
    private OSWindow trash;
    private OSWindow readme;
    private OSWindowSnake snake;
    private OSWindowAudio audio;
    [HideInInspector]
    public OSWindowPaint paint;
    private OSIcon iconSettings;
    private OSIcon iconTrash;
    private OSIcon iconSnake;
    private OSIcon iconAudio;
    private OSIcon iconInternet;
    private OSIcon iconPaint;
    private OSIcon iconReadme;
    private List<OSWindow> listWindows;
    private List<OSIcon> listIcons;
    private TextMeshPro time;
    [HideInInspector]
    public bool on;
    private Transform boot;
    private SpriteRenderer bootLogo;
    [HideInInspector]
    public List<OSWindow> listOpenWindows;

    public void Init(){
        this.settings = base.transform.Find("settings").GetComponent<OSWindowSettings>();
        this.trash = base.transform.Find("trash").GetComponent<OSWindow>();
        this.snake = base.transform.Find("snake").GetComponent<OSWindowSnake>();
        this.audio = base.transform.Find("audio").GetComponent<OSWindowAudio>();
        this.paint = base.transform.Find("paint").GetComponent<OSWindowPaint>();
        this.readme = base.transform.Find("readme").GetComponent<OSWindow>();
        this.listWindows = new List<OSWindow>();
        this.listOpenWindows = new List<OSWindow>();
        this.listWindows.Add(this.settings);
        this.listWindows.Add(this.trash);
        this.listWindows.Add(this.snake);
        this.listWindows.Add(this.audio);
        this.listWindows.Add(this.paint);
        this.listWindows.Add(this.readme);
        for (int i = 0; i < this.listWindows.Count; i++){
            this.listWindows[i].Init(this);
        }
        this.boot = base.transform.Find("boot").transform;
        this.bootLogo = this.boot.Find("Logo").GetComponent<SpriteRenderer>();
        Transform transform = base.transform.Find("desktop");
        this.iconSettings = transform.Find("icon_settings").GetComponent<OSIcon>();
        this.iconTrash = transform.Find("icon_trash").GetComponent<OSIcon>();
        this.iconSnake = transform.Find("icon_snake").GetComponent<OSIcon>();
        this.iconAudio = transform.Find("icon_audio").GetComponent<OSIcon>();
        this.iconInternet = transform.Find("icon_internet").GetComponent<OSIcon>();
        this.iconPaint = transform.Find("icon_paint").GetComponent<OSIcon>();
        this.iconReadme = transform.Find("icon_readme").GetComponent<OSIcon>();
        this.listIcons = new List<OSIcon>();
        this.listIcons.Add(this.iconSettings);
        this.listIcons.Add(this.iconTrash);
        this.listIcons.Add(this.iconSnake);
        this.listIcons.Add(this.iconAudio);
        this.listIcons.Add(this.iconInternet);
        this.listIcons.Add(this.iconPaint);
        this.listIcons.Add(this.iconReadme);
        for (int j = 0; j < this.listIcons.Count; j++){
            this.listIcons[j].Init();
        }
        this.time = base.transform.Find("taskbar/time").GetComponent<TextMeshPro>();
        base.gameObject.SetActive(false);
    }
    public void Boot(){
        base.gameObject.SetActive(true);
        base.StartCoroutine(this.AnimBoot());
    }
    private IEnumerator AnimBoot()
    {
        U.SetAlpha(this.bootLogo, 0f);
        this.boot.gameObject.SetActive(true);
        base.transform.localScale = new Vector3(1f, 0f, 0.03f);
        base.transform.DOScaleY(1f, 0.25f).SetEase(Ease.InSine);
        base.transform.DOScaleZ(1f, 0.25f).SetEase(Ease.OutBack).SetDelay(0.2f);
        this.HideAllWindow();
        this.on = true;
        yield return new WaitForSeconds(0.75f);
        this.bootLogo.DOFade(1f, 0.75f).SetEase(Ease.OutQuad).SetDelay(0.25f);
        R.get.sound.Get("Tuto1", 1).Play();
        yield return new WaitForSeconds(3.35f);
        this.boot.gameObject.SetActive(false);
        yield break;
    }
    private void Update(){
        if (this.on){
            string text;
            if (DateTime.Now.Hour < 10){
                text = "0" + DateTime.Now.Hour;
            }
            else{
                text = string.Empty + DateTime.Now.Hour;
            }
            if (DateTime.Now.Minute < 10){
                text = text + ":0" + DateTime.Now.Minute;
            }
            else{
                text = text + ":" + DateTime.Now.Minute;
            }
            this.time.text = text;
        }
    }
    public void Stop(){
        this.on = false;
        base.StartCoroutine(AnimStop());
    }
    private IEnumerator AnimStop()
    {
        this.on = false;
        this.transform.DOScaleY(0f, 0.15f).SetDelay(0.08f).SetEase(Ease.OutCubic);
        this.transform.DOScaleZ(0.03f, 0.15f).SetEase(Ease.OutCubic);
        yield return new WaitForSeconds(0.22f);
        this.HideAllWindow();
        base.gameObject.SetActive(false);
        yield break;
    }
    public void HideAllWindow(){
        for (int i = 0; i < this.listWindows.Count; i++){
            this.listWindows[i].HideInstant();
        }
    }
    public void ShowWindowSettings(){
        this.settings.Show();
    }
    public void ShowWindowTrash(){
        this.trash.Show();
    }
    public void ShowWindowAudio(){
        this.audio.Show();
    }
    public void ShowWindowSnake(){
        this.snake.Show();
    }
    public void ShowWindowPaint(){
        this.paint.Show();
    }
    public void ShowWindowReadme(){
        this.readme.Show();
    }
    public void ShowWindowInternet(){
        base.StartCoroutine(AnimInternet());
    }
    private IEnumerator AnimInternet()
    {
        yield return new WaitForSeconds(0.35f);
        Application.OpenURL("https://games.example/collection");
        yield break;
    }

    public void CloseWindowSettings(){
        this.settings.HideInstant();
    }
    public void CloseWindowTrash(){
        this.trash.HideInstant();
    }
    public void CloseWindowAudio(){
        this.audio.HideInstant();
    }
    public void CloseWindowSnake(){
        this.snake.HideInstant();
    }
    public void CloseWindowPaint(){
        this.paint.HideInstant();
    }
    public void CloseWindowReadme(){
        this.readme.HideInstant();
    }
    public void Test(){
    }
    public void RefreshWindowOrder(){
        for (int i = 0; i < this.listOpenWindows.Count; i++){
            this.listOpenWindows[i].SetLayer("computer_" + i);
            this.listOpenWindows[i].transform.localPosition = new Vector3(-0.05f + this.listOpenWindows.Count * 0.03f - i * 0.03f, this.listOpenWindows[i].transform.localPosition.y, this.listOpenWindows[i].transform.localPosition.z);
            if (i == 0){
                this.listOpenWindows[i].RefreshEvent(true);
            }
            else{
                this.listOpenWindows[i].RefreshEvent(false);
            }
        }
    }
}
