/// <summary>
/// Plain HP, MP and TP values with no clamping to their maximums.
/// </summary>
public class CBaseObjectStatus
{
    public int m_MaxHP;                         //최대 HP
    public int m_MaxMP;                         //최대 MP
    public int m_MaxTP;                         //최대 TP
    public int m_HP;                            //HP
    public int m_MP;                            //MP
    public int m_TP;                            //TP

    public uint LevScore;                       //레벨 스코어
    public uint SkillScore;                     //스킬 스코어
    public uint AstraScore;                     //아스트라 스코어
    public uint TaroScore;                      //타로 스코어
    public uint ItemScore;                      //아이템 스코어
    public uint WingScore;                      //날개 스코어
    public ushort LightCubeType;                //라이트큐브 타입 (no packet sets it yet)
    public byte Grade;                          //라이트큐브 등급
}
