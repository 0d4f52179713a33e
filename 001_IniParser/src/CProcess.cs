/// <summary>
/// Quest process subject types, compared with SQuestProcess.SubjectType.
/// </summary>
public class CProcess
{
    public class TYPE
    {
        public const ushort MOVE = (ushort)EQUEST_SUBJECTTYPE.EQUEST_SUBJECTTYPE_FIND;
        public const ushort ITEM_USE_QUEST = (ushort)EQUEST_SUBJECTTYPE.EQUEST_SUBJECTTYPE_USEITEM;
    }
}
