/*
 * Tracks the local player's party as a dictionary of member info keyed by character index, plus
 * party and leader flags, and keeps name-card party icons and the left party window in step with
 * it. Members come in through UpdateParty and leave through DeleteParty. Both switch icons via
 * SetPartyIcon, which acts only on objects whose index is currently in the list, so an icon must
 * be lit after the member is added and turned off before it is removed.
 */
using UnityEngine;
using System.Collections.Generic;

public class CPartyManager
{
	private bool m_IsParty;
	private bool m_IsPartyOwner;
	private ulong m_PartyOwnerIdx;
	public Dictionary<ulong, PacketDataDef.PARTYMEMBER_INFO> m_PartyList = new Dictionary<ulong, PacketDataDef.PARTYMEMBER_INFO>();

	public bool IsParty 
	{
		get { return m_IsParty; }
	}
	
	public bool IsPartyOwner
	{
		get { return m_IsPartyOwner; }
		set { m_IsPartyOwner = value; }
	}

	public ulong PartyOwnerIdx
	{
		get { return m_PartyOwnerIdx; }
		set { m_PartyOwnerIdx = value; }
	}

	public int PartyCount
	{
		get { return m_PartyList.Count; }
	}

	public void ClearParty()
	{
		// Icons are turned off before the list is cleared below, because SetPartyIcon ignores
		// objects that are no longer members.
		foreach(var Obj in m_PartyList)
		{
			CCharacter PartyUser = Global.ObjectMgr.GetObjectByCharacterIdx(Obj.Key);
			if( PartyUser != null )
			{
				SetPartyIcon(PartyUser, false);
			}
		}

		// 캐릭터들 파티 아이콘 모두 끄기.
		m_PartyList.Clear();

		m_IsParty = false;
		m_IsPartyOwner = false;
	}

	public void UpdateParty(PacketDataDef.PARTYMEMBER_INFO Info )
	{
		if( m_PartyList.ContainsKey(Info.Idx) )
		{
			m_PartyList[Info.Idx] = Info;
		}
		else
		{
			// The member is added first so that SetPartyIcon, which checks membership, accepts it;
			// an existing member only has its info replaced, with no icon call.
			m_PartyList.Add(Info.Idx, Info);

			CCharacter PartyUser = Global.ObjectMgr.GetObjectByCharacterIdx(Info.Idx);
			if( PartyUser != null )
			{
				SetPartyIcon(PartyUser, true);
			}
		}

		// 처음 파티 추가됐을때
		if( !m_IsParty && m_PartyList.Count > 0 )
		{
			m_IsParty = true;

			// The hero's own icon lights only if the hero's index is in the list, since
			// SetPartyIcon skips non-members.
			SetPartyIcon(Global.HERO, true);
		}
	}

	public void DeleteParty(ulong Idx )
	{
		if( m_PartyList.ContainsKey(Idx) )
		{
			CCharacter PartyUser = Global.ObjectMgr.GetObjectByCharacterIdx(Idx);
			if( PartyUser != null )
			{
				SetPartyIcon(PartyUser, false);
			}

			m_PartyList.Remove(Idx);
		}

		// 파티에 본인만 남았을때
		if (m_IsParty && m_PartyList.Count <= 1)
		{
			// Example: with two entries, deleting one leaves a count of 1, so the whole party is
			// dissolved and the remaining icon is switched off.
			ClearParty();
			m_IsParty = false;
		}
	}

	/// <summary>
	/// Returns a copy of the member info (the nullable return requires a struct), or null when the
	/// index is not in the party.
	/// </summary>
	public PacketDataDef.PARTYMEMBER_INFO? GetParty( ulong Idx )
	{
		if( m_PartyList.ContainsKey(Idx) )
		{
			return m_PartyList[Idx];
		}

		return null;
	}
	
	/// <summary>
	/// Returns the live dictionary, so changes made through it bypass the icon handling in
	/// UpdateParty and DeleteParty.
	/// </summary>
	public Dictionary<ulong, PacketDataDef.PARTYMEMBER_INFO> GetParty()
	{
		return m_PartyList;
	}

	public bool IsPartyMember(ulong Idx)
	{
		if( m_PartyList.ContainsKey(Idx) )
		{
			return true;
		}

		return false;
	}

	public bool IsPartyMax()
	{
		// Full at four or more entries: a count of 3 gives false, 4 gives true.
		if( 4 > m_PartyList.Count )
		{
			return false;
		}

		return true;
	}

	public void UIReset()
	{
		// CPvpManager.UIReset returns outside PvP while this one returns inside it, so only one of
		// them builds the left party window at a time.
		if( Global.PvpMgr.IsPvp == true )
		{
			return;
		}

		if( m_IsParty == true )
		{
			CLeftPartyWindow LeftPartyWindow = Global.WindowMgr.GetActiveWindow<CLeftPartyWindow>(EWINDOW_ID.LeftPartyWindow);

			// Party UI 생성
			if(LeftPartyWindow == null)
			{
				// Before the party window is created, an open quest window is moved with
				// MoveWindow(false), as the PvP path does with the skirmish state window.
				CLeftQuestWindow LeftQuestWindow = Global.WindowMgr.GetActiveWindow<CLeftQuestWindow>(EWINDOW_ID.LeftQuestWindow);
				if( LeftQuestWindow != null )
				{
					LeftQuestWindow.MoveWindow(false);
				}

				LeftPartyWindow = Global.WindowMgr.GetDynamicWindow<CLeftPartyWindow>(EWINDOW_ID.LeftPartyWindow);
			}

			if(LeftPartyWindow != null)
			{
				LeftPartyWindow.UIReset(false);
			}
		}
		else
		{
			Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.LeftPartyWindow);
		}
	}

	public void SetPartyIcon(CBaseObject BaseObject, bool bActive)
	{
		if( BaseObject == null )
		{
			return;
		}

		if(IsPartyMember(BaseObject.ObjectIdentity.m_Idx) == true)
		{
			// Objects without a Unit have no name card to update, so only a warning is logged.
			if( BaseObject.Unit == null )
			{
				Debug.LogWarning("BaseObject.Unit == null");
				return;
			}

			BaseObject.Unit.NameCard.SetIcon(76u, bActive, new Vector2(45.0F, 45.0F) );
		}
	}
}
