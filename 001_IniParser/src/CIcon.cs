/*
 * A clickable NGUI icon built from a background UISprite taken from an atlas by icon id, a button
 * whose normal sprite follows that background, a count label, a top text label and four overlay
 * sprites (equip, highlight, check, select). Each overlay is created on first use and afterwards
 * only shown or hidden. SetSize lays out the background, the box collider and the labels from a
 * top-left origin, with y going negative downward. The first SetSprite or SetDefaultSprite call
 * records the background's original sprite and atlas so that SetDefaultSprite can put them back
 * later. Press, drag and scroll events are passed on to m_OnParentEvent when it is set.
 */
using UnityEngine;
using System.Text;

public class CIcon : CBaseIcon
{
    /// <summary>
    /// SetSprite and SetDefaultSprite keep this button's normal sprite in step with the background,
    /// so button state changes keep showing the icon.
    /// </summary>
    public UIButton m_Button;
    public UISprite	m_Background;
    public UILabel	m_CountLabel;
    public UILabel	m_TopTextLabel;

    protected UISprite m_EquipSprite;
    protected UISprite m_HighlightSprite;
    protected UISprite m_CheckSprite;
    protected UISprite m_SelectSprite;

    protected UIABPlaySound m_Sound = null;
    /// <summary>
    /// Receives the forwarded OnPress, OnDrag and OnScroll messages. Leaving it null turns
    /// forwarding off.
    /// </summary>
    [HideInInspector]
    public GameObject m_OnParentEvent = null;

    /// <summary>
    /// Becomes true once SaveDefaultSprite has recorded the background's first sprite name and
    /// atlas. Later calls are skipped, so the first values are kept.
    /// </summary>
    bool	m_DefaultSprite = false;
    string	m_DefaultSpriteName;
    UIAtlas m_DefaultAatlas;
	
    /// <summary>
    /// Reused by SetCount(uint) so that a new builder is not allocated on every call.
    /// </summary>
    StringBuilder	SB	= new StringBuilder();

    public override object Data
    {
        get{ return m_Data; }
        set{ m_Data = value; }
    }

    /// <summary>
    /// Requires a BoxCollider on this GameObject. The background, highlight and collider all get
    /// the same Width x Height. The collider center is shifted down because widgets grow from the
    /// top-left: for 80x60 the center is (40, -30, 0).
    /// </summary>
    public virtual void SetSize(int Width, int Height)
    {
        m_Background.width    = Width;
        m_Background.height   = Height;

        BoxCollider Collider = gameObject.collider as BoxCollider;
        Collider.size =	new Vector3(Width, Height, 0);
        Collider.center = new Vector3(Width/2f, Height/2f * -1f, 0);

        if (m_TopTextLabel)
        {
            // Puts the top label near the top-right corner. For Width 80 and fontSize 20 it sits
            // at (74, -26).
            m_TopTextLabel.transform.localPosition = new Vector3(Width -6, ((float)m_TopTextLabel.fontSize + 6) * -1 , 0);
        }
        if (m_CountLabel != null)
        {
            // Puts the count label at the bottom-right corner, inset by 4 and 2. For 80x60 that is
            // (76, -58).
            m_CountLabel.transform.localPosition   = new Vector3(Width -4, (Height -2) * -1, 0);
        }
        if (m_HighlightSprite)
        {
            m_HighlightSprite.width  = Width;
            m_HighlightSprite.height = Height;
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
    /// Counts of 0 and 1 leave the label empty. Larger counts get group separators from the n0
    /// format, so 12345 shows as 12,345 under a comma-grouping culture.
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

    public virtual bool SetSprite(uint IconId)
    {
        // Records the original background before any icon replaces it, so SetDefaultSprite can
        // still restore it.
        SaveDefaultSprite();
        // On success the button's normal sprite takes the same name. On failure the button is left
        // untouched and false is returned.
        if (Global.DataMgr.SetAtlasSprite(IconId, m_Background) == true)
        {
            m_Button.normalSprite = m_Background.spriteName;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Puts back the sprite and atlas recorded by the first SaveDefaultSprite. If nothing has been
    /// recorded yet, the current background is recorded first, and the background then stays as it
    /// is.
    /// </summary>
    public virtual void SetDefaultSprite()
    {
        if (null != m_Background)
        {
            SaveDefaultSprite();
            m_Background.spriteName	= m_DefaultSpriteName;
            m_Background.atlas		= m_DefaultAatlas;
            m_Button.normalSprite = m_DefaultSpriteName;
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
    /// On first use, creates the highlight as a child of this icon, five depth levels above the
    /// background. That places it above equip (+2) and check/select (+3). It starts hidden, and
    /// later calls reuse it.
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

            m_HighlightSprite.gameObject.name     = "HighlightSprite";
            m_HighlightSprite.depth		          = m_Background.depth + 5;
            m_HighlightSprite.gameObject.SetActive(false);
        }

        if (Global.DataMgr.SetAtlasSprite(SpriteId, m_HighlightSprite) == true)
        {
            if (m_HighlightSprite.atlas == null)
            {
                return;
            }

            // The native size from the atlas entry replaces any size given earlier by SetSize.
            UISpriteData Data = m_HighlightSprite.atlas.GetSprite(m_HighlightSprite.spriteName);
            m_HighlightSprite.width  = Data.width;
            m_HighlightSprite.height = Data.height;

            // Centers the overlay on the background. An 80x60 background gives (40, -30).
            int Width  = (int)(m_Background.width / 2);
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
    /// Loads the equip overlay with the fixed sprite id 70 and pins it at the icon's origin.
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
            // Two depth levels above the background, which puts it under the check, select and
            // highlight overlays.
            m_EquipSprite.depth		      = m_Background.depth + 2;
            m_EquipSprite.gameObject.SetActive(false);
        }

        if (Global.DataMgr.SetAtlasSprite(SpriteId, m_EquipSprite) == true)
        {
            if (m_EquipSprite.atlas == null)
            {
                return;
            }

            UISpriteData Data = m_EquipSprite.atlas.GetSprite(m_EquipSprite.spriteName);
            m_EquipSprite.width  = Data.width;
            m_EquipSprite.height = Data.height;

            // A TopLeft pivot at position zero lines the overlay up with the background's top-left
            // corner rather than centering it.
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
                Debug.Log("Error EquipSprite");
                return;
            }

            m_CheckSprite.gameObject.name = "CheckSprite";
            // Same depth as the select overlay (+3). Both sit above equip and below highlight.
            m_CheckSprite.depth           = m_Background.depth + 3;
            m_CheckSprite.gameObject.SetActive(false);
        }

        if (Global.DataMgr.SetAtlasSprite(SpriteId, m_CheckSprite) == true)
        {
            if (m_CheckSprite.atlas == null)
            {
                return;
            }

            UISpriteData Data = m_CheckSprite.atlas.GetSprite(m_CheckSprite.spriteName);
            m_CheckSprite.width  = Data.width;
            m_CheckSprite.height = Data.height;

            int Width  = (int)(m_Background.width / 2);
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
                Debug.Log("Error EquipSprite");
                return;
            }

            m_SelectSprite.gameObject.name = "SelectSprite";
            m_SelectSprite.depth	       = m_Background.depth + 3;
            m_SelectSprite.gameObject.SetActive(false);
        }

        if (Global.DataMgr.SetAtlasSprite(SpriteId, m_SelectSprite) == true)
        {
            if (m_SelectSprite.atlas == null)
            {
                return;
            }

            UISpriteData Data = m_SelectSprite.atlas.GetSprite(m_SelectSprite.spriteName);
            m_SelectSprite.width  = Data.width;
            m_SelectSprite.height = Data.height;

            int Width  = (int)(m_Background.width / 2);
            int Height = (int)((m_Background.height / 2) * -1);
            m_SelectSprite.transform.localPosition = new Vector3(Width, Height, 0);
        }
    }

    /// <summary>
    /// NGUI sends input to the object that owns the collider. Forwarding lets the parent react to
    /// presses on this icon. DontRequireReceiver avoids an error when the parent has no handler.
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
    /// Guarded by m_DefaultSprite, so it takes effect only once per icon and captures the
    /// background as it was before any SetSprite.
    /// </summary>
    void SaveDefaultSprite()
    {
        if (m_DefaultSprite == true)
        {
            return;
        }
        m_DefaultSpriteName = m_Background.spriteName;
        m_DefaultAatlas     = m_Background.atlas;
        m_DefaultSprite		= true;
    }

    /// <summary>
    /// Adds a UIABPlaySound component only on the first call. Later calls just update its id and
    /// trigger.
    /// </summary>
    public override void SetSound(uint Id, UIABPlaySound.Trigger Trigger)
    {
        if (m_Sound == null)
        {
            m_Sound = gameObject.AddComponent<UIABPlaySound>();
        }
        m_Sound.m_ID		= (int)Id;
        m_Sound.trigger		= Trigger;
    }

    /// <summary>
    /// Tints the background, the button's default color and the count label together. The top label
    /// and the overlays keep their colors. m_Background, m_Button and m_CountLabel must all be set.
    /// </summary>
    public void SetColor(Color color)
    {
        m_Background.color		= color;
        m_Button.defaultColor	= color;
        m_CountLabel.color		= color;
    }
}
