using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

// eclats du kaleidoscope quand le miroir se brise (Mirror.OnClick)
// Scene: its children are the shards, placed where they show (around the centre); hidden until trigger.
public class KaleiShards : MonoBehaviour
{
	private List<Transform> listShards;
	private List<Vector3> listBasePos;
	private List<Vector3> listBaseScale;

	// Init: les eclats sont caches
	public void Init()
	{
		listShards = new List<Transform>();
		listBasePos = new List<Vector3>();
		listBaseScale = new List<Vector3>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform shard = transform.GetChild(i);
			listShards.Add(shard);
			listBasePos.Add(shard.localPosition);
			listBaseScale.Add(shard.localScale);
			shard.gameObject.SetActive(false);
		}
	}

	// les eclats apparaissent et volent vers l'exterieur en tournant, puis disparaissent
	public void trigger()
	{
		DOTween.Kill("kaleiShards");
		for (int i = 0; i < listShards.Count; i++)
		{
			Transform shard = listShards[i];
			shard.gameObject.SetActive(true);
			shard.localPosition = listBasePos[i];
			shard.localScale = listBaseScale[i];
			shard.localRotation = Quaternion.identity;

			shard.DOLocalMove(listBasePos[i] + listBasePos[i].normalized * Random.Range(4f, 7f), 1.1f).SetEase(Ease.OutQuad).SetId("kaleiShards");
			shard.DOLocalRotate(Random.insideUnitSphere * 720f, 1.1f, RotateMode.LocalAxisAdd).SetEase(Ease.OutQuad).SetId("kaleiShards");
			shard.DOScale(0, 0.5f).SetEase(Ease.InQuad).SetDelay(0.6f).SetId("kaleiShards").OnComplete(delegate { shard.gameObject.SetActive(false); });
		}
	}
}
