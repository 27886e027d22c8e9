/*
 * Downloads text, images and video files with WWW coroutines and hands each result to a callback.
 * Video files are cached in persistentDataPath under the last segment of their URL, so a cached
 * file skips the download.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections;

namespace LormeTix.CrossPromotion
{
	/// <summary>
	/// Downloads with WWW coroutines. A callback runs only when its request succeeds, and never for
	/// an empty URL.
	/// </summary>
	public class Loader : MonoBehaviour
	{
		public Loader () { }

		public void GetText(string url, Action<string> callback)
		{
			StartCoroutine(loadFileFromURL(url, (result) => 
			{
				if (callback != null)
				{
					callback(result.text);
				}
			}));
		}

		public void GetImage(string url, Action<Texture2D> callback)
		{
			// LoadImageIntoTexture replaces this texture's size and contents with the downloaded
			// image.
			Texture2D parsedImage = new Texture2D(1, 1);
			StartCoroutine(loadFileFromURL(url, (result) => 
			{
				result.LoadImageIntoTexture(parsedImage);
				if (callback != null)
				{
					callback(parsedImage);
				}
			}));
		}

		public void GetVideo(string url, Action<string> callback)
		{
			// Example: a URL ending in /videos/promo.mp4 gives promo.mp4, so two URLs ending in
			// the same file name share one cached file.
			string[] split = url.Split(new Char[] {'/'});
			string videoFileName = split[split.Length - 1];
			string path = Application.persistentDataPath +  "/" + videoFileName;
			// An existing file answers at once with no request, whichever download wrote it.
			if (File.Exists(path))
			{
				if (callback != null)
				{
					callback(path);
				}
			}
			else
			{
				StartCoroutine(loadFileFromURL(url, (result) => 
				{
					File.WriteAllBytes(path, result.bytes);
					if (callback != null)
					{
						callback(path);
					}
				}));
			}
		}

		IEnumerator loadFileFromURL(string url, Action<WWW> callback)
		{
			if (!string.IsNullOrEmpty(url))
			{
				using(WWW www = new WWW(url)) 
				{
					yield return www;
					if (www.isDone && www != null && string.IsNullOrEmpty(www.error))
					{
						callback(www);
					}
				}
			}
        }
	}
}
