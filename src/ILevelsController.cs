/*
 * Controller handlers for the levels screen: back, choosing a level by pack and index, and
 * purchase.
 */
using UnityEngine;
public interface ILevelsController
{
	void OnBackClick ();
	void OnLevelClick (int pack, int level);
	void OnPurchaseClick ();
}
