/*
 * Data holders: CQuest bundles a quest id with optional definition, progress and info structs, and
 * CQuestPos places a quest object in a field.
 */
using UnityEngine;
public class CQuest
{
    public ushort m_QuestID;
    public SQuestDEF? m_QuestDef;
    public SQuestProcess? m_QuestProcess;
    public PacketDataDef.SYN_QUEST_INFO? m_QuestInfo;
}

public class CQuestPos
{
    public ushort Id;
    public ushort FieldId;
    public Vector3 Pos;
    public CEffect QuestObject;
    public bool bPick = false;
}
