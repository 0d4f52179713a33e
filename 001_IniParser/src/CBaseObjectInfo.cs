/// <summary>
/// Race, class, gender, face and hair choose the default body parts.
/// </summary>
public class CBaseObjectInfo
{
    /// <summary>
    /// Cast to ECHARACTER_RACE to look up the character definition together with m_Class.
    /// </summary>
    public ushort m_Race;                       //종족
    public ushort m_Class;                      //직업종류(ex..검사,마법사,..)
    public byte m_Gender;                       //성별
    public ushort m_Hair;                       //머리종류
    public ushort m_Face;                       //얼굴
    public ushort m_Lev;                        //레벨
    public ushort m_FieldId;                    //필드 Id
    public uint m_Exp;                          //경험치
    public uint m_MaxExp;                       //레벨업 필요 경험치
    public ulong m_TotalExp;                    //총 경험치
    public ushort m_TransformId;                //변신 Id
    public ushort m_TransformLev;               //변신 Lev
    public float m_MoveSpeed;                   //이동속도
    public float m_AttackSpeed;                 //공격속도
    public float m_Size;                        //크기
}
