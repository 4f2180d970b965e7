/*
 * Scales slime Exp by the user's position rate, rounds it, and randomizes it with range 5.
 */
using UnityEngine;

public static class MySlimeBehavior {
	public static int ExpRandomized(this MySlime slime) {
		var range = 5;
        var exp = (slime.Exp.Value*User.Me.PositionSlimeExpRate());
		return WhCommon.Randomize(Mathf.RoundToInt(exp), range);
    }
}
