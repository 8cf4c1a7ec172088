/*
 * Lays out one GradientElement for each consecutive pair in ColorManager.g_gradients, labelled by
 * the pair's first index.
 */
using UnityEngine;

public class GradientSetter : MonoBehaviour {

	public ColorManager cm;
	public GameObject gradientElement;

	void Start () {
		for (int i = 0; i < ColorManager.g_gradients.Length; i +=2 ) {

			const int LINE = 40;
			int row = i / LINE;

			// x is i minus 40 per row, so each row holds 20 swatches 2 units apart; i = 42 lands
			// at x 2, y 2.
			GameObject go = Instantiate (gradientElement, transform.position+new Vector3(i-LINE*row,row*2,0), transform.rotation) as GameObject;
			GradientElement ge = go.GetComponent<GradientElement> ();
			ge.SetGradientElement (ColorManager.g_gradients [i], ColorManager.g_gradients [i + 1], i);
		}
	}
}
