using System.Collections.Generic;
using UnityEngine;

public class BoostsPool : MonoBehaviour
{
    public static Dictionary<Boosts.enBoost, List<GameObject>> BoostDict = new Dictionary<Boosts.enBoost, List<GameObject>>();

    public BoostsPool()
    {
    }

    public static void AddBoost(Boosts.enBoost Type, float _cost, bool StartActive, Vector2 startpos = new Vector2())
    {
        bool flag = false;

        if (BoostDict.ContainsKey(Type))
        {
            for (int i = 0; i < BoostDict[Type].Count; i++)
            {
                if (BoostDict[Type][i] != null && !BoostDict[Type][i].activeSelf && !flag)
                {
                    CurrectBoost(BoostDict[Type][i], _cost, StartActive, startpos);
                    flag = true;
                }
            }
        }

        if (!flag)
        {
            Create(Type, _cost, StartActive, startpos);
        }
    }

    public static void Create(Boosts.enBoost Type, float _cost, bool StartActive, Vector2 startpos = new Vector2())
    {
        switch (Type)
        {
            case Boosts.enBoost.Coin:
                GameObject gameObject = (GameObject)Instantiate(Resources.Load("Coin"));
                if (BoostDict.ContainsKey(Type))
                    BoostDict[Type].Add(gameObject);
                else
                    BoostDict.Add(Type, new List<GameObject> { gameObject });
                CurrectBoost(gameObject, _cost, StartActive, startpos);
            break;

            case Boosts.enBoost.Health:
                GameObject gameObject2 = (GameObject)Instantiate(Resources.Load("Health"));
                if (BoostDict.ContainsKey(Type))
                    BoostDict[Type].Add(gameObject2);
                else
                    BoostDict.Add(Type, new List<GameObject> { gameObject2 });
                CurrectBoost(gameObject2, _cost, StartActive, startpos);
            break;

            case Boosts.enBoost.Nitro:
                GameObject gameObject3 = (GameObject)Instantiate(Resources.Load("Nitro"));
                if (BoostDict.ContainsKey(Type))
                    BoostDict[Type].Add(gameObject3);
                else
                    BoostDict.Add(Type, new List<GameObject> { gameObject3 });
                CurrectBoost(gameObject3, _cost, StartActive, startpos);
            break;

            case Boosts.enBoost.Rocket:
                GameObject gameObject4 = (GameObject)Instantiate(Resources.Load("Rocket"));
                if (BoostDict.ContainsKey(Type))
                    BoostDict[Type].Add(gameObject4);
                else
                    BoostDict.Add(Type, new List<GameObject> { gameObject4 });
                CurrectBoost(gameObject4, _cost, StartActive, startpos);
            break;
        }
    }

    public static void CurrectBoost(GameObject boost, float _cost, bool StartActive, Vector2 startpos = new Vector2())
    {
        boost.transform.position = startpos;
        boost.GetComponent<Boosts>().Cost = _cost;
        boost.SetActive(StartActive);
        if (StartActive)
            boost.GetComponent<Boosts>().Activate();

        if (_cost <= 0)
            boost.SetActive(false);
    }
}
