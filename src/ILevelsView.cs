/*
 * Levels view: set up with its controller, then given the active level and each level's lock,
 * completion, star and mission flags.
 */
using UnityEngine;

public interface ILevelsView  {

	void Init(ILevelsController cont);
	void SetActiveLevel (int pack , int level);
	void SetLevelState (int pack , int level , bool isLocked, bool isComplete ,bool star ,bool mission);
	void OnLevelClick (int pack , int level);
	void AutoScroll (int pack , int level);
}
