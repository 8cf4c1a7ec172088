using UnityEngine;

/// <summary>
/// The background quad behind the tree. Colours its mesh as a vertical gradient: vertices below the
/// mesh's centre take the low colour, the others the high colour.
/// </summary>
[RequireComponent(typeof(MeshFilter))]
public class GradientBase : MonoBehaviour {

	MeshFilter mf;

	void Awake() {
		mf = GetComponent<MeshFilter> ();
	}

	/// <summary>
	/// Colours for the given skin; low and high already hold the skin's colours blended with main
	/// (ColorManager.GetBackgroundGradient), so only they are painted.
	/// </summary>
	public void ReColor(int skin, Color main, Color low, Color high) {
		SetGradient (low, high);
	}

	public void GameOverColor(Color low, Color high) {
		SetGradient (low, high);
	}

	/// <summary>
	/// The colours of the selected trunk skin, as on the main menu.
	/// </summary>
	public void GameStartColor() {
		GameManager gm = GameManager.instance;
		Color low, high;
		ColorManager.GetBackgroundGradient (gm.selectTrunkSkin, gm.gameMainColor, out low, out high);
		SetGradient (low, high);
	}

	void SetGradient(Color low, Color high) {
		Mesh mesh = mf.mesh;
		Vector3[] vertices = mesh.vertices;

		// The centre is halfway between the lowest and the highest vertex.
		float minY = vertices [0].y;
		float maxY = vertices [0].y;
		for (int i = 1; i < vertices.Length; i++) {
			minY = Mathf.Min (minY, vertices [i].y);
			maxY = Mathf.Max (maxY, vertices [i].y);
		}
		float centreY = (minY + maxY) * 0.5f;

		Color[] colors = new Color[vertices.Length];
		for (int i = 0; i < vertices.Length; i++) {
			colors [i] = vertices [i].y < centreY ? low : high;
		}
		mesh.colors = colors;
	}
}
