using UnityEngine;

/// <summary>
/// Holds the colour palette. g_gradients is a list of (low, high) pairs: entry 2n is the low
/// (bottom) colour of pair n and entry 2n+1 its high (top) colour. A trunk skin takes the pair at
/// skin % pair count.
/// </summary>
public class ColorManager : MonoBehaviour {

	public static Color[] g_gradients = {
		new Color(0.09f, 0.16f, 0.28f), new Color(0.36f, 0.62f, 0.86f),	// 0 night blue
		new Color(0.13f, 0.25f, 0.16f), new Color(0.45f, 0.78f, 0.44f),	// 1 forest
		new Color(0.42f, 0.66f, 0.31f), new Color(0.98f, 0.80f, 0.84f),	// 2 spring
		new Color(0.05f, 0.45f, 0.55f), new Color(0.55f, 0.90f, 0.80f),	// 3 summer
		new Color(0.45f, 0.18f, 0.08f), new Color(0.96f, 0.62f, 0.24f),	// 4 fall
		new Color(0.30f, 0.38f, 0.50f), new Color(0.88f, 0.93f, 0.98f),	// 5 winter
		new Color(0.32f, 0.16f, 0.42f), new Color(0.93f, 0.66f, 0.90f),	// 6
		new Color(0.12f, 0.12f, 0.20f), new Color(0.56f, 0.54f, 0.78f),	// 7
		new Color(0.10f, 0.30f, 0.35f), new Color(0.40f, 0.95f, 0.85f),	// 8
		new Color(0.40f, 0.34f, 0.05f), new Color(0.98f, 0.90f, 0.40f),	// 9
		new Color(0.35f, 0.10f, 0.20f), new Color(0.95f, 0.45f, 0.55f),	// 10
		new Color(0.18f, 0.20f, 0.12f), new Color(0.70f, 0.76f, 0.46f),	// 11
		new Color(0.36f, 0.05f, 0.05f), new Color(0.90f, 0.30f, 0.25f),	// 12
		new Color(0.04f, 0.20f, 0.10f), new Color(0.80f, 0.20f, 0.20f),	// 13
		new Color(0.25f, 0.25f, 0.28f), new Color(0.75f, 0.78f, 0.82f),	// 14
		new Color(0.05f, 0.08f, 0.25f), new Color(0.98f, 0.85f, 0.45f),	// 15
		new Color(0.28f, 0.22f, 0.08f), new Color(0.95f, 0.80f, 0.35f),	// 16
		new Color(0.40f, 0.08f, 0.12f), new Color(0.98f, 0.96f, 0.96f),	// 17
		new Color(0.20f, 0.35f, 0.15f), new Color(0.95f, 0.75f, 0.85f),	// 18
		new Color(0.30f, 0.12f, 0.25f), new Color(0.98f, 0.55f, 0.65f),	// 19
	};

	// Trunk colours that some skins use in place of the palette colour.
	public Color ChristMasTrunkColor = new Color(0.80f, 0.12f, 0.12f);
	public Color ChristMasTrunkColor2 = new Color(0.90f, 0.75f, 0.25f);
	public Color ChristMasTrunkColor3 = new Color(0.95f, 0.95f, 0.95f);
	public Color sewolColor = new Color(0.98f, 0.85f, 0.20f);
	public Color candleColor = new Color(1.00f, 0.70f, 0.30f);

	static int PairCount {
		get { return g_gradients.Length / 2; }
	}

	/// <summary>
	/// The pair index of a skin; negative skins wrap like positive ones.
	/// </summary>
	static int PairOf(int skin) {
		int n = PairCount;
		return ((skin % n) + n) % n;
	}

	/// <summary>
	/// The tree colour of a trunk skin: the high colour of its pair.
	/// </summary>
	public Color GetMainColor(int trunkSkin) {
		return g_gradients [PairOf (trunkSkin) * 2 + 1];
	}

	/// <summary>
	/// The background's bottom (low) and top (high) colours: the low colour of the skin's pair with a
	/// fifth of the main colour at the bottom, and halfway from there to the main colour at the top, so
	/// the sky matches the tree without taking its exact colour.
	/// </summary>
	public static void GetBackgroundGradient(int skin, Color main, out Color low, out Color high) {
		low = Color.Lerp (g_gradients [PairOf (skin) * 2], main, 0.2f);
		high = Color.Lerp (low, main, 0.5f);
	}
}
