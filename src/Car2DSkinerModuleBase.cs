/*
 * Base part handlers and rendering helpers for a car built from tk2d sprites. Body toggles a list
 * of sprites cumulatively and applies tint, damage frames and detaching per index. Wheels, Turbo
 * and Engine swap look by rewriting the index digits at the end of each sprite name. Rendering
 * acts on a whole car hierarchy: ghosting, sorting layer, sorting-order offsets and single-digit
 * sprite swaps.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

[Serializable]
public class Car2DSkinerModuleBase
{
	[Serializable]
	public class Body
	{
		public List<tk2dSprite> BodySprites;
		
		/// <summary>
		/// Visibility is cumulative: bodytipe 2 shows sprites 0, 1 and 2. An index at or past the
		/// count changes nothing, and a negative index hides all.
		/// </summary>
		public void SetSprite(int bodytipe)
		{
			if (BodySprites == null) return;
			if (bodytipe >= BodySprites.Count) return;
			
			for (int i = 0; i < BodySprites.Count; i++)
			{
				BodySprites[i].GetComponent<Renderer>().enabled = false;
			}
			
			for (int i = 0; i <= bodytipe; i++)
			{
				BodySprites[i].GetComponent<Renderer>().enabled = true;
			}
		}
		
		public void SetBodyColor(Color _color)
		{
			foreach (tk2dSprite _spr in BodySprites)
			{
				// Tints through Renderer.material, which gives each renderer its own material
				// instance rather than changing the shared one.
				_spr.GetComponent<Renderer>().material.color = _color;
			}
		}
		
		/// <summary>
		/// A rate of zero detaches the sprite at _bodyIndex; any other rate swaps its last
		/// character for a damage digit.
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
			}
			else
			{
				if (_bodyIndex < BodySprites.Count && BodySprites != null && BodySprites[_bodyIndex] != null && BodySprites[_bodyIndex].gameObject != null)
					BodySprites[_bodyIndex].SetSprite(BodySprites[_bodyIndex].CurrentSprite.name.Remove(BodySprites[_bodyIndex].CurrentSprite.name.Length - 1) + GetDegreeDamage(rate));
			}
		}
		
		/// <summary>
		/// Disables only a BoxCollider2D, and puts the Rigidbody2D on the detached part itself
		/// before moving it under the new root.
		/// </summary>
		void DestroyElement(GameObject destrobj)
		{
			if (destrobj.GetComponent<BoxCollider2D>() != null)
			{
				destrobj.GetComponent<BoxCollider2D>().enabled = false;
			}
			
			GameObject Destroyed = new GameObject();
			Destroyed.name = "DestroyedComponent";
			Destroyed.transform.position = destrobj.gameObject.transform.position;
			
			destrobj.gameObject.AddComponent<Rigidbody2D>();
			destrobj.gameObject.transform.parent = Destroyed.transform;
		}
		
		/// <summary>
		/// Same thresholds as the body damage check: below 30 gives 2, below 60 gives 1, otherwise
		/// 0.
		/// </summary>
		byte GetDegreeDamage(byte p)
		{
			if (p < 30)
				return 2;
			if (p < 60)
				return 1;
			
			return 0;
		}
	}
	
	[Serializable]
	public class Wheels : Car2DModuleBase
	{
		public List<tk2dSprite> WheelsSprites;
		
		/// <summary>
		/// Every wheel gets the same index, trimming three characters and appending index plus
		/// ".0".
		/// </summary>
		public void SetSprite(int wheelstype)
		{
			if (WheelsSprites == null)
				return;
			
			foreach (tk2dSprite _wheel in WheelsSprites)
			{
				_wheel.SetSprite(_wheel.CurrentSprite.name.Remove(_wheel.CurrentSprite.name.Length - 3) + wheelstype + ".0");
			}
		}
	}
	
	[Serializable]
	public class Turbo
	{
		public tk2dSprite TurboSprite;
		
		public void SetSprite(int turbotype)
		{
			if (TurboSprite == null)
				return;
			TurboSprite.SetSprite(TurboSprite.CurrentSprite.name.Remove(TurboSprite.CurrentSprite.name.Length - 1) + turbotype);
		}
	}
	
	[Serializable]
	public class Engine
	{
		public tk2dSprite EngineSprite;
		public void SetSprite(int enginestype)
		{
			if (EngineSprite == null)
				return;
			EngineSprite.SetSprite(EngineSprite.CurrentSprite.name.Remove(EngineSprite.CurrentSprite.name.Length - 1) + enginestype);
		}
	}
	
	public class Rendering
	{
		/// <summary>
		/// Tints every child sprite white at half alpha, replacing its color. It drops sorting
		/// order by 20, makes rigidbodies kinematic and disables colliders. Calling it twice lowers
		/// the order by 40.
		/// </summary>
		public void GhostAlpha(Transform BodyTransform)
		{
			if (BodyTransform == null)
				return;
			
			foreach (tk2dSprite spr in BodyTransform.GetComponentsInChildren<tk2dSprite>())
			{
				spr.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
				spr.SortingOrder -= 20;
			}
			foreach (Rigidbody2D rb in BodyTransform.GetComponentsInChildren<Rigidbody2D>())
			{
				rb.isKinematic = true;
			}
			foreach (Collider2D col in BodyTransform.GetComponentsInChildren<Collider2D>())
			{
				col.enabled = false;
			}
		}

		public void SetSortingLayer(Transform BodyTransform, string sort)
		{
			foreach (Renderer spr in BodyTransform.gameObject.GetComponentsInChildren<Renderer>())
			{
				spr.sortingLayerName = sort;
			}
		}
		
		/// <summary>
		/// Adds the offset to the current sorting order rather than setting it, so repeated calls
		/// accumulate.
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
		/// Switches only when the target sprite exists in the collection and differs from the
		/// current one. num replaces the last character, so num 12 on a name ending "3" gives an
		/// ending of "12".
		/// </summary>
		public void ChangeDefoultSprite(tk2dSprite sprite, int num)
		{
			if (sprite.Collection.GetSpriteDefinition(sprite.CurrentSprite.name.Remove(sprite.CurrentSprite.name.Length - 1) + num) == null) return;
			if (sprite.CurrentSprite.name == sprite.CurrentSprite.name.Remove(sprite.CurrentSprite.name.Length - 1) + num) return;
			sprite.SetSprite(sprite.CurrentSprite.name.Remove(sprite.CurrentSprite.name.Length - 1) + num);
		}
	}
}
