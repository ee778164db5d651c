/*
 * One challenge entry. Record picks the saved progress for its period: the week record, the month
 * record, or the daily slot matching whether this is the controller's Day1, Day2 or Day3. INIT
 * copies the reward and mission type from that record, pays the reward once the count is reached,
 * and refreshes the texts, icons and Go button. Go checks the video or fuel gate. StartChallenge
 * then sets the settings flags, picks the last available level, makes sure the active car is
 * bought, saves, and loads that level's scene.
 */
using UnityEngine;
using UnityEngine.UI;

// One challenge of the challenges panel: shows the saved record of its period, starts the
// challenge race (Go button) and pays the reward once the target is reached.
public class ChallengesItem : MonoBehaviour
{
    public enum RewardType
    {
        Coin,
        Fuel,
        Spin
    }

    public enum MissionType
    {
        Coins,
        Cubki,
        Flips,
        Kills
    }

    public enum ChallengsType
    {
        Daily,
        Week,
        Month
    }

    public ChallengsType CT;
    /// <summary>
    /// Copied from the record by INIT; StartChallenge reads MT, so INIT has to have run first.
    /// </summary>
    [HideInInspector] public RewardType RT;
    [HideInInspector] public MissionType MT;

    public Image GoBtnImage;
    public Text progressText;
    public Text rewardText;
    // Indexed by MissionType and RewardType.
    public GameObject[] missionIcons = new GameObject[0];
    public GameObject[] rewardIcons = new GameObject[0];

    // Slot in settings.dailyChal: Day1..Day3 of the controller.
    private int DailyIndex
    {
        get
        {
            ChallengesController controller = FindObjectOfType<ChallengesController>();
            // Needs a ChallengesController in the scene; any item that is neither Day2 nor Day3
            // uses slot 0.
            return this == controller.Day2 ? 1 : this == controller.Day3 ? 2 : 0;
        }
    }

    private ProgressManager.ForChalenges Record
    {
        get
        {
            ProgressManager.Settings settings = ProgressManager.instance.settings;
            if (CT == ChallengsType.Week)
                return settings.weekChal;
            if (CT == ChallengsType.Month)
                return settings.monthChal;
            return settings.dailyChal[DailyIndex];
        }
    }

    /// <summary>
    /// Picks the record counter for the mission type; Kills, or any value beyond the four named
    /// ones, reads killEnemy.
    /// </summary>
    private static int Progress(ProgressManager.ForChalenges record)
    {
        switch (record.MT)
        {
            case MissionType.Coins:
                return record.collectedCoins;
            case MissionType.Cubki:
                return record.collectedCup;
            case MissionType.Flips:
                return record.makeFlip;
            default:
                return record.killEnemy;
        }
    }

    public void INIT()
    {
        ProgressManager.ForChalenges record = Record;
        RT = record.RT;
        MT = record.MT;
        int done = Progress(record);

        // Completed is set before paying, so later INIT calls on a finished challenge pay nothing
        // more.
        if (done >= record.kilkist && !record.Completed)
        {
            record.Completed = true;
            switch (RT)
            {
                case RewardType.Coin:
                    ProgressManager.instance.game.currency += record.revard;
                    break;
                case RewardType.Fuel:
                    GameEnergyLogic.instance.AddFuel(record.revard);
                    break;
                case RewardType.Spin:
                    ProgressManager.instance.game.freespins += record.revard;
                    break;
            }
            // Saved right away, so the paid reward and the Completed flag persist together.
            ProgressManager.SaveAll();
        }

        // Progress is capped at the target, so 7 flips against a target of 5 shows "5/5".
        progressText.text = Mathf.Min(done, record.kilkist) + "/" + record.kilkist;
        rewardText.text = record.revard.ToString();
        // Icons are matched by enum value; for Flips (2) only missionIcons[2] stays active.
        for (int i = 0; i < missionIcons.Length; i++)
            missionIcons[i].SetActive(i == (int)MT);
        for (int i = 0; i < rewardIcons.Length; i++)
            rewardIcons[i].SetActive(i == (int)RT);
        GoBtnImage.gameObject.SetActive(!record.Completed);
    }

    // Go button. Daily challenges start after a video, the others cost fuel like a race.
    public void Go()
    {
        // Repeats the completion check, so a finished challenge cannot be started again.
        if (Record.Completed)
            return;

        Audio.PlayAsync("btn_push");
        if (CT == ChallengsType.Daily)
        {
            GameManager.instance.ShowDaltavikVideo(true, (bool watched) =>
            {
                // The challenge starts only when the callback reports the video as watched.
                if (watched)
                    StartChallenge();
            });
        }
        else if (GameEnergyLogic.instance.isEnoughForRace)
        {
            // Fuel is taken before the start; without enough fuel, only the warning sound plays.
            GameEnergyLogic.instance.GetFuelForRace();
            StartChallenge();
        }
        else
        {
            Audio.PlayAsync("no_oil_to_start");
        }
    }

    // Sets the challenge flags the race reads and loads the last level reached.
    private void StartChallenge()
    {
        ProgressManager.Settings settings = ProgressManager.instance.settings;
        settings.chalengesStart = true;
        settings.StartDailt = CT == ChallengsType.Daily;
        settings.StartWeek = CT == ChallengsType.Week;
        settings.StartMonth = CT == ChallengsType.Month;
        // For a daily challenge this is its slot, 0 to 2; other periods store 0.
        settings.forDailyStart = CT == ChallengsType.Daily ? DailyIndex : 0;
        settings.StartMissionsCoin = MT == MissionType.Coins;
        settings.StartMissionsCups = MT == MissionType.Cubki;
        settings.StartMissionsFlips = MT == MissionType.Flips;
        settings.StartMissionsKils = MT == MissionType.Kills;

        ProgressManager.Levels levels = ProgressManager.instance.levels;
        byte pack, level;
        // Pack and level are used 1-based here; the data lookup below subtracts 1 from each.
        levels.SetActiveLastAvailable(out pack, out level);
        levels.active_pack = pack;
        levels.active_level = level;
        levels.isTurnire = false;
        ProgressManager.Game game = ProgressManager.instance.game;
        // If the active car is not bought, the race switches to RealActiveCar.
        if (!game.boughtCars[game.activeCar])
            game.activeCar = game.RealActiveCar;
        ProgressManager.SaveAll();

        // The scene name is the pack and the level's baseLevel; pack 2, whose level 3 has
        // baseLevel 5, loads "2_5".
        GameManager.instance.LoadLevel(pack + "_" + Config.Load<SerializableClasses.GameData>("LevelData").packs[pack - 1].levels[level - 1].baseLevel);
    }
}
