using UnityEngine;

// The parallax background colours of each location (index: pack - 1), top and bottom, for
// challenges, ordinary levels, boss levels and arenas.
public class CollorForParallax : MonoBehaviour
{
    [System.Serializable]
    public class LocationColors
    {
        public Color ColorChal1Top;
        public Color ColorChal2Botom;
        public Color ColorLvl1Top;
        public Color ColorLvl2Botom;
        public Color ColorBoss1Top;
        public Color ColorBoss2Botom;
        public Color ColorArena1Top;
        public Color ColorArena2Botom;
    }

    public LocationColors[] Location = new LocationColors[0];

    private static CollorForParallax _instance;
    public static CollorForParallax instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<CollorForParallax>();
            return _instance;
        }
    }
}
