/*
 * Shows a "current / max" label whose current number counts toward a goal over about Duration
 * seconds. It uses the same velocity, minimum-step and overshoot rules as AsyncChanger's int path.
 * Assigning Value sets the goal. The counting runs each frame from Update, or only when a caller
 * invokes ManualUpdate if Manual is set.
 */
using UnityEngine;

[RequireComponent(typeof (UILabel))]
public class AsyncCurrentMaxLabel : MonoBehaviour
{
  [SerializeField]
  private float Duration = 0.5f;
  [SerializeField]
  private bool Manual;
  private UILabel label;
  private int goalValue;
  private int current;
  private int max;
  private int velocity;

  /// <summary>
  /// Fetches the UILabel lazily, so Max can be set before Awake or Start has run.
  /// </summary>
  private UILabel Label
  {
    get
    {
      if ((Object) this.label == (Object) null)
        this.label = this.GetComponent<UILabel>();
      return this.label;
    }
  }

  public int Value
  {
    get
    {
      return this.goalValue;
    }
    set
    {
      if (this.goalValue == value)
        return;
      this.goalValue = value;
      this.velocity = (int) ((double) (this.goalValue - this.current) / (double) this.Duration);
      // Guarantees at least one unit per second toward the goal when the distance divided by
      // Duration truncates to zero.
      if (this.velocity == 0)
        this.velocity = this.goalValue > this.current ? 1 : -1;
    }
  }

  public int Max
  {
    get
    {
      return this.max;
    }
    set
    {
      if (this.max == value)
        return;
      this.max = value;
      // Refreshes the text at once with the current count, since ManualUpdate only redraws while
      // the count is still moving.
      this.Label.text = this.current.ToString() + " / " + (object) this.max;
    }
  }

  private void Update()
  {
    if (this.Manual)
      return;
    this.ManualUpdate();
  }

  public void ManualUpdate()
  {
    if (this.goalValue == this.current)
      return;
    // The same clamping as AsyncChanger: a step between -1 and 1 becomes ±1, and a step that would
    // pass the goal snaps to it.
    float step = Time.deltaTime * (float) this.velocity;
    if ((double) step > 0.0 && (double) step < 1.0)
      step = 1f;
    else if ((double) step < 0.0 && (double) step > -1.0)
      step = -1f;
    this.current = ((double) step >= 0.0 || (double) this.current + (double) step >= (double) this.goalValue) && ((double) step <= 0.0 || (double) this.current + (double) step <= (double) this.goalValue) ? (int) ((double) this.current + (double) step) : this.goalValue;
    this.Label.text = this.current.ToString() + " / " + (object) this.max;
  }
}
