/*
 * At start, downloads a text file and logs its contents as a warning, or logs a no-connection
 * message if the request reports an error.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Test : MonoBehaviour {

	Dictionary<string, string[]> asdf;

	// Use this for initialization
	IEnumerator Start () {
		WWW w = new WWW( "https://downloads.example/test.txt");
		// Start resumes here once the download has finished or failed.
		yield return w;

		if (w.error == null) {
			Debug.LogWarning (w.text);
		} else {
			Debug.Log ("Internet No");
		}
	}
	
}
