/*
 * Loads a scene by name behind a loading screen and drives a progress bar while Unity loads it in
 * the background. LoadScene starts a coroutine on a persistent host; the coroutine switches to
 * "LoadingScreen", fetches an asset bundle if the target isn't already loaded, then starts an
 * async load with activation held. Update reads that shared static operation, fills the bar and
 * releases activation once full.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using TMPro;

public class LoadingMenuController : MonoBehaviour
{
	private const string _LoadingBarTextFormat = "{0:P0}";

	private static string _AssetBundleUrl = "https://assets.example/assetbundles/" + Application.platform.ToString().ToLower();

	
	/// <summary>
	/// Shared by the static coroutine and the instance Update; null while no load runs.
	/// </summary>
	private static AsyncOperation _CurrentlyLoadingScene;
	private static bool _Loading = false;
	private static MonoBehaviour _Loader;

	[SerializeField]
	private UISprite _LoadingBarFill;
	[SerializeField]
	private UILabel _LoadingBarText;

	private void Update()
	{
		if (_CurrentlyLoadingScene != null)
		{
			if (_LoadingBarFill)
			{
				// Progress stalls at 0.9 while activation is held, so past 0.89 the bar keeps
				// growing 0.02 per frame, e.g. 0.9 to 1.0 in five frames.
				if (_LoadingBarFill.fillAmount < _CurrentlyLoadingScene.progress || _CurrentlyLoadingScene.progress >= .89)
				{
					_LoadingBarFill.fillAmount += .02F;
				}
			}

			if (_LoadingBarText)
			{
				if (_LoadingBarFill)
				{
					_LoadingBarText.text = String.Format(_LoadingBarTextFormat, _LoadingBarFill.fillAmount);
				}
				else
				{
					_LoadingBarText.text = String.Format(_LoadingBarTextFormat, _CurrentlyLoadingScene.progress);
				}
			}

			// Without a bar, activation is released at 0.9, where a held load stops.
			if (_LoadingBarFill && _LoadingBarFill.fillAmount >= 1)
			{
				_CurrentlyLoadingScene.allowSceneActivation = true;
			}
			else if (!_LoadingBarFill && _CurrentlyLoadingScene.progress >= 0.9)
			{
				_CurrentlyLoadingScene.allowSceneActivation = true;
			}
		}
	}

	public static void LoadScene(string sceneName)
	{
		// _Loading drops repeat requests until the current load ends or fails.
		if (!_Loading)
		{
			if (_Loader == null)
			{
				// Kept across scene loads so the coroutine survives both scene switches.
				_Loader = new GameObject().AddComponent<UIAnchor>();
				DontDestroyOnLoad(_Loader);
			}
			_Loading = true;
			_Loader.StartCoroutine(LoadSceneCoroutine(sceneName));
		}
	}

	static Scene[] GetScenes()
	{
		Scene[] scenes = new Scene[SceneManager.sceneCount];
		for (int i = 0; i < SceneManager.sceneCount; ++i)
		{
			scenes[i] = SceneManager.GetSceneAt(i);
		}
		return scenes;
	}
	
	private static IEnumerator LoadSceneCoroutine(string sceneName)
	{
		if (SceneManager.GetActiveScene().name != "LoadingScreen")
		{
			yield return SceneManager.LoadSceneAsync("LoadingScreen");
		}
		
		if (Array.Exists(Array.FindAll(GetScenes(), scene => scene.IsValid()), scene => scene.name == sceneName))
		{
			Debug.Log("Scene exists!");
		}
		else
		{
			UnityWebRequest bundleLoader = UnityWebRequestAssetBundle.GetAssetBundle(_AssetBundleUrl + "/scenes/" + sceneName.ToLower());
			
			yield return bundleLoader.SendWebRequest();
			
			DownloadHandlerAssetBundle.GetContent(bundleLoader);
			bundleLoader.Dispose();
		}
		
		_CurrentlyLoadingScene = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Single);
		// Clearing _Loading on a failed start lets later requests run.
		if (_CurrentlyLoadingScene == null)
		{
			_Loading = false;
			yield break;
		}
		_CurrentlyLoadingScene.allowSceneActivation = false;

		// isDone turns true only after Update allows activation.
		while (!_CurrentlyLoadingScene.isDone)
		{
			Debug.Log(_CurrentlyLoadingScene.progress);
			yield return null;
		}

		_Loading = false;
		_CurrentlyLoadingScene = null;
	}
}
