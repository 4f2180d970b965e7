// Stand-in for NGUI's controls (UIButtonColor, UIButton, UIEventTrigger (click, press, release), UIProgressBar, UISlider, UIInput, UICamera): handlers run their EventDelegates.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour { }

public class UIButtonColor : UIWidgetContainer
{
	public enum State { Normal, Hover, Pressed, Disabled }

	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);
	public Color defaultColor { get; set; } = Color.white;
	public State state { get; set; }

	public virtual bool isEnabled { get { return enabled; } set { enabled = value; } }

	/// <summary>
	/// Only the state value changes here; unlike NGUI, which tweens the target widget's colour
	/// toward hover, pressed or disabled, no colour is applied.
	/// </summary>
	protected virtual void OnHover(bool isOver) { if (isEnabled) state = isOver ? State.Hover : State.Normal; }
	protected virtual void OnPress(bool isPressed) { if (isEnabled) state = isPressed ? State.Pressed : State.Normal; }
	protected virtual void OnDragOver() { if (isEnabled) state = State.Pressed; }
	protected virtual void OnDragOut() { if (isEnabled) state = State.Normal; }
	protected virtual void OnSelect(bool isSelected) { if (isEnabled) OnHover(isSelected); }
}

// タップは SendMessage("OnClick") で届く
public class UIButton : UIButtonColor
{
	public static UIButton current;
	public List<EventDelegate> onClick = new List<EventDelegate>();
	bool mEnabled = true;
	string mNormalSprite;

	public override bool isEnabled
	{
		get { return enabled && mEnabled; }
		set { mEnabled = value; state = value ? State.Normal : State.Disabled; }
	}

	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value;
			UISprite sp = GetComponent<UISprite>();
			if (sp != null && state == State.Normal) sp.spriteName = value;
		}
	}

	protected virtual void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		EventDelegate.Execute(onClick);
		current = null;
	}
}

public class UIEventTrigger : MonoBehaviour
{
	public static UIEventTrigger current;
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();

	void OnClick() { Fire(onClick); }
	void OnPress(bool pressed) { Fire(pressed ? onPress : onRelease); }

	void Fire(List<EventDelegate> list)
	{
		if (current != null || !enabled) return;
		current = this;
		EventDelegate.Execute(list);
		current = null;
	}
}

public class UIProgressBar : UIWidgetContainer
{
	public int numberOfSteps;
	float mValue = 1f;

	public float value
	{
		get { return numberOfSteps > 1 ? (float)Math.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1) : mValue; }
		// Only clamps to 0..1; unlike NGUI, nothing is redrawn and no change delegates run.
		set { mValue = value < 0f ? 0f : value > 1f ? 1f : value; }
	}
}

public class UISlider : UIProgressBar { }

public class UIInput : MonoBehaviour
{
	public static UIInput current;
	public UILabel label;
	public int characterLimit;
	public Action BeforeShowKeyboard, AfterShowKeyboard;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	string mValue = "";
	bool mSelected;

	public string value
	{
		get { return mValue; }
		set
		{
			mValue = value ?? "";
			if (characterLimit > 0 && mValue.Length > characterLimit) mValue = mValue.Substring(0, characterLimit);
			if (label != null) label.text = mValue;
		}
	}

	public bool isSelected
	{
		get { return mSelected; }
		// No keyboard opens; the two callbacks just run back to back when selection turns on.
		set
		{
			if (value && !mSelected)
			{
				if (BeforeShowKeyboard != null) BeforeShowKeyboard();
				if (AfterShowKeyboard != null) AfterShowKeyboard();
			}
			mSelected = value;
		}
	}

	public void Submit()
	{
		current = this;
		EventDelegate.Execute(onSubmit);
		current = null;
	}
}

public class UICamera : MonoBehaviour
{
	public enum ControlScheme { Mouse, Touch, Controller }

	public static ControlScheme currentScheme { get; set; } = ControlScheme.Touch;
}
