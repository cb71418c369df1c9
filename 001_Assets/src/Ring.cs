using UnityEngine;
using DG.Tweening;

public class Ring : ObjectBase
{
    private AudioSource interactionClip;
    private int current;
    private MeshRenderer[] jewels;
    private ParticleSystem[] particles;

    public override void Init(ObjectData _objectData)
    {
        base.Init(_objectData);
        interactionClip = R.get.sound.Get(name, 3);
        current = 0;
        // The three jewels are found by fixed child names, and only the first is visible after
        // Init.
        jewels = new MeshRenderer[3] { transform.Find("ring_jewel0").GetComponent<MeshRenderer>(), transform.Find("ring_jewel1").GetComponent<MeshRenderer>(), transform.Find("ring_jewel2").GetComponent<MeshRenderer>() };
        particles = GetComponentsInChildren<ParticleSystem>();

        jewels[0].enabled = true;
        jewels[1].enabled = false;
        jewels[2].enabled = false;
    }

    protected override void OnClick()
    {
        base.OnClick();
        current++;
        // The index wraps 0, 1, 2, 0, so the first click shows jewel 1.
        current = current % jewels.Length;

        for (int i = 0; i < jewels.Length; i++)
        {
            if(i == current)
            {
                jewels[i].enabled = true;
                // Only the jewel just shown gets a 10% scale punch over 0.4 s; the others are
                // hidden.
                jewels[i].transform.DOPunchScale(Vector3.one * 0.1f, 0.4f, 10);
            }
            else
            {
                jewels[i].enabled = false;
            }
        }
        for (int i = 0; i < particles.Length; i++)
        {
            particles[i].Play();
        }
        interactionClip.Play();
        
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
