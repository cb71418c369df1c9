/*
 * Makes a click swap the mesh for one of three random child variants and play particles, once
 * until Reset restores the mesh and hides the children.
 */
using UnityEngine;
using DG.Tweening;

public class ToasterToast : MonoBehaviour {

	private bool hasBeenClicked;

	protected void OnMouseDown()
	{
		if (!hasBeenClicked)
		{
			hasBeenClicked = true;

			GetComponent<MeshRenderer>().enabled = false;
			// The range 0 to 2 assumes at least three children.
			transform.GetChild(UnityEngine.Random.Range(0,3)).gameObject.SetActive(true);
			GetComponent<ParticleSystem>().Play();
		}
	}

	public void Reset()
	{
		for (int i = 0; i < transform.GetChildCount(); i++)
		{
			hasBeenClicked = false;
			transform.GetChild(i).gameObject.SetActive(false);
			GetComponent<MeshRenderer>().enabled = true;
		}
	}
}
