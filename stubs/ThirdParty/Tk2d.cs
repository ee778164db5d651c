// Stand-in for the 2D Toolkit (tk2d) sprite library: sprites keep their sprite name, colour, scale and sorting order; nothing is drawn.
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
}

public class tk2dSpriteCollectionData : Object
{
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];

	public tk2dSpriteDefinition GetSpriteDefinition(string name)
	{
		foreach (var def in spriteDefinitions)
			if (def.name == name) return def;
		return null;
	}
}

public class tk2dBaseSprite : MonoBehaviour
{
	public tk2dSpriteCollectionData Collection;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public int SortingOrder;
	tk2dSpriteDefinition currentSprite;

	public tk2dSpriteDefinition CurrentSprite { get { return currentSprite; } }

	// The collection's definition when it holds the name, else a definition of that name.
	public void SetSprite(string name)
	{
		currentSprite = (Collection != null ? Collection.GetSpriteDefinition(name) : null) ?? new tk2dSpriteDefinition { name = name };
	}
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite { }
