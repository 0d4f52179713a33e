/*
 * Drives one dungeon-entry button. SetInfo reads a dungeon definition and its field name, fills
 * the name, level-range and entry-count or price labels, and decides whether the button can be
 * clicked. That decision is kept so that callers can override it with SetEnabled and restore it
 * later with SetDefaultEnabled. CreateEventDelegate wires up a click handler that receives this
 * button, so the handler can read DungeonID.
 */
using UnityEngine;
using System.Text;

public class CDungeonBtn : MonoBehaviour
{
	public UIButton m_Button;
	public UISprite m_Background;

	public UILabel m_NameLabel;
	public UISprite m_NameSprite;
	public UILabel m_LevelLabel;
	public UILabel m_PointLabel;
	public UI2DSprite m_PointSprite;

	public int m_TipId;
	public int m_Data;

	private ushort m_DungeonID = 0;
	/// <summary>
	/// Enabled state chosen by the last SetInfo; SetDefaultEnabled restores it after any SetEnabled
	/// override.
	/// </summary>
	private bool m_SetDefaultEnabled = false;
	private bool m_IsNameSprite = false;

	public ushort DungeonID
	{
		get
		{
			return m_DungeonID;
		}
	}

	private void Awake()
	{
		// Before any SetInfo, m_IsNameSprite is false, so the name sprite starts hidden.
		if (m_NameSprite != null)
		{
			m_NameSprite.gameObject.SetActive(m_IsNameSprite);
		}
	}

	public void SetEnabled(bool bEnabled)
	{
		m_Button.isEnabled = bEnabled;
	}

	public void SetDefaultEnabled()
	{
		m_Button.isEnabled = m_SetDefaultEnabled;
	}

	public void SetInfo(SIndunDEF? Def)
	{
		// A null definition leaves the labels, the ID and the enabled state as they were.
		if (Def == null)
		{
			return;
		}

		m_DungeonID = Def.Value.Id;

		StringBuilder Builder = new StringBuilder();

		SFieldDEF? FieldDef = Global.DataMgr.GetFieldDef(Def.Value.Id);
		if (FieldDef != null)
		{
			m_NameLabel.text = Global.DataMgr.GetNameText(FieldDef.Value.NameId);
			m_IsNameSprite = true;
			if (m_NameSprite != null)
			{
				m_NameSprite.gameObject.SetActive(m_IsNameSprite);
			}

			Builder.Clear();
			// Level gate: with LevMin 10 and hero level 12, the label gets the green NGUI colour
			// tag and the button is enabled; at hero level 9 it gets the red tag and is disabled.
			// LevMin 0 means no gate and no tag.
			if (Def.Value.LevMin != 0)
			{
				if (Def.Value.LevMin <= Global.HERO.ObjectInfo.m_Lev)
				{
					Builder.Append("[00FF00]");
					SetEnabled(true);
					m_SetDefaultEnabled = true;
				}
				else
				{
					Builder.Append("[FF0000]");
					SetEnabled(false);
					m_SetDefaultEnabled = false;
				}
			}
			else
			{
				SetEnabled(true);
				m_SetDefaultEnabled = true;
			}

			// The format text is chosen by which bounds are nonzero and appended after the colour
			// tag; when both bounds are 0 the label ends up empty.
			if (Def.Value.LevMin > 0 && Def.Value.LevMax == 0)
				Builder.AppendFormat(Global.DataMgr.GetInterFaceText(241), Def.Value.LevMin);
			else if (Def.Value.LevMin == 0 && Def.Value.LevMax > 0)
				Builder.AppendFormat(Global.DataMgr.GetInterFaceText(242), Def.Value.LevMax);
			else if (Def.Value.LevMin > 0 && Def.Value.LevMax > 0)
				Builder.AppendFormat(Global.DataMgr.GetInterFaceText(243), Def.Value.LevMin, Def.Value.LevMax);

			m_LevelLabel.text = Builder.ToString();

			// An entry limit takes precedence over a price; for example, 3 entries against a limit
			// of 3 shows the count in red.
			if (Def.Value.EnterLimit > 0)
			{
				Builder.Clear();
				m_PointSprite.gameObject.SetActive(false);

				if (Global.InDungeonMgr.GetEnterCount(Def.Value.Id) >= Def.Value.EnterLimit)
				{
					Builder.Append("[FF0000]");
					Builder.AppendFormat(Global.DataMgr.GetInterFaceText(750), Global.InDungeonMgr.GetEnterCount(Def.Value.Id), Def.Value.EnterLimit);
				}
				else
				{
					Builder.AppendFormat(Global.DataMgr.GetInterFaceText(750), Global.InDungeonMgr.GetEnterCount(Def.Value.Id), Def.Value.EnterLimit);
				}

				m_PointLabel.text = Builder.ToString();
			}
			else if (Def.Value.Price != 0)
			{
				m_PointSprite.gameObject.SetActive(true);
				Global.DataMgr.SetPointSprite2D((EPOINT_TYPE)Def.Value.PriceType, m_PointSprite);
				m_PointLabel.text = Def.Value.Price.ToString();
			}
			else 
			{
				m_PointSprite.gameObject.SetActive(false);
				m_PointLabel.text = string.Empty;
			}
			
			// 닫힌 던젼인 경우
			if (Global.InDungeonMgr.IsCloseDungeon(Def.Value.Id))
			{
				// This runs after the level check, so a closed dungeon stays disabled even when
				// the hero meets the level.
				SetEnabled(false);
				m_SetDefaultEnabled = false;
			}
		}
		else
		{
			m_IsNameSprite = false;
			if (m_NameSprite != null)
			{
				m_NameSprite.gameObject.SetActive(m_IsNameSprite);
			}
		}
	}

	public void CreateEventDelegate(MonoBehaviour Event, string methodName)
	{
		if (m_Button == null)
			return;

		if (methodName == null)
			return;

		if (Event != null)
		{
			// The named method must take a parameter, and its first slot is filled with this
			// button so that one handler can serve many buttons.
			EventDelegate Delegate = new EventDelegate(Event, methodName);
			Delegate.parameters[0] = MakeParameter(this, typeof(CDungeonBtn));
			EventDelegate.Add(m_Button.onClick, Delegate);
		}
	}

	private EventDelegate.Parameter MakeParameter(Object Value, System.Type Type)
	{
		return new EventDelegate.Parameter
		{
			obj = Value,
			expectedType = Type
		};
	}
}
