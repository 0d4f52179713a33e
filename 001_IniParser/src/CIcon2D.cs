/*
 * A version of the icon whose background is a UI2DSprite holding a Unity Sprite instead of an
 * atlas sprite name. SetSprite asks Global.DataMgr.SetAtlasSprite2D for the sprite through a
 * callback. m_IconId remembers the latest requested id, and any callback that reports a different
 * id is ignored. The equip, highlight, check and select overlays are still atlas-based UISprites,
 * created on first use and then shown or hidden. Layout uses a top-left origin with y going
 * negative downward, and press, drag and scroll events are passed on to m_OnParentEvent.
 */
using UnityEngine;
using System.Text;

public class CIcon2D : CBaseIcon
{
    public UIButton m_Button;
    public UI2DSprite m_Background;
    public UILabel m_CountLabel;
    public UILabel m_TopTextLabel;

    protected UISprite m_EquipSprite;
    protected UISprite m_HighlightSprite;
    protected UISprite m_CheckSprite;
    protected UISprite m_SelectSprite;

    protected UIABPlaySound m_Sound = null;

    /// <summary>
    /// The id of the latest SetSprite request. The load callback compares against it before
    /// applying a sprite.
    /// </summary>
    uint m_IconId;

    [HideInInspector]
    public GameObject m_OnParentEvent = null;

    StringBuilder SB = new StringBuilder();

    public override object Data
    {
        get { return m_Data; }
        set { m_Data = value; }
    }

    /// <summary>
    /// Needs a BoxCollider on this GameObject. The background, highlight and collider take the
    /// given size, with the collider centered below the origin: 64x64 gives a center of (32, -32,
    /// 0).
    /// </summary>
    public virtual void SetSize(int Width, int Height)
    {
        m_Background.width = Width;
        m_Background.height = Height;

        BoxCollider Collider = gameObject.collider as BoxCollider;
        Collider.size = new Vector3(Width, Height, 0);
        Collider.center = new Vector3(Width / 2f, Height / 2f * -1f, 0);

        if (m_TopTextLabel)
        {
            // For Width 64 and fontSize 18, the top label lands at (58, -24).
            m_TopTextLabel.transform.localPosition = new Vector3(Width - 6, ((float)m_TopTextLabel.fontSize + 6) * -1, 0);
        }
        if (m_CountLabel != null)
        {
            m_CountLabel.transform.localPosition = new Vector3(Width - 4, (Height - 2) * -1, 0);
        }
        if (m_HighlightSprite)
        {
            m_HighlightSprite.width = Width;
            m_HighlightSprite.height = Height;
        }
    }

    /// <summary>
    /// Sets only the collider's size. The center first follows the given size, but when a
    /// background exists it is re-centered on the background's own size. For example, a 100x100
    /// collider over an 80x60 background ends up centered at (40, -30).
    /// </summary>
    public void SetColliderSize(int Width, int Height)
    {
        BoxCollider Collider = gameObject.collider as BoxCollider;
        Collider.size = new Vector3(Width, Height, 0);
        Collider.center = new Vector3(Width / 2f, Height / 2f * -1f, 0);
        if (null != m_Background)
        {
            Collider.center = new Vector3(m_Background.width / 2f, m_Background.height / 2f * -1f, 0);
        }
    }

    public void SetCountLabelPos(Vector3 Pos)
    {
        if (m_CountLabel != null)
        {
            m_CountLabel.transform.localPosition = Pos;
        }
    }

    public void SetTopTextLabel(string text)
    {
        if (m_TopTextLabel != null)
        {
            m_TopTextLabel.text = text;
        }
    }

    public void SetCount(string szText)
    {
        if (m_CountLabel != null)
        {
            m_CountLabel.text = szText;
        }
    }

    /// <summary>
    /// Counts of 0 or 1 clear the label. Higher counts are written with group separators.
    /// </summary>
    public void SetCount(uint Count)
    {
        if (m_CountLabel != null)
        {
            SB.Clear();
            if (Count > 1)
            {
                SB.AppendFormat("{0:n0}", Count);
            }
            m_CountLabel.text = SB.ToString();
        }
    }

    public void SetEnabled(bool bEnabled)
    {
        m_Button.isEnabled = bEnabled;
    }

    /// <summary>
    /// Records IconId before the request so that the callback can tell whether it still applies.
    /// The returned bool comes straight from SetAtlasSprite2D. The sprite itself is assigned only
    /// inside the callback.
    /// </summary>
    public virtual bool SetSprite(uint IconId)
    {
        m_IconId = IconId;
        return Global.DataMgr.SetAtlasSprite2D(IconId, (uint AtlasID, Sprite Obj) =>
        {
            // A null sprite leaves both the background and the button unchanged.
            if (Obj == null) { return; }
            // If SetSprite has since been called with another id, m_IconId no longer matches and
            // this result is dropped.
            if (AtlasID == m_IconId)
            {
                // The background and the button are each checked separately, so a missing one does
                // not stop the other from updating.
                if(m_Background != null)
                {
                    m_Background.sprite2D = Obj;
                }
                if(m_Button != null)
                {
                    m_Button.normalSprite2D = Obj;
                }
            }
        });
    }

    /// <summary>
    /// Clears the 2D sprite on the background and the button instead of restoring a saved one. No
    /// default is recorded in this class. m_Button must be set whenever the background is.
    /// </summary>
    public virtual void SetDefaultSprite()
    {
        if (null != m_Background)
        {
            m_Background.sprite2D = null;
            m_Button.normalSprite2D = null;
        }
    }

    public void SetBackActive(bool bActive)
    {
        if (null != m_Background)
        {
            m_Background.gameObject.SetActive(bActive);
        }
    }

    public void SetHighlight(bool bActive)
    {
        if (m_HighlightSprite != null)
        {
            m_HighlightSprite.gameObject.SetActive(bActive);
        }
    }

    /// <summary>
    /// Creates the highlight overlay on first use, five depth levels above the background and
    /// hidden. Each later call reloads its sprite, takes the atlas size and re-centers it on the
    /// background.
    /// </summary>
    public void SetHighlightSprite(uint SpriteId)
    {
        if (m_HighlightSprite == null)
        {
            m_HighlightSprite = NGUITools.AddSprite(gameObject, null, null);
            if (m_HighlightSprite == null)
            {
                Debug.Log("Error HighlightSprite");
                return;
            }

            m_HighlightSprite.gameObject.name = "HighlightSprite";
            m_HighlightSprite.depth = m_Background.depth + 5;
            m_HighlightSprite.gameObject.SetActive(false);
        }

        if (Global.DataMgr.SetAtlasSprite(SpriteId, m_HighlightSprite) == true)
        {
            if (m_HighlightSprite.atlas == null)
            {
                return;
            }

            UISpriteData Data = m_HighlightSprite.atlas.GetSprite(m_HighlightSprite.spriteName);
            m_HighlightSprite.width = Data.width;
            m_HighlightSprite.height = Data.height;

            // For a 64x64 background the overlay is placed at (32, -32).
            int Width = (int)(m_Background.width / 2);
            int Height = (int)((m_Background.height / 2) * -1);
            m_HighlightSprite.transform.localPosition = new Vector3(Width, Height, 0);
        }
    }

    public void SetEquip(bool bActive)
    {
        if (m_EquipSprite != null)
        {
            m_EquipSprite.gameObject.SetActive(bActive);
        }
    }

    /// <summary>
    /// Loads the equip overlay with the fixed sprite id 70 and then places it at the origin.
    /// </summary>
    public virtual void SetEquipSprite()
    {
        SetEquipSprite(70);
        m_EquipSprite.transform.localPosition = Vector3.zero;
    }

    public void SetEquipSprite(uint SpriteId)
    {
        if (m_EquipSprite == null)
        {
            m_EquipSprite = NGUITools.AddSprite(gameObject, null, null);
            if (m_EquipSprite == null)
            {
                Debug.Log("Error EquipSprite");
                return;
            }

            m_EquipSprite.gameObject.name = "EquipSprite";
            m_EquipSprite.depth = m_Background.depth + 2;
            m_EquipSprite.gameObject.SetActive(false);
        }

        if (Global.DataMgr.SetAtlasSprite(SpriteId, m_EquipSprite) == true)
        {
            if (m_EquipSprite.atlas == null)
            {
                return;
            }

            UISpriteData Data = m_EquipSprite.atlas.GetSprite(m_EquipSprite.spriteName);
            m_EquipSprite.width = Data.width;
            m_EquipSprite.height = Data.height;

            // The TopLeft pivot anchors the equip overlay at the background's top-left corner
            // instead of its center.
            m_EquipSprite.pivot = UIWidget.Pivot.TopLeft;
            m_EquipSprite.transform.localPosition = Vector3.zero;
        }
    }

    public void SetCheck(bool bActive)
    {
        if (m_CheckSprite != null)
        {
            m_CheckSprite.gameObject.SetActive(bActive);
        }
    }

    public virtual void SetCheckSprite()
    {
        // Uses the fixed sprite id 72.
        SetCheckSprite(72);
    }

    public void SetCheckSprite(uint SpriteId)
    {
        if (m_CheckSprite == null)
        {
            m_CheckSprite = NGUITools.AddSprite(gameObject, null, null);
            if (m_CheckSprite == null)
            {
                Debug.Log("Error CheckSprite");
                return;
            }

            m_CheckSprite.gameObject.name = "CheckSprite";
            // Shares depth +3 with the select overlay, above equip and below highlight.
            m_CheckSprite.depth = m_Background.depth + 3;
            m_CheckSprite.gameObject.SetActive(false);
        }

        if (Global.DataMgr.SetAtlasSprite(SpriteId, m_CheckSprite) == true)
        {
            if (m_CheckSprite.atlas == null)
            {
                return;
            }

            UISpriteData Data = m_CheckSprite.atlas.GetSprite(m_CheckSprite.spriteName);
            m_CheckSprite.width = Data.width;
            m_CheckSprite.height = Data.height;

            int Width = (int)(m_Background.width / 2);
            int Height = (int)((m_Background.height / 2) * -1);

            m_CheckSprite.transform.localPosition = new Vector3(Width, Height, 0);
        }
    }

    public void SetSelect(bool bActive)
    {
        if (m_SelectSprite != null)
        {
            m_SelectSprite.gameObject.SetActive(bActive);
        }
    }

    public virtual void SetSelectSprite()
    {
        // Uses the fixed sprite id 73.
        SetSelectSprite(73);
    }

    public void SetSelectSprite(uint SpriteId)
    {
        if (m_SelectSprite == null)
        {
            m_SelectSprite = NGUITools.AddSprite(gameObject, null, null);
            if (m_SelectSprite == null)
            {
                Debug.Log("Error SelectSprite");
                return;
            }

            m_SelectSprite.gameObject.name = "SelectSprite";
            m_SelectSprite.depth = m_Background.depth + 3;
            m_SelectSprite.gameObject.SetActive(false);
        }

        if (Global.DataMgr.SetAtlasSprite(SpriteId, m_SelectSprite) == true)
        {
            if (m_SelectSprite.atlas == null)
            {
                return;
            }

            UISpriteData Data = m_SelectSprite.atlas.GetSprite(m_SelectSprite.spriteName);
            m_SelectSprite.width = Data.width;
            m_SelectSprite.height = Data.height;

            int Width = (int)(m_Background.width / 2);
            int Height = (int)((m_Background.height / 2) * -1);
            m_SelectSprite.transform.localPosition = new Vector3(Width, Height, 0);
        }
    }

    /// <summary>
    /// Passes input that hits this icon's collider on to the parent. A parent without the handler
    /// is ignored.
    /// </summary>
    void OnPress(bool pressed)
    {
        if (m_OnParentEvent != null)
        {
            m_OnParentEvent.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (m_OnParentEvent != null)
        {
            m_OnParentEvent.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnScroll(float delta)
    {
        if (m_OnParentEvent != null)
        {
            m_OnParentEvent.SendMessage("OnScroll", delta, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// The sound component is added on the first call and reused afterwards.
    /// </summary>
    public override void SetSound(uint Id, UIABPlaySound.Trigger Trigger)
    {
        if (m_Sound == null)
        {
            m_Sound = gameObject.AddComponent<UIABPlaySound>();
        }
        m_Sound.m_ID = (int)Id;
        m_Sound.trigger = Trigger;
    }

    /// <summary>
    /// Tints the background, the button and the count label together. All three must be set.
    /// </summary>
    public void SetColor(Color color)
    {
        m_Background.color = color;
        m_Button.defaultColor = color;
        m_CountLabel.color = color;
    }
}
