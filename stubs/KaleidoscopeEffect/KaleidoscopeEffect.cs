// Stand-in for the KaleidoscopeEffect camera image effect (a renderer: it only keeps what is set).
using UnityEngine;

public class KaleidoscopeEffect : MonoBehaviour
{
	public enum EffectType { Triangle60Tiling, Triangle90Tiling }

	public float radius;
	public float scale;
	public float angle;
	public int number;
	public EffectType effectType;
}
