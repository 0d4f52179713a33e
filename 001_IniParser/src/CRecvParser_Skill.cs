/*
 * Decodes skill and influence packets from the server and applies them to the global managers,
 * popups, windows and sound. Each handler builds a CPacketReader over the buffer and reads a
 * header struct first. Some packets are followed by records whose count is a header field, and
 * these must be read after the header because the reader moves forward as it reads. A negative
 * Header.Rtn is shown as a popup error. Cooldowns are absolute times on the shared
 * CSyncTimer.g_Instance millisecond clock, and every handler returns true whatever happened.
 */
using UnityEngine;
using System;
using System.Diagnostics;
using NetWork.Tcp;

public class CRecvParser_Skill
{
    public  CRecvParser_Skill()
    {
    }

    /// <summary>
    /// Calls to this method are compiled in only when UNITY_EDITOR is defined, and its body is
    /// empty.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    private void DisplayPacket(string MethodName, string Value)
    {
    }

    /// <summary>
    /// Handles the reply to the hero's own skill use and acts only on an error return. For
    /// SKILL_COOLDOWN, the packet's Id holds the remaining cooldown in milliseconds: an Id of 2500
    /// sets m_CoolTime to the current SystemTime plus 2500, and starts a 2.5 second timer on the
    /// icon.
    /// </summary>
    public bool AnsCharacterUseSKill(CBuffer PacketBuff)
    {
        CPacketReader cpacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_CHARACTERUSESKILL ans_CHARACTERUSESKILL = cpacketReader.Read<PacketDef.ANS_CHARACTERUSESKILL>();
        if (ans_CHARACTERUSESKILL.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(ans_CHARACTERUSESKILL.Header.Rtn));
            EERROR_CODE rtn = (EERROR_CODE)ans_CHARACTERUSESKILL.Header.Rtn;
            if (rtn == EERROR_CODE.SKILL_COOLDOWN)
            {
                // The skill is looked up in the hero's learned list, and nothing is done if it is
                // not there.
                CSkill skill = Global.SkillMgr.GetHeroSkillLearnList(ans_CHARACTERUSESKILL.SkillId);
                if (skill != null)
                {
                    uint num = ans_CHARACTERUSESKILL.Id;
                    float cool_time = (float)num / 1000f;
                    skill.m_CoolTime = CSyncTimer.g_Instance.SystemTime + num;
                    if (skill.m_Icon != null)
                    {
                        skill.m_Icon.SetCoolTime(cool_time, true);
                    }
                    // A parent skill gets the same deadline and icon timer, so both show the same
                    // cooldown.
                    if (skill.m_ParentSkill != null)
                    {
                        skill.m_ParentSkill.m_CoolTime = CSyncTimer.g_Instance.SystemTime + num;
                        if (skill.m_ParentSkill.m_Icon != null)
                        {
                            skill.m_ParentSkill.m_Icon.SetCoolTime(cool_time, true);
                        }
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Stops the waiting window before the result is checked, so it closes on failure too. On
    /// success, CurSkillId is removed from the learned list and replaced by NextSkillId, unless
    /// that is 0. Then PointNum currency records are read, and the learn window and quick slot are
    /// refreshed.
    /// </summary>
    public bool AnsInitSkill(CBuffer PacketBuff)
    {
        Global.WindowMgr.WaitingWindow.Stop(0f);
        CPacketReader cpacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_INITSKILL ans_INITSKILL = cpacketReader.Read<PacketDef.ANS_INITSKILL>();
        if (ans_INITSKILL.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(ans_INITSKILL.Header.Rtn));
            return true;
        }
        Global.SkillMgr.DeleteHeroSkillLearnList(ans_INITSKILL.CurSkillId);
        if (ans_INITSKILL.NextSkillId != 0u)
        {
            Global.SkillMgr.AddHeroSkillLearnList(ans_INITSKILL.NextSkillId, 0u);
        }
        // The records follow the header in the buffer, so they are read only after the header.
        // Each one sets the hero's balance for its point type.
        for (int i = 0; i < (int)ans_INITSKILL.PointNum; i++)
        {
            PacketDataDef.POINT_INFO point_INFO = cpacketReader.Read<PacketDataDef.POINT_INFO>();
            Global.HERO.Money.SetCurrency((EPOINT_TYPE)point_INFO.Type, point_INFO.Balance, 0f);
        }
        CSkilllearnWindow activeWindow = Global.WindowMgr.GetActiveWindow<CSkilllearnWindow>(EWINDOW_ID.SkilllearnWindow);
        if (activeWindow != null)
        {
            activeWindow.ResetSkillLean();
        }
        // A QuickSlotId of 15 or more leaves the quick slots unchanged, while the skill UI below
        // is still refreshed.
        if (ans_INITSKILL.QuickSlotId < 15)
        {
            Global.SlotMgr.UpdateQuickSlot((EQUICK_SLOT)ans_INITSKILL.QuickSlotId, ans_INITSKILL.NextSkillId);
        }
        Global.SlotMgr.UpdateSkillUI();
        Global.SoundAction.PlaySFX(9011u, true);
        return true;
    }

    /// <summary>
    /// Passes the packet's CoolTime to SkillMgr, then redraws the skill UI so the new cooldowns
    /// show.
    /// </summary>
    public bool SynSkillCoolTime(CBuffer PacketBuff)
    {
        CPacketReader cpacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        Global.SkillMgr.SetHeroSkillCoolTime(cpacketReader.Read<PacketDef.SYN_SKILLCOOLTIME>().CoolTime);
        Global.SlotMgr.UpdateSkillUI();
        return true;
    }

    /// <summary>
    /// Works like AnsInitSkill, with three differences: it does not stop the waiting window, it
    /// adds NextSkillId even when it is 0, and it calls UpdateSkillLearnList rather than
    /// ResetSkillLean on the open learn window.
    /// </summary>
    public bool AnsLearnSkill(CBuffer PacketBuff)
    {
        CPacketReader cpacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_LEARNSKILL ans_LEARNSKILL = cpacketReader.Read<PacketDef.ANS_LEARNSKILL>();
        if (ans_LEARNSKILL.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText(ans_LEARNSKILL.Header.Rtn));
            return true;
        }
        Global.SkillMgr.DeleteHeroSkillLearnList(ans_LEARNSKILL.CurSkillId);
        Global.SkillMgr.AddHeroSkillLearnList(ans_LEARNSKILL.NextSkillId, 0u);
        for (int i = 0; i < (int)ans_LEARNSKILL.PointNum; i++)
        {
            PacketDataDef.POINT_INFO point_INFO = cpacketReader.Read<PacketDataDef.POINT_INFO>();
            Global.HERO.Money.SetCurrency((EPOINT_TYPE)point_INFO.Type, point_INFO.Balance, 0f);
        }
        CSkilllearnWindow activeWindow = Global.WindowMgr.GetActiveWindow<CSkilllearnWindow>(EWINDOW_ID.SkilllearnWindow);
        if (activeWindow != null)
        {
            activeWindow.UpdateSkillLearnList();
        }
        if (ans_LEARNSKILL.QuickSlotId < 15)
        {
            Global.SlotMgr.UpdateQuickSlot((EQUICK_SLOT)ans_LEARNSKILL.QuickSlotId, ans_LEARNSKILL.NextSkillId);
        }
        Global.SlotMgr.UpdateSkillUI();
        Global.SoundAction.PlaySFX(9011u, true);
        return true;
    }

    /// <summary>
    /// Reads the use header, then TargetNum target records in order. The array stays null, not
    /// empty, when the count is not above zero, so Net_SynCharacterUseSKill receives null when
    /// there are no targets.
    /// </summary>
    public bool SynCharacterUseSKill(CBuffer PacketBuff)
    {
        CPacketReader cpacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_CHARACTERUSESKILL ans_CHARACTERUSESKILL = cpacketReader.Read<PacketDef.ANS_CHARACTERUSESKILL>();
        PacketDataDef.TARGET_INFO[] array = null;
        if (ans_CHARACTERUSESKILL.TargetNum > 0)
        {
            array = new PacketDataDef.TARGET_INFO[ans_CHARACTERUSESKILL.TargetNum];
            for (int i = 0; i < (int)ans_CHARACTERUSESKILL.TargetNum; i++)
            {
                array[i] = cpacketReader.Read<PacketDataDef.TARGET_INFO>();
            }
        }
        Global.SkillMgr.Net_SynCharacterUseSKill(ans_CHARACTERUSESKILL, array);
        return true;
    }

    /// <summary>
    /// Plays the skill on the character only when its unit's move position, in x and z, falls
    /// inside the rect from GetPCRect. The other steps below do not depend on this range check.
    /// </summary>
    public bool SynCharacterUseSKillAstra(CBuffer PacketBuff)
    {
        CPacketReader cpacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_CHARACTERUSESKILL ans_CHARACTERUSESKILL = cpacketReader.Read<PacketDef.ANS_CHARACTERUSESKILL>();
        CBaseObject @object = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_CHARACTER, ans_CHARACTERUSESKILL.Id);
        if (@object != null)
        {
            if (@object.Unit != null)
            {
                Vector3 moveWorldPos = @object.Unit.GetMoveWorldPos();
                PCRect pCRect = Global.ObjectMgr.GetPCRect();
                if (pCRect.ContainsFromSkill(moveWorldPos.x, moveWorldPos.z))
                {
                    Global.SkillMgr.ExecuteInvokeSkill(@object, ans_CHARACTERUSESKILL.SkillId);
                }
            }
            // For the hero, an active hero menu or minimap returns early. That skips both the
            // dramatic window and the influence effect below.
            if (@object.GetObjectType() == EOBJECT_TYPE.OBJECT_HERO)
            {
                CHeroMenuWindow activeWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
                if (activeWindow != null && activeWindow.IsActive())
                {
                    return true;
                }
                CMapWindow activeWindow2 = Global.WindowMgr.GetActiveWindow<CMapWindow>(EWINDOW_ID.MapWindow);
                if (activeWindow2 != null && activeWindow2.IsActiveMiniMap())
                {
                    return true;
                }
                CAstraDramaticWindow dynamicWindow = Global.WindowMgr.GetDynamicWindow<CAstraDramaticWindow>(EWINDOW_ID.AstraDramaticWindow);
                // Shows the dramatic window if it is hidden, then queues this skill on it.
                if (null != dynamicWindow)
                {
                    if (dynamicWindow.IsActive() != true)
                    {
                        dynamicWindow.SetActiveWindow(true);
                    }
                    dynamicWindow.AddDramatic(ans_CHARACTERUSESKILL.SkillId);
                }
            }
            // Skills with no definition or with InfluenceId 0 end here, without an effect.
            SSkillDEF? skillDEF = Global.DataMgr.GetSkillDef(ans_CHARACTERUSESKILL.SkillId);
            if (skillDEF == null || skillDEF.Value.InfluenceId == 0)
            {
                return true;
            }
            SInfluenceDEF? influenceDef = Global.DataMgr.GetInfluenceDef(skillDEF.Value.InfluenceId);
            if (influenceDef != null && influenceDef.Value.FileListId != 0u)
            {
                // An effect is created only when the influence has a file list and bit 64 of
                // Attrib is set. The effect is attached to the unit's AttachTransform at scale 1.
                if ((influenceDef.Value.Attrib & 64u) != 0u && @object != null && @object.Unit != null)
                {
                    Global.EffectMgr.CreateEffect(influenceDef.Value.FileListId, @object.Unit.AttachTransform, 1f, delegate(CEffect eff)
                    {
                        if (eff == null)
                        {
                            return;
                        }
                        // The unit is checked again inside the callback, and if it is gone the
                        // effect is ended without playing.
                        if (@object == null || @object.Unit == null)
                        {
                            eff.EffectEnd(false);
                            return;
                        }
                        eff.transform.localRotation = @object.Unit.GetModelLocalRotation();
                        // When bit 32 is set and the radius is above 1.5, the scale becomes radius
                        // × 0.05 plus the current x scale plus 0.5. For example, a radius of 4
                        // with a scale of 1 gives 0.2 + 1 + 0.5, which is 1.7 on every axis.
                        if ((influenceDef.Value.Attrib & 32u) != 0u)
                        {
                            float num = @object.ObjectRadius();
                            if (@object.ObjectRadius() > 1.5f)
                            {
                                float num2 = num * 0.5f * 0.1f;
                                num2 += eff.transform.localScale.x + 0.5f;
                                eff.transform.localScale = new Vector3(num2, num2, num2);
                            }
                        }
                        eff.transform.localPosition = eff.transform.localPosition;
                        eff.Play();
                    });
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Plays the skill on the character with no range check, unlike SynCharacterUseSKillAstra.
    /// </summary>
    public bool SynCharacterUseSKillTransform(CBuffer PacketBuff)
    {
        CPacketReader cpacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_CHARACTERUSESKILL ans_CHARACTERUSESKILL = cpacketReader.Read<PacketDef.ANS_CHARACTERUSESKILL>();
        CBaseObject @object = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_CHARACTER, ans_CHARACTERUSESKILL.Id);
        if (@object != null)
        {
            Global.SkillMgr.ExecuteInvokeSkill(@object, ans_CHARACTERUSESKILL.SkillId);
        }
        return true;
    }

    /// <summary>
    /// Reads the monster use header and its TargetNum target records the same way as
    /// SynCharacterUseSKill, with null for no targets.
    /// </summary>
    public bool SynMonsterUseSKill(CBuffer PacketBuff)
    {
        CPacketReader cpacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_MONSTERUSESKILL syn_MONSTERUSESKILL = cpacketReader.Read<PacketDef.SYN_MONSTERUSESKILL>();
        PacketDataDef.TARGET_INFO[] array = null;
        if (syn_MONSTERUSESKILL.TargetNum > 0)
        {
            array = new PacketDataDef.TARGET_INFO[syn_MONSTERUSESKILL.TargetNum];
            for (int i = 0; i < (int)syn_MONSTERUSESKILL.TargetNum; i++)
            {
                array[i] = cpacketReader.Read<PacketDataDef.TARGET_INFO>();
            }
        }
        Global.SkillMgr.Net_SynMonsterUseSKill(syn_MONSTERUSESKILL, array);
        return true;
    }

    /// <summary>
    /// The six influence handlers look up an object by Id, as a character or as a monster, and drop
    /// the packet if it is not found. Insert and update pass the full InfluenceInfo. Delete passes
    /// only InfluencePos.
    /// </summary>
    public bool SynInsertCharacterInfluence(CBuffer PacketBuff)
    {
        CPacketReader cpacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_INSERTCHARACTERINFLUENCE syn_INSERTCHARACTERINFLUENCE = cpacketReader.Read<PacketDef.SYN_INSERTCHARACTERINFLUENCE>();
        CBaseObject @object = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_CHARACTER, syn_INSERTCHARACTERINFLUENCE.Id);
        if (@object != null)
        {
            Global.InfluenceMgr.ApplyInfluence(syn_INSERTCHARACTERINFLUENCE.InfluenceInfo, @object);
        }
        return true;
    }

    public bool SynUpdateCharacterInfluence(CBuffer PacketBuff)
    {
        CPacketReader cpacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_UPDATECHARACTERINFLUENCE syn_UPDATECHARACTERINFLUENCE = cpacketReader.Read<PacketDef.SYN_UPDATECHARACTERINFLUENCE>();
        CBaseObject @object = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_CHARACTER, syn_UPDATECHARACTERINFLUENCE.Id);
        if (@object != null)
        {
            Global.InfluenceMgr.UpdateInfluence(syn_UPDATECHARACTERINFLUENCE.InfluenceInfo, @object);
        }
        return true;
    }

    public bool SynDeleteCharacterInfluence(CBuffer PacketBuff)
    {
        CPacketReader cpacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_DELETECHARACTERINFLUENCE syn_DELETECHARACTERINFLUENCE = cpacketReader.Read<PacketDef.SYN_DELETECHARACTERINFLUENCE>();
        CBaseObject @object = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_CHARACTER, syn_DELETECHARACTERINFLUENCE.Id);
        if (@object != null)
        {
            Global.InfluenceMgr.DelInfluence(syn_DELETECHARACTERINFLUENCE.InfluencePos, @object);
        }
        return true;
    }

    public bool SynInsertMonsterInfluence(CBuffer PacketBuff)
    {
        CPacketReader cpacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_INSERTMONSTERINFLUENCE syn_INSERTMONSTERINFLUENCE = cpacketReader.Read<PacketDef.SYN_INSERTMONSTERINFLUENCE>();
        CBaseObject @object = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_MONSTER, syn_INSERTMONSTERINFLUENCE.Id);
        if (@object != null)
        {
            Global.InfluenceMgr.ApplyInfluence(syn_INSERTMONSTERINFLUENCE.InfluenceInfo, @object);
        }
        return true;
    }

    public bool SynUpdateMonsterInfluence(CBuffer PacketBuff)
    {
        CPacketReader cpacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_UPDATEMONSTERINFLUENCE syn_UPDATEMONSTERINFLUENCE = cpacketReader.Read<PacketDef.SYN_UPDATEMONSTERINFLUENCE>();
        CBaseObject @object = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_MONSTER, syn_UPDATEMONSTERINFLUENCE.Id);
        if (@object != null)
        {
            Global.InfluenceMgr.UpdateInfluence(syn_UPDATEMONSTERINFLUENCE.InfluenceInfo, @object);
        }
        return true;
    }

    public bool SynDeleteMonsterInfluence(CBuffer PacketBuff)
    {
        CPacketReader cpacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_DELETEMONSTERINFLUENCE syn_DELETEMONSTERINFLUENCE = cpacketReader.Read<PacketDef.SYN_DELETEMONSTERINFLUENCE>();
        CBaseObject @object = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_MONSTER, syn_DELETEMONSTERINFLUENCE.Id);
        if (@object != null)
        {
            Global.InfluenceMgr.DelInfluence(syn_DELETEMONSTERINFLUENCE.InfluencePos, @object);
        }
        return true;
    }
}
