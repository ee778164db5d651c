using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Older form of NEWIHealthModule. Init takes a byte-and-float callback and the objects that deal
/// damage, but no completion callback.
/// </summary>
public interface IHealthModule
{
    //начальная инициализация
    // _dmgcomponents  - ссылка на игровой объект , который урон increase 
    //_healthactivelev - устанавливаем бонусный уровень hp, чтобы жизнь была больше чем у других объектов 


    void Init(Action<byte, float> _action = null, List<GameObject> _dmgcomponents = null, int _healthactivelev = 1);
    //В начале или при изменении уровня , обновляем здоровье, перевод в float происходит внутри BaseMOdul
    void UpdateModuleValue(float hpsetings);
    //Прибавляет к уже имеющейся hp новый , вызывается бонусом, который добавляет жизнь
    void IncreaseHealth(float addhealth);
}
