/*
 * Loads build scene 1 asynchronously, filling the loading image with progress and activating the
 * scene once progress reaches 0.9.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour
{
	[SerializeField] private UI2DSprite loadingImg;

	void Start()
	{
		LoadLevel(1);
	}

	public void LoadLevel(int scene)
	{
		StartCoroutine(LoadAsyncGame(scene));
	}

	IEnumerator LoadAsyncGame(int scene)
	{
		AsyncOperation operation = SceneManager.LoadSceneAsync(scene);
		// Holds activation back, which also stops progress at 0.9, so the bar can show full first.
		operation.allowSceneActivation = false;
		while (!operation.isDone)
		{
			float progress = operation.progress;
			loadingImg.fillAmount = progress;
			if (progress == 0.9f)
			{
				loadingImg.fillAmount = 1f;
				operation.allowSceneActivation = true;
			}
			yield return null;
		}
	}
}
