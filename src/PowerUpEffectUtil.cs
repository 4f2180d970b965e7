/*
 * Coroutines that animate a UI label's number and a sprite gauge's width from a start value to an
 * end value, advancing by Time.deltaTime each frame and setting the exact final value after the
 * loop ends.
 */
using UnityEngine;
using System.Collections;

public class PowerupEffectUtil
{
	public static IEnumerator IncreaseExpValueImpl(float prevExp , float currentExp , float time, UILabel expValue)
	{
		float elapsedDuration = 0;
		while( elapsedDuration <= time)
		{
			expValue.text = Mathf.Floor((prevExp + (currentExp - prevExp) * (elapsedDuration / time))).ToString();
			elapsedDuration += Time.deltaTime;

			yield return null;
		}
		
		expValue.text = currentExp.ToString();
	}
	
	
	public static IEnumerator IncreaseExpGaugeImpl(float fromRatio , float toRatio , float time, UISprite gauge)
	{
		float elapsedDuration = 0;
		// validRatio works out to toRatio minus fromRatio, so the run time scales with how much of
		// the gauge is filled; from 0.2 to 0.7 over 2 seconds runs 1 second.
		float validRatio = 1f - fromRatio;
		validRatio -= 1f-toRatio;
		while (elapsedDuration <= time*validRatio)
		{
			// 616 is the width in pixels at a full ratio of 1.
			gauge.width =(int)( 616 * (fromRatio + (toRatio - fromRatio) * (elapsedDuration / (time*validRatio))));
			elapsedDuration += Time.deltaTime;
			
			yield return null;
		}
		
		gauge.width = (int)(616f * (toRatio ));
	}
	
}
