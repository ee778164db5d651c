/*
 * Health module set up with a float notification action and a callback; it sets, increases and
 * changes health.
 */
using System;
using UnityEngine;

public interface NEWIHealthModule
{
    void Init(Action<float> _action = null, Action callback = null);
    void UpdateModuleValue(float hpsetings);
    void IncreaseHealth(float addhealth);
    void ChangeHealth(float dmg);
}
