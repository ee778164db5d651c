/*
 * Power module set up with the rigidbodies it acts on and an optional callback, then tuned by
 * coefficient and difficulty and switched on or off.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public interface NEWIPowerModule
{
    void Init(List<Rigidbody2D> body, Action callback = null);
    void UpdateModuleValue(float coefficient);
    void ChangeDifficult(int dif);
    void UsePower(bool _isUse);
}
