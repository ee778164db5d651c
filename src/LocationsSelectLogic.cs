/*
 * Builds a summary for each location (open state, stars, cups, percent complete) from the saved
 * level progress, and starts play in a chosen location. Start syncs audio with the saved settings,
 * switches the game to the menu state and calls ResetInfo, which subclasses override to draw the
 * summaries. SelectLocation sets the active pack and level and then loads the Levels scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LocationsSelectLogic : MonoBehaviour
{
    public List<LocationInfo> LocationsInfo = new List<LocationInfo>();

    public void Start()
    {
        Audio.soundEnabled = ProgressManager.instance.settings.isSound;
        Audio.musicEnabled = ProgressManager.instance.settings.isMusic;

        if (!Audio.isBackgroundMusicPlaying)
            Audio.PlayBackgroundMusic("music_interface");

        GameManager.instance.OnStateChange(GameManager.gameState.Menu);
        ResetInfo();
        ProgressManager.instance.levels.isTurnire = false;
    }

    public virtual void ResetInfo()
    {
        // Pack indices start at 1 and the loop stops before _pack.Length, so LocationsInfo[i - 1]
        // describes pack i.
        for (int i = 1; i < ProgressManager.instance.levels._pack.Length; i++)
        {
            if(LocationsInfo.Count < i+1)
            {
                LocationsInfo.Add(new LocationInfo());
            }
            // Pack 1 is treated as open regardless of its saved state.
            LocationsInfo[i - 1].isOpen = ProgressManager.instance.levels.Pack(i).isOpen || i == 1;
            LocationsInfo[i - 1].maxStars = 12;
            LocationsInfo[i - 1].maxCups = 12;

            LocationsInfo[i - 1].currentStars = 0;
            for (int j = 0; j < ProgressManager.instance.levels.Pack(i)._level.Length; j++)
            {
                if (ProgressManager.instance.levels.Pack(i).Level(j).isMissionWin)
                {
                    LocationsInfo[i - 1].currentStars += 1;
                }
            }

            LocationsInfo[i - 1].currentCup = 0;
            for (int j = 0; j < ProgressManager.instance.levels.Pack(i)._level.Length; j++)
            {
                if (ProgressManager.instance.levels.Pack(i).Level(j).isFirstPlace)
                {
                    LocationsInfo[i - 1].currentCup += 1;
                }
            }
            // For example, 5 stars and 3 cups give 8 / 24 * 100 = 33.3, which truncates to 33.
            LocationsInfo[i - 1].progress = (int)((LocationsInfo[i - 1].currentCup + LocationsInfo[i - 1].currentStars) / 24f * 100);
        }
    }
    public virtual void SelectLocation(int p)
    {
        // p is the zero-based location index, so it maps to pack p + 1, starting at that pack's
        // last available level.
        ProgressManager.instance.levels.active_pack = (byte)(p + 1);
        ProgressManager.instance.levels.active_level = ProgressManager.instance.levels.GetLastAvailableLevelInPack(p + 1);
        GameManager.instance.LoadLevel("Levels", true);
    }

    public class LocationInfo
    {
        public bool isOpen;

        public int maxStars;
        public int currentStars;

        public int maxCups;
        public int currentCup;

        public int progress;
    }
}
