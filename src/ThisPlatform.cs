/*
 * The getter always returns false, so code that checks IsIphoneX never takes its iPhone X branch.
 */
using UnityEngine;

public class ThisPlatform {

	public static bool IsIphoneX{
		get{
			return false;
		}
	}
}
