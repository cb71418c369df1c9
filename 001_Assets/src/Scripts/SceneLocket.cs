/*
 * Base for locket scenes, with empty virtual Init, ResetScene and StartScene that subclasses
 * override after calling the base.
 */
using UnityEngine;

public class SceneLocket : MonoBehaviour
{
    public virtual void Init()
    {

    }
    public virtual void ResetScene()
    {
        
    }

    public virtual void StartScene()
    {

    }
}
