/*
 * Wraps the Facebook SDK for login, score exchange and feed posts, and keeps a shared in-memory
 * cache of scores. Results are reported through the static delegate fields, which start as empty
 * delegates so they can be raised with no subscriber. Every score that comes in goes through
 * AddToUserScores or AddToAppScores, whether from a player or app score query or after a
 * successful submit or delete. Those methods update the two dictionaries and the public users list
 * that FBAvatarsManager reads. A successful init with a restored session, or a login, submits the
 * player's furthest open level as the score.
 */
using System.Collections.Generic;
using UnityEngine;
using Facebook.MiniJSON;
using System;
using Facebook;
#pragma warning disable 219
#pragma warning disable 168

public static class FBManager
{
	public delegate void DelOnFBInited ();

	public static DelOnFBInited OnInited = delegate {
	};

	public delegate void DelOnFbLoggedIn (bool isLogged);

	public static DelOnFbLoggedIn OnLogged = delegate {
	};

	public delegate void DelOnUserImageLoaded (FBUserScore u);

	public static DelOnUserImageLoaded OnUserImageLoaded = delegate {
	};

	public delegate void DelUserScoresRequest (bool success);

	public static DelUserScoresRequest OnUserScoresLoaded = delegate {
	};

	public static DelUserScoresRequest OnUserScoreSubmited = delegate {
	};

	public static DelUserScoresRequest OnUserScoreDeleted = delegate {
	};

	public static DelUserScoresRequest OnAppScoresLoaded = delegate {
	};

	public static DelUserScoresRequest OnPostComplete = delegate {
	};

	/// <summary>
	/// Encodes the furthest open level as 100*pack+level. Each of packs 1 to 4 is scanned from
	/// level 1 up to its first closed level, and every open level overwrites the result, so the
	/// last open level of the last pack that has one wins. For example, pack 1 fully open and pack
	/// 2 open up to level 3 gives 203. With nothing open the result stays 101.
	/// </summary>
	public static int GetLastAvailableScore ()
	{
        int bestLevel = 101;

		for(int p = 1; p <= 4; p++)
		{
			for(int l = 1; l <= 9; l++)
			{
                if (ProgressBase<ProgressManager>.instance.levels.Pack(p).Level(l).isOpen)				
				{
					bestLevel = 100 * p + l;
				}
				else
				{
					break;
				}
			}
		}

		return bestLevel;
    }

    /// <summary>
    /// The score sent in the last POST. OnScoreSubmited reads it back to fill the cache, because
    /// the response carries only a success flag.
    /// </summary>
    static int lastSubmitedScore = 0;

    /// <summary>
    /// userScores is keyed by AppID and appScores by UserID; users holds one entry per UserID and
    /// is the list that other classes read and attach images to.
    /// </summary>
    static Dictionary<string, FBUserScore> userScores = new Dictionary<string, FBUserScore>();
    static Dictionary<string, FBUserScore> appScores = new Dictionary<string, FBUserScore>();
    public static List<FBUserScore> users = new List<FBUserScore>();
    public static List<FBUserScore> usersCanBeat = new List<FBUserScore>();

    #region FB Interaction


    public static void Init()
    {
		FB.Init(OnFBInited);
    }

    /// <summary>
    /// When the SDK is not yet initialised, this only starts Init and returns, so login has to be
    /// requested again after OnInited. The comma-separated string lists the permissions requested.
    /// </summary>
    public static void LogIn()
    {
        if (!FB.IsInitialized)
        {
            Init();
            return;
        }

        FB.Login("publish_actions,email,user_friends", OnFBLoggedIn);
    }

    /// <summary>
    /// Raises OnLogged(false) even when the SDK was never initialised, so listeners clear their
    /// state.
    /// </summary>
    public static void LogOut()
    {
        if(FB.IsInitialized)FB.Logout();
        OnLogged(false);
    }


	public static bool isInited
    {
        get
        {
			return FB.IsInitialized;
        }
    }

	public static bool isLogged
	{
		get {
			return FB.IsLoggedIn;
		}

	}

	public static string UserId
	{
		get {
			return FB.UserId;
		}
	}

    #endregion

    #region FB callbacks

    static void OnFBInited()
    {
        OnInited();

        if (FB.IsLoggedIn)
        {
            SubmitScore(GetLastAvailableScore());
        }
    }

    /// <summary>
    /// OnLogged reports FB.IsLoggedIn rather than the result object, so a cancelled dialog counts
    /// as a failed login.
    /// </summary>
    static void OnFBLoggedIn(FBResult result)
    {
        OnLogged(FB.IsLoggedIn);
        if (FB.IsLoggedIn)
        {
            SubmitScore(GetLastAvailableScore());
            LoadAppScores();
        }
    }
    #endregion

    #region Scores

    public static void LoadPlayerScores()
    {
        FB.API("/" + FB.UserId + "/scores", Facebook.HttpMethod.GET, OnLoadPlayerScoresComplete);
    }

    public static void LoadAppScores()
    {
        FB.API("/" + FB.AppId + "/scores", Facebook.HttpMethod.GET, OnAppScoresComplete);
    }

    public static void SubmitScore(int score)
    {
        // When lastSubmitedScore is above 500, the stored score is deleted first, and this method
        // is called again with the current best level only if the delete succeeds.
        if (lastSubmitedScore > 500)
        {
            FB.API("/" + FB.UserId + "/scores", Facebook.HttpMethod.DELETE, delegate(FBResult fbres)
            {
                if (string.IsNullOrEmpty(fbres.Error))
                {
                    SubmitScore(GetLastAvailableScore());
                }
            });
        }
        else
        {
            // Before the local entry changes, collects the other users whose score equals the
            // player's old one. For example, with the player at 105 and two friends at 105,
            // submitting 106 puts both friends in usersCanBeat; the list is replaced only when the
            // score rises.
            lastSubmitedScore = score;

            FBUserScore me = users.Find(u => u.isMe);
            if (me != null)
            {
                if (me.Score < score)
                {
                    usersCanBeat = users.FindAll(u => u.Score == me.Score && !u.isMe);
                }

                me.Score = score;
            }

            FB.API("/" + FB.UserId + "/scores?score=" + score, Facebook.HttpMethod.POST, OnScoreSubmited);
        }
    }

    public static void DeletePlayerScores()
    {
        FB.API("/" + FB.UserId + "/scores", Facebook.HttpMethod.DELETE, OnScoreDeleted);
    }

    static void OnLoadPlayerScoresComplete(FBResult result)
    {
        if (!string.IsNullOrEmpty(result.Error))
        {
            OnUserScoresLoaded(false);
        }
        else
        {
            // Expects a JSON object whose data array holds one entry per score, each parsed by
            // FBUserScore's row constructor.
            Dictionary<string, System.Object> parsedResult = Json.Deserialize(result.Text) as Dictionary<string, System.Object>;
            List<System.Object> scoreList = parsedResult["data"] as List<System.Object>;
            foreach (System.Object obj in scoreList)
            {
                FBUserScore score = new FBUserScore(obj);
                AddToUserScores(score);
            }

            OnUserScoresLoaded(true);
        }
    }

    /// <summary>
    /// Stores the same object in both dictionaries. In users, an existing entry for that UserID
    /// only has its Score updated, so its downloaded image and name are kept; a new user is
    /// appended.
    /// </summary>
    static void AddToUserScores(FBUserScore score)
    {
        if (userScores.ContainsKey(score.AppID))
        {
            userScores[score.AppID] = score;
        }
        else
        {
            userScores.Add(score.AppID, score);
        }

        if (appScores.ContainsKey(score.UserID))
        {
            appScores[score.UserID] = score;
        }
        else
        {
            appScores.Add(score.UserID, score);
        }

        FBUserScore user = users.Find(u => u.UserID == score.UserID);
        if (user != null)
        {
            user.Score = score.Score;
        }
        else
        {
            users.Add(score);
        }
    }

    
    static void OnAppScoresComplete(FBResult result)
    {
        if (result.Error != null)
        {
            OnAppScoresLoaded(false);
        }
        else
        {
            Dictionary<string, System.Object> parsedResult = Json.Deserialize(result.Text) as Dictionary<string, System.Object>;
            List<System.Object> scoreList = parsedResult["data"] as List<System.Object>;
            foreach (System.Object obj in scoreList)
            {
                FBUserScore score = new FBUserScore(obj);
                AddToAppScores(score);
            }

            OnAppScoresLoaded(true);
        }
    }

    /// <summary>
    /// Does the same work as AddToUserScores, with the two dictionaries updated in the reverse
    /// order.
    /// </summary>
    static void AddToAppScores(FBUserScore score)
    {
        if (appScores.ContainsKey(score.UserID))
        {
            appScores[score.UserID] = score;
        }
        else
        {
            appScores.Add(score.UserID, score);
        }

        if (userScores.ContainsKey(score.AppID))
        {
            userScores[score.AppID] = score;
        }
        else
        {
            userScores.Add(score.AppID, score);
        }

        FBUserScore user = users.Find(u => u.UserID == score.UserID);
        if (user != null)
        {
            user.Score = score.Score;
        }
        else
        {
            users.Add(score);
        }
    }

    static void OnScoreSubmited(FBResult result)
    {
        if (result.Error != null)
        {
            OnUserScoreSubmited(false);
        }
        else
        {
            Dictionary<string, System.Object> parsedResult = Json.Deserialize(result.Text) as Dictionary<string, System.Object>;
            if (!parsedResult.ContainsKey("success"))
            {
                OnUserScoreSubmited(false);
            }
            else
            {
                // On success, builds a local entry from the current app, the user and
                // lastSubmitedScore and passes it through both caches, so users reflects the new
                // score without a reload.
                if (Convert.ToBoolean(parsedResult["success"]))
                {
                    FBUserScore score = new FBUserScore();
                    score.AppID = FB.AppId;
                    score.UserID = FB.UserId;
                    score.Score = lastSubmitedScore;
                    AddToUserScores(score);
                    AddToAppScores(score);
                    OnUserScoreSubmited(true);
                }
                else
                {
                    OnUserScoreSubmited(false);
                }
            }
        }
    }

    static void OnScoreDeleted(FBResult result)
    {
        if (result.Error != null)
        {
            OnUserScoreDeleted(false);
        }
        else
        {
            Dictionary<string, System.Object> parsedResult = Json.Deserialize(result.Text) as Dictionary<string, System.Object>;
            if (!parsedResult.ContainsKey("success"))
            {
                OnUserScoreDeleted(false);
            }
            else
            {
                // On success, lastSubmitedScore is reset to 0 and a zero-score entry for the
                // player is cached; the outcome is reported through OnUserScoreDeleted.
                if (Convert.ToBoolean(parsedResult["success"]))
                {
                    FBUserScore score = new FBUserScore();
                    score.AppID = FB.AppId;
                    score.UserID = FB.UserId;
                    lastSubmitedScore = 0;
                    score.Score = lastSubmitedScore;
                    AddToUserScores(score);
                    AddToAppScores(score);
                    OnUserScoreDeleted(true);
                }
                else
                {
                    OnUserScoreDeleted(false);
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Opens the SDK feed dialog with a fixed link, caption, name and picture, and uses the given
    /// text as the description; the outcome arrives in PostCallback.
    /// </summary>
    public static void Post(string text)
    {
        FB.Feed(
            string.Empty,
            "https://play.google.com/store/apps/details?id=com.selrinex.mtc",
            "Download on GooglePlay",
            "Mad Truck Challenge",
            text, "http://lanmeria.com/content/mobile%20games/mad-truck-challenge.png",
            string.Empty, string.Empty, string.Empty, string.Empty,
            null,
            PostCallback
        );
    }
    /// <summary>
    /// An error ends the post without raising any event; otherwise an id in the response means the
    /// post was created.
    /// </summary>
    static void PostCallback(FBResult result)
    {
        if (result.Error != null)
        {
            return;
        }
        else
        {
            Dictionary<string, System.Object> parsedResult = Json.Deserialize(result.Text) as Dictionary<string, System.Object>;
            if (parsedResult.ContainsKey("id"))
            {
                OnPostComplete(true);
            }
            else
            {
                OnPostComplete(false);
            }
        }
    }
}
