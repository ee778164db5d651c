/*
 * Item with flight and damage settings; Go starts it at a position, optionally aimed by a
 * transform.
 */
using UnityEngine;

public interface IItemBase
{
    Transform transform { get; set; }
    float FlyTime{ get; set; }
    float AngularSpeed{ get; set; }
    float Speed{ get; set; }
    float _damage{ get; set; }


    void Go(Vector2 pos,Transform dir=null,bool isAI=false);
}
