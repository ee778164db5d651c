/*
 * Sets which graphic variant each part of a car shows, and its damage look, by rewriting the
 * trailing characters of each tk2d sprite's current name and switching to the sprite with that
 * name. Init is the single entry that applies a full loadout: each part object turns one integer
 * into a new name suffix, or into which renderer is visible. The body also maps a numeric rate to
 * one of three damage frames. A rate at or below zero turns the body into a detached, greyed
 * physics object. Because each change edits the name the sprite already has, results depend on the
 * sprite the scene starts with.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class NEWCar2DSkinerModule : NEWCar2DSkinerModuleBase
{

    public NEWCar2DSkinerModuleBase.Wheels WheelSkin = new NEWCar2DSkinerModuleBase.Wheels();
    public NEWCar2DSkinerModuleBase.Turbo TurboSkin = new NEWCar2DSkinerModuleBase.Turbo();
    public NEWCar2DSkinerModuleBase.Rendering Render = new NEWCar2DSkinerModuleBase.Rendering();
    public NEWCar2DSkinerModule.BodyNEW BodySkin = new NEWCar2DSkinerModule.BodyNEW();
    public NEWCar2DSkinerModule.EngineSkin engineSkin = new NEWCar2DSkinerModule.EngineSkin();
    public NEWCar2DSkinerModule.Tuning TuningSkin = new NEWCar2DSkinerModule.Tuning();
    public NEWCar2DSkinerModule.Paints PaintsSkin = new NEWCar2DSkinerModule.Paints();
    public NEWCar2DSkinerModule.Absorses AbsorsesSkin = new NEWCar2DSkinerModule.Absorses();
    public NEWCar2DSkinerModule.Rocket RocketSkin = new NEWCar2DSkinerModule.Rocket();

    /// <summary>
    /// Applies a whole loadout in one call; negative or null arguments skip only the parts whose
    /// code checks for them. Paint is set after the body sprite and gets the raw BodyType, because
    /// Paints folds that type into its own groups.
    /// </summary>
    public void Init(int BodyType = 0, int WheelsType = 0, int TurboType = 0, int EngineType = 0, int AbsorsType = 0, int[] TuningType = null, int PaintType = -1, int color = -1, int weapon = -1)
    {
        BodySkin.SetSprite(BodyType);
        WheelSkin.SetSprite(WheelsType);
        TurboSkin.SetSprite(TurboType);
        engineSkin.SetSprite(EngineType);
        AbsorsesSkin.SetSprite(AbsorsType);
        RocketSkin.SetSpriteWeapon(weapon);
        // Tuning.SetSprite reads TuningType's length, so a null array or an empty sprite list
        // leaves the tuning parts untouched.
        if (TuningType != null && TuningSkin.TuningSprites.Count > 0)
        {
            TuningSkin.SetSprite(TuningType);
        }

        // -1 means no paint change, so the paint renderer stays as the scene left it.
        if (PaintType != -1)
        {
            PaintsSkin.SetSprite(PaintType, BodyType);
        }

        // Colour comes last, after the body sprite has already been switched.
        BodySkin.SetBodyColor(color);
    }

    [Serializable]
    public class BodyNEW
    {
        /// <summary>
        /// One sprite whose current name carries the variant in its tail: three characters for the
        /// body type, and the last one for the damage frame.
        /// </summary>
        public tk2dSprite BodySprites;

        public void SetSprite(int bodytipe)
        {
            if (BodySprites == null) { return; }

            // Drops the last three characters and appends the type plus ".0". For example, a name
            // ending in "2.0" with bodytipe 4 becomes one ending in "4.0", and the damage frame
            // resets to 0.
            BodySprites.SetSprite(BodySprites.CurrentSprite.name.Remove(BodySprites.CurrentSprite.name.Length - 3) + bodytipe + ".0");
        }

        public void SetBodyColor(int _color)
        {
            if (BodySprites == null) { return; }

            // Codes 0 to 7 pick a fixed RGB. -1 and any other value leave the colour as it is.
            switch (_color)
            {
                case -1:
                    BodySprites.color = BodySprites.color;
                    break;
                case 0:
                    // Alpha is kept by scaling the float alpha back to a byte: alpha 1 gives 255,
                    // and alpha 0.5 gives 127.
                    BodySprites.color = new Color32(255, 195, 000, (byte)(BodySprites.color.a * 255));
                    break;
                case 1:
                    BodySprites.color = new Color32(255, 120, 035, (byte)(BodySprites.color.a * 255));
                    break;
                case 2:
                    BodySprites.color = new Color32(110, 190, 000, (byte)(BodySprites.color.a * 255));
                    break;
                case 3:
                    BodySprites.color = new Color32(87, 127, 221, (byte)(BodySprites.color.a * 255));
                    break;
                case 4:
                    BodySprites.color = new Color32(251, 087, 162, (byte)(BodySprites.color.a * 255));
                    break;
                case 5:
                    BodySprites.color = new Color32(100, 200, 255, (byte)(BodySprites.color.a * 255));
                    break;
                case 6:
                    BodySprites.color = new Color32(255, 214, 139, (byte)(BodySprites.color.a * 255));
                    break;
                case 7:
                    BodySprites.color = new Color32(103, 103, 103, (byte)(BodySprites.color.a * 255));
                    break;
            }
        }

        /// <summary>
        /// Picks a damage frame from rate and puts it into the last character of the body's name
        /// and of every child sprite. For example, rate 45 gives frame 1, so "...0" becomes "...1".
        /// </summary>
        public void CheckBodyDetail(float rate)
        {
            if (BodySprites != null && BodySprites != null && BodySprites.gameObject != null)
            {
                // Only the body's target frame is checked. If it is missing, nothing changes; if
                // it exists, the children are switched without any check.
                if (BodySprites.Collection.GetSpriteDefinition(BodySprites.CurrentSprite.name.Remove(BodySprites.CurrentSprite.name.Length - 1) + GetDegreeDamage(rate)) == null) 
                    return;

                BodySprites.SetSprite(BodySprites.CurrentSprite.name.Remove(BodySprites.CurrentSprite.name.Length - 1) + GetDegreeDamage(rate));

                // GetComponentsInChildren also returns the body sprite itself, so the body is set
                // a second time to the same frame.
                foreach (tk2dSprite o in BodySprites.gameObject.GetComponentsInChildren<tk2dSprite>())
                {
                    o.SetSprite(o.CurrentSprite.name.Remove(o.CurrentSprite.name.Length - 1) + GetDegreeDamage(rate));
                }
            }
        }

        /// <summary>
        /// A rate of zero or below means the body is destroyed. Otherwise it falls through to the
        /// frame update.
        /// </summary>
        public void CheckBodyDetail(byte _bodyIndex, float rate)
        {
            if (rate <= 0)
            {
                if (BodySprites != null && BodySprites != null && BodySprites.gameObject != null)
                {
                    // The body is detached only when the race manager's TakeRevive flag is set.
                    // The log line runs only when the body sprite or its object is gone.
                    if (RaceManager.instance.TakeRevive)
                        DestroyElement(BodySprites.gameObject);
                }
                else
                {
                    Debug.Log("Car2DSkinerModule: The object Body[" + _bodyIndex + "] has been destroyed but you are still trying to access it.");
                }

                return;
            }

            CheckBodyDetail(rate);
        }

        /// <summary>
        /// Moves the body to the "DeadCar" layer and makes sure it has a collider. It greys the
        /// body and puts it under a new object at the same position. That object gets a 10000-mass
        /// Rigidbody2D, so the part falls as its own heavy physics body.
        /// </summary>
        private void DestroyElement(GameObject destrobj)
        {
            destrobj.layer = LayerMask.NameToLayer("DeadCar");

            if (destrobj.GetComponent<Collider2D>() == null)
                destrobj.AddComponent<BoxCollider2D>();

            BodySprites.color = new Color32(100, 100, 100, 255);

            GameObject go = new GameObject();
            go.name = "DestroyedComponent";
            go.transform.position = destrobj.gameObject.transform.position;

            destrobj.gameObject.transform.parent = go.transform;

            go.AddComponent<Rigidbody2D>().mass = 10000;
        }

        /// <summary>
        /// Higher rate means less damage: below 30 gives frame 2, from 30 to below 60 gives frame
        /// 1, and 60 or more gives frame 0.
        /// </summary>
        private byte GetDegreeDamage(float p)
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
    public class EngineSkin
    {
        public List<tk2dSprite> EngineSprites = new List<tk2dSprite>();

        /// <summary>
        /// Hides every engine renderer and then shows only the one at EngineType. An out-of-range
        /// value such as -1 leaves all of them hidden.
        /// </summary>
        public void SetSprite(int EngineType)
        {
            for (int i = 0; i < EngineSprites.Count; i++)
                EngineSprites[i].GetComponent<Renderer>().enabled = false;
            
            if (EngineType >= 0 && EngineType < EngineSprites.Count)
                EngineSprites[EngineType].GetComponent<Renderer>().enabled = true;
        }
    }

    [Serializable]
    public class Tuning
    {
        public List<tk2dSprite> TuningSprites = new List<tk2dSprite>();

        /// <summary>
        /// Each array slot i matches tuning sprite i. A negative value in a slot keeps that part
        /// hidden. Array slots beyond the sprite list are ignored.
        /// </summary>
        public void SetSprite(int[] Tuningtipe)
        {
            if (TuningSprites == null) { return; }
            for (int i = 0; i < TuningSprites.Count; i++)
                TuningSprites[i].GetComponent<Renderer>().enabled = false;

            for (int i = 0; i < Tuningtipe.Length; i++)
            {
                if (Tuningtipe[i] >= 0 && TuningSprites.Count > i)
                {
                    TuningSprites[i].GetComponent<Renderer>().enabled = true;
                    CheckBodyDetail((byte)i, (byte)Tuningtipe[i]);
                }
            }
        }

        private void CheckBodyDetail(byte _TuningIndex, byte _newTuningIndex)
        {
            if (_TuningIndex < TuningSprites.Count && TuningSprites != null && TuningSprites[_TuningIndex] != null && TuningSprites[_TuningIndex].gameObject != null)
            {
                // Replaces the last three characters with the slot index, the chosen value and
                // "0". For example, slot 1 with value 2 ends in "120".
                TuningSprites[_TuningIndex].SetSprite(TuningSprites[_TuningIndex].CurrentSprite.name.Remove(TuningSprites[_TuningIndex].CurrentSprite.name.Length - 3) + _TuningIndex + _newTuningIndex + "0");

                if (TuningSprites[_TuningIndex].GetComponent<Collider2D>() != null)
                {
                    // The collider is turned on only for a sprite at full alpha, so a
                    // half-transparent sprite from GhostAlpha keeps its collider off.
                    if (TuningSprites[_TuningIndex].color.a == 1)
                    {
                        TuningSprites[_TuningIndex].GetComponent<Collider2D>().enabled = true;
                    }
                }
            }
        }
    }

    [Serializable]
    public class Paints
    {
        public tk2dSprite PaintsSprites;

        /// <summary>
        /// Folds the body type into paint groups: 0 stays 0, 1 to 4 become 1, and 5 or more become
        /// 2. Negative values are not changed.
        /// </summary>
        public void SetSprite(int Paintstipe,int bodytype)
        {

            if (bodytype > 1 && bodytype < 5)
                bodytype = 1;
            else if (bodytype >= 5)
                bodytype = 2;

            if (PaintsSprites == null) { return; }

            // Paint indices outside 0 to 3 are pulled to the nearest end, so 7 becomes 3.
            Paintstipe = Mathf.Clamp(Paintstipe, 0, 3);
            PaintsSprites.GetComponent<Renderer>().enabled = true;

            // The last five characters are replaced with "group.paint.0". For example, body type 3
            // with paint 2 gives "1.2.0".
            if (PaintsSprites.Collection.GetSpriteDefinition(PaintsSprites.CurrentSprite.name.Remove(PaintsSprites.CurrentSprite.name.Length - 5) + bodytype + "." + Paintstipe + ".0") != null)
            {
                PaintsSprites.SetSprite(PaintsSprites.CurrentSprite.name.Remove(PaintsSprites.CurrentSprite.name.Length - 5) + bodytype + "." + Paintstipe + ".0");
            }
            else
            {
                // Falls back to group 0 when the collection has no sprite for this body group and
                // paint.
                PaintsSprites.SetSprite(PaintsSprites.CurrentSprite.name.Remove(PaintsSprites.CurrentSprite.name.Length - 5) + "0." + Paintstipe + ".0");
            }
        }
    }

    [Serializable]
    public class Absorses
    {
        public tk2dSprite AbsorsesSprites;

        public void SetSprite(int Absorsestype)
        {
            if (AbsorsesSprites == null) { return; }
            // The last character of the current name is replaced by the type number.
            AbsorsesSprites.SetSprite(AbsorsesSprites.CurrentSprite.name.Remove(AbsorsesSprites.CurrentSprite.name.Length - 1) + Absorsestype);
        }
    }

    [Serializable]
    public class Rocket
    {
        public tk2dSprite WeaponSprite;

        /// <summary>
        /// Sets a full sprite name on a sprite passed in, not on WeaponSprite.
        /// </summary>
        public void SetSprite(string RocketName,tk2dSprite RocketSprite)
        {
            if (RocketSprite == null) { return; }
           
            RocketSprite.SetSprite(RocketName);
            
        }

        public void SetSpriteWeapon(int RocketType)
        {
            if (WeaponSprite == null) { return; }

            // Replaces the last character of the weapon sprite's name with RocketType. Init passes
            // -1 when no weapon is given.
            WeaponSprite.SetSprite(WeaponSprite.CurrentSprite.name.Remove(WeaponSprite.CurrentSprite.name.Length - 1) + RocketType);

        }

    }


}
