/*
 * Holds the one character model shown on the selection screen and the index of the character that
 * server requests act on. CreateModel builds the model once at a fixed point, scales it, turns it
 * toward Vector3.back and picks an animation. The part, equipment and animation setters then
 * change that model through CViewModel, and DeleteModel destroys it and clears both indices.
 * SelectCharacter stores an index, and ReqCharacterInfo or ReqDeleteCharacter sends it. ExitSelect
 * asks the server to leave the map, and AnsExitSelect then removes the hero, resets several global
 * managers and windows, and loads the Select scene.
 */
using System;
using UnityEngine;
using PacketDataDef;

public class CSelectManager
{
    CCharacter m_Character;   // <캐릭터 정보 

    /// <summary>
    /// Index the next request acts on. 0 means nothing is selected, and each request that is sent
    /// resets it to 0.
    /// </summary>
    UInt64 m_SelectCharacterIdx;
    /// <summary>
    /// Keeps the last index passed to SelectCharacter(UInt64) after a request zeroes the current
    /// one, so SelectCharacter() can restore it. Only DeleteModel clears it.
    /// </summary>
    UInt64 m_LastSelectCharacterIdx;

    /// <summary>
    /// Set by ExitSelect. No method here clears it; only the IsExitSelect setter can.
    /// </summary>
    bool m_bExitSelect;

    public CSelectManager()
    {

    }

    public bool IsExitSelect
    {
        get { return m_bExitSelect; }
        set { m_bExitSelect = value; }
    }

    public CCharacter Character
    {
        get { return m_Character; }
    }

    /// <summary>
    /// 케릭터의 모델링 셋팅
    /// </summary>
    public void CreateModel(
        ECHARACTER_GENDER Gender, ECHARACTER_RACE Race, ECHARACTER_CLASS Class, string Name, Int16 LoadModelCnt = 1, ushort HairId = 0)
    {

        // Only one model exists at a time, so a second call does nothing until DeleteModel nulls
        // m_Character.
        if (null != m_Character)
            return;

        // Fixed spawn point for the selection model, handed to the factory below.
        Vector3 StartPos = new Vector3(32.9f, 0.1f, 27.9f);

        // 캐릭터 오브젝트 생성
        m_Character = CViewModel.CreateCCharacterModel(Gender, Race, Class, Name, StartPos, HairId);
        if (null == m_Character)
        {
            Debug.Log("Err - CreateModel");
            return;
        }

        // Doubles the model's size on every axis. SetModelScale can later replace this scale.
        m_Character.Unit.SetScale(new Vector3(2.0f, 2.0f, 2.0f), false);

        m_Character.Unit.LookAt(Vector3.back);      // 캐릭터의 방향을 셋팅

        // A LoadModelCnt of 0 plays the looping idle from SetDefAni. Any other value, including
        // the default 1, uses the class-specific selection animation.
        if (0 == LoadModelCnt)
        {
            SetDefAni();
        }
        else
        {
            SetSelectAni(Class);                        // 캐릭터의 Ani 셋팅
        }
    }

    /// <summary>
    /// 케릭터의 모델링 삭제
    /// </summary>
    public void DeleteModel()
    {
        if (m_Character != null)
        {
            // Copied into a CBaseObject local because a ref argument must match DeleteObject's
            // parameter type exactly. The field is nulled below either way.
            CBaseObject Obj = m_Character;
            CViewModel.DeleteObject(ref Obj);
        }

        m_Character = null;

        // Both indices are cleared, so the request methods return false and SelectCharacter()
        // restores 0 until a new index is selected.
        m_SelectCharacterIdx = 0;
        m_LastSelectCharacterIdx = 0;
    }

    /// <summary>
    /// 캐릭터의 회전 값을 셋팅한다
    /// </summary>
    public void SetModelRotation(float X, float Y, float Z)
    {
        // Returns without doing anything when the model has no Unit. The other part and animation
        // setters use the same guard.
        if (m_Character.Unit == null)
            return;

        CBaseModelControl Unit = m_Character.Unit;
        // Unit is a property and cannot be passed by ref, so it is copied to a local first.
        CViewModel.SetModelRotation(ref Unit, X, Y, Z);
    }

    /// <summary>
    /// 캐릭터의 크기를 셋팅한다
    /// </summary>
    public void SetModelScale(Vector3 Scale)
    {
        if (null != m_Character.Unit)
        {
            // Writes localScale directly, replacing the 2x scale set in CreateModel.
            m_Character.Unit.ModelTransform.localScale = Scale;
        }

    }

    /// <summary>
    /// 캐릭터의 파츠 셋팅
    /// </summary>
    public void SetDefaultParts(ECHARACTER_RACE Race, ECHARACTER_CLASS Class, ECHARACTER_GENDER Gender, ushort FaceId, ushort HairId)
    {
        // 모델인지 확인하고
        if (m_Character.Unit == null)
            return;

        // 캐릭터의 모델인지 확인하고 
        CCharacterModelControl pCMC = m_Character.Unit as CCharacterModelControl;

        // The as cast gives null when Unit is some other model type, and that value is passed on
        // unchanged.
        CViewModel.SetDefaultParts(ref pCMC, Race, Class, Gender, FaceId, HairId);
    }

    /// <summary>
    /// 케릭터의 선택창 파츠 셋팅
    /// </summary>
    public void SetSelectEquip(ECHARACTER_RACE Race, ECHARACTER_CLASS Class, ECHARACTER_GENDER Gender, bool Visible = true, Action<CPartsInfo> callback = null)
    {
        // 모델인지 확인하고
        if (m_Character.Unit == null)
            return;

        CCharacterModelControl pCMC = m_Character.Unit as CCharacterModelControl;
        // The optional callback goes straight to CViewModel along with the CPartsInfo it reports.
        CViewModel.SetSelectEquip(ref pCMC, Race, Class, Gender, Visible, callback);
    }

    /// <summary>
    /// 로그인시 캐릭터의 Ani 셋팅
    /// </summary>
    public void SetSelectAni(ECHARACTER_CLASS Class)
    {
        // 모델인지 확인하고
        if (m_Character.Unit == null)
            return;

        // 캐릭터의 모델인지 확인하고 
        CCharacterModelControl pCMC = m_Character.Unit as CCharacterModelControl;

        // Class chooses the animation. CreateModel calls this for any nonzero LoadModelCnt.
        CViewModel.SetSelectAni(ref pCMC, Class);
    }

    public void SetDefAni()
    {
        // 모델인지 확인하고
        if (m_Character.Unit == null)
            return;

        // 캐릭터의 모델인지 확인하고 
        CCharacterModelControl pCMC = m_Character.Unit as CCharacterModelControl;
        // Unlike the other setters, this one checks the cast and skips playback when Unit is not a
        // character model control.
        if (pCMC != null)
        {
            // Plays Idle14 on a loop. This is the animation CreateModel picks when LoadModelCnt is
            // 0.
            pCMC.m_AniContorl.Play(ECommonAnimationID.Idle14, WrapMode.Loop);
        }
    }

    public void SetBaseFaceParts(ECHARACTER_RACE Race, ECHARACTER_CLASS Class, ECHARACTER_GENDER Gender, ushort FaceId)
    {

        if (m_Character.Unit == null)
            return;

        CCharacterModelControl pCMC = m_Character.Unit as CCharacterModelControl;

        // Sets only the face part, while SetDefaultParts takes face and hair together.
        CViewModel.SetBaseFaceParts(ref pCMC, Race, Class, Gender, FaceId);
    }

    public void SetBaseHairParts(ECHARACTER_RACE Race, ECHARACTER_CLASS Class, ECHARACTER_GENDER Gender, ushort HairId)
    {

        if (m_Character.Unit == null)
            return;

        CCharacterModelControl pCMC = m_Character.Unit as CCharacterModelControl;

        CViewModel.SetBaseHairParts(ref pCMC, Race, Class, Gender, HairId);
    }

    public void AddEquipment(UInt16 Id, byte Enhanced)
    {
        // Passes the character object itself rather than its Unit, so no Unit check is made here.
        CViewModel.ItemEquip(m_Character, Id, Enhanced);
    }

    public void AddWing(ushort Grade, ushort CostumeID, bool Async = false)
    {
        CViewModel.AddWing(m_Character, EWING_STATE.EWING_STATE_VISIBLE_ON, Grade, CostumeID, Async);
        // Makes the unit's mesh renderers visible once the wing has been added.
        m_Character.Unit.SetVisibleMeshRenderer(true, false);
    }

    public void ExitSelect()
    {
        // Sets the flag and sends the map-exit request. The teardown itself happens in
        // AnsExitSelect.
        m_bExitSelect = true;
        Global.NetworkMgr.ReqExitMap();
    }

    public void AnsExitSelect()
    {
        // The hero is removed through the object manager, by its type and id, only when one
        // exists.
        if (null != Global.HERO)
        {
            Global.ObjectMgr.DeleteObject(Global.HERO.GetObjectType(), Global.HERO.GetId());
        }

        // 월드맵 창 닫기
        CMapWindow MapWindow = Global.WindowMgr.GetActiveWindow<CMapWindow>(EWINDOW_ID.MapWindow);
        if (null != MapWindow)
        {
            MapWindow.Close(true);
        }

        // 시스템 메세지 창 삭제
        CSystemMsgWindow SystemMsg = Global.WindowMgr.GetActiveWindow<CSystemMsgWindow>(EWINDOW_ID.SystemMsgWindow);
        if (null != SystemMsg)
        {
            SystemMsg.Clear();
        }

        // 퀘스트 초기화
        Global.QuestMgr.Init();

        // 슬롯 초기화
        Global.SlotMgr.Init();

        Global.ChatMgr.Init();

        Global.TerritoryMgr.Init();

        Global.WindowMgr.HideWindowAll();

        // 캐릭터 셀렉으로
        Global.SceneMgr.LoadLevel_Scene((UInt16)EMAP.Select);
    }

    public void ClearDefaultEquipmentAssetBundleData()
    {
        // Both branches unload the same set of default parts. One addresses each part by bundle
        // and asset name through UnloadBundleSet; the other uses only the model file name with
        // UnloadBundle.
        if (Global.AssetBundleMgr.m_AssetBundleSetMode)
        {
            // 몸통
            SCharacterDEF? DefData = Global.DataMgr.GetCharacterDef((UInt16)ECHARACTER_RACE.ECHARACTER_RACE_HUMAN, (UInt16)ECHARACTER_CLASS.ECHARACTER_CLASS_FIGHTER);           
            string BundleName;
            string AssetName;

            Global.DataMgr.GetModelFileAssetSetName(DefData.Value.SelectBodyId, ECHARACTER_GENDER.ECHARACTER_GENDER_MALE, out BundleName, out AssetName);
            Global.AssetBundleMgr.UnloadBundleSet(BundleName, AssetName);

            Global.DataMgr.GetModelFileAssetSetName(DefData.Value.SelectBodyId, ECHARACTER_GENDER.ECHARACTER_GENDER_FEMALE, out BundleName, out AssetName);
            Global.AssetBundleMgr.UnloadBundleSet(BundleName, AssetName);

            // 왼팔
            Global.DataMgr.GetModelFileAssetSetName(DefData.Value.SelectHandId, ECHARACTER_GENDER.ECHARACTER_GENDER_MALE, out BundleName, out AssetName);
            Global.AssetBundleMgr.UnloadBundleSet(BundleName, AssetName);

            Global.DataMgr.GetModelFileAssetSetName(DefData.Value.SelectHandId, ECHARACTER_GENDER.ECHARACTER_GENDER_FEMALE, out BundleName, out AssetName);
            Global.AssetBundleMgr.UnloadBundleSet(BundleName, AssetName);

            // 발 장비
            Global.DataMgr.GetModelFileAssetSetName(DefData.Value.SelectFootId, ECHARACTER_GENDER.ECHARACTER_GENDER_MALE, out BundleName, out AssetName);
            Global.AssetBundleMgr.UnloadBundleSet(BundleName, AssetName);

            Global.DataMgr.GetModelFileAssetSetName(DefData.Value.SelectFootId, ECHARACTER_GENDER.ECHARACTER_GENDER_FEMALE, out BundleName, out AssetName);
            Global.AssetBundleMgr.UnloadBundleSet(BundleName, AssetName);

            // 무기
            Global.DataMgr.GetModelFileAssetSetName(DefData.Value.SelectWeaponId, ECHARACTER_GENDER.ECHARACTER_GENDER_MALE, out BundleName, out AssetName);
            Global.AssetBundleMgr.UnloadBundleSet(BundleName, AssetName);

            // 암살자 무기
            DefData = Global.DataMgr.GetCharacterDef((UInt16)ECHARACTER_RACE.ECHARACTER_RACE_HUMAN, (UInt16)ECHARACTER_CLASS.ECHARACTER_CLASS_MAGICIAN);
            Global.DataMgr.GetModelFileAssetSetName(DefData.Value.SelectWeaponId, ECHARACTER_GENDER.ECHARACTER_GENDER_MALE, out BundleName, out AssetName);
            Global.AssetBundleMgr.UnloadBundleSet(BundleName, AssetName);

            // 궁수 무기
            DefData = Global.DataMgr.GetCharacterDef((UInt16)ECHARACTER_RACE.ECHARACTER_RACE_HUMAN, (UInt16)ECHARACTER_CLASS.ECHARACTER_CLASS_RANGER);
            Global.DataMgr.GetModelFileAssetSetName(DefData.Value.SelectWeaponId, ECHARACTER_GENDER.ECHARACTER_GENDER_MALE, out BundleName, out AssetName);
            Global.AssetBundleMgr.UnloadBundleSet(BundleName, AssetName);
        }
        else
        {
            // 몸통
            SCharacterDEF? DefData = Global.DataMgr.GetCharacterDef((UInt16)ECHARACTER_RACE.ECHARACTER_RACE_HUMAN, (UInt16)ECHARACTER_CLASS.ECHARACTER_CLASS_FIGHTER);
            string BundleName = Global.DataMgr.GetModelFileName(DefData.Value.SelectBodyId, ECHARACTER_GENDER.ECHARACTER_GENDER_MALE);
            Global.AssetBundleMgr.UnloadBundle(BundleName);

            BundleName = Global.DataMgr.GetModelFileName(DefData.Value.SelectBodyId, ECHARACTER_GENDER.ECHARACTER_GENDER_FEMALE);
            Global.AssetBundleMgr.UnloadBundle(BundleName);

            // 왼팔
            BundleName = Global.DataMgr.GetModelFileName(DefData.Value.SelectHandId, ECHARACTER_GENDER.ECHARACTER_GENDER_MALE);
            Global.AssetBundleMgr.UnloadBundle(BundleName);

            BundleName = Global.DataMgr.GetModelFileName(DefData.Value.SelectHandId, ECHARACTER_GENDER.ECHARACTER_GENDER_FEMALE);
            Global.AssetBundleMgr.UnloadBundle(BundleName);

            // 발 장비
            BundleName = Global.DataMgr.GetModelFileName(DefData.Value.SelectFootId, ECHARACTER_GENDER.ECHARACTER_GENDER_MALE);
            Global.AssetBundleMgr.UnloadBundle(BundleName);

            BundleName = Global.DataMgr.GetModelFileName(DefData.Value.SelectFootId, ECHARACTER_GENDER.ECHARACTER_GENDER_FEMALE);
            Global.AssetBundleMgr.UnloadBundle(BundleName);

            // 무기
            BundleName = Global.DataMgr.GetModelFileName(DefData.Value.SelectWeaponId, ECHARACTER_GENDER.ECHARACTER_GENDER_MALE);
            Global.AssetBundleMgr.UnloadBundle(BundleName);

            // 암살자 무기
            DefData = Global.DataMgr.GetCharacterDef((UInt16)ECHARACTER_RACE.ECHARACTER_RACE_HUMAN, (UInt16)ECHARACTER_CLASS.ECHARACTER_CLASS_MAGICIAN);
            BundleName = Global.DataMgr.GetModelFileName(DefData.Value.SelectWeaponId, ECHARACTER_GENDER.ECHARACTER_GENDER_MALE);
            Global.AssetBundleMgr.UnloadBundle(BundleName);

            // 궁수 무기
            DefData = Global.DataMgr.GetCharacterDef((UInt16)ECHARACTER_RACE.ECHARACTER_RACE_HUMAN, (UInt16)ECHARACTER_CLASS.ECHARACTER_CLASS_RANGER);
            BundleName = Global.DataMgr.GetModelFileName(DefData.Value.SelectWeaponId, ECHARACTER_GENDER.ECHARACTER_GENDER_MALE);
            Global.AssetBundleMgr.UnloadBundle(BundleName);
        }
    }

    /// <summary>
    /// 케릭터의 정보를 요청한다
    /// </summary>
    public bool ReqCharacterInfo()
    {
        // Sends only when an index is set, then zeroes it. Example: after SelectCharacter(5), the
        // first call sends 5 and returns true, a second call returns false, and SelectCharacter()
        // makes 5 current again.
        if (0 != m_SelectCharacterIdx)
        {
            Global.NetworkMgr.ReqCharacterInfo(m_SelectCharacterIdx);
            m_SelectCharacterIdx = 0;
            return true;
        }

        return false;
    }

    /// <summary>
    /// 케릭터의 삭제를 요청한다
    /// </summary>
    public bool ReqDeleteCharacter()
    {
        // Follows the same rule as ReqCharacterInfo: the current index is zeroed after sending,
        // while m_LastSelectCharacterIdx is kept.
        if (0 != m_SelectCharacterIdx)
        {
            Global.NetworkMgr.ReqDeleteCharacter( m_SelectCharacterIdx);
            m_SelectCharacterIdx = 0;
            return true;
        }

        return false;
    }

    /// <summary>
    /// 마지막으로 선택된 케릭터를 다시 선택한다
    /// </summary>
    public void SelectCharacter()
    {
        // Restores the last chosen index. This is 0 after DeleteModel or before any selection.
        m_SelectCharacterIdx = m_LastSelectCharacterIdx;
    }

    /// <summary>
    /// 케릭터를 선택한다
    /// </summary>
    public void SelectCharacter(UInt64 SelectCharacterIdx)
    {
        // The chained assignment stores the index in both the current and the last slot.
        m_SelectCharacterIdx = m_LastSelectCharacterIdx = SelectCharacterIdx;
    }
}
