using System.Runtime.InteropServices;

/// <summary>
/// Sequential layout with 4-byte packing; the ushort Lev is followed by 2 bytes of padding before
/// PhyAttack.
/// </summary>
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4)]
public struct SCharacterLevDEF
{
    public ushort		Lev;					// 레벨

    public uint         PhyAttack;              // 물리공격력
    public uint         PhyDefense;             // 물리방어력
    public uint         MagAttack;              // 마법공격력
    public uint         MagDefense;             // 마법방어력
    public float        Hit;                    // 명중
    public float        Dodge;                  // 회피
    public float        Critical;               // 치명타

    public float        CriticalAttack;         // 치명타공격력
    public float        CriticalBlock;          // 치명타방어력
    public uint         MaxHp;					//최대체력
    public uint         MaxMp;					//최대마나
    public float        PenetrateRate;          // 방어력무시
    public float        NeglectRate;            // 피해감소
    public float        PhyAttackBlock;         // 물리공격 방어
    public float        MagAttackBlock;         // 마법공격 방어

    // 계산용 스코어 필드
    public uint         LevScore;               // 레벨 스코어
    public uint         SkillScore;             // 스킬 스코어
    public uint         AstraScore;             // 아스트라 스코어
    public uint         TaroScore;              // 타로 스코어
    public uint         ItemScore;				//아이템 스코어
    public uint         WingScore;              // 날개 스코어
};
