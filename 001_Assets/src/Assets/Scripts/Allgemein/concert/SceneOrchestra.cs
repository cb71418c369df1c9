/*
 * Animates a concert scene with DOTween. Init records each folk's starting local rotation and
 * picks a random sway direction for each spectator. StartScene tilts folks and spectators and
 * starts looping tweens tagged "locketConcert". ResetScene restores poses and scales and kills
 * every tween with that id. Init must run first, because the two arrays it fills are indexed in
 * parallel with folks and spectators.
 */
using UnityEngine;
using DG.Tweening;

public class SceneOrchestra : SceneLocket
{
    public Transform[] instruments;

    public Transform[] spectators;

    public Transform[] folks;

    /// <summary>
    /// Holds one entry per spectator, either +1 or -1, which fixes the side that spectator sways
    /// toward.
    /// </summary>
    float[] spectatorRandomize;

    Quaternion[] folksLocalRotation;


    public float speedWobble = 1;

    public override void Init()
    {
        base.Init();
        folksLocalRotation = new Quaternion[folks.Length];
        for (int i = 0; i < folks.Length; i++)
        {
            folksLocalRotation[i] = folks[i].localRotation;
        }
        spectatorRandomize = new float[spectators.Length];
        for (int i = 0; i < spectators.Length; i++)
        {
            // A draw below 5 from Range(0,10) gives 1 and any other draw gives -1, so the odds are
            // roughly even.
            spectatorRandomize[i] = Random.Range(0f, 10f) < 5 ? 1 : -1;
        }
    }

    public override void ResetScene()
    {
        base.ResetScene();
        for (int i = 0; i < folks.Length; i++)
        {
            folks[i].localRotation = folksLocalRotation[i];
            folks[i].localScale = Vector3.one;
        }
        for (int i = 0; i < spectators.Length; i++)
        {
            // Writing fixed angles of (0,180,180) undoes the pre-tilt that StartScene applies with
            // Rotate.
            spectators[i].localEulerAngles = new Vector3(0f, 180, 180);
        }
        for (int i = 0; i < instruments.Length; i++)
        {
            // Restoring the uniform 1.445 scale matters because StartScene derives each Z target
            // from the current scale.
            instruments[i].localScale = Vector3.one * 1.445f;
        }
        // Without this kill the endless loops keep running, and the next StartScene would stack
        // new ones on top.
        DOTween.Kill("locketConcert");
    }

    public override void StartScene()
    {
        base.StartScene();
        for (int i = 0; i < folks.Length; i++)
        {
            // The +15 pre-tilt and the looping -30 add make each folk swing between +15 and -15.
            // With speedWobble 1, the swing starts after 2s and each half-swing lasts 4s.
            folks[i].Rotate(Vector3.forward * 15f, Space.Self);
            folks[i].DOLocalRotate(-Vector3.forward * 30f, speedWobble * 2 * 2f, RotateMode.LocalAxisAdd).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).SetDelay(speedWobble * 2).SetId("locketConcert");
            // This one-shot stretches Y to 1.2 in 0.96s at speedWobble 1. The looping tween waits
            // 1s, so the two never overlap. X below gets the opposite squash.
            folks[i].DOScaleY(1.2f, speedWobble * 2 * 0.48f).SetEase(Ease.OutSine).SetId("locketConcert");
            folks[i].DOScaleY(0.9f, speedWobble * 2).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).SetDelay(speedWobble * 2 * 0.5f).SetId("locketConcert");
            folks[i].DOScaleX(0.9f, speedWobble * 2 * 0.48f).SetEase(Ease.OutSine).SetId("locketConcert");
            folks[i].DOScaleX(1.2f, speedWobble * 2f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).SetDelay(speedWobble * 2 * 0.5f).SetId("locketConcert");
        }

        for (int i = 0; i < instruments.Length; i++)
        {
            // Z grows to 1.5 times its current value, for example 1.445 to 2.1675. Each instrument
            // gets a random 0.5–1.5s period, so they pulse out of step.
            instruments[i].DOScaleZ(instruments[i].localScale.z * 1.5f, Random.Range(0.5f, 1.5f)).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).SetId("locketConcert");
        }

        for (int i = 0; i < spectators.Length; i++)
        {
            // The pre-tilt of -20 times the sign and the yoyo add of +40 make each spectator rock
            // between -20 and +20 degrees.
            spectators[i].Rotate(-Vector3.right * 20f * spectatorRandomize[i], Space.Self);
            spectators[i].DOLocalRotate(Vector3.right * 40f * spectatorRandomize[i], Random.Range(0.5f, 1.5f), RotateMode.LocalAxisAdd).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).SetId("locketConcert");
        }
    }

}
