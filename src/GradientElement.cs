/*
 * Colours a swatch mesh as a two-colour gradient and shows an index in a child TextMesh named
 * Text.
 */
using UnityEngine;

public class GradientElement : MonoBehaviour {

	Mesh mesh;
	TextMesh text;
	Vector3[] vertices;
	Color[] colors;

	void Awake() {
		mesh = GetComponent<MeshFilter> ().mesh;
		text = transform.Find("Text").GetComponent<TextMesh>();
		vertices = mesh.vertices;
	}

	public void SetGradientElement(Color c1, Color c2, int idx) {
		colors = new Color[vertices.Length];

		// Vertices 0 and 2 take c1, and 1 and 3 take c2; any further vertex keeps the default
		// colour.
		for (int i=0; i<vertices.Length; i++) {
			switch (i) {
			case 0:
				colors [0] = c1;
				break;
			case 1:
				colors [1] = c2;
				break;
			case 2:
				colors [2] = c1;
				break;
			case 3:
				colors [3] = c2;
				break;
			}
		}

		mesh.colors = colors;
		text.text = idx.ToString();
	}
}
