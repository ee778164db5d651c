/*
 * Pools boost game objects per boost type in a static dictionary, so repeated spawns reuse hidden
 * instances instead of loading new ones. AddBoost looks for an inactive instance first and falls
 * back to Create, which instantiates the matching prefab from Resources and records it. Both paths
 * end in SetUpBoost, which places the object, sets its cost and decides whether it is shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class BoostsPool : MonoBehaviour
{
    /// <summary>
    /// Static, so the pool outlives scene loads; entries for destroyed objects then compare equal
    /// to null, which AddBoost skips.
    /// </summary>
    public static Dictionary<Boosts.enBoost, List<GameObject>> BoostDict = new Dictionary<Boosts.enBoost, List<GameObject>>();

    public BoostsPool()
    {
    }

    public static void AddBoost(Boosts.enBoost Type, float _cost, bool StartActive, Vector2 startpos = new Vector2())
    {
        bool reused = false;

        if (BoostDict.ContainsKey(Type))
        {
            for (int i = 0; i < BoostDict[Type].Count; i++)
            {
                // The reused flag limits setup to the first inactive instance found; later
                // iterations do nothing.
                if (BoostDict[Type][i] != null && !BoostDict[Type][i].activeSelf && !reused)
                {
                    SetUpBoost(BoostDict[Type][i], _cost, StartActive, startpos);
                    reused = true;
                }
            }
        }

        if (!reused)
        {
            Create(Type, _cost, StartActive, startpos);
        }
    }

    public static void Create(Boosts.enBoost Type, float _cost, bool StartActive, Vector2 startpos = new Vector2())
    {
        // A type outside these four cases creates nothing, so no boost appears.
        switch (Type)
        {
            case Boosts.enBoost.Coin:
                GameObject coin = (GameObject)Instantiate(Resources.Load("Coin"));
                if (BoostDict.ContainsKey(Type))
                    BoostDict[Type].Add(coin);
                else
                    BoostDict.Add(Type, new List<GameObject> { coin });
                SetUpBoost(coin, _cost, StartActive, startpos);
            break;

            case Boosts.enBoost.Health:
                GameObject health = (GameObject)Instantiate(Resources.Load("Health"));
                if (BoostDict.ContainsKey(Type))
                    BoostDict[Type].Add(health);
                else
                    BoostDict.Add(Type, new List<GameObject> { health });
                SetUpBoost(health, _cost, StartActive, startpos);
            break;

            case Boosts.enBoost.Nitro:
                GameObject nitro = (GameObject)Instantiate(Resources.Load("Nitro"));
                if (BoostDict.ContainsKey(Type))
                    BoostDict[Type].Add(nitro);
                else
                    BoostDict.Add(Type, new List<GameObject> { nitro });
                SetUpBoost(nitro, _cost, StartActive, startpos);
            break;

            case Boosts.enBoost.Rocket:
                GameObject rocket = (GameObject)Instantiate(Resources.Load("Rocket"));
                if (BoostDict.ContainsKey(Type))
                    BoostDict[Type].Add(rocket);
                else
                    BoostDict.Add(Type, new List<GameObject> { rocket });
                SetUpBoost(rocket, _cost, StartActive, startpos);
            break;
        }
    }

    public static void SetUpBoost(GameObject boost, float _cost, bool StartActive, Vector2 startpos = new Vector2())
    {
        boost.transform.position = startpos;
        boost.GetComponent<Boosts>().Cost = _cost;
        // With StartActive true, Activate runs before the cost check.
        boost.SetActive(StartActive);
        if (StartActive)
            boost.GetComponent<Boosts>().Activate();

        // A cost of zero or less hides the object even after Activate ran. For example, cost 0
        // with StartActive true ends inactive, so AddBoost can hand it out again.
        if (_cost <= 0)
            boost.SetActive(false);
    }
}
