/*
 * Groups one pack's levels; unlike most of the other config classes, its array has no initializer.
 */
using System;

namespace SerializableClasses
{
    [Serializable]
    public class PackData
    {
        public LevelData[] levels;
    }
}
