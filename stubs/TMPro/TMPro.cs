// Stand-in for TextMesh Pro (namespace TMPro) (Unity is not on this machine).
using UnityEngine;

namespace TMPro
{
	public enum FontStyles { Bold = 1 }

	// Nothing is drawn; the text and style are kept.
	public class TextMeshPro : Behaviour
	{
		public string text = "";
	}

	public class TextMeshProUGUI : Behaviour
	{
		public string text = "";
		public FontStyles fontStyle;
	}
}
