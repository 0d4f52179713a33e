/*
 * Plain data records with public fields and no behaviour, holding chat lines, quests, drops,
 * cooldowns, notices, patches, quick slots and skill learning state. Being structs, they are
 * copied on assignment, so a changed copy read from a list or dictionary must be written back to
 * take effect. Table definitions are held as nullable values (SQuestDEF?, SItemDEF?, SSkillDEF?,
 * SCharacterEvent?), which stay null until a row is assigned.
 */
using System;

public struct EquipmentREF
{
    public ushort REF;
    public float RefTime;
}

public struct SCameraOption
{
    public float Near;
    public float Far;
    public float FollowDist;
    public float FollowHeight;
    public float FollowRot;
    public float FOV;
}

public struct SChatData
{
    public ECHAT_TYPE ChatType;
    public string ChatMsg;
    public PacketDataDef.CHATCHARACTER_INFO SendInfo;
    public ushort LinkType;
    public ushort LinkId;
}

public struct SCompleteQuest
{
    public ushort QuestId;
    public ushort RewardNPCId;
    public SQuestDEF? QuestDef;
}

public struct SConnectServerInfo
{
    public string Ip;
    public int Port;
}

public struct SDropItem
{
    public uint Id;
    /// <summary>
    /// ItemObject is a component reference, so every copy of an SDropItem points at the same effect
    /// object.
    /// </summary>
    public CEffect ItemObject;
    public ushort Type;
    public ushort ItemId;
    public int Amount;
}

public struct SEventInfo
{
    public PacketDef.ANS_CHARACTEREVENT EventData;
    public SCharacterEvent? CharEventData;
    public float fEventStartTime;
}

public struct SGroupCoolTime
{
    public ushort GroupId;
    public ushort ItemDefId;
    public float StartCoolTime;
    public float EndCoolTime;
}

public struct SGrowingUpMaxInfo
{
    public EPOINT_TYPE UsePointType;
    public long UsePrice;
    public EPOINT_TYPE UsePointTypeEx;
    public long UsePriceEx;
    public ushort RecursiveCnt;
}

public struct SMsgItemBoxData
{
    public EMSGITEMBOX_TYPE Type;
    public ushort Id;
    public long Count;
}

public struct SNoticeAlarm
{
    public uint m_Id;
    public string m_NoticeMsg;
    public ENoticeAlarmType m_Type;
    public ENoticeAlarmSubType m_SubType;
    /// <summary>
    /// m_Data is typed object, so a value-type payload is boxed here and must be cast back to its
    /// exact type when read.
    /// </summary>
    public object m_Data;
    public float m_DeleteTime;
}

public struct SNoticeItem
{
    public SItemDEF? m_Def;
    public ushort m_Pos;
    public ushort m_Count;
}

public struct SPatchData
{
    public string FilePath;
    public bool IsBundle;
    public int version;
}

public struct SPopUpMenuBtn
{
    public uint InterfaceMsgID;
    /// <summary>
    /// ClickCallBack defaults to null; invoking it without a check then throws.
    /// </summary>
    public Action ClickCallBack;
}

internal struct SPostInfo
{
    public float RemoveTime;
    public PacketDataDef.POST_LIST Info;
}

public struct SQuickSlotAstra
{
    public PacketDataDef.QUICKSLOT_INFO m_SlotInfo;
}

public struct SQuickSlotItem
{
    public PacketDataDef.QUICKSLOT_INFO m_SlotInfo;
}

public struct SQuickSlotSkill
{
    public PacketDataDef.QUICKSLOT_INFO m_SlotInfo;
    public CSkill m_Skill;
}

public struct SSkillLearnList
{
    public SSkillLearn? m_SkillLean;
    public SSkillDEF? m_SkillDef;
    public ushort m_SkillGroupId;
    public ushort m_SkilllGroupStep;
    public ESKILLLEARN_STATE m_LearnState;
}
