/*
 * Waits 1.5 seconds after this object starts, then loads the "Game" scene, replacing the current
 * one.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameLoader : MonoBehaviour
{
	private void Start()
	{
		StartCoroutine(WaitAndLoad());
	}

	private IEnumerator WaitAndLoad()
	{
		yield return new WaitForSeconds(1.5f);
		SceneManager.LoadScene("Game");
	}
}
