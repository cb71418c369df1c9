/*
 * Single urchin spike that forwards clicks, with its row and index, to the parent Urchin while
 * spike clicks are allowed. ChangeColor flips it between the parent's two spike meshes.
 */
using UnityEngine;
using DG.Tweening;

public class UrchinSpike : MonoBehaviour {

	public int rowID;
	public int spikeID;
	public Urchin urchinScript;

	private MeshFilter mesh;
	public int meshId;

	public void Init () {
		mesh = GetComponent<MeshFilter>();
		meshId = 1;
	}

	void OnMouseDown ()
	{
		if (urchinScript.canClickSpike)
			urchinScript.BumpSpikes (rowID, spikeID);
	}

	public void ChangeColor () {
		if (meshId == 2) {
			meshId = 1;
			mesh.mesh = urchinScript.meshSpike1;
		} else {
			meshId = 2;
			mesh.mesh = urchinScript.meshSpike2;
		}
	}
}
