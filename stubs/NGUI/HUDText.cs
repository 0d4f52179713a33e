// Stand-in for the HUDText add-on of NGUI (as this game uses it): floating texts over a model. Each Add takes a label
// entry from the name-card root's pool, moves it along the given X/Y/alpha/scale curves after stayDuration and gives
// it back to the pool when the curves end.
using System.Collections.Generic;
using UnityEngine;

public class HUDText : MonoBehaviour
{
	public class Entry
	{
		public float time;
		public float stay;
		public float offsetX;
		public float offsetY;
		public UILabel label;
		public AnimationCurve curveX, curveY, curveA, curveS;
	}

	List<Entry> mList = new List<Entry>();

	public void Add(string text, Color top, Color bottom, UILabel.Effect effect, Color effectColor, Vector2 effectDistance, Vector2 spacing,
		AnimationCurve x, AnimationCurve y, AnimationCurve a, AnimationCurve s, float stayDuration)
	{
		Entry e = Global.WindowMgr.NameCard_Root.GetHUDEntry(gameObject);
		if (e == null) return;
		e.stay = stayDuration;
		e.curveX = x; e.curveY = y; e.curveA = a; e.curveS = s;
		e.label.text = text;
		e.label.color = top;
		mList.Add(e);
		Move(e, 0f);
	}

	static float Eval(AnimationCurve c, float t, float def) { return c == null || c.length == 0 ? def : c.Evaluate(t); }
	static float End(AnimationCurve c) { return c == null || c.length == 0 ? 0f : c.keys[c.length - 1].time; }

	void Move(Entry e, float t)
	{
		e.offsetX = Eval(e.curveX, t, 0f);
		e.offsetY = Eval(e.curveY, t, 0f);
		e.label.alpha = Eval(e.curveA, t, 1f);
		float s = Eval(e.curveS, t, 1f);
		e.label.transform.localPosition = new Vector3(e.offsetX, e.offsetY, 0f);
		e.label.transform.localScale = new Vector3(s, s, s);
	}

	void Update()
	{
		float now = Time.realtimeSinceStartup;
		for (int i = mList.Count - 1; i >= 0; i--)
		{
			Entry e = mList[i];
			float t = Mathf.Max(0f, now - e.time - e.stay);
			Move(e, t);
			if (t > Mathf.Max(Mathf.Max(End(e.curveX), End(e.curveY)), Mathf.Max(End(e.curveA), End(e.curveS))))
			{
				mList.RemoveAt(i);
				Global.WindowMgr.NameCard_Root.AddHUDEntry(e);
			}
		}
	}
}
