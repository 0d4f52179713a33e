// Stand-in for NGUI's controls (UIButtonColor, UIButton, UIToggle, UIInput, UIProgressBar, UISlider, UIScrollBar).
// Driving them (the start program and tests):
//   click:  UICamera.Click(gameObject) - sends OnClick to the object's behaviours as NGUI does, so a UIButton runs
//           its onClick delegates (UIButton.current set) and a UIToggle turns on (or off when it may).
//   toggle: toggle.value = true/false (or Set) - keeps its group to one on and runs onChange (UIToggle.current set).
//   type:   input.value = "text" runs onChange; input.Submit() runs onSubmit.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;
	Color mDefaultColor = Color.white;
	bool mInitDone;

	// The widget that shows the state: tweenTarget's, or this object's when there is no tweenTarget.
	protected UIWidget targetWidget { get { return (tweenTarget != null ? tweenTarget : gameObject).GetComponent<UIWidget>(); } }

	// The colour of the target in its normal state (taken from the target widget the first time).
	public Color defaultColor
	{
		get { Init(); return mDefaultColor; }
		set { Init(); mDefaultColor = value; }
	}

	protected void Init()
	{
		if (mInitDone) return;
		mInitDone = true;
		UIWidget w = targetWidget;
		if (w != null) mDefaultColor = w.color;
	}

	public void ResetDefaultColor() { UIWidget w = targetWidget; if (w != null) w.color = defaultColor; }
}

public class UIButton : UIButtonColor
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	public string disabledSprite;
	public bool pixelSnap;
	[SerializeField] string mNormalSprite;
	[SerializeField] Sprite mNormalSprite2D;

	public bool isEnabled
	{
		get { Collider c = collider; return enabled && (c == null || c.enabled); }
		set
		{
			Init();
			string normal = normalSprite;
			Collider c = collider;
			if (c != null) c.enabled = value; else enabled = value;
			SetSprite(value ? normal : disabledSprite);
			UIWidget w = targetWidget;
			if (w != null) w.color = value ? defaultColor : disabledColor;
		}
	}

	public string normalSprite
	{
		get { if (string.IsNullOrEmpty(mNormalSprite) && targetWidget is UISprite) mNormalSprite = ((UISprite)targetWidget).spriteName; return mNormalSprite; }
		set { mNormalSprite = value; if (isEnabled) SetSprite(value); }
	}

	public Sprite normalSprite2D
	{
		get { return mNormalSprite2D; }
		set { mNormalSprite2D = value; UI2DSprite s = targetWidget as UI2DSprite; if (s != null && isEnabled) s.sprite2D = value; }
	}

	void SetSprite(string name)
	{
		UISprite s = targetWidget as UISprite;
		if (s != null && !string.IsNullOrEmpty(name)) s.spriteName = name;
	}

	void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}

public class UIToggle : MonoBehaviour
{
	static List<UIToggle> list = new List<UIToggle>();
	public static UIToggle current;

	public int group;
	public bool startsActive;
	public bool optionCanBeNone;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool mIsActive = true;
	bool mStarted;

	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }

	void Start()
	{
		if (mStarted) return;
		mIsActive = !startsActive;
		mStarted = true;
		Set(startsActive);
	}

	public bool isEnabled
	{
		get { Collider c = collider; return enabled && (c == null || c.enabled); }
		set { Collider c = collider; if (c != null) c.enabled = value; else enabled = value; }
	}

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			else if (group == 0 || value || optionCanBeNone) Set(value);
		}
	}

	void OnClick() { if (enabled && isEnabled) value = !value; }

	// Turns the toggle on or off; turning it on turns the others of its group off. Runs onChange.
	public void Set(bool state)
	{
		if (!mStarted) { mIsActive = state; startsActive = state; return; }
		if (mIsActive == state) return;
		if (group != 0 && state)
			foreach (UIToggle t in list.ToArray())
				if (t != this && t.group == group) t.Set(false);
		mIsActive = state;
		if (current != null) return;
		current = this;
		try { EventDelegate.Execute(onChange); }
		finally { current = null; }
	}
}

public class UIInput : MonoBehaviour
{
	public static UIInput selection;

	public UILabel label;
	public int characterLimit;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] protected string mValue;

	public string value
	{
		get { return mValue ?? ""; }
		set
		{
			if (value == null) value = "";
			if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
			if (mValue == value) return;
			mValue = value;
			if (label != null) label.text = value;
			EventDelegate.Execute(onChange);
		}
	}

	public bool isSelected
	{
		get { return selection == this; }
		set { if (!value) { if (isSelected) selection = null; } else selection = this; }
	}

	public void OnSelect(bool isSelected) { this.isSelected = isSelected; }

	// Enter pressed: runs onSubmit.
	public void Submit() { EventDelegate.Execute(onSubmit); }
}

public class UIProgressBar : MonoBehaviour
{
	public UIWidget foregroundWidget;
	public int numberOfSteps;
	[SerializeField] protected float mValue = 1f;

	public float value
	{
		get { return numberOfSteps > 1 ? Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1) : mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}
}

public class UISlider : UIProgressBar { }

public class UIScrollBar : UIProgressBar { }
