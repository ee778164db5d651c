/*
 * Runs startup as a coroutine spread over several frames. It sets up ads, the frame rate and
 * notifications, then pads the saved pack list and unlocks a level. It waits briefly for
 * Chartboost and caches ad placements for players without purchases. It then initialises game,
 * purchase, energy, analytics, social and Facebook services. Last, a second coroutine activates
 * Google Play Games and authenticates, and the login callback stores the result and starts the
 * Game Center wait.
 */
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms.GameCenter;
using GooglePlayGames.BasicApi;
using GooglePlayGames;


public class PostProcessLoader : MonoBehaviour
{
    static bool isGCConectionFirst = true;

    IEnumerator Start()
    {
        AdColonyWrapper.instance.ConfigureAds();
        Application.targetFrameRate = 60;
        NotificationsWrapper.ClearAll();

        // Appends a single default PackInfo, so 6 packs become 7 but 5 packs become only 6.
        if (ProgressManager.instance.levels._pack.Length < 7)
        {
            List<ProgressManager.PackInfo> packs = new List<ProgressManager.PackInfo>();

            foreach (var item in ProgressManager.instance.levels._pack)
            {
                packs.Add(item);
            }

            packs.Add(new ProgressManager.PackInfo());
            ProgressManager.instance.levels._pack = packs.ToArray();
        }

        // Completing level 9 of pack 5 opens level 1 of pack 6.
        if (ProgressManager.instance.levels.Pack(5).Level(9).isComplete)
        {
            ProgressManager.instance.levels.Pack(6).Level(1).isOpen = true;
        }

        // Each yield return null defers the following steps to the next frame.
        yield return null;

        // Waits at most one second of unscaled time for Chartboost to initialise; unscaled time
        // keeps counting even when timeScale is zero.
        float dt = 1f;

        while (dt > 0 && !AdsWrapper.ChartboostIsInited)
        {
            yield return null;
            dt -= Time.unscaledDeltaTime;
        }

        // Placements are cached only when no purchase is recorded and Chartboost became ready
        // within the wait; otherwise nothing is cached.
        if (!ProgressManager.instance.review.atLeastOnePurchase
            && AdsWrapper.ChartboostIsInited)
        {
            AdsWrapper.ChartboostCacheInterstitial("Shop");
            AdsWrapper.ChartboostCacheInterstitial("Level Win");
            AdsWrapper.ChartboostCacheInterstitial("Level Lose");
            AdsWrapper.ChartboostCacheInterstitial("Wheel Of Fortune");
            AdsWrapper.ChartboostCacheInterstitial("Pause");
            AdsWrapper.ChartboostCacheInterstitial("Race Booster");

            AdsWrapper.ChartboostCacheMoreApps("Garage");
        }

        AnalyticsManager.StartSession();

        AdColonyWrapper.instance.ConfigureAds();

        yield return null;

        GameManager.instance.InitAll();
        InAppManager.instance.InitPurchases();
        yield return null;
        GameEnergyLogic.instance.Init();
        GameCenterWrapper.Init();

        ProgressManager.instance.levels.SendRetention();
        yield return null;

        FBManager.Init();
        // Play Games setup runs in its own coroutine, whose first yield delays it by one more
        // frame.
        StartCoroutine(WaitAnConnetToGamecenter());
    }

    IEnumerator WaitAnConnetToGamecenter()
    {
        yield return null;

        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
        // Saved games are enabled in the configuration, and Activate installs Play Games as the
        // Social platform that login then authenticates through.
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
            .EnableSavedGames()
            .Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();
        login();
        // GameManager.InitAll and GameCenterWrapper.Init, already called in Start, run again here
        // once the platform is active.
        GameManager.instance.InitAll();
        GameCenterWrapper.Init();
        yield break;
    }

    public void login()
    {
        // The callback writes the result to both GameCenterWrapper.isLoggedIn and
        // ProgressManager's game data. It starts WaitForGameCenter on this component whether or
        // not login succeeded.
        Social.localUser.Authenticate((bool success) => {
            if (success) {
            // Successful login
                Debug.Log("Login to GP success  ==> " + success);
               GameCenterWrapper.isLoggedIn = true;
            } else {
            // Failed to log in!
               GameCenterWrapper.isLoggedIn = false;
               Debug.Log("Login to GP success  ==> " + success);
            }
           ProgressManager.instance.game.LoginToGP = success;
           Debug.Log("WAITING FOR GAME_CENTER");
           StartCoroutine(GameCenterWrapper.WaitForGameCenter());
       });
   }
}
