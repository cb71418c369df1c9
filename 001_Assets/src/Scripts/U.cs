using UnityEngine;

// petites fonctions utiles (couleurs, signe)
public static class U
{
	// change l'alpha d'un sprite
	public static void SetAlpha(this SpriteRenderer sprite, float alpha)
	{
		sprite.color = sprite.color.WithAlpha(alpha);
	}

	// retourne la couleur avec un autre alpha
	public static Color WithAlpha(this Color color, float alpha)
	{
		return new Color(color.r, color.g, color.b, alpha);
	}

	// "001224" -> Color
	public static Color HexToColor(string hex)
	{
		float r = System.Convert.ToInt32(hex.Substring(0, 2), 16) / 255f;
		float g = System.Convert.ToInt32(hex.Substring(2, 2), 16) / 255f;
		float b = System.Convert.ToInt32(hex.Substring(4, 2), 16) / 255f;
		return new Color(r, g, b, 1f);
	}

	// -1 ou 1 au hasard
	public static float RandomSign()
	{
		return Random.Range(0, 2) == 0 ? -1f : 1f;
	}
}
