/*
 * Swaps car part looks on tk2d sprites by rewriting the index digits at the end of each sprite's
 * current name, and applies body tint, damage frames and body destruction. Init forwards each part
 * index to the matching nested handler. It skips tuning, paint and tint when those arguments keep
 * their null or -1 defaults, and it passes the raw body index to the paint handler so paint can
 * pick a variant per body group. Each handler works only on its own assigned sprites, and each
 * assumes sprite names end with index segments of the fixed length it trims.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

[Serializable]
public class Car2DSkinerModule : Car2DSkinerModuleBase
{
	public Car2DSkinerModuleBase.Wheels WheelSkin = new Car2DSkinerModuleBase.Wheels();
	public Car2DSkinerModuleBase.Turbo TurboSkin = new Car2DSkinerModuleBase.Turbo();
	public Car2DSkinerModuleBase.Rendering Render = new Car2DSkinerModuleBase.Rendering();
	public BodyNEW BodySkin = new BodyNEW();
	public EngineSkin engineSkin = new EngineSkin();
	public Tuning TuningSkin = new Tuning();
	public Paints PaintsSkin = new Paints();
	public Absorses AbsorsesSkin = new Absorses();
	public Rocket RocketSkin = new Rocket();
	
	
	
	/// <summary>
	/// Body, wheels, turbo, engine and shock parts are always reset, to index 0 when not given;
	/// only tuning, paint and tint can be left as they are.
	/// </summary>
	public void Init(int BodyType = 0, int WheelsType = 0, int TurboType = 0, int EngineType = 0, int AbsorsType = 0, int[] TuningType = null, int PaintType = -1, int color = -1)
	{
		BodySkin.SetSprite(BodyType);
		WheelSkin.SetSprite(WheelsType);
		TurboSkin.SetSprite(TurboType);
		engineSkin.SetSprite(EngineType);
		AbsorsesSkin.SetSprite(AbsorsType);
		if (TuningType != null)
		{
			TuningSkin.SetSprite(TuningType);
		}
		if (PaintType != -1)
		{
			PaintsSkin.SetSprite(PaintType, BodyType);
		}
		if (color != -1)
		{
			BodySkin.SetBodyColor(color);
		}
	}
	

	[Serializable]
	public class BodyNEW : Car2DModuleBase
	{
		public tk2dSprite BodySprites;
		
		public void SetSprite(int bodytipe)
		{
			if (BodySprites == null) return;
			// Replaces the last three characters with the index plus ".0", so a name ending "1.0"
			// with bodytipe 3 ends "3.0".
			BodySprites.SetSprite(BodySprites.CurrentSprite.name.Remove(BodySprites.CurrentSprite.name.Length - 3) + bodytipe + ".0");
		}
		
		public void SetBodyColor(int _color)
		{
			if (BodySprites == null) return;
			// Every case keeps the current alpha by scaling the 0..1 float back to a byte; values
			// outside 0..7 leave the color unchanged.
			switch (_color)
			{
			case 0:
				BodySprites.color = new Color32(255, 195, 000, (byte)(BodySprites.color.a * 255));
				break;
			case 1:
				BodySprites.color = new Color32(255, 120, 035, (byte)(BodySprites.color.a * 255));
				break;
			case 2:
				BodySprites.color = new Color32(110, 190, 000, (byte)(BodySprites.color.a * 255));
				break;
			case 3:
				BodySprites.color = new Color32(087, 127, 221, (byte)(BodySprites.color.a * 255));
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

		public void CheckBodyDetail(float rate)
		{
			if (BodySprites != null && BodySprites != null && BodySprites.gameObject != null)
			{
				// Swaps the final character for a damage digit from GetDegreeDamage; the loop
				// below also returns the root sprite, so the body sprite is set twice.
				BodySprites.SetSprite(BodySprites.CurrentSprite.name.Remove(BodySprites.CurrentSprite.name.Length - 1) + GetDegreeDamage(rate));
				foreach (tk2dSprite b in BodySprites.gameObject.GetComponentsInChildren<tk2dSprite>())
				{
					b.SetSprite(b.CurrentSprite.name.Remove(b.CurrentSprite.name.Length - 1) + GetDegreeDamage(rate));
				}
			}
		}

		/// <summary>
		/// A rate at or below zero detaches the body; otherwise only the damage frames are
		/// refreshed. _bodyIndex appears only in the log text.
		/// </summary>
		public void CheckBodyDetail(byte _bodyIndex, float rate)
		{
			if (rate <= 0)
			{
				if (BodySprites != null && BodySprites != null && BodySprites.gameObject != null)
				{
					DestroyElement(BodySprites.gameObject);
				}
				else
				{
					Debug.Log("Car2DSkinerModule: The object Body[" + _bodyIndex + "] has been destroyed but you are still trying to access it.");
				}
			}
			else
			{
				CheckBodyDetail(rate);
			}
		}
		
		/// <summary>
		/// Moves the part to the DeadCar layer, disables its collider, greys the body sprite, and
		/// reparents the part under a new root with a 10000-mass Rigidbody2D and a
		/// DisableOnInvisible component.
		/// </summary>
		void DestroyElement(GameObject destrobj)
		{
			destrobj.layer = LayerMask.NameToLayer("DeadCar");
			
			if (destrobj.GetComponent<Collider2D>() != null)
			{
				destrobj.GetComponent<Collider2D>().enabled = false;
			}
			
			BodySprites.color = new Color32(100, 100, 100, 255);
			
			GameObject Destroyed = new GameObject();
			Destroyed.name = "DestroyedComponent";
			Destroyed.transform.position = destrobj.gameObject.transform.position;
			destrobj.gameObject.transform.parent = Destroyed.transform;
			
			Rigidbody2D rb = Destroyed.AddComponent<Rigidbody2D>();
			rb.mass = 10000;
			
			Destroyed.AddComponent<DisableOnInvisible>();
		}
		
		/// <summary>
		/// A higher rate gives a lower digit: 80 gives 0, 45 gives 1, 10 gives 2.
		/// </summary>
		byte GetDegreeDamage(float p)
		{
			if (p < 30)
				return 2;
			if (p < 60)
				return 1;
			
			return 0;
		}
	}
	
	[Serializable]
	public class EngineSkin
	{
		public List<tk2dSprite> EngineSprites = new List<tk2dSprite>();
		
		/// <summary>
		/// Hides every engine sprite, then shows the one at EngineType; an out-of-range index such
		/// as -1 leaves all of them hidden.
		/// </summary>
		public void SetSprite(int EngineType)
		{
			for (int i = 0; i < EngineSprites.Count; i++)
			{
				EngineSprites[i].GetComponent<Renderer>().enabled = false;
			}
			
			if (EngineType >= 0 && EngineType < EngineSprites.Count)
			{
				EngineSprites[EngineType].GetComponent<Renderer>().enabled = true;
			}
		}
	}
	
	[Serializable]
	public class Tuning
	{
		public List<tk2dSprite> TuningSprites = new List<tk2dSprite>();
		
		/// <summary>
		/// Entry i controls TuningSprites[i]. A negative entry leaves that sprite hidden, and
		/// entries past the sprite count are ignored. Values are cast to byte, so values above 255
		/// wrap.
		/// </summary>
		public void SetSprite(int[] Tuningtipe)
		{
			if (TuningSprites == null) return;
			for (int i = 0; i < TuningSprites.Count; i++)
			{
				TuningSprites[i].GetComponent<Renderer>().enabled = false;
			}
			for (int i = 0; i < Tuningtipe.Length; i++)
			{
				if (Tuningtipe[i] >= 0 && TuningSprites.Count > i)
				{
					TuningSprites[i].GetComponent<Renderer>().enabled = true;
					CheckBodyDetail((byte)i, (byte)Tuningtipe[i]);
				}
			}
		}
		
		void CheckBodyDetail(byte _TuningIndex, byte _newTuningIndex)
		{
			if (_TuningIndex < TuningSprites.Count && TuningSprites != null && TuningSprites[_TuningIndex] != null && TuningSprites[_TuningIndex].gameObject != null)
			{
				// The string concatenation appends each number as text with no separators, so
				// index 1 with value 2 replaces the last three characters with "120".
				TuningSprites[_TuningIndex].SetSprite(TuningSprites[_TuningIndex].CurrentSprite.name.Remove(TuningSprites[_TuningIndex].CurrentSprite.name.Length - 3) + _TuningIndex + _newTuningIndex + 0);
				if (TuningSprites[_TuningIndex].GetComponent<Collider2D>() != null)
				{
					// The collider is re-enabled only at full opacity, so parts ghosted to alpha
					// 0.5 by Rendering.GhostAlpha keep colliders off.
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
		/// Maps body index to a paint group: 0 and 1 stay, 2 to 4 become 1, 5 and above become 2,
		/// and negatives pass through unchanged.
		/// </summary>
		public void SetSprite(int Paintstipe, int bodytype)
		{
			
			if (bodytype > 1 && bodytype < 5)
			{
				bodytype = 1;
			}
			else if (bodytype >= 5)
			{
				bodytype = 2;
			}
			
			if (PaintsSprites == null) return;
			
			
			// Paint index is clamped to 0..3, so 7 becomes 3.
			Paintstipe = Mathf.Clamp(Paintstipe, 0, 3);
			
			PaintsSprites.GetComponent<Renderer>().enabled = true;
			// Rebuilds the last five characters as group.paint.0, for example "1.2.0". If the
			// collection has no such sprite, it falls back to group 0.
			if (PaintsSprites.Collection.GetSpriteDefinition(PaintsSprites.CurrentSprite.name.Remove(PaintsSprites.CurrentSprite.name.Length - 5) + bodytype + "." + Paintstipe + ".0") != null)
			{
				PaintsSprites.SetSprite(PaintsSprites.CurrentSprite.name.Remove(PaintsSprites.CurrentSprite.name.Length - 5) + bodytype + "." + Paintstipe + ".0");
			}
			else
			{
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
			if (AbsorsesSprites == null) return;
			// Replaces only the last character with the index, so an index of 10 or more lengthens
			// the name.
			AbsorsesSprites.SetSprite(AbsorsesSprites.CurrentSprite.name.Remove(AbsorsesSprites.CurrentSprite.name.Length - 1) + Absorsestype );
		}
	}
	
	public class Rocket
	{
		/// <summary>
		/// Sets the given full sprite name directly, with no suffix rewriting.
		/// </summary>
		public void SetSprite(string RocketName, tk2dSprite RocketSprite)
		{
			if (RocketSprite == null) return;
			RocketSprite.SetSprite(RocketName);
		}
	}
}
