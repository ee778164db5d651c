/*
 * Tutorial kinds balance, nitro and rocket, numbered 0 to 2 in declaration order.
 */
using UnityEngine;

public enum TutorialType
{
    balance,
    nitro,
    rocket
}
