/*
 * Applies and removes a character transformation by swapping the character's part models for those
 * named in a transform extension record. SetTransform stores the definition and resolves the
 * record. Transform tears down any earlier swap and then equips the new parts and effects, adding
 * skills and updating the bottom window for the hero. UnTransform undoes those steps. A slot with
 * id zero gets no transform model and has its base part hidden, a rule that
 * RemoveTransformGameObjet_All and CheckPartsActive also follow. IsTransfromUpgrade separately
 * checks whether the hero can pay for the next transform level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//!< 정보들 관리 
public class CTransformInfo
{
    public UInt16 TransformId;
    public STransformDEF? TransformDef;
    public UInt16 Step;
    public float EndCoolTime;

}

public class CTransformManager
{
    //!<파츠에 대한 정보를 가지고 있음 
    public class CTransPartsInfo
    {
        public UInt32 ModelId;
        public CPartsInfo PartsInfo;


        public CTransPartsInfo()
        {
            ModelId = 0;
            PartsInfo = null;
        }
    }



    //!< 멤버 변수들

    //!< 부모클래스
    CBaseObject m_BaseObject;

    //!<변신 정보
    STransformDEF?      m_TransformDef;
    //!<변신 ID(Model.dat)
    STransformExDEF?    m_TransformExDef;

    //!<변신중인 이펙트
    CEffect m_TransformEffect;

    //!<파츠정보
    Dictionary<ECHAR_PARTS, CTransPartsInfo> m_TransPartsInfo = new Dictionary<ECHAR_PARTS, CTransPartsInfo>();


    /// <summary>
    /// With a null object the base object stays null, and the other methods rely on it. Otherwise
    /// the object's transform flag starts false.
    /// </summary>
    public CTransformManager(CBaseObject BaseObject)
    {
        if (BaseObject == null)
            return;

        m_BaseObject = BaseObject;
        m_BaseObject.ObjectState.IsTransform = false;

        if (m_BaseObject.GetObjectType() != EOBJECT_TYPE.OBJECT_HERO)
            return;
    }

    public STransformDEF? TransformDef
    {
        get { return m_TransformDef; }
    }


    /// <summary>
    /// Reading a slot creates an empty entry if none exists, so this never returns null, and every
    /// slot ever read is later cleared by RemoveTransformGameObjet_All.
    /// </summary>
    public CTransPartsInfo this[ECHAR_PARTS Type]
    {
        get
        {
            if(!m_TransPartsInfo.ContainsKey(Type))
                m_TransPartsInfo.Add(Type, new CTransPartsInfo());

            return m_TransPartsInfo[Type];
        }
    }




    //!<게임오브젝트를 완전 파괴한다.
    private void RemoveTransformGameObjet_All()
    {
        // The indexer stores only new, non-null entries, so each slot key present gets
        // TransformRemoveEquip.
        foreach (KeyValuePair<ECHAR_PARTS, CTransPartsInfo> TransPartsInfo in m_TransPartsInfo)
        {
            if (TransPartsInfo.Value != null)
                m_BaseObject.TransformRemoveEquip(TransPartsInfo.Key);
        }

        //변신 몸체 안바꿀시 일반 몸체로 바꾸기
        CCharacter cha = (CCharacter)m_BaseObject;
        // The explicit cast above throws unless the base object is a CCharacter. For each slot
        // whose id is 0, Transform called TransformEquipProcess with false, and here the same call
        // is made with true.
        if (m_TransformExDef != null && m_TransformExDef.Value.HairId == 0)
        {
            cha.TransformEquipProcess(ECHAR_PARTS.hair, true);
        }

        if (m_TransformExDef != null && m_TransformExDef.Value.BodyId == 0)
        {
            cha.TransformEquipProcess(ECHAR_PARTS.body, true);
        }

        if (m_TransformExDef != null && m_TransformExDef.Value.HandId == 0)
        {
            cha.TransformEquipProcess(ECHAR_PARTS.hand, true);
        }

        if (m_TransformExDef != null && m_TransformExDef.Value.FootId == 0)
        {
            cha.TransformEquipProcess(ECHAR_PARTS.foot, true);
        }

        if (m_TransformExDef != null && m_TransformExDef.Value.WeaponId == 0)
        {
            cha.TransformEquipProcess(ECHAR_PARTS.R_Weapon_Dummy, true);
        }

        if (m_TransformExDef != null && m_TransformExDef.Value.FootDummyId == 0)
        {
            cha.TransformEquipProcess(ECHAR_PARTS.foot_Dummy, true);
        }

        //변신 이펙트 종료 
        if (m_TransformEffect != null)
        {
            // Ends only the effect stored by the EffectId callback; the effect started when
            // bEffect is true is not stored.
            m_TransformEffect.EffectEnd(false);
        }
    }

    //!<게임오브젝트를 로드하는 부분 부터 작업
    public void Transform(bool bEffect, UInt32 Time)
    {
        // Whatever transform came before is torn down first. The rest of this method reads
        // m_TransformExDef, so SetTransform must have produced a non-null value.
        RemoveTransformGameObjet_All();




        // Old parts are already removed here, so this return leaves the object with no transform
        // parts.
        if (m_TransformDef == null)
        {
            Debug.LogWarning("m_TransformDef == null");
            return;
        }


        if (m_BaseObject == null || m_BaseObject.Unit == null)
            return;

        //이펙트 시작

        if (bEffect)
        {
            // The callback can run later, so it re-checks the object and unit and ends the effect
            // if either is gone.
            Global.EffectMgr.CreateEffect(54, m_BaseObject.Unit.AttachTransform, (CEffect eff) =>
            {
                if (eff == null)
                    return;

                if (m_BaseObject != null && m_BaseObject.Unit != null)
                {
                    eff.gameObject.transform.localRotation = m_BaseObject.Unit.GetModelLocalRotation();
                    eff.Play();

                    Global.SoundAction.PlaySFX(9010, false);
                }
                else
                {
                    eff.EffectEnd(false);
                }


            });
        }

        CCharacter cha = (CCharacter)m_BaseObject;

        // For each slot, a non-zero id equips that transform model. Zero calls
        // TransformEquipProcess with false and hides the base part.
        if (m_TransformExDef.Value.HairId != 0)
        {
            m_BaseObject.TransformEquip(ECHAR_PARTS.hair, m_TransformExDef.Value.HairId);
        }
        else
        {
            cha.TransformEquipProcess(ECHAR_PARTS.hair, false);
            m_BaseObject.Unit.SetBasePartsActive(ECHAR_PARTS.hair, false);
        }

        if (m_TransformExDef.Value.BodyId != 0)
        {
            m_BaseObject.TransformEquip(ECHAR_PARTS.body, m_TransformExDef.Value.BodyId);
        }
        else
        {
            cha.TransformEquipProcess(ECHAR_PARTS.body, false);
            m_BaseObject.Unit.SetBasePartsActive(ECHAR_PARTS.body, false);
        }

        if (m_TransformExDef.Value.HandId != 0)
        {
            m_BaseObject.TransformEquip(ECHAR_PARTS.hand, m_TransformExDef.Value.HandId);
        }
        else
        {
			cha.TransformEquipProcess(ECHAR_PARTS.hand, false);
			m_BaseObject.Unit.SetBasePartsActive(ECHAR_PARTS.hand, false);
        }

        if (m_TransformExDef.Value.FootId != 0)
        {
            m_BaseObject.TransformEquip(ECHAR_PARTS.foot, m_TransformExDef.Value.FootId);
        }
        else
        {
            cha.TransformEquipProcess(ECHAR_PARTS.foot, false);
            m_BaseObject.Unit.SetBasePartsActive(ECHAR_PARTS.foot, false);
        }

        //!<웨폰을 설정 하려면 클래스가 필요한 이유는 ex.csv 파일에서 클래스 별로 웨폰을 달리 사용하기 때문
        //!<왜냐면 Weapon_Dummy는 각 종족마다 달라서 본 즉, 하드본이 달라서
        if (m_TransformExDef.Value.WeaponId != 0)
        {
            // When the record has Race and Class both 0, WeaponId is read as a model list id and
            // entry Class - 1 is used, so class 2 takes index 1. If the list has no such index, no
            // weapon is equipped.
            if (m_TransformExDef.Value.Race == 0 && m_TransformExDef.Value.Class == 0)
            {
                //!<클래스별 모델링
                List<SModelList> WeaponModelList = Global.DataMgr.GetModelList(m_TransformExDef.Value.WeaponId);
                if (WeaponModelList != null)
                {
                    for (int iModel = 0; iModel < WeaponModelList.Count; ++iModel)
                    {
                        if (m_BaseObject.ObjectInfo.m_Class - 1 == iModel)
                        {
                            m_BaseObject.TransformEquip(ECHAR_PARTS.R_Weapon_Dummy, WeaponModelList[iModel].ModelFileId);
                            break;
                        }
                    }
                }
            }
            else
            {
                m_BaseObject.TransformEquip(ECHAR_PARTS.R_Weapon_Dummy, m_TransformExDef.Value.WeaponId);
            }
        }
        else
        {
            cha.TransformEquipProcess(ECHAR_PARTS.R_Weapon_Dummy, false);
            m_BaseObject.Unit.SetBasePartsActive(ECHAR_PARTS.R_Weapon_Dummy, false);
        }



        if (m_TransformExDef.Value.FootDummyId != 0)
        {
            m_BaseObject.TransformEquip(ECHAR_PARTS.foot_Dummy, m_TransformExDef.Value.FootDummyId);
        }
        else
        {
            cha.TransformEquipProcess(ECHAR_PARTS.foot_Dummy, false);
            m_BaseObject.Unit.SetBasePartsActive(ECHAR_PARTS.foot_Dummy, false);
        }

        // Back_Dummy is hidden on every transform, whatever the record holds.
        m_BaseObject.Unit.SetBasePartsActive(ECHAR_PARTS.Back_Dummy, false);


        if (m_TransformExDef.Value.EffectId > 0)
        {
            Global.EffectMgr.CreateEffect(m_TransformExDef.Value.EffectId, m_BaseObject.Unit.AttachTransform, (CEffect eff) =>
            {
                if (eff == null)
                    return;

                if (m_BaseObject != null && m_BaseObject.Unit != null)
                {
                    // Stored so that RemoveTransformGameObjet_All can end it on the next Transform
                    // or UnTransform.
                    m_TransformEffect = eff;
                    eff.gameObject.transform.localRotation = m_BaseObject.Unit.GetModelLocalRotation();
                    eff.Play();
                }
                else
                {
                    eff.EffectEnd(false);
                }

            });
        }
        //!<상태 설정
        m_BaseObject.ObjectState.IsTransform = true;

        if (m_BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_HERO)
        {
            // Only hero objects get transform skills: Type 0 entries are added with a second
            // argument of 0, and UnTransform removes the same set. A null list returns before the
            // bottom window is updated.
            List < STransformSkillDEF > skilllist = Global.DataMgr.GetTransformSkillDef(m_TransformExDef.Value.SkillListId);

            if (skilllist == null)
                return;
            
            for (int i = 0; i < skilllist.Count; ++i)
            {
                if (skilllist[i].Type == 0)
                {
                    Global.SkillMgr.AddHeroSkillLearnList(skilllist[i].SkillId,0);
                }

            }


            CBottomWindow window = Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.BottomWindow);
            if (window != null)
            {

                // Time is used only by the bottom window.
                window.SetTransform(m_TransformDef, m_TransformExDef, Time);
            }




        }
    }
    //!<게임오브젝트를 로드하는 부분 따로 작업 안한것들을 완료해서 비교할것
    public void UnTransform()
    {

        // Without a resolved record nothing was applied, so there is nothing to remove.
        if (m_TransformExDef == null)
        {
            //!<변신이 아즉 안되어있는 상태
            return;
        }


        RemoveTransformGameObjet_All();


        m_BaseObject.ObjectState.IsTransform = false;

        // If the object is running, the Run clip is crossfaded again in loop mode after the parts
        // change.
        if( m_BaseObject.Unit.m_AniContorl.IsRun(true))
            m_BaseObject.Unit.m_AniContorl.CrossFade(m_BaseObject.Unit.m_AniContorl[EAnimationType.Run], WrapMode.Loop);
        
        if (m_BaseObject.GetObjectType() != EOBJECT_TYPE.OBJECT_HERO)
            return;



        // The record is still set, so this finds the same skill list that Transform used.
        List<STransformSkillDEF> skilllist = Global.DataMgr.GetTransformSkillDef(m_TransformExDef.Value.SkillListId);

        if (skilllist == null)
            return;

        for (int i = 0; i < skilllist.Count; ++i)
        {
            if (skilllist[i].Type == 0)
            {
                Global.SkillMgr.DeleteHeroSkillLearnList(skilllist[i].SkillId);
            }

        }




        CBottomWindow window = Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.BottomWindow);
        if (window != null)
        {
            // Null records and zero time clear the hero's transform display.
            window.SetTransform(null, null, 0);
        }


    }


    /// <summary>
    /// Only stores the records; Transform must be called afterwards to apply them. A null
    /// definition clears both.
    /// </summary>
    public void SetTransform(STransformDEF? TransformDef)
    {
        m_TransformDef = TransformDef;
        m_TransformExDef = null;

        //!<변신각성
        if(TransformDef != null)
        {
            // A record for race 0 and class 0 is tried first, and the one for this object's race
            // and class is used only when that lookup returns null.
            m_TransformExDef = Global.DataMgr.GetTransformExDef(TransformDef.Value.ExId, 0, 0);

            //!<종족/클래스별 값
            if (m_TransformExDef == null)
                m_TransformExDef = Global.DataMgr.GetTransformExDef(TransformDef.Value.ExId, m_BaseObject.ObjectInfo.m_Race, m_BaseObject.ObjectInfo.m_Class);
        }
    }

    //!< 변신 업그레이드 가능 판단 함수
    public bool IsTransfromUpgrade()
    {
        List<CBooty> BootyList;
        Global.BootyMgr.GetBootyList(EBOOTY_TYPE.BOOTY_TYPE_TRANSFORM, out BootyList);

        if (BootyList == null || BootyList.Count == 0)
            return false;

        // Only the first transform booty is checked.
        CBooty booty = BootyList[0];

        if (booty == null)
            return false;

        // A missing def, transform definition or experience table yields false. The transform
        // definition is fetched only to check that it exists.
        SBootyDEF? bootyDef = booty.Def;

        if (bootyDef == null)
            return false;

        STransformDEF? transformDef = Global.DataMgr.GetTransformDef(booty.Id, booty.GetLevel());

        if (transformDef == null)
            return false;

        List<SBootyExp> expTable = Global.DataMgr.GetBootyExpTable(bootyDef.Value.ExpTableId);

        if (expTable == null)
            return false;

        // A level below Count - 1 has a next level: with 5 entries, levels 0 to 3 pass and level 4
        // returns false.
        if (booty.GetLevel() < expTable.Count - 1)
        {
            SBootyExp? Exp = Global.DataMgr.GetBootyExpTable(bootyDef.Value.ExpTableId, booty.GetLevel());
            if (Exp != null)
            {
                // The experience row's Value serves as the price list id.
                List<SBootyExpPrice> ExpPrice = Global.DataMgr.GetBootyExpPrice((UInt16)Exp.Value.Value);

                if (ExpPrice != null && ExpPrice != null)
                {
                    for (int i = 0; i < ExpPrice.Count; ++i)
                    {
                        // Entries with price type 0 are skipped. The first other entry whose price
                        // the hero's currency of that type covers returns true.
                        if (ExpPrice[i].PriceType != 0)
                        {
                            if (ExpPrice[i].Price <= Global.HERO.Money.GetCurrency((EPOINT_TYPE)ExpPrice[i].PriceType))
                                return true;
                        }
                    }
                }
            }
        }


        return false;

    }


	public void CheckPartsActive()
	{
		// Re-hides the base parts that Transform hides, meaning slots with id 0 plus Back_Dummy.
		// Does nothing without a record or a unit.
		if( m_TransformExDef != null )
		{
			CBaseModelControl control = m_BaseObject.Unit;

			if (control == null)
				return;

			if (m_TransformExDef.Value.HairId == 0)
			{
				control.SetBasePartsActive(ECHAR_PARTS.hair, false);
			}

			if (m_TransformExDef.Value.BodyId == 0)
			{
				control.SetBasePartsActive(ECHAR_PARTS.body, false);
			}

			if (m_TransformExDef.Value.HandId == 0)
			{
				control.SetBasePartsActive(ECHAR_PARTS.hand, false);
			}

			if (m_TransformExDef.Value.FootId == 0)
			{
				control.SetBasePartsActive(ECHAR_PARTS.foot, false);
			}

			if (m_TransformExDef.Value.WeaponId == 0)
			{
				control.SetBasePartsActive(ECHAR_PARTS.R_Weapon_Dummy, false);
			}

			if (m_TransformExDef.Value.FootDummyId == 0)
			{
				control.SetBasePartsActive(ECHAR_PARTS.foot_Dummy, false);
			}

            control.SetBasePartsActive(ECHAR_PARTS.Back_Dummy, false);
		}
	}
}
