/*
 * Animates a displayed number from its current value toward a goal over roughly a fixed duration,
 * reporting every intermediate value through a callback. A caller first runs one InitInt, InitLong
 * or InitFloat to set the start value, duration and callback, then assigns ValueInt, ValueLong or
 * ValueFloat to start moving. Each setter derives a per-second velocity from the remaining
 * distance. Update advances current by that velocity each frame and invokes the callback. When the
 * goal is reached, it fires onEndChange once per change. The int, long and float paths share the
 * isChanging flag, the duration and the onEndChange callback.
 */
using System;
using UnityEngine;

public class AsyncChanger : MonoBehaviour
{
  public Action<GameObject, int> ChangeInt;
  public Action<GameObject, long> ChangeLong;
  public Action<GameObject, float> ChangeFloat;
  /// <summary>
  /// Set by every value setter and cleared by Update only when the goal is reached and onEndChange
  /// exists, so the end callback runs once per change.
  /// </summary>
  private bool isChanging;
  private System.Action onEndChange;
  private int goalInt;
  private int currentInt;
  private int velocityInt;
  private long goalLong;
  private long currentLong;
  private long velocityLong;
  private float goalFloat;
  private float currentFloat;
  private float velocityFloat;
  private float duration;

  public int ValueInt
  {
    get
    {
      return this.goalInt;
    }
    set
    {
      if (this.goalInt == value)
        return;
      this.isChanging = true;
      this.goalInt = value;
      // Velocity is distance per second, measured from the current position and not the old goal,
      // so retargeting mid-animation still arrives in about duration. Example: current 0, goal
      // 100, duration 0.5 gives 200 per second.
      this.velocityInt = (int) ((double) (this.goalInt - this.currentInt) / (double) this.duration);
      // Truncation can round a small speed to zero (distance 1 over duration 2 gives 0.5, then 0),
      // so fall back to ±1 per second. The per-frame minimum step in Update then keeps it moving.
      if (this.velocityInt == 0)
        this.velocityInt = Math.Sign(this.goalInt - this.currentInt);
    }
  }

  public long ValueLong
  {
    get
    {
      return this.goalLong;
    }
    set
    {
      if (this.goalLong == value)
        return;
      this.isChanging = true;
      this.goalLong = value;
      this.velocityLong = (long) ((double) (this.goalLong - this.currentLong) / (double) this.duration);
      if (this.velocityLong == 0L)
        this.velocityLong = (long) Math.Sign(this.goalLong - this.currentLong);
    }
  }

  public float ValueFloat
  {
    get
    {
      return this.goalFloat;
    }
    set
    {
      if ((double) this.goalFloat == (double) value)
        return;
      this.isChanging = true;
      this.goalFloat = value;
      // No ±1 fallback here, since a float velocity does not truncate to zero.
      this.velocityFloat = (float) ((double) (this.goalFloat - this.currentFloat) / (double) this.duration);
    }
  }

  public void InitInt(float dur, Action<GameObject, int> change, System.Action onEndChange = null)
  {
    this.InitInt(0, dur, change, onEndChange);
  }

  public void InitInt(int initial, float dur, Action<GameObject, int> change, System.Action onEndChange = null)
  {
    this.currentInt = initial;
    this.goalInt = initial;
    this.duration = dur;
    this.ChangeInt = change;
    // The callback receives the initial value at once, so the display is correct before any
    // animation.
    this.ChangeInt(this.gameObject, initial);
    this.onEndChange = onEndChange;
  }

  public void InitLong(float dur, System.Action<GameObject, long> change, System.Action onEndChange = null)
  {
    this.InitLong(0L, dur, change, onEndChange);
  }

  public void InitLong(long initial, float dur, System.Action<GameObject, long> change, System.Action onEndChange = null)
  {
    this.currentLong = initial;
    this.goalLong = initial;
    this.duration = dur;
    this.ChangeLong = change;
    this.ChangeLong(this.gameObject, initial);
    this.onEndChange = onEndChange;
  }

  public void InitFloat(float dur, Action<GameObject, float> change, System.Action onEndChange = null)
  {
    this.InitFloat(0.0f, dur, change, onEndChange);
  }

  public void InitFloat(float initial, float dur, Action<GameObject, float> change, System.Action onEndChange = null)
  {
    this.currentFloat = initial;
    this.goalFloat = initial;
    this.duration = dur;
    this.ChangeFloat = change;
    this.ChangeFloat(this.gameObject, initial);
    this.onEndChange = onEndChange;
  }

  /// <summary>
  /// Only one path runs per frame, chosen by which callback is set, in the order int, long, float;
  /// the setters of the other types have no effect while an earlier callback is assigned.
  /// </summary>
  private void Update()
  {
    if (this.ChangeInt != null)
    {
      if (this.goalInt == this.currentInt)
      {
        if (!this.isChanging || this.onEndChange == null)
          return;
        this.isChanging = false;
        this.onEndChange();
      }
      else
      {
        // Example: velocity 200 and deltaTime 0.016 give a step of 3.2.
        float step = Time.deltaTime * (float) this.velocityInt;
        // A fractional step would truncate to no change, so it is raised to a whole unit (0.016
        // becomes 1), giving at least one unit per frame.
        if ((double) step > 0.0 && (double) step < 1.0)
          step = 1f;
        else if ((double) step < 0.0 && (double) step > -1.0)
          step = -1f;
        // Moves by the truncated step unless that would pass the goal, in which case it snaps to
        // the goal. Example: current 98, goal 100, step 3.2 reaches 101.2, so current becomes 100.
        // Truncation makes the per-frame movement 3, not 3.2.
        this.currentInt = ((double) step >= 0.0 || (double) this.currentInt + (double) step >= (double) this.goalInt) && ((double) step <= 0.0 || (double) this.currentInt + (double) step <= (double) this.goalInt) ? (int) ((double) this.currentInt + (double) step) : this.goalInt;
        this.ChangeInt(this.gameObject, this.currentInt);
      }
    }
    else if (this.ChangeLong != null)
    {
      if (this.goalLong == this.currentLong)
      {
        if (!this.isChanging || this.onEndChange == null)
          return;
        this.isChanging = false;
        this.onEndChange();
      }
      else
      {
        float step = Time.deltaTime * (float) this.velocityLong;
        if ((double) step > 0.0 && (double) step < 1.0)
          step = 1f;
        else if ((double) step < 0.0 && (double) step > -1.0)
          step = -1f;
        this.currentLong = ((double) step >= 0.0 || (double) this.currentLong + (double) step >= (double) this.goalLong) && ((double) step <= 0.0 || (double) this.currentLong + (double) step <= (double) this.goalLong) ? (long) ((double) this.currentLong + (double) step) : this.goalLong;
        this.ChangeLong(this.gameObject, this.currentLong);
      }
    }
    else
    {
      if (this.ChangeFloat == null)
        return;
      if ((double) this.goalFloat == (double) this.currentFloat)
      {
        if (!this.isChanging || this.onEndChange == null)
          return;
        this.isChanging = false;
        this.onEndChange();
      }
      else
      {
        float step = Time.deltaTime * this.velocityFloat;
        // Same overshoot clamp as the int path, but without rounding or a minimum step.
        this.currentFloat = ((double) step >= 0.0 || (double) this.currentFloat + (double) step >= (double) this.goalFloat) && ((double) step <= 0.0 || (double) this.currentFloat + (double) step <= (double) this.goalFloat) ? this.currentFloat + step : this.goalFloat;
        this.ChangeFloat(this.gameObject, this.currentFloat);
      }
    }
  }

  /// <summary>
  /// Jumps with no animation. It returns early if the goal already equals value, even while current
  /// is still moving toward it. The matching Init must have set the callback first.
  /// </summary>
  public void ChangeNow(int value)
  {
    if (this.goalInt == value)
      return;
    this.goalInt = value;
    this.currentInt = value;
    this.ChangeInt(this.gameObject, this.currentInt);
  }

  public void ChangeNow(long value)
  {
    if (this.goalLong == value)
      return;
    this.goalLong = value;
    this.currentLong = value;
    this.ChangeLong(this.gameObject, this.currentLong);
  }

  public void ChangeNow(float value)
  {
    if ((double) this.goalFloat == (double) value)
      return;
    this.goalFloat = value;
    this.currentFloat = value;
    this.ChangeFloat(this.gameObject, this.currentFloat);
  }
}
