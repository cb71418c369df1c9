/*
 * While the scene runs, StartScene puts R.get.listRenderTex[0] on the screen material, and
 * ResetScene clears it. Using .material gives this renderer its own material copy.
 */
using UnityEngine;


public class SceneTV : SceneLocket
{

    MeshRenderer tvScreen;
    public override void Init()
    {
        base.Init();
        tvScreen = transform.Find("Scene/TV/TVscreen").GetComponent<MeshRenderer>();
    }

    public override void ResetScene()
    {
        base.ResetScene();
        tvScreen.material.mainTexture = null;
    }

    public override void StartScene()
    {
        base.StartScene();
        tvScreen.material.mainTexture = R.get.listRenderTex[0];
    }
}
