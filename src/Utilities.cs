using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

public static class Utilities
{
	// Levels are numbered through all packs in display order, 9 a pack: pack 2 level 1 is 10.
	public static int LevelNumberGlobal(byte level, byte pack) {
		return (pack - 1) * 9 + level;
	}

	public static string LastAvailableLevelGlobalString() {
		byte pack, level;
		ProgressManager.instance.levels.SetActiveLastAvailable(out pack, out level);
		return LevelNumberGlobal(level, pack).ToString();
	}

	// Times kept as text in the save: the round-trip format reads the same in every culture and
	// calendar. Text an earlier version wrote in the device's own format still reads as before.
	public const string savedDateFormat = "o";

	public static DateTime ParseSavedDate(string text) {
		DateTime date;
		if (DateTime.TryParseExact(text, savedDateFormat, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out date))
			return date;
		return DateTime.Parse(text);
	}

	public static IEnumerator WaitForRealSeconds(float time) {
		float startTime = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup - startTime < time) {
			yield return null;
		}
	}

	public static void RunActor(Animation actor, bool forward, EventDelegate.Callback onComplete) {
		if (actor == null) return;
		var anim = ActiveAnimation.Play(actor, forward ? AnimationOrTween.Direction.Forward : AnimationOrTween.Direction.Reverse);
		if (onComplete != null) {
			EventDelegate.Add(anim.onFinished, onComplete, true);
		}
	}
}
