/*
 * Tracks a server clock as the last set time plus a stopwatch's elapsed time, and checks frame
 * overrun.
 */
using UnityEngine;
using System;
using System.Diagnostics;

public class Times
{
	
	private static DateTime serverTime = DateTime.Now;
	private static Stopwatch sw = System.Diagnostics.Stopwatch.StartNew();
	
	public static bool OutOfFrame()
	{
		// Threshold is 75% of one target frame. At 30 fps this is 0.025 seconds.
		return (Time.deltaTime > (1f/Application.targetFrameRate)*0.75f );
	}
	
	public static DateTime ServerTime
	{
		set{
			sw.Reset();
			sw.Start();
			serverTime = value; 
		}
	}
	
	public static DateTime Now
	{
		get{
			return serverTime.AddMilliseconds(sw.ElapsedMilliseconds); 
		}
	}
	
	public static int DaysFrom(DateTime from)
	{
		// The +1 makes the same moment count as day 1.
		return (int)(Now - from).TotalDays + 1;
	}
}
