using System.Runtime.InteropServices;

/// <summary>
/// Sequential layout with 4-byte packing; the ability fields are read in this order.
/// </summary>
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4)]
public struct SItemAbility
{
    public ushort       Id;						        // ID

    /// <summary>
    /// Flat values are signed ints, so they can be negative; each is followed by a float rate
    /// field.
    /// </summary>
    public int          MaxHp;						    // 최대체력
    public float        MaxHpRate;                      // 최대체력 비율증가
    public int          MaxMp;						    // 최대마나
    public float        MaxMpRate;                      // 최대마나 비율증가
    public int          PhyAttack;				        // 물리공격력
    public float        PhyAttackRate;                  // 물리공격력 비율증가
    public int          PhyDefense;				        // 물리방어력
    public float        PhyDefenseRate;                 // 물리방어력 비율증가
    public int          MagAttack;				        // 마법공격력
    public float        MagAttackRate;                  // 마법공격력 비율증가
    public int          MagDefense;				        // 마법방어력
    public float        MagDefenseRate;                 // 마법방어력 비율증가
    public float        Hit;					        // 명중
    public float        Dodge;					        // 회피
    public float        Critical;				        // 치명타
    public float        CriticalAttack;			        // 치명공격
    public float        CriticalBlock;			        // 치명방어
    public float        MoveSpeed;				        // 이동속도
    public float        AttackSpeed;			        // 공격속도
    public float        AbsorbHp;				        // 체력 흡수
    public float        AbsorbMp;				        // 마나 흡수
    public float        PenetrateRate;			        // 방어력 무시
    public float        NeglectRate;			        // 피해 감소
    public int          Attack;					        // 공격력
    public float        AttackRate;				        // 공격력 비율증가
    public int          Defense;				        // 방어력
    public float        DefenseRate;			        // 방어력 비율증가
    public float        PhyAttackBlock;                 // 물리피해 감소
    public float        MagAttackBlock;                 // 마법피해 감소
    public float        SkillCoolTime;                  // 스킬 쿨타임
}
