using System;

namespace SerializableClasses
{
    // Root of Resources/Config/LevelData: packs[pack - 1].levels[level - 1].
    [Serializable]
    public class GameData
    {
        public PackData[] packs;
    }
}
