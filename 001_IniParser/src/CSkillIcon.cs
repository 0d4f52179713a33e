/*
 * A skill slot icon built on CIconEx. Init runs once per instance: it sets the equip and highlight
 * sprites and hides the level-up and lock markers. BindSkill calls Init first, links skill and
 * icon both ways, sets the sprite and resets the cooldown. If the skill's end time is still ahead
 * of the synced clock, it then restarts the cooldown with the remaining fraction. UnBindSkill
 * breaks the link and shows the default sprite. SetLock toggles the lock marker and the button
 * state.
 */
using UnityEngine;

//스킬레벨업 , 스킬슬롯(당긴다., 던진다) , 스킬(사용한다.)
//스킬은 스킬클릭할때마다 스킬트리(착용된 스킬이 보인다.) => 장비창을 켜는거와 같다. 
public class CSkillIcon : CIconEx
{
    public UISprite m_Levelup;
    public UISprite m_Lock;

    [HideInInspector]public CSkill         m_Skill     = null;                  //인벤토리 스킬
    public SSkillDEF?     m_SkillDef  = null;
    /// <summary>
    /// Guards Init so that repeated BindSkill calls do not apply the setup sprites again.
    /// </summary>
    protected bool          m_bInit     = false;            //초기화 됨. 한번만 하자. 

    public override System.Object Data
    {
        get { return m_Data; }
        set { m_Data = value; }
    }

    //=========================================================================================
    //초기화
    //=========================================================================================
    public void Init()
    {
        if(m_bInit == true)
            return;

        m_bInit = true;

        SetEquipSprite();
        SetHighlightSprite(71);
        if (m_Levelup != null) m_Levelup.gameObject.SetActive(false);
        if(m_Lock != null) m_Lock.gameObject.SetActive(false);
    }

    //=========================================================================================
    //착용슬룻 이미지
    //=========================================================================================
    public override void SetEquipSprite()
    {
        SetEquipSprite(70);

        // Moves the equip sprite after SetEquipSprite(70) sets it up; m_EquipSprite has to be
        // non-null here.
        m_EquipSprite.transform.localPosition = new Vector3(-3, 3, 0);
    }

    //=========================================================================================
    //스킬과 스킬을 표시하는 오브젝트를 묶는다.
    //=========================================================================================
    public void BindSkill(CSkill Skill, bool bActive = true)
    {
        Init();

        if (Skill == null)
        {
            // bActive is passed through, so BindSkill(null) with its default of true keeps an
            // empty slot visible, while a plain UnBindSkill() hides it.
            UnBindSkill(bActive);
            return;
        }

        m_Skill = Skill;
        m_SkillDef = m_Skill.m_SkillDef;
        if (m_Skill == null)
            return;

        // Back link from the skill to this icon; UnBindSkill clears it so the skill no longer
        // points at an unbound icon.
        m_Skill.m_Icon = this;

        if (m_SkillDef != null)
        {
            SetSprite(m_SkillDef.Value.IconId);      //아이콘 스프라이트는 스킬마다 다르다.
        }

        SetBackActive(true);
        SetEnabled(true);
        gameObject.SetActive(bActive);

        ResetCoolTime();

        // The skill's m_CoolTime is compared with the synced system time in milliseconds. An end
        // of 120000 against a now of 117000 leaves 3000 ms. With a definition CoolTime of 10000
        // this calls SetCoolTime(10, 3, true), a fraction of 0.3.
        int MsCoolTime = (int)(Skill.m_CoolTime - CSyncTimer.g_Instance.SystemTime);
        if(Skill.m_CoolTime > 0 && MsCoolTime > 0f)
        {
            // A zero definition cooldown is skipped, which also keeps the fraction from dividing
            // by zero.
            if(Skill.m_SkillDef.Value.CoolTime > 0)
            {
                float CoolTime = (float)(Skill.m_SkillDef.Value.CoolTime) / 1000f;
                float LeftCoolTime = (float)(MsCoolTime) / 1000f;
                SetCoolTime(CoolTime, LeftCoolTime, true);
            }
        }
    }

    //=========================================================================================
    //언바인드. 데이터를 녹인다. 나도 녹아까라. 아이템이 보우결을 비운다 내그린다..나는 없지만 그린다... 
    //=========================================================================================
    public void UnBindSkill(bool bActive = false )
    {
        if(m_Skill != null)
        {
            if (m_Skill.m_Icon != null)
            {
                m_Skill.m_Icon = null;
            }
        }
        
        m_Skill = null;
        SetHighlight(false);
        SetDefaultSprite();         //Icon이 없기때문에 Default 아이콘을 넣어준다.
        ResetCoolTime();
        gameObject.SetActive(bActive);
    }

    //=========================================================================================
    //스프라이트 없을 수 도 있다.
    //=========================================================================================
    public void SetIconSprite()
    {
        if (m_Skill == null || m_SkillDef == null)
        {
            SetBackActive(false);
            return;
        }

        SetSprite(m_SkillDef.Value.IconId);
        SetBackActive(true);
    }

    //=========================================================================================
    //레벨업 표시
    //=========================================================================================
    public void SetLevelUp(bool bActive)
    {
        if(m_Levelup != null)
        {
            m_Levelup.gameObject.SetActive(bActive);
        }
    }

    //=========================================================================================
    //잠금이미지
    //=========================================================================================
    public void SetLock(bool bLock, bool bClick)
    {
        if(m_Lock != null)
        {
            m_Lock.gameObject.SetActive(bLock);
        }

        if (bLock)
        {
            // When locked and not clickable, the button is disabled. When locked but clickable, it
            // stays enabled and only its default color is painted with the disabled color.
            if(bClick == false)
            {
                m_Button.isEnabled = bClick;
            }
            else
            {
                m_Button.defaultColor = m_Button.disabledColor;
            }
        }
        else
        {
            // Unlocking restores the default color that the clickable-lock case overwrote, and
            // enables the button.
            m_Button.ResetDefaultColor();
            m_Button.isEnabled = true;
        }
    }
}
