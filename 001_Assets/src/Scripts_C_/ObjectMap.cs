/*
 * A map tile that starts hidden at zero scale and later pops up showing either its object mesh or
 * a lock mark tinted with the palette's main color. Init must run first: it records the tile's
 * scale and position, finds the "Object" and "Mark" children, then collapses the tile. Show and
 * Lock stagger their grow tween by level, and Hide shrinks the tile back to zero.
 */
using UnityEngine;
using DG.Tweening;

// classe de la map
public class ObjectMap : MonoBehaviour
{
	[HideInInspector]
	public int id;
	[HideInInspector]
	public int level;
	[HideInInspector]
	public Vector3 initScale;
	[HideInInspector]
	public Vector3 objScale;
	[HideInInspector]
	public Vector3 initLocalPos;
	private MeshRenderer objMesh;
	[HideInInspector]
	public Transform obj;
	private MeshRenderer mark;

	// Init la map
	public void Init(int _id)
	{
		id			= _id;
	
		initScale	= transform.localScale;
		// The authored scale is saved just above before zeroing, so Show and Lock have a size to
		// grow back to.
		transform.localScale	= Vector3.zero;
		initLocalPos	= transform.localPosition;
		obj			= transform.Find("Object");
		objMesh		= obj.GetComponent<MeshRenderer>();
		objScale	= obj.localScale;
		mark		= transform.Find("Mark").GetComponent<MeshRenderer>();
		mark.material.color	= R.get.paletteManager.mainColor;
	}

	// montre la map
	public void Show()
	{
		int tmp = level;
		// Level 0 waits like level 1, so levels 0 and 1 both wait 0.35s and level 2 waits 0.5s.
		if(level == 0)
			tmp+=1;

		transform.DOScale(initScale, 0.3f).SetEase(Ease.OutBack).SetDelay(0.2f+tmp*0.15f).SetId("ShowMap");
		objMesh.enabled = true;
		mark.enabled	= false;
	}

	// cache la map
	public void Hide()
	{
		transform.DOScale(0, 0.1f).SetEase(Ease.InSine).SetId("HideMap");
	}

	// lock la map
	public void Lock()
	{
		int tmp = level;
		if(level == 0)
			tmp+=1;

		mark.material.color	= R.get.paletteManager.mainColor;

		transform.DOScale(initScale, 0.3f).SetEase(Ease.OutBack).SetDelay(0.2f+tmp*0.15f).SetId("ShowMap");
		objMesh.enabled = false;
		mark.enabled	= true;
	}
}
