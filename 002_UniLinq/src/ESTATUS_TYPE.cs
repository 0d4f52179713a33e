/// <summary>
/// Members are numbered 0 to 17 in order, and ESTATUS_MAX comes last so it equals the number of
/// stat types (18).
/// </summary>
public enum ESTATUS_TYPE
{
	ESTATUS_TYPE_PHY_ATT,			//물리 공격력
	ESTATUS_TYPE_PHY_DEF,			//물리 방어력
	ESTATUS_TYPE_MAG_ATT,			//마법 공격력
	ESTATUS_TYPE_MAG_DEF,			//마법 방어력
	ESTATUS_TYPE_CRI,				//치명타
	ESTATUS_TYPE_CRI_ATT,			//치명타 공격
	ESTATUS_TYPE_CRI_BLOCK,			//치명타 피해 감소		
	ESTATUS_TYPE_PHY_ATTBLOCK,		//물리 피해 감소
	ESTATUS_TYPE_MAG_ATTBLOCK,		//마법 피해 감소
	ESTATUS_TYPE_HIT,				//명중
	ESTATUS_TYPE_DODGE,				//회피
	ESTATUS_TYPE_ABSORBHP,			//Hp 흡수
	ESTATUS_TYPE_ABSORBMP,			//Mp 흡수
	ESTATUS_TYPE_PENETRATERATE,		//방어 무시		
	ESTATUS_TYPE_NEGLECTRATE,		//피해 감소	
	ESTATUS_TYPE_MOVE_SPEED,		//이동 속도
	ESTATUS_TYPE_ATTACK_SPEED,		//공격 속도
	ESTATUS_TYPE_SKILL_COOLTIME,	//스킬 쿨타임
	/// <summary>
	/// Must stay the last member, or any count derived from it will be wrong.
	/// </summary>
	ESTATUS_MAX,
}
