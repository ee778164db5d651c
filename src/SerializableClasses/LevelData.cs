using System;

namespace SerializableClasses
{
    [Serializable]
    public class LevelData
    {
        public enum Mission
        {
            Coins,
            Flips,
            Kills,
            KillBoss,
            Place,
            Time,
            Ram,
            Obstacles
        }

        // The race scene is "{pack}_{baseLevel}".
        public int baseLevel;
        public Mission mission;
        // Count to reach, place to hold, or seconds for a Time mission.
        public float target;
        public int reward;
        // "type_difficulty" per enemy, comma separated: "1_1,2_2" spawns Car_Enemy_{pack}_1 and Car_Enemy_{pack}_2.
        public string enemies = "";
        public float enemies_delta;
        // 0 easy, 1 medium, 2 hard.
        public int difficulty;
    }
}
