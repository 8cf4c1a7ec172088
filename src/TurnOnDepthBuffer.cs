/*
 * Makes the main camera render a depth texture from Start onward, so shaders can sample scene
 * depth.
 */
using UnityEngine;

public class TurnOnDepthBuffer : MonoBehaviour {

	void Start () {
        Camera.main.depthTextureMode = DepthTextureMode.Depth;
	}
}
