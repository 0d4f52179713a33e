using UnityEngine;

/** \brief CSkill
    \Brief 자유롭게 사용하지 않는다.
        유저의 스킬 세션으로 강화, 해방 경우에만 사용
        스킬 타입을 결정할 수 없다. (CSkillMgr 을 사용하세요.)
*/
public class CSkill
{
    public ushort m_SkillId;            ///< 스킬아이디
    /// <summary>
    /// Holds the end time in system time (milliseconds), not a duration.
    /// </summary>
    public uint m_CoolTime;             ///< 쿨타임 초 
    public SSkillDEF? m_SkillDef;       ///< 스킬 테이블 참고
    public CSkillIcon m_Icon;           ///< 스킬 아이콘 응용
    public CSkill m_ParentSkill;        ///< 원본 스킬
}
