/*
 * Locket scene that plays each moth particle system under mothCont and moves each one along an
 * endless chain of random tweens near its starting local position.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class SceneMoths : SceneLocket
{
	private List<ParticleSystem> listMoths;
	private List<Vector3> listStartPositions;
	public override void Init()
	{
		base.Init();
		listMoths = new List<ParticleSystem>();
		listStartPositions = new List<Vector3>();
		Transform cont = this.transform.Find("Scene/streetlight/mothCont");
		for (int i = 0; i < cont.GetChildCount(); i++)
		{
			listMoths.Add(cont.GetChild(i).GetComponent<ParticleSystem>());
			listStartPositions.Add(cont.GetChild(i).localPosition);
		}
	}

	public override void ResetScene()
	{
		base.ResetScene();
		DOTween.Kill("tweenMothsLocket");
		for (int i = 0; i < listMoths.Count; i++)
		{
			listMoths[i].Pause();
		}
	}

	public override void StartScene()
	{
		base.StartScene();
		for (int i = 0; i < listMoths.Count; i++)
		{
			listMoths[i].Play();
			GoMoth(i);
		}
	}

	/// <summary>
	/// Each target lies within 1.6 units of the moth's start, not its current spot, so moths never
	/// drift away. Duration is 0.2 s per unit of distance times 0.8 to 1.3, so 1 unit gives 0.16 to
	/// 0.26 s. OnComplete starts the next leg, and the shared id lets ResetScene kill every chain
	/// at once.
	/// </summary>
	void GoMoth(int idMoth)
	{
		Vector3 newPos = listStartPositions[idMoth] + Random.insideUnitSphere * 1.6f;
		listMoths[idMoth].transform.DOLocalMove(newPos, 0.2f * (Vector3.Distance(listMoths[idMoth].transform.localPosition, newPos)) * Random.Range(0.8f, 1.3f)).SetEase(Ease.Linear).OnComplete(() =>
		{
			GoMoth(idMoth);
		}).SetId("tweenMothsLocket");
	}
}
