using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Homing rockets. The barrel holds the rockets left; one shot spends one and launches RocketNum
// rockets from the car's roof. The player aims at the nearest rival ahead (rivals come and go
// with AddTarget/RemoveTarget); an AI car shoots at its target whenever it is within its radius.
[System.Serializable]
public class Car2DWeaponModuleBase : Car2DModuleBase
{
    public delegate void TargetDelegate(Vector2 screenPosition);
    // The player's current target on screen each frame; default(Vector2) when there is none.
    public static event TargetDelegate TargetEvent;

    // Resources prefab of a flying rocket (with a RocketScript and a tk2dSprite).
    public const string RocketPrefab = "RocketItem";

    [HideInInspector]
    public bool Enabled;
    public Barrel barrel = new Barrel();
    public float StartPower;
    // Seconds between two shots.
    public float PauseTime;
    public float FlyTime;
    public float AngularSpeed;
    public float Speed;
    public float dmg;
    public int RocketNum = 1;
    public string SpriteName;

    private Transform car;
    private System.Action<string, tk2dSprite> setSprite;
    private bool isAI;
    private float radius;
    private Transform aiTarget;
    private List<Transform> targets = new List<Transform>();
    private List<RocketScript> rockets = new List<RocketScript>();
    private float nextShot;
    private bool targetShown;

    public Transform Target
    {
        get
        {
            if (isAI)
                return aiTarget;
            Transform best = null;
            foreach (Transform t in targets)
            {
                if (t.gameObject.activeSelf && t.position.x > car.position.x &&
                    (best == null || t.position.x < best.position.x))
                    best = t;
            }
            return best;
        }
    }

    public void Init(Transform _car, System.Action<string, tk2dSprite> _setSprite = null)
    {
        car = _car;
        setSprite = _setSprite;
        StartCourotine(Aiming());
    }

    public void InitAI(Transform _car, float pauseTime, float _radius, Transform target, System.Action<string, tk2dSprite> _setSprite = null)
    {
        isAI = true;
        PauseTime = pauseTime;
        radius = _radius;
        aiTarget = target;
        Init(_car, _setSprite);
    }

    public void Fire()
    {
        if (!Enabled || barrel.Value < 1 || Time.time < nextShot)
            return;
        barrel.Value -= 1;
        nextShot = Time.time + PauseTime;
        StartCourotine(Launch());
    }

    // Adds rockets; only a bought booster (overMax) may go beyond the barrel's maximum.
    public void Increase(float count, bool overMax)
    {
        barrel.Value = overMax ? barrel.Value + count : Mathf.Min(barrel.Value + count, barrel.MaxValue);
    }

    // Passes changed rocket settings (look, damage, flight) to the rockets already made.
    public void UpdateModuleValues()
    {
        foreach (RocketScript rocket in rockets)
            Setup(rocket);
    }

    public void AddTarget(Transform target)
    {
        if (!targets.Contains(target))
            targets.Add(target);
    }

    public void RemoveTarget(Transform target)
    {
        targets.Remove(target);
    }

    IEnumerator Launch()
    {
        for (int i = 0; i < RocketNum; i++)
        {
            GetRocket().Go(car.position + car.up, Target, isAI);
            yield return new WaitForSeconds(0.15f);
        }
    }

    private RocketScript GetRocket()
    {
        foreach (RocketScript rocket in rockets)
        {
            if (!rocket.gameObject.activeSelf)
                return rocket;
        }
        RocketScript created = Instantiate(Resources.Load<GameObject>(RocketPrefab)).GetComponent<RocketScript>();
        Setup(created);
        rockets.Add(created);
        return created;
    }

    private void Setup(RocketScript rocket)
    {
        rocket.FlyTime = FlyTime;
        rocket.AngularSpeed = AngularSpeed;
        rocket.Speed = Speed;
        rocket._damage = dmg;
        if (setSprite != null)
            setSprite(SpriteName, rocket.GetComponent<tk2dSprite>());
    }

    IEnumerator Aiming()
    {
        while (car != null)
        {
            if (isAI)
            {
                if (Enabled && aiTarget.gameObject.activeSelf && Vector2.Distance(car.position, aiTarget.position) < radius)
                    Fire();
            }
            else
            {
                Transform target = Enabled ? Target : null;
                if (target != null && TargetEvent != null)
                    TargetEvent(Camera.main.WorldToScreenPoint(target.position));
                else if (targetShown && TargetEvent != null)
                    TargetEvent(default(Vector2));
                targetShown = target != null;
            }
            yield return null;
        }
    }
}
