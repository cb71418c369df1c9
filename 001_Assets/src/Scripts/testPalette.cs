using UnityEngine;

[ExecuteInEditMode]
public class testPalette : MonoBehaviour {
	public bool trigger;
	public Texture2D paletteToTest;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (trigger) {
			// Cleared before use, so the Inspector checkbox works as a one-shot button. Needs a
			// PaletteManager on this object.
			trigger = false;
			if (paletteToTest) {
				GetComponent<PaletteManager>().SetPaletteForTest(paletteToTest);
			}
		}
	}
}
