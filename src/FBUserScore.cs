/*
 * Holds one player's score record and profile picture. A record is built either empty or from one
 * entry of a scores response, and in that case always takes the current app's id. LoadImage
 * downloads a 100 by 100 profile picture through a short-lived helper object and reports it
 * through FBManager.OnUserImageLoaded.
 */
using Facebook.MiniJSON;
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;
using System.IO;
using Facebook;
#pragma warning disable 219
#pragma warning disable 168

[Serializable]
public class FBUserScore
{
	private const int imgHeight = 100;
	private const int imgWidth = 100;

	public string UserID;
	public string UserName;
	public int Score;
	public string AppID;
	public string AppName;

	public Texture2D image;


	public FBUserScore ()
	{
	}

	/// <summary>
	/// Expects a dictionary holding a user dictionary with id and name, plus a score that converts
	/// to int.
	/// </summary>
	public FBUserScore (object row)
	{
		Dictionary<string, System.Object> dict = row as Dictionary<string, System.Object>;
		Dictionary<string, System.Object> user = dict["user"] as Dictionary<string, System.Object>;
		UserID = Convert.ToString (user ["id"]);
		UserName = Convert.ToString (user ["name"]);
		Score = Convert.ToInt32 (dict ["score"]);
		AppID = FB.AppId;
	}

	public bool isMe
	{
		get {
			return FBManager.UserId == UserID;
		}
	}

	public override string ToString ()
	{	
		return string.Format ("id:{0} name:{1} score:{2}", UserID, UserName, Score);
	}

	public void LoadImage ()
	{
		WWWTextureDownload.Create (GetProfileUrl (), t => {
			image = t;
			FBManager.OnUserImageLoaded (this);
		});
	}

	private string GetProfileUrl()
	{	
		return string.Format("https://graph.facebook.com/{0}/picture?width={1}&height={2}", 
			                     UserID, imgHeight, imgWidth);
	}

	class WWWTextureDownload : MonoBehaviour
	{
		Action<Texture2D> OnImageLoaded;

		public static void Create (string url, Action<Texture2D> callback)
		{
			GameObject go = new GameObject ("download_img");
			WWWTextureDownload wwwtexturedownload = go.AddComponent<WWWTextureDownload> ();
			wwwtexturedownload.LoadImage (url, callback);
		}

		public void LoadImage (string url, Action<Texture2D> callback)
		{
			OnImageLoaded = callback;
			StartCoroutine (Loading (url));
		}

		/// <summary>
		/// Only a download with no error sets the image and raises the event; in every case the
		/// helper object destroys itself afterwards.
		/// </summary>
		IEnumerator Loading (string url)
		{
			WWW www = new WWW (url);
			yield return www;	

			if (www.error == null) {				
				OnImageLoaded (www.texture);
			}
			Destroy (this.gameObject);
		}
	}
}
