using System.Collections.Generic;
using UnityEngine;

public interface IPowerModule
{


    /// <summary>
    /// Unlike NEWIPowerModule, Init here has no completion callback.
    /// </summary>
    void Init(List<Rigidbody2D> body);
    void UpdateModuleValue(float coefficient);
    void ChangeDifficult(int dif);//при замене RB , удаляет аккумулятор силы , т.к. нет возможностиперевести потом jointForce в массу силу.
    void UsePower(bool _isUse);
}
