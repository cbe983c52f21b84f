/*
 * Waits one second after the loading scene starts, then loads the "Title" scene asynchronously and
 * yields one frame at a time until the load is done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class LoadingSceneManager : MonoBehaviour
{
	
	
	#region UNITY_EVENTS
	
	IEnumerator Start()
	{
		
		yield return new WaitForSeconds(1.0f);
		
		var async = SceneManager.LoadSceneAsync ("Title");

		while(!async.isDone){

			yield return null;
		}
		
	}
	#endregion
}
