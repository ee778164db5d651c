/*
 * Car input contract: acceleration and rotation by a float direction, turbo and jump toggles, and
 * firing.
 */
using UnityEngine;

public interface ICarControlls
{
    void Accelerate(float direction);
    void Rotate(float direction);
    void Turbo(bool Use);
    void Jump(bool USe);
    void Fire();
}
