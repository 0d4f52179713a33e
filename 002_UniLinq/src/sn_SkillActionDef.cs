/// <summary>
/// Each value is a single bit, so several attributes combine in one field; bits 0 to 28 are in use
/// and the next free one is 1 &lt;&lt; 29.
/// </summary>
[System.FlagsAttribute()]
public enum ESKILLACTION_ATTRIB
{
    /// <summary>
    /// The first five bits line up with the five effect slots: start, run, target start, target run
    /// and target hit.
    /// </summary>
    StartEffect_PosFix		        = (1 << 0),
    RunEffect_PosFix			    = (1 << 1),
    TargetStartEffect_PosFix		= (1 << 2),
    TargetRunEffect_PosFix		    = (1 << 3),
    TargetHitEffect_PosFix		    = (1 << 4),
    BulletStartCharacterCenter		= (1 << 5),	//캐릭터 센터에서 발사
    BulletStartCharacterBottom		= (1 << 6),	//캐릭터 발바닥에서 발사
    StartEffectShake			    = (1 << 7),	//캐스팅 타격 진동
    RunEffectShake			        = (1 << 8),	//스킬 타격 진동
    TargetHitEffect_PosGround       = (1 << 9),	//지면 바닥
    StartPosWeapon				        = (1 << 10),//캐스팅 타격 Bone Weapon

    /// <summary>
    /// Bits 11 to 15 repeat the order of bits 0 to 4 for the start-point variant of each effect
    /// slot.
    /// </summary>
    StartEffect_StartPosFix			= (1 << 11),	//캐스팅 이펙트 시작점 고정
    RunEffect_StartPosFix			= (1 << 12),	//이펙트 시작점 고정
    TargetStartEffect_StartPosFix		= (1 << 13),	//캐스팅 타격 이펙트 시작점 고정
    TargetRunEffect_StartPosFix		= (1 << 14),	//스킬 타격 이펙트 시작점 고정
    TargetHitEffect_StartPosFix		= (1 << 15),	//지점 타격 이펙트 시작점 고정

    /// <summary>
    /// The animation table's EndEvent field refers to this attribute by name.
    /// </summary>
    UnconditionalEndAniCallBack     = (1 << 16),	//살아있다면 무조건 종료처리 타격 시킴.
    StopShadow					= (1 << 17),	//타격중 그림자 스탑.

    HideWeapon                      = (1 << 18),	//스킬 시전중 무기 비활성화.

    /// <summary>
    /// The auto-scale bits are not contiguous: target start and target run sit at 19 and 20, target
    /// hit at 23, start and run at 25 and 26.
    /// </summary>
    TargetStartEffect_AutoScale		= (1 << 19),
    TargetRunEffect_AutoScale 		= (1 << 20),

    ActionEndUnconditionalPlayIdle  = (1 << 21),
    DashWaitAnimationEnd			= (1 << 22),
    TargetHitEffect_AutoScale		= (1 << 23),

    StartNoAttackSpeed				= (1 << 24),
    StartEffect_AutoScale			= (1 << 25),
    RunEffect_AutoScale				= (1 << 26),
    Bullet_Unconditional_TargetHit_Play = (1 << 27),
    RunNoAttackSpeed				= (1 << 28),

}

/// <summary>
/// Flag bits that can be combined with each other.
/// </summary>
[System.FlagsAttribute()]
public enum ESKILLACTION_SOUND_ATTRIB
{    
    RunPlay		    = (1 << 0), //시전 사운드 유효
    SoundSyncAttackSpeed	= (1 << 1), //시전 사운드 동기화 옵션. 공속에 맞춰 시전시간만큼 주기적으로 플레이.
}
