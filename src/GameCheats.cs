/*
 * Builds a debug window of cheat buttons that change saved progress, currency and energy mode, or
 * trigger platform, notification and ad calls. Create makes one hidden host object holding this
 * component and keeps it in a static field, so later calls reuse it. Show and ShowInApps each
 * build their window once, store the ID that ModalWindow returns, and on later calls only show
 * that ID again. Buttons that change saved progress or currency write the value and then reload
 * the current scene when it is one that displays it.
 */
using Lorvizo.DebugModule.DebugWindows;
using UnityEngine;

/// Some game cheats
public class GameCheats : MonoBehaviour
{
  /// The cheats debug window
  private int cheatsWindowID = -1;

  /// The level cheats debug window
  private int cheatsLevelWindowID = -1;
  /// The singleton instance (or null, if none).
  static GameCheats pInstance = null;

  /// <summary>
  /// Creates the cheats
  /// </summary>
  static public void Create()
  {
    // While no instance exists, a new host object is made and the component added; otherwise the
    // existing one is reused.
    if (pInstance == null)
    {
      GameObject go = new GameObject("_cheats");
      pInstance = go.AddComponent<GameCheats>();
    }

    // Runs on every call, including the first, so the menu appears right away.
    pInstance.Show();
  }

  // OnDestroy is called when the MonoBehaviour is destroyed.
  void OnDestroy()
  {
    // Clearing the static reference lets a later Create build a new host object instead of calling
    // Show on a destroyed component.
    pInstance = null;
  }

  private ModalWindow _modal;

  /// <summary>
  /// Looked up from ModalWindow.instance on first read; while _modal still compares equal to null,
  /// every read asks ModalWindow.instance again.
  /// </summary>
  public ModalWindow modal
  {
    get
    {
      if (_modal == null)
      {
        _modal = ModalWindow.instance;
      }
      return _modal;
    }
  }

  /// <summary>
  /// cheatsWindowID starts at -1 and is set from the value modal.Show returns, so HasWindow decides
  /// between building and reshowing.
  /// </summary>
  public void Show()
  {
    // An already built window is shown again rather than rebuilt, so its buttons and labels stay
    // as they were on the first call; only the energy button renames itself when clicked.
    if (modal.HasWindow(cheatsWindowID))
    {
      modal.Show(cheatsWindowID);
      return;
    }

    // Declared before the window is built so the energy lambda can capture it; it is assigned
    // inside the argument list, before any click can run.
    ButtonInfo energyButton = null;

    cheatsWindowID = modal.Show(
              "Some game cheats"
            , new ButtonInfo("Add 1 Day", () =>
            {
              // Moves the last bonus collection time one day back; on the Menu scene the level is
              // reloaded so it is rebuilt with the new value.
              DailyBonus.lastCollectedDB = System.DateTime.Now.AddDays(-1);

              //update menu
              if (Application.loadedLevelName.Equals("Menu"))
              {
                GameManager.instance.LoadLevel(Application.loadedLevelName);
              }

            })
            , new ButtonInfo("Email", () =>
            {
              SendMail.EmailUs("Mad Truck Challenge/Suggestion", string.Empty);
            })
          , new ButtonInfo("Defender", () =>
          {
            // Touches only pack 5, levels 1 to 9, and only their isMissionWin flag.
            for (int i = 1; i < 10; i++)
            {
              ProgressBase<ProgressManager>.instance.levels.Pack(5).Level(i).isMissionWin = true;
            }
          })
          , new ButtonInfo("cloud", () =>
          {
            GameCenterWrapper.ShowCloudProgress();
          })
          , new ButtonInfo("Levels", () =>
          {
            ShowInApps();
          })
         ,  new ButtonInfo("carTransforms.IndexOf(car)", () =>
         {
           Debug.Log("carTransforms.IndexOf(car) ==> " + RaceManager.instance.carTransforms.IndexOf(RaceManager.instance.car));
         })
         , new ButtonInfo("Add all start", () =>
         {
           // Walks packs 1 to 6 and levels 1 to 9; every level not yet mission-won is opened,
           // completed and marked won, and counted.
           ProgressManager.Levels levels = ProgressBase<ProgressManager>.instance.levels;
           int count = 0;
           for (int i = 1; i <= 6; i++)
           {
             for (int j = 1; j <= 9; j++)
             {
               if (!levels.Pack(i).Level(j).isMissionWin)
               {
                 levels.Pack(i).Level(j).isOpen = true;
                 levels.Pack(i).Level(j).isComplete = true;
                 levels.Pack(i).Level(j).isMissionWin = true;
                 ++count;
               }
               if (count >= 72)
               {
                 //cloud save
                 ProgressBase<ProgressManager>.instance.levels = levels;

                 //update level
                 if (Application.loadedLevelName.Equals("Levels") || Application.loadedLevelName.Equals("Garage"))
                 {
                   // Levels and Garage are reloaded so they are rebuilt from the changed flags;
                   // other scenes are left as they are.
                   GameManager.instance.LoadLevel(Application.loadedLevelName);
                 }
                 return;
               }
             }
           }
           //cloud save
           ProgressBase<ProgressManager>.instance.levels = levels;

           //update level
           if (Application.loadedLevelName.Equals("Levels") || Application.loadedLevelName.Equals("Garage"))
           {
             GameManager.instance.LoadLevel(Application.loadedLevelName);
           }
         })
         , new ButtonInfo("Add all cups", () =>
         {
           // Same walk as the button above, but keyed on and setting isFirstPlace instead of
           // isMissionWin.
           ProgressManager.Levels levels = ProgressBase<ProgressManager>.instance.levels;
           int count = 0;
           for (int i = 1; i <= 6; i++)
           {
             for (int j = 1; j <= 9; j++)
             {
               if (!levels.Pack(i).Level(j).isFirstPlace)
               {
                 levels.Pack(i).Level(j).isOpen = true;
                 levels.Pack(i).Level(j).isComplete = true;
                 levels.Pack(i).Level(j).isFirstPlace = true;
                 ++count;
               }

               if (count >= 72)
               {
                 //cloud save
                 ProgressBase<ProgressManager>.instance.levels = levels;

                 //update level
                 if (Application.loadedLevelName.Equals("Levels") || Application.loadedLevelName.Equals("Garage"))
                 {
                   GameManager.instance.LoadLevel(Application.loadedLevelName);
                 }
                 return;
               }
             }

           }

           //cloud save
           ProgressBase<ProgressManager>.instance.levels = levels;

           //update level
           if (Application.loadedLevelName.Equals("Levels") || Application.loadedLevelName.Equals("Garage"))
           {
             GameManager.instance.LoadLevel(Application.loadedLevelName);
           }
         })
         , new ButtonInfo("5k coins", () =>
         {
             // Adds to the stored currency; only the Shop scene is reloaded to show the new
             // balance.
             ProgressBase<ProgressManager>.instance.game.currency += 5000;
           //update shop
           if (Application.loadedLevelName.Equals("Shop"))
           {
             GameManager.instance.LoadLevel(Application.loadedLevelName);
           }
         })
         , new ButtonInfo("50k coins", () =>
         {
             ProgressBase<ProgressManager>.instance.game.currency += 50000;
           //update shop
           if (Application.loadedLevelName.Equals("Shop"))
           {
             GameManager.instance.LoadLevel(Application.loadedLevelName);
           }
         })
         , energyButton = new ButtonInfo((GameEnergyLogic.instance.isDebug ? "Energy Off": "Energy On"), () =>
         {
           // The label follows isDebug, as the window is reused and not rebuilt.
           GameEnergyLogic.instance.isDebug = !GameEnergyLogic.instance.isDebug;
           energyButton.Name = GameEnergyLogic.instance.isDebug ? "Energy Off" : "Energy On";
         })
         , new ButtonInfo("Race Finish", () =>
         {
           // Needs both a CarMain-tagged and a Finish-tagged object in the scene; if either is
           // missing, nothing is changed.
           GameObject car = GameObject.FindGameObjectWithTag("CarMain");
           GameObject finish = GameObject.FindGameObjectWithTag("Finish");

           if (car != null && finish != null)
           {

             ProgressManager.Levels lvls = ProgressBase<ProgressManager>.instance.levels;
             // Pack() and Level() are called with no arguments here, so the flags go to whatever
             // level they return rather than a numbered one.
             lvls.Pack().Level().isComplete = true;
             lvls.Pack().Level().isFirstPlace = true;
             lvls.Pack().Level().isMissionWin = true;
             lvls.Pack().Level().isOpen = true;

             // Written back through the property before the car is moved, as in the other progress
             // buttons.
             ProgressBase<ProgressManager>.instance.levels = lvls;

             // Places the car two units above the finish object's position, for example finish at
             // (0, 0, 50) gives (0, 2, 50).
             car.transform.position = finish.transform.position + Vector3.up * 2;
           }

         })
         , new ButtonInfo("RateApp", () =>
         {
           // The value is saved to PlayerPrefs before RateUs.RateApp runs, so it is already on
           // disk when that call reads or changes it.
           PlayerPrefs.SetInt("Rated", -5);
           PlayerPrefs.Save();
           RateUs.RateApp(1);
         })
         , new ButtonInfo("Connection Success", () =>
         {
           MenuView canvas = GameObject.FindObjectOfType<MenuView>();
           GalleryCanvasViewWindows galeryView = GameObject.FindObjectOfType<GalleryCanvasViewWindows>();
           // These gallery buttons act only when a GalleryCanvasViewWindows exists in the loaded
           // scene; they just activate one of its popup objects.
           if (galeryView != null)
           {
             galeryView.fb_ConnectionSuccess.SetActive(true);
           }

         })
         , new ButtonInfo("Connection Fail", () =>
         {
           MenuView canvas = GameObject.FindObjectOfType<MenuView>();
           GalleryCanvasViewWindows galeryView = GameObject.FindObjectOfType<GalleryCanvasViewWindows>();
           if (galeryView != null)
           {
             galeryView.fb_ConnectionFailed.SetActive(true);
           }
         })
         , new ButtonInfo("Beat Friend", () =>
         {
           GalleryCanvasViewWindows galeryView = GameObject.FindObjectOfType<GalleryCanvasViewWindows>();
           if (galeryView != null)
           {
             galeryView.fb_beatFriend.SetActive(true);
           }


         })
         , new ButtonInfo("Leaderboard", () =>
         {
           GameCenterWrapper.LeaderboardUIShow();
        })
        , new ButtonInfo("Achievements", () =>
        {
          GameCenterWrapper.AchievementsShow();
        })
        , new ButtonInfo("leadersKill", () =>
        {
          // Submits the fixed score of 1000 on each click.
          GameCenterWrapper.LeaderboardKillsSubmit(1000);
        })
        , new ButtonInfo("leadersHight", () =>
        {
          GameCenterWrapper.LeaderboardHighscoreSubmit(1000);
        })
        , new ButtonInfo("Local Notification in 10sec", () =>
        {
          NotificationsWrapper.ScheduleLocalNotification(3, "Test Local", "Test local notification", 10, true, 0);
        })
        , new ButtonInfo("ShowFyber", () =>
        {
          GameManager.instance.ShowDaltavikVideo(true);
        })
        , new ButtonInfo("show adcolony", () =>
        {
          // The callback passed in only writes a log line.
          AdColonyWrapper.instance.PlayAdVideo(()=> 
           {
              Debug.Log("no video");
           });
        })
        , new  ButtonInfo("show adcolony inter", () =>
        {
          AdColonyWrapper.instance.PlayAdInter(()=>
          {
              Debug.Log("no video");
          });
        })
       );

    // Reached only when the window is first built, because the reuse branch returns before it.
    modal.SetDialogLinesCount(cheatsWindowID, 2);
  }
  /// <summary>
  /// Opens a second window with the same build-once, reshow-by-ID pattern, keyed on
  /// cheatsLevelWindowID.
  /// </summary>
  private void ShowInApps()
  {
    if (modal.HasWindow(cheatsLevelWindowID))
    {
      modal.Show(cheatsLevelWindowID);
      return;
    }

    cheatsLevelWindowID = modal.Show(
              "Open Level:"
              , new ButtonInfo("Next", () =>
              {
                  ProgressBase<ProgressManager>.instance.OpenNextLevel();

                //update levels
                if (Application.loadedLevelName.Equals("Levels"))
                {
                  GameManager.instance.LoadLevel(Application.loadedLevelName);
                }
              })
              , new ButtonInfo("Next 5", () =>
              {
                  // OpenNextLevel runs five times in a row, and the Levels scene is reloaded once
                  // after all of them.
                  ProgressBase<ProgressManager>.instance.OpenNextLevel();
                  ProgressBase<ProgressManager>.instance.OpenNextLevel();
                  ProgressBase<ProgressManager>.instance.OpenNextLevel();
                  ProgressBase<ProgressManager>.instance.OpenNextLevel();
                  ProgressBase<ProgressManager>.instance.OpenNextLevel();
                //update levels
                if (Application.loadedLevelName.Equals("Levels"))
                {
                  GameManager.instance.LoadLevel(Application.loadedLevelName);
                }
              })
              , new ButtonInfo("All", () =>
              {
                  ProgressBase<ProgressManager>.instance.OpenAllLevels();
                //update levels
                if (Application.loadedLevelName.Equals("Levels"))
                {
                  GameManager.instance.LoadLevel(Application.loadedLevelName);
                }
              })
            );

    // Applied only when this window is first built, as in Show.
    modal.SetDialogLinesCount(cheatsLevelWindowID, 1);
  }

}
