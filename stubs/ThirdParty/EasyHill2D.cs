// Stand-in for the Easy Hill 2D terrain asset: hill nodes are plain components; nothing is drawn, culled or cut.
using System.Linq;
using UnityEngine;

public class EasyHill2DNode : MonoBehaviour { }

public class EasyHill2DManager
{
	static EasyHill2DManager instance;

	public static EasyHill2DManager Instance() { return instance ?? (instance = new EasyHill2DManager()); }

	public EasyHill2DNode[] getAllHill2DNodes() { return Object.FindObjectsOfType<EasyHill2DNode>(); }

	// The terrain spans its nodes.
	public float getMinX()
	{
		var nodes = getAllHill2DNodes();
		return nodes.Length == 0 ? 0f : nodes.Min(n => n.transform.position.x);
	}

	public float getMaxX()
	{
		var nodes = getAllHill2DNodes();
		return nodes.Length == 0 ? 0f : nodes.Max(n => n.transform.position.x);
	}

	public void InitCulling() { }
	public void CullSegments() { }
	public void DestructSegmentCircle(float x, float y, float radius, float edge) { }
}
