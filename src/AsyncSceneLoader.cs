using UnityEngine;
using System.Collections;

public class AsyncSceneLoader : MonoBehaviour
{
		public float loadingDelay = 5;


		void Start ()
		{
				// When the scenes started, start loading the next scene
				StartCoroutine (LoadNextSceneAfter (loadingDelay));
		}
	
		/// <summary>
		/// Loads the scene whose build index follows the current one, after the given delay in
		/// seconds.
		/// </summary>
		IEnumerator LoadNextSceneAfter (float seconds)
		{
				yield return new WaitForSeconds(seconds);
				Application.LoadLevelAsync (Application.loadedLevel + 1);
		}
}
