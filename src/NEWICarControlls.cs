/*
 * Car input contract with the same members as ICarControlls: accelerate, rotate, turbo, jump and
 * fire.
 */
using UnityEngine;

public interface NEWICarControlls
{
    void Accelerate(float direction);
    void Rotate(float direction);
    void Turbo(bool Use);
    void Jump(bool USe);
    void Fire();
}
