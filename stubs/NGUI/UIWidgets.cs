// Stand-in for NGUI's widgets and panels (UIRect, UIWidget, UILabel, UIBasicSprite, UISprite, UI2DSprite,
// UIAtlas, UISpriteData, UIPanel, UIRoot): they keep their state (text, sprite, colour, size, depth) and draw nothing.
using System.Collections.Generic;
using UnityEngine;

public class UIRect : MonoBehaviour
{
	[System.Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint();

	// Anchors only place what is drawn; nothing is drawn, so there is nothing to update.
	public void ResetAnchors() { }
	public void UpdateAnchors() { }
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth;

	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
	public virtual int width { get { return mWidth; } set { mWidth = value; } }
	public virtual int height { get { return mHeight; } set { mHeight = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public Vector2 localSize { get { return new Vector2(width, height); } }

	// The widget's rectangle in relativeTo's space (world space if null).
	public Bounds CalculateBounds(Transform relativeTo)
	{
		int pv = (int)mPivot;
		float x0 = -(pv % 3) * 0.5f * width, y0 = -(1f - (pv / 3) * 0.5f) * height;
		Bounds b = new Bounds();
		for (int i = 0; i < 4; i++)
		{
			Vector3 p = transform.TransformPoint(new Vector3(x0 + (i % 2) * width, y0 + (i / 2) * height, 0f));
			if (relativeTo != null) p = relativeTo.InverseTransformPoint(p);
			if (i == 0) b = new Bounds(p, Vector3.zero); else b.Encapsulate(p);
		}
		return b;
	}

	public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline, Outline8 }
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	public Overflow overflowMethod = Overflow.ShrinkContent;
	public bool supportEncoding = true;

	public string text { get { return mText; } set { mText = value ?? ""; } }
	public int fontSize { get { return mFontSize; } set { mFontSize = value; } }

	// The text's size, reckoned at one font size per character and line (nothing is printed).
	public Vector2 printedSize
	{
		get
		{
			string[] lines = mText.Split('\n');
			int w = 0;
			foreach (string l in lines) w = Mathf.Max(w, l.Length);
			return new Vector2(w * mFontSize, lines.Length * mFontSize);
		}
	}
}

public class UIBasicSprite : UIWidget
{
	[SerializeField] protected float mFillAmount = 1f;
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UISprite : UIBasicSprite
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName = "";
	bool mGray;

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }

	// The sprite drawn in grey or in its own colours.
	public void GrayScale(bool gray) { mGray = gray; }

	public override void MakePixelPerfect()
	{
		UISpriteData sd = mAtlas == null ? null : mAtlas.GetSprite(mSpriteName);
		if (sd != null) { width = sd.width; height = sd.height; }
	}
}

public class UI2DSprite : UIBasicSprite
{
	[SerializeField] Sprite mSprite;
	public Sprite sprite2D { get { return mSprite; } set { mSprite = value; } }
}

[System.Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int width;
	public int height;
}

public class UIAtlas : MonoBehaviour
{
	[SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();

	// The atlas art is absent: a name it doesn't hold gets a blank sprite of that name.
	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		UISpriteData sd = mSprites.Find(s => s.name == name);
		if (sd == null) mSprites.Add(sd = new UISpriteData { name = name });
		return sd;
	}
}

public class UIPanel : UIRect
{
	[SerializeField] int mDepth;
	[SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
	[SerializeField] Vector2 mClipOffset;

	public int depth { get { return mDepth; } set { mDepth = value; } }
	public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }
	public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;

	// Pixels per virtual pixel: the screen's height against the root's.
	public float pixelSizeAdjustment { get { return Screen.height > 0 ? (float)manualHeight / Screen.height : 1f; } }
}
