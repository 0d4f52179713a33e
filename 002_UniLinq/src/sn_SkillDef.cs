/// <summary>
/// No explicit values, so the members are numbered 0 to 3 in order; inserting a member renumbers
/// every stored skill type after it.
/// </summary>
public enum ESKILL_TYPE
{
    SKILL_TYPE_ACTIVE,		// 액티브 스킬
    SKILL_TYPE_PASSIVE,		// 수동형 스킬.
    SKILL_TYPE_BUFF,		// helpful and harmless(자신 효과)
    SKILL_TYPE_DEBUFF,		// helpful and harmless(적 효과)
};

/// <summary>
/// Bit flags, so a single skill can target both the hero and friends at once.
/// </summary>
[System.FlagsAttribute()]
public enum ESKILL_TARGET
{
    SKILL_TARGET_HERO		= (1 << 0),
    SKILL_TARGET_FRIEND		= (1 << 1),
};

/// <summary>
/// Ordinal values 0 to 4; SKILL_SCOPE_NONE is 0, so a zeroed field means no scope.
/// </summary>
public enum ESKILL_SCOPE
{
    SKILL_SCOPE_NONE,       
    SKILL_SCOPE_RANGE,		
    SKILL_SCOPE_RANGEANGLE, //반원형 부채꼴모양으로 판정.
    SKILL_SCOPE_RANGELINE,
    SKILL_SCOPE_TARGETRANGE,
    NON_COMBAT = 5,
};

/// <summary>
/// Bit flags for a skill; bits 0 to 5 are in use.
/// </summary>
[System.FlagsAttribute()]
public enum ESKILL_ATTRIB
{
    FixTargetPos			= (1 << 0),	// 타겟 지점 고정.//
    AddTargetPosHalfHeight	        = (1 << 1),	//타겟 지점 높이값 HalfHeight 추가.
    AddTargetPosCenter		        = (1 << 2),	//타겟 지점 높이값 Center 추가.
    FixPosTargetPosY		        = (1 << 3),	//타겟 지점 높이값 내 탄두의 높이로 고정.
    HideTargetEffect		        = (1 << 4),	//상대가 캐릭터나 펫인 경우 이펙트 잠시 끄기.
    Combination			        = (1 << 5),	//단순 합성용 스킬 구조체 Action 타격처리는 필요하지 않다.//
    ATTRIB1_SKILL_CONTEXT = 64,
    NON_TARGETING = 128,
}
