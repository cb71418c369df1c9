/*
 * A scene with no behaviour of its own, since each override only calls its base.
 */
using UnityEngine;


public class ScenePhotoCamera : SceneLocket
{

    public override void Init()
    {
        base.Init();

    }
        

    public override void ResetScene()
    {
        base.ResetScene();
    }

    public override void StartScene()
    {
        base.StartScene();
    }


}
