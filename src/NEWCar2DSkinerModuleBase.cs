/*
 * Holds the shared part types for the car skin component, which is a MonoBehaviour so the derived
 * module can be attached to a car. Body works on a list of layered sprites, while wheels, turbo
 * and engine switch variants by rewriting the end of each sprite name. Rendering acts on a whole
 * car hierarchy: it can fade the car into a non-colliding ghost, move it to another sorting layer,
 * or offset its draw order.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class NEWCar2DSkinerModuleBase : MonoBehaviour
{



    [Serializable]
    public class Body
    {
        public List<tk2dSprite> BodySprites = new List<tk2dSprite>();


        public void SetSprite(int bodytipe)
        {
            // A type past the end of the list returns before anything is hidden, so the previous
            // look stays.
            if (BodySprites == null || bodytipe >= BodySprites.Count) { return; }
            for (int i = 0; i < BodySprites.Count; i++)
                BodySprites[i].GetComponent<Renderer>().enabled = false;

            // The sprites are cumulative layers: bodytipe 2 shows sprites 0, 1 and 2.
            for (int i = 0; i <= bodytipe; i++)
                BodySprites[i].GetComponent<Renderer>().enabled = true;
        }

        public void SetBodyColor(Color _color)
        {
            // Sets the colour on each renderer's material rather than on the tk2d sprite colour.
            foreach (tk2dSprite go in BodySprites)
                go.GetComponent<Renderer>().material.color = _color;
        }

        /// <summary>
        /// Since rate is a byte, only 0 takes the destroy branch. Other values swap the last
        /// character of that element's name for a damage frame, using the same thresholds as the
        /// derived body.
        /// </summary>
        public void CheckBodyDetail(byte _bodyIndex, byte rate)
        {
            if (rate <= 0)
            {
                if (_bodyIndex < BodySprites.Count && BodySprites != null && BodySprites[_bodyIndex] != null && BodySprites[_bodyIndex].gameObject != null)
                {
                    DestroyElement(BodySprites[_bodyIndex].gameObject);
                }
                else
                {
                    Debug.Log("Car2DSkinerModule: The object Body[" + _bodyIndex + "] has been destroyed but you are still trying to access it.");
                }

                return;
            }

            if (_bodyIndex < BodySprites.Count && BodySprites != null && BodySprites[_bodyIndex] != null && BodySprites[_bodyIndex].gameObject != null)
                BodySprites[_bodyIndex].SetSprite(BodySprites[_bodyIndex].CurrentSprite.name.Remove(BodySprites[_bodyIndex].CurrentSprite.name.Length - 1) + GetDegreeDamage(rate));
        }

        /// <summary>
        /// Turns off the element's box collider and puts a Rigidbody2D on the element itself. It
        /// then moves the element under a new object at the same position, so it falls on its own.
        /// </summary>
        private void DestroyElement(GameObject destrobj)
        {
            if (destrobj.GetComponent<BoxCollider2D>() != null)
                destrobj.GetComponent<BoxCollider2D>().enabled = false;

            GameObject go  = new GameObject();
            go.name = "DestroyedComponent";
            go.transform.position = destrobj.gameObject.transform.position;

            destrobj.gameObject.AddComponent<Rigidbody2D>();

            destrobj.gameObject.transform.parent = go.transform;
        }

        private byte GetDegreeDamage(byte p)
        {
            if (p < 30)
                return 2;
            else if (p < 60)
                return 1;
            else 
                return 0;
        }
    }

    [Serializable]
    public class Wheels : Car2DModuleBase
    {
        public List<tk2dSprite> WheelsSprites = new List<tk2dSprite>(); 

        public void SetSprite(int wheelstype)
        {
            if (WheelsSprites == null) { return; }
            foreach (tk2dSprite sprite in WheelsSprites)
            {
                // Every wheel gets the same type. The last three characters are replaced by the
                // type plus ".0", so a name ending in "1.0" with type 3 ends in "3.0".
                sprite.SetSprite(sprite.CurrentSprite.name.Remove(sprite.CurrentSprite.name.Length - 3) + wheelstype +".0");
            }
        }
    }

    [Serializable]
    public class Turbo
    {
        public tk2dSprite TurboSprite;

        public void SetSprite(int turbotype)
        {
            if (TurboSprite == null) { return; }
            // The last character of the name is replaced by turbotype.
            TurboSprite.SetSprite(TurboSprite.CurrentSprite.name.Remove(TurboSprite.CurrentSprite.name.Length - 1) + turbotype);
        }
    }

    [Serializable]
    public class Engine
    {
        public tk2dSprite EngineSprite;

        public void SetSprite(int enginestype)
        {
            if (EngineSprite == null) { return; }
            // The last character of the name is replaced by enginestype.
            EngineSprite.SetSprite(EngineSprite.CurrentSprite.name.Remove(EngineSprite.CurrentSprite.name.Length - 1) + enginestype);
        }
    }

    public class Rendering
    {
        /// <summary>
        /// Makes the car a half-transparent white ghost drawn 20 orders lower. It removes the root
        /// rigidbody, makes the child rigidbodies kinematic and turns off every collider, so the
        /// ghost neither moves by physics nor collides.
        /// </summary>
        public void GhostAlpha(Transform BodyTransform)
        {
            if (BodyTransform == null) { return; }
            foreach (tk2dSprite spr in BodyTransform.GetComponentsInChildren<tk2dSprite>())
            {
                spr.color = new Color(1f, 1f, 1f, 0.5f);
                spr.SortingOrder -= 20;
            }
            // Destroy takes effect at the end of the frame, so the root rigidbody is still
            // returned below and is also made kinematic.
            Destroy(BodyTransform.GetComponent<Rigidbody2D>());
            foreach (Rigidbody2D rb in BodyTransform.GetComponentsInChildren<Rigidbody2D>())
            {
                rb.isKinematic = true;
            }

            foreach (Collider2D col in BodyTransform.GetComponentsInChildren<Collider2D>())
            {
                col.enabled = false;
            }
        }

        public void SetSortingLayer(Transform BodyTransform,string sort)
        {

            // Every renderer in the hierarchy is moved, not only the tk2d sprites.
            foreach (Renderer spr in BodyTransform.gameObject.GetComponentsInChildren<Renderer>())
            {
                spr.sortingLayerName = sort;
            }
        }
        /// <summary>
        /// Adds an offset to the current order instead of setting it. For example, calling with 5
        /// and then -5 restores the original order.
        /// </summary>
        public void SetLayerDepth(Transform BodyTransform, int sort)
        {
            foreach (tk2dSprite spr in BodyTransform.gameObject.GetComponentsInChildren<tk2dSprite>())
            {
                spr.SortingOrder += sort;
            }
            foreach (tk2dSlicedSprite spr in BodyTransform.gameObject.GetComponentsInChildren<tk2dSlicedSprite>())
            {
                spr.SortingOrder += sort;
            }
        }

        /// <summary>
        /// Replaces the last character with num only when the collection has that sprite and it is
        /// not already showing.
        /// </summary>
        public void ChangeDefoultSprite( tk2dSprite sprite , int num)
        {
           
            if (sprite.Collection.GetSpriteDefinition(sprite.CurrentSprite.name.Remove(sprite.CurrentSprite.name.Length - 1) + num) == null) { return; }
            if (sprite.CurrentSprite.name == sprite.CurrentSprite.name.Remove(sprite.CurrentSprite.name.Length - 1) + num) { return; }
            sprite.SetSprite(sprite.CurrentSprite.name.Remove(sprite.CurrentSprite.name.Length - 1) + num);
        }


    }
}
