/*
 * Candle shows a flame when lit and smoke when not, using the emission modules of two child
 * particle systems. Only LitCandle and UnlitCandle change the lit flag. A click does not toggle
 * the flag: an unlit candle asks the event manager for day, and a lit one asks for night.
 */
using DG.Tweening;
using UnityEngine;

public class Candle : ObjectBase
{
    private ParticleSystem fumeePart;
    /// <summary>
    /// EmissionModule is a struct view onto its ParticleSystem, so setting enabled on these stored
    /// copies still changes the systems.
    /// </summary>
    private ParticleSystem.EmissionModule fumee;
    private ParticleSystem.EmissionModule flame;
    private bool isLit;

    public override void Init(ObjectData _objectData)
    {
        base.Init(_objectData);
        flame = transform.Find("particleFlame").GetComponent<ParticleSystem>().emission;
        fumeePart = transform.Find("particleFume").GetComponent<ParticleSystem>();
        fumee = fumeePart.emission;
        isLit = false;

        flame.enabled = false;
        fumee.enabled = false;

    }

    override protected void OnClick()
    {
        base.OnClick();

        if (!isLit)
        {
            R.get.eventManager.SetDay();
        }
        else
        {
            R.get.eventManager.SetNight();
        }

    }

    override public void OnStart()
    {
        base.OnStart();
        if (isLit)
        {
            flame.enabled = true;
            fumee.enabled = false;
        }
        else
        {
            fumee.enabled = true;
            flame.enabled = false;
        }        
    }

    override public void OnRemove()
    {
        flame.enabled = false;
        fumee.enabled = false;
    }

    public void LitCandle()
    {
        isLit = true;
        listLinks[0].Activate();
        flame.enabled = true;
        fumee.enabled = false;
        // Clear drops smoke already emitted, so none lingers after the candle is lit.
        fumeePart.Clear();
        fumeePart.Stop();
    }

    public void UnlitCandle()
    {
        isLit = false;
        listLinks[0].Deactivate();
        fumee.enabled = true;
        flame.enabled = false;
        fumeePart.Play();
    }



}
