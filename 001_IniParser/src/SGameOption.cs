/*
 * Holds the client's sound, effect, terrain, frame-rate, camera, input and notification options,
 * and loads and saves them through PlayerPrefs. Working values come from stored percentages.
 * ScreenUserCNTPercent gives ScreenUserCNT, and GraphicQualityPercent gives GraphicQualityNumber,
 * which picks FrameRateIdx, which sets Application.targetFrameRate. LoadData sets the quality
 * ceiling and applies the terrain level and quality level to Unity, so it has to run before the
 * Calc methods give non-zero quality. SetAutoGraphicQuality rewrites effect, terrain, frame and
 * user-count options from the quality number unless UserSetting is on. The Priority methods step
 * the user-count percentage by 0.1 inside bounds set by device memory.
 */
using System;
using UnityEngine;

[Serializable]
public struct SGameOption
{
    //Pref
    public enum EPREF_NAME
    {
        /// <summary>
        /// Each member's name, through ToString(), is the PlayerPrefs key, so renaming a member
        /// makes its saved value unreachable. The numeric values are never stored.
        /// </summary>
        AccountType = 0,
        LoginSceneType,
        BGM,
        BGMVolume,
        SE,
        SEVolume,
        SEOtherUser,
        UserSetting,
        Effect,
        EffectOtherUser,
        EffectMonster,
        EffectDamage,
        PostEffect,
        TerrainViewLevel,
        FrameRate,
        ScreenUserCNTPercent,
        InputSystem,
        EnableInputButton,
        GraphicQualityPercent,
        CameraViewIndex,
        GCMRegId,
        UseGCM,
        ViewTimeNetwork,
		AutoQuality,
    }

    /// <summary>
    /// Cap that the user-count percentage is scaled against, e.g. 0.3 gives 15 users. CalcFrameRate
    /// also uses it as the frame rate for index 3.
    /// </summary>
    private const int _MAXScreenUserCnt = 50;
    /// <summary>
    /// These four terrain values are worked out by the TerrainViewLevel setter and SetZoomTerrain,
    /// which then push them to the active terrain.
    /// </summary>
    public float m_TerrainPixelError;
    public float m_TerrainDetailDistance;
    public float m_TerrainDetailDensity;
    public float m_TerrainBaseMapDist;
    /// <summary>
    /// Kept in 0..2 by LoadData and NextCameraView. The TerrainViewLevel setter reads it to choose
    /// the detail distance.
    /// </summary>
    public int CameraViewIndex;
    /// <summary>
    /// Stays null until CameraDefault allocates it.
    /// </summary>
    public SCameraOption[] CameraOptions;
    //배경음악
    public bool BGM;
    public float BGMVolume;
    //사운드
    public bool SE;
    public float SEVolume;
    //타 유저 
    public bool SEOtherUser;
    //유져세팅 적용 
    public bool UserSetting;

    //이펙트효과
    public bool Effect;
    public bool EffectOtherUser;

    //이펙트_몬스터
    public bool EffectMonster;
    //이펙트_데미지
    public bool EffectDamage;

    //포스트 이펙트
    public bool PostEffect;

    /// <summary>
    /// SetDefault writes this directly, which skips the setter, so no terrain is updated there.
    /// </summary>
    private int _TerrainViewLevel;

    /// <summary>
    /// Indexes the 0..4 table in CalcFrameRate. A saved value of -1 means it is derived from the
    /// quality number instead.
    /// </summary>
    public int FrameRateIdx;

    //화면유저수  
    public float ScreenUserCNTPercent;

    //그래픽품질
    public float GraphicQualityPercent;

    //결과적으로 참조할 화면유저수 
    public int ScreenUserCNT;

    /// <summary>
    /// Maps indices 0..4 onto 0..1, e.g. index 2 gives 0.5.
    /// </summary>
    public float FrameRatePercent { get { return FrameRateIdx * 0.25f; } }

    //결과적으로 참조할 그래픽품질 
    public int GraphicQualityNumber;

	//그래픽자동설정여부
	public bool autoQuality{get;set;}

    /// <summary>
    /// Only read in this struct. Terrain level 2 copies them into terrainData, and every other
    /// level writes zero there.
    /// </summary>
    public float BackupWavingGrassSpeed;
    public float BackupWavingGrassStrength;
    public float BackupWavingGrassAmount;

    #region Input

    private EINPUT_SYSTEM m_InputSystem;

    public EINPUT_SYSTEM InputSystem
    {
        get { return m_InputSystem; }
        set { m_InputSystem = value; }
    }

    private bool m_EnableTargetButton;

    public bool EnableTargetButton
    {
        get { return m_EnableTargetButton; }
        set { m_EnableTargetButton = value; }
    }

    private string m_GCMRegID;

    public string GCMRegID
    {
        get { return m_GCMRegID; }
        set { m_GCMRegID = value; }
    }

    private bool m_UseGCM;

    public bool UseGCM
    {
        get { return m_UseGCM; }
        set { m_UseGCM = value; }
    }

    public bool ViewTimeNetwork { get; set; }
    #endregion

    #region Option
    /// <summary>
    /// -1 is the value when nothing is saved and after ClearAccountType.
    /// </summary>
    private EACCOUNT_TYPE m_AccountType;

    public EACCOUNT_TYPE AccountType
    {
        get
        {
            return m_AccountType;
        }
    }

    private ELOGIN_SCENE_TYPE m_LoginSceneType;

    public ELOGIN_SCENE_TYPE LoginSceneType
    {
        get
        {
            return m_LoginSceneType;
        }
    }

    /// <summary>
    /// Zero until LoadData sets it to 3, so CalcGraphicQuality yields 0 before that.
    /// </summary>
    private int _MAXGraphicQuality;

    //스크린 유저 수 퍼센테이지의 따른 스크린 유저 수 계산
    public void CalcScreenUserCNT()
    {
        // Example: 0.8 × 50 = 40 users, and 0.2 gives 10.
        ScreenUserCNT = Mathf.RoundToInt(_MAXScreenUserCnt * ScreenUserCNTPercent);
    }

    //그래픽 품질 넘버의 따른 프레임 레이트 계산
    public void CalcFrameRate()
    {
        // Index 0 and 1 give 30 fps, 2 gives 40, 3 gives 50 and 4 gives 60. Any other index only
        // logs and leaves the current target frame rate as it is.
        switch (FrameRateIdx)
        {
            case 0:
                Application.targetFrameRate = 30;
                break;
            case 1:
                Application.targetFrameRate = 30;
                break;
            case 2:
                Application.targetFrameRate = 40;
                break;
            case 3:
                // Uses the user cap constant as a rate, so this index gives 50 fps. Changing the
                // cap changes this rate too.
                Application.targetFrameRate = _MAXScreenUserCnt;
                break;
            case 4:
                Application.targetFrameRate = 60;
                break;
            default:
                Debug.LogWarning("Out of Range framerate");
                break;
        }
    }
    //그래픽 품질 퍼센테이지의 따른 그래픽 품질 넘버 계산
    public void CalcGraphicQuality()
    {
        // Mathf.RoundToInt sends halves to the even integer, so the default 0.5 × 3 = 1.5 gives
        // quality number 2.
        GraphicQualityNumber = Mathf.RoundToInt(_MAXGraphicQuality * GraphicQualityPercent);
    }

    //맵 상세도 설정
    public int TerrainViewLevel
    {
        get { return _TerrainViewLevel; }
        set
        {
            // The value is stored before the range check, so an invalid level stays stored even
            // though nothing is applied.
            _TerrainViewLevel = value;
            switch (_TerrainViewLevel)
            {
                case 0:
                    m_TerrainPixelError = 130;
                    m_TerrainBaseMapDist = 60;
                    m_TerrainDetailDistance = 0;
                    m_TerrainDetailDensity = 0.0f;
                    break;
                case 1:
                    m_TerrainPixelError = 81;
                    m_TerrainBaseMapDist = 60;
                    m_TerrainDetailDensity = 0.01f;
                    // Reads CameraViewIndex as it is at the moment of assignment. View 1 gives 50,
                    // views 0 and 2 give 60, and any other view logs and keeps the previous
                    // distance.
                    switch (CameraViewIndex)
                    {
                        case 0:
                            m_TerrainDetailDistance = 60;
                            break;
                        case 1:
                            m_TerrainDetailDistance = 50;
                            break;
                        case 2:
                            m_TerrainDetailDistance = 60;
                            break;
                        default:
                            Debug.LogWarning("Out of Range");
                            break;
                    };
                    break;
                case 2:
                    m_TerrainPixelError = 60;
                    m_TerrainBaseMapDist = 60;
                    m_TerrainDetailDensity = 0.05f;
                    switch (CameraViewIndex)
                    {
                        case 0:
                            m_TerrainDetailDistance = 60;
                            break;
                        case 1:
                            m_TerrainDetailDistance = 50;
                            break;
                        case 2:
                            m_TerrainDetailDistance = 60;
                            break;
                        default:
                            Debug.LogWarning("Out of Range");
                            break;
                    };
                    break;
                default:
                    Debug.Log("Out of Range terrain");
                    // Returns before touching the terrain, so an invalid level changes no terrain
                    // settings.
                    return;
            }

            // With no active terrain the values are only cached. SetZoomTerrain can push them
            // later.
            Terrain terrain = Terrain.activeTerrain;

            if (null != terrain)
            {
                terrain.heightmapPixelError = m_TerrainPixelError;
                terrain.basemapDistance = m_TerrainBaseMapDist;
                terrain.detailObjectDistance = m_TerrainDetailDistance;
                terrain.detailObjectDensity = m_TerrainDetailDensity;

                // Only the top level restores waving grass from the backup fields. Lower levels
                // zero the motion.
                if (_TerrainViewLevel == 2)
                {
                    terrain.terrainData.wavingGrassSpeed = BackupWavingGrassSpeed;
                    terrain.terrainData.wavingGrassStrength = BackupWavingGrassStrength;
                    terrain.terrainData.wavingGrassAmount = BackupWavingGrassAmount;
                }
                else
                {
                    terrain.terrainData.wavingGrassSpeed = 0;
                    terrain.terrainData.wavingGrassStrength = 0;
                    terrain.terrainData.wavingGrassAmount = 0;
                }
            }
        }
    }

    /// <summary>
    /// Reapplies the current terrain level like the setter does, except that levels 1 and 2 always
    /// use a detail distance of 60 whatever the camera view. Unlike the setter, it warns when no
    /// terrain is active.
    /// </summary>
    public void SetZoomTerrain()
    {
        switch (_TerrainViewLevel)
        {
            case 0:
                m_TerrainPixelError = 130;
                m_TerrainBaseMapDist = 60;
                m_TerrainDetailDistance = 0;
                m_TerrainDetailDensity = 0.0f;
                break;
            case 1:
                m_TerrainPixelError = 81;
                m_TerrainBaseMapDist = 60;
                m_TerrainDetailDistance = 60;
                m_TerrainDetailDensity = 0.01f;
                break;
            case 2:
                m_TerrainPixelError = 60;
                m_TerrainBaseMapDist = 60;
                m_TerrainDetailDistance = 60;
                m_TerrainDetailDensity = 0.05f;
                break;

            default:
                Debug.Log("Out of Range setzoomterain");
                return;
        }

        Terrain terrain = Terrain.activeTerrain;

        if (null != terrain)
        {
            terrain.heightmapPixelError = m_TerrainPixelError;
            terrain.basemapDistance = m_TerrainBaseMapDist;
            terrain.detailObjectDistance = m_TerrainDetailDistance;
            terrain.detailObjectDensity = m_TerrainDetailDensity;

            if (_TerrainViewLevel == 2)
            {
                terrain.terrainData.wavingGrassSpeed = BackupWavingGrassSpeed;
                terrain.terrainData.wavingGrassStrength = BackupWavingGrassStrength;
                terrain.terrainData.wavingGrassAmount = BackupWavingGrassAmount;
            }
            else
            {
                terrain.terrainData.wavingGrassSpeed = 0;
                terrain.terrainData.wavingGrassStrength = 0;
                terrain.terrainData.wavingGrassAmount = 0;
            }
        }
        else
        {
            Debug.LogWarning("Terrain == null");
        }
    }

    public int MAXScreenUserCnt { get { return _MAXScreenUserCnt; } }

    public int MAXGraphicQuality { get { return _MAXGraphicQuality; } }

    /// <summary>
    /// Resets options to device-based defaults in memory without saving them. Clearing
    /// m_DeviceMemoryLevel makes DevieMemoryLevel measure RAM again. The terrain fields set here
    /// are not pushed to Unity.
    /// </summary>
    public void SetDefault()
    {
        m_DeviceMemoryLevel = EDEVICE_MEMORY_LEVEL.None;

        m_TerrainPixelError = 30;
        m_TerrainDetailDistance = 60;
        m_TerrainBaseMapDist = 50;
        m_TerrainDetailDensity = 0.1f;

        // SE
        BGM = true;
        SE = true;
        SEOtherUser = true;
        BGMVolume = 0.8f;
        SEVolume = 1.0f;

        UserSetting = false;

        Effect = true;
        EffectOtherUser = true;
        EffectMonster = true;
        EffectDamage = true;
        PostEffect = true;

        _TerrainViewLevel = 1;

        // Starting user share by memory: Low 0.2 (10 users), Normal 0.3 (15), High and others 0.5
        // (25).
        switch (DevieMemoryLevel)
        {
            case EDEVICE_MEMORY_LEVEL.Low:
                ScreenUserCNTPercent = 0.2f;
                break;
            case EDEVICE_MEMORY_LEVEL.Normal:
                ScreenUserCNTPercent = 0.3f;
                break;
            case EDEVICE_MEMORY_LEVEL.High:
                ScreenUserCNTPercent = 0.5f;
                break;
            default:
                ScreenUserCNTPercent = 0.5f;
                break;
        }

        CalcScreenUserCNT();

        m_EnableTargetButton = true;
        m_InputSystem = EINPUT_SYSTEM.Joystick;
        float GraphicQualityPercent_d = 0;

        // All four branches give 0.5, so memory level does not change this default.
        switch (DevieMemoryLevel)
        {
            case EDEVICE_MEMORY_LEVEL.Low:
                GraphicQualityPercent_d = 0.5f;
                break;
            case EDEVICE_MEMORY_LEVEL.Normal:
                GraphicQualityPercent_d = 0.5f;
                break;
            case EDEVICE_MEMORY_LEVEL.High:
                GraphicQualityPercent_d = 0.5f;
                break;
            default:
                GraphicQualityPercent_d = 0.5f;
                break;
        }
        // A previously saved percentage takes precedence over the default even while resetting.
        GraphicQualityPercent = PlayerPrefs.GetFloat(EPREF_NAME.GraphicQualityPercent.ToString(), GraphicQualityPercent_d);
        
        // Devices with 1024 MB or less are held at quality 0.
        if(!IsSystemMemory1G && GraphicQualityPercent > 0)
        {
            GraphicQualityPercent = 0;
        }
        
        // Relies on _MAXGraphicQuality from an earlier LoadData. Without it the number is 0 and
        // the frame index falls to 1.
        CalcGraphicQuality();

        // Quality number n picks frame index n + 1. Example: number 2 gives index 3, which is 50
        // fps.
        switch (GraphicQualityNumber)
        {
            case 0:
                FrameRateIdx = 1;
                break;
            case 1:
                FrameRateIdx = 2;
                break;
            case 2:
                FrameRateIdx = 3;
                break;
            case 3:
                FrameRateIdx = 4;
                break;
            default:
                FrameRateIdx = 1;
                Debug.LogWarning("out of Range GQN");
                break;
        }
        CalcFrameRate();

        autoQuality	= true;
    }


    /// <summary>
    /// Restores every option from PlayerPrefs and applies the terrain level, quality level and
    /// frame rate at once. For the booleans, only a stored 1 reads as true, and any other value
    /// reads as false.
    /// </summary>
    public void LoadData()
    {
        m_AccountType = (EACCOUNT_TYPE)PlayerPrefs.GetInt(EPREF_NAME.AccountType.ToString(), -1);
        m_LoginSceneType = (ELOGIN_SCENE_TYPE)PlayerPrefs.GetInt(EPREF_NAME.LoginSceneType.ToString(), 0);

        // Has to be set before CalcGraphicQuality below, which scales by it.
        _MAXGraphicQuality = 3;

        // BGM 수치로 갱신해주기
        BGMVolume = PlayerPrefs.GetFloat(EPREF_NAME.BGMVolume.ToString(), 0.8f);
        int i = PlayerPrefs.GetInt(EPREF_NAME.BGM.ToString(), 1);

        if (1 == i)
        {
            BGM = true;
        }
        else
        {
            BGM = false;
        }

        SEVolume = PlayerPrefs.GetFloat(EPREF_NAME.SEVolume.ToString(), 1.0f);
        i = PlayerPrefs.GetInt(EPREF_NAME.SE.ToString(), 1);

        if (1 == i)
        {
            SE = true;
        }
        else
        {
            SE = false;
        }

        i = PlayerPrefs.GetInt(EPREF_NAME.SEOtherUser.ToString(), 1);

        if (1 == i)
        {
            SEOtherUser = true;
        }
        else
        {
            SEOtherUser = false;
        }

        i = PlayerPrefs.GetInt(EPREF_NAME.UserSetting.ToString(), 0);

        if (1 == i)
        {
            UserSetting = true;
        }
        else
        {
            UserSetting = false;
        }

        i = PlayerPrefs.GetInt(EPREF_NAME.Effect.ToString(), 1);
        if (1 == i)
        {
            Effect = true;
        }
        else
        {
            Effect = false;
        }

        i = PlayerPrefs.GetInt(EPREF_NAME.EffectOtherUser.ToString(), 1);

        if (1 == i)
        {
            EffectOtherUser = true;
        }
        else
        {
            EffectOtherUser = false;
        }

        i = PlayerPrefs.GetInt(EPREF_NAME.EffectMonster.ToString(), 1);

        if (1 == i)
        {
            EffectMonster = true;
        }
        else
        {
            EffectMonster = false;
        }

        i = PlayerPrefs.GetInt(EPREF_NAME.EffectDamage.ToString(), 1);

        if (1 == i)
        {
            EffectDamage = true;
        }
        else
        {
            EffectDamage = false;
        }

        i = PlayerPrefs.GetInt(EPREF_NAME.PostEffect.ToString(), 1);

        if (1 == i)
        {
            PostEffect = true;
        }
        else
        {
            PostEffect = false;
        }

        // Goes through the setter, so the active terrain is updated right away, using the
        // CameraViewIndex held before it is read from prefs further down.
        TerrainViewLevel = PlayerPrefs.GetInt(EPREF_NAME.TerrainViewLevel.ToString(), 1);

        // The default here is 0.8 (40 users), which is higher than the SetDefault values.
        ScreenUserCNTPercent = PlayerPrefs.GetFloat(EPREF_NAME.ScreenUserCNTPercent.ToString(), 0.8f);
        CalcScreenUserCNT();

        float GraphicQualityPercent_d = 0;

        switch (DevieMemoryLevel)
        {
            case EDEVICE_MEMORY_LEVEL.Low:
                GraphicQualityPercent_d = 0.5f;
                break;
            case EDEVICE_MEMORY_LEVEL.Normal:
                GraphicQualityPercent_d = 0.5f;
                break;
            case EDEVICE_MEMORY_LEVEL.High:
                GraphicQualityPercent_d = 0.5f;
                break;
            default:
                GraphicQualityPercent_d = 0.5f;
                break;
        }

		GraphicQualityPercent = PlayerPrefs.GetFloat(EPREF_NAME.GraphicQualityPercent.ToString(), GraphicQualityPercent_d);
        if(!IsSystemMemory1G && GraphicQualityPercent > 0)
        {
            GraphicQualityPercent = 0;
        }

        CalcGraphicQuality();

        // The false argument tells Unity not to apply its expensive quality changes at this point.
        QualitySettings.SetQualityLevel(GraphicQualityNumber, false);

        // -1 marks "never saved", and the index is then derived from the quality number.
        FrameRateIdx = PlayerPrefs.GetInt(EPREF_NAME.FrameRate.ToString(), -1);

        if (FrameRateIdx == -1)
        {
            switch (GraphicQualityNumber)
            {
                case 0:
                    FrameRateIdx = 1;
                    break;
                case 1:
                    FrameRateIdx = 2;
                    break;
                case 2:
                    FrameRateIdx = 3;
                    break;
                case 3:
                    FrameRateIdx = 4;
                    break;
                default:
                    FrameRateIdx = 1;
                    Debug.LogWarning("out of Range GQN");
                    break;
            }
        }
        CalcFrameRate();

		//자동셋팅에서 저장한 값에 따른 초기화
		if(1==PlayerPrefs.GetInt(EPREF_NAME.AutoQuality.ToString(), 1))
		{
			autoQuality	= true;
		}
		else
		{
			autoQuality	= false;
		}

        CameraViewIndex = PlayerPrefs.GetInt(EPREF_NAME.CameraViewIndex.ToString(), 0);

        // Stored views of 3 or more wrap to view 0.
        if (CameraViewIndex >= 3)
        {
            CameraViewIndex = 0;
        }

        // The stored int is cast without a range check.
        m_InputSystem = (EINPUT_SYSTEM)PlayerPrefs.GetInt(EPREF_NAME.InputSystem.ToString(), 0);

        i = PlayerPrefs.GetInt(EPREF_NAME.EnableInputButton.ToString(), 1);

        if (1 == i)
        {
            m_EnableTargetButton = true;
        }
        else
        {
            m_EnableTargetButton = false;
        }

        // With no saved id the result is null.
        m_GCMRegID = PlayerPrefs.GetString(EPREF_NAME.GCMRegId.ToString(), null);

        i = PlayerPrefs.GetInt(EPREF_NAME.UseGCM.ToString(), (int)1);
        if (1 == i)
        {
            m_UseGCM = true;
        }
        else
        {
            m_UseGCM = false;
        }

        i = PlayerPrefs.GetInt(EPREF_NAME.ViewTimeNetwork.ToString(), (int)1);
        if (1 == i)
        {
            ViewTimeNetwork = true;
        }
        else
        {
            ViewTimeNetwork = false;
        }
    }

    // 디바이스의 Ram 용량을 체크해서 1G 보다 높거나 낮은 값을 서로 다르게 세팅한다
    public bool IsSystemMemory1G
    {
        // systemMemorySize is in megabytes, so exactly 1024 returns false. Only more than 1 GB
        // counts.
        get
        {
            if (SystemInfo.systemMemorySize > (1 * 1024))
            {
                return true;
            }

            return false;
        }
    }


    /// <summary>
    /// None means "not measured yet". The property below fills it in on first read.
    /// </summary>
    EDEVICE_MEMORY_LEVEL m_DeviceMemoryLevel;

    public EDEVICE_MEMORY_LEVEL DevieMemoryLevel
    {
        get
        {
            // Computed once and cached. Example: 1536 MB is Normal, and 3072 MB is High.
            if (m_DeviceMemoryLevel == EDEVICE_MEMORY_LEVEL.None)
            {
                if (SystemInfo.systemMemorySize <= (1 * 1024))
                {
                    m_DeviceMemoryLevel = EDEVICE_MEMORY_LEVEL.Low;
                }
                else if (SystemInfo.systemMemorySize <= (2 * 1024))
                {
                    m_DeviceMemoryLevel = EDEVICE_MEMORY_LEVEL.Normal;
                }
                else
                {
                    m_DeviceMemoryLevel = EDEVICE_MEMORY_LEVEL.High;
                }
            }

            return m_DeviceMemoryLevel;
        }
    }

    #endregion

    #region Setter
    /// <summary>
    /// Clears user info elsewhere, then stores -1 as the account type.
    /// </summary>
    public void ClearAccountType(bool Save)
    {
        CAccountManager.ClearUserInfo();
        SaveDataAccountType((EACCOUNT_TYPE)(-1), Save);
    }

    /// <summary>
    /// Always writes the key. Save only controls whether PlayerPrefs is flushed now.
    /// </summary>
    public void SaveDataAccountType(EACCOUNT_TYPE type, bool Save = true)
    {
        m_AccountType = type;
        PlayerPrefs.SetInt(EPREF_NAME.AccountType.ToString(), (int)m_AccountType);

        if (true == Save)
        {
            PlayerPrefs.Save();
        }
    }

    public void SaveDataLoginSceneType(ELOGIN_SCENE_TYPE type, bool Save = true)
    {
        m_LoginSceneType = type;

        // Unlike the other setters, the key is written only when Save is true. Otherwise the
        // change lives in memory only.
        if (true == Save)
        {
            PlayerPrefs.SetInt(EPREF_NAME.LoginSceneType.ToString(), (int)m_LoginSceneType);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Does not flush, so the values reach disk at the next PlayerPrefs.Save.
    /// </summary>
    public void SaveDataInput()
    {
        PlayerPrefs.SetInt(EPREF_NAME.InputSystem.ToString(), (int)m_InputSystem);
        PlayerPrefs.SetInt(EPREF_NAME.EnableInputButton.ToString(), m_EnableTargetButton ? 1 : 0);
    }

    public void SaveDataUseGCM(bool Use, bool Save = true)
    {
        m_UseGCM = Use;
        PlayerPrefs.SetInt(EPREF_NAME.UseGCM.ToString(), (int)(m_UseGCM ? 1 : 0));

        if (true == Save)
        {
            PlayerPrefs.Save();
        }
    }

    public void SaveDataUseGCMRegID(string RegID, bool Save = true)
    {
        m_GCMRegID = RegID;
        PlayerPrefs.SetString(EPREF_NAME.GCMRegId.ToString(), m_GCMRegID);
        if (true == Save)
        {
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Returns true only for a non-empty id that differs from the stored one. Null or empty ids
    /// never count as changed.
    /// </summary>
    public bool IsChangeGCMData(string CurGCMRegID)
    {
        if (true == string.IsNullOrEmpty(CurGCMRegID))
            return false;
        if (m_GCMRegID == CurGCMRegID)
            return false;

        return true;
    }

    public void SaveViewTimeNetwork(bool Save = true)
    {
        PlayerPrefs.SetInt(EPREF_NAME.ViewTimeNetwork.ToString(), ViewTimeNetwork ? 1 : 0);

        if (true == Save)
        {
            PlayerPrefs.Save();
        }
    }
    
	public void SaveAutoQuality(bool Save=true)
    {
        PlayerPrefs.SetInt(EPREF_NAME.AutoQuality.ToString(), autoQuality ? 1 : 0);

        if (true == Save)
        {
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Persists the display, sound and quality options and flushes. Account, login scene, camera
    /// view, input, GCM and ViewTimeNetwork values have their own save methods and are not written
    /// here.
    /// </summary>
    public void SaveData()
    {
        // Runs before any key is written.
        Global.GameMgr.SaveBackupGameOption();

        //화면 유저수
        PlayerPrefs.SetFloat(EPREF_NAME.ScreenUserCNTPercent.ToString(), ScreenUserCNTPercent);

        // BGM
        PlayerPrefs.SetFloat(EPREF_NAME.BGMVolume.ToString(), BGMVolume);
        PlayerPrefs.SetInt(EPREF_NAME.BGM.ToString(), BGM ? 1 : 0);

        // SE
        PlayerPrefs.SetFloat(EPREF_NAME.SEVolume.ToString(), SEVolume);
        PlayerPrefs.SetInt(EPREF_NAME.SE.ToString(), SE ? 1 : 0);
        PlayerPrefs.SetInt(EPREF_NAME.SEOtherUser.ToString(), SEOtherUser ? 1 : 0);

        // 유저 세팅 적용
        PlayerPrefs.SetInt(EPREF_NAME.UserSetting.ToString(), UserSetting ? 1 : 0);

        // 유저이펙트 
        PlayerPrefs.SetInt(EPREF_NAME.Effect.ToString(), Effect ? 1 : 0);
        PlayerPrefs.SetInt(EPREF_NAME.EffectOtherUser.ToString(), EffectOtherUser ? 1 : 0);
        // 몬스터이펙트
        PlayerPrefs.SetInt(EPREF_NAME.EffectMonster.ToString(), EffectMonster ? 1 : 0);
        // 데미지이펙트
        PlayerPrefs.SetInt(EPREF_NAME.EffectDamage.ToString(), EffectDamage ? 1 : 0);
        // 후보처리 효과 활성
        PlayerPrefs.SetInt(EPREF_NAME.PostEffect.ToString(), PostEffect ? 1 : 0);

        PlayerPrefs.SetInt(EPREF_NAME.TerrainViewLevel.ToString(), _TerrainViewLevel);
 
        //게임프레임
        PlayerPrefs.SetInt(EPREF_NAME.FrameRate.ToString(), FrameRateIdx);

		//자동설정버튼
		PlayerPrefs.SetInt(EPREF_NAME.AutoQuality.ToString(), autoQuality? 1: 0);

        //화면유저수, 그래픽 품질
        PlayerPrefs.SetFloat(EPREF_NAME.ScreenUserCNTPercent.ToString(), ScreenUserCNTPercent);
        PlayerPrefs.SetFloat(EPREF_NAME.GraphicQualityPercent.ToString(), GraphicQualityPercent);

        PlayerPrefs.Save();
    }
    #endregion

    #region Globalsetting

    public void CheckSystem()
    {
        // BGM
        if (false == BGM)
        {
            // Only the off state is pushed to the sound system. When BGM or SE is true, IsBGM and
            // IsSE are left as they were, while both volumes are always copied.
            Global.SoundAction.IsBGM = BGM;
            Global.SoundAction.StopBGM();
        }

        // SE
        if (false == SE)
        {
            Global.SoundAction.IsSE = SE;
        }
        Global.SoundAction.BGMVolume = BGMVolume;
        Global.SoundAction.SEVolume = SEVolume;
    }

	/// <summary>
	/// Builds four fixed camera presets. NextCameraView and LoadData only cycle through entries
	/// 0..2.
	/// </summary>
	public void CameraDefault()
	{
		//카메라 세팅
		CameraOptions = new SCameraOption[4];

		CameraOptions[1].Near = 9f;
		CameraOptions[1].Far = 52f;
		CameraOptions[1].FollowDist = 18.2f;
		CameraOptions[1].FollowHeight = 16.8f;
		CameraOptions[1].FollowRot = 41;
		CameraOptions[1].FOV = 30;

		CameraOptions[0].Near = 12f;
		CameraOptions[0].Far = 60f;
		CameraOptions[0].FollowDist = 24f;
		CameraOptions[0].FollowHeight = 22;
		CameraOptions[0].FollowRot = 41;
		CameraOptions[0].FOV = 30;

		CameraOptions[2].Near = 5f;
		CameraOptions[2].Far = 100f;
		CameraOptions[2].FollowDist = 18f;
		CameraOptions[2].FollowHeight = 9;
		CameraOptions[2].FollowRot = 21;
		CameraOptions[2].FOV = 29;

		CameraOptions[3].Near = 0.1f;
		CameraOptions[3].Far = 100f;
		CameraOptions[3].FollowDist = 10f;
		CameraOptions[3].FollowHeight = 3.4f;
		CameraOptions[3].FollowRot = 10;
		CameraOptions[3].FOV = 29;
	}

	public int NextCameraView()
	{
	    // Cycles 0, 1, 2, 0. The key is written without a flush, and the terrain detail distance
	    // is not recomputed.
	    CameraViewIndex++;

	    if (CameraViewIndex >= 3)
	    {
	        CameraViewIndex = 0;
	    }

	    PlayerPrefs.SetInt(EPREF_NAME.CameraViewIndex.ToString(), CameraViewIndex);

	    return CameraViewIndex;
	}
	#endregion

	//유저 세팅
	public void SetUserSetting(bool enable)
	{
		// When true, SetAutoGraphicQuality leaves every option untouched.
		UserSetting = enable;
	}

//세팅셋에 저장되는 값들
//SEOtherUser
//Effect
//EffectOtherUser
//EffectMonster
//EffectDamage
//PostEffect
//TerrainViewLevel
//FrameRate
//ScreenUserCNTPercent

	public void SetAutoGraphicQuality()
	{
		// Manual settings win over the presets.
		if (UserSetting){
		return;
		}

		//사용자 임의 조정치가 아닐때,
		switch (GraphicQualityNumber) {
		
		// Lowest preset: other-user effects and post effects off, terrain 0, 30 fps, and 20% of
		// the cap, which is 10 users.
		case 0:
		{
			Effect					= true;		//true
			EffectOtherUser			= false; 	//false
			EffectMonster			= true;
			EffectDamage			= true;
			PostEffect				= false; 	//false
			// Assigned through the setter, so each preset also updates the active terrain.
			TerrainViewLevel		= 0;		//0
			FrameRateIdx			= 1;
			CalcFrameRate();
			ScreenUserCNTPercent	= 0.2f;		//Screen Limit 20%
		    CalcScreenUserCNT();
		}
		break;
		
		case 1:
		{
			Effect					= true;
			EffectOtherUser			= true;		//true
			EffectMonster			= true;
			EffectDamage			= true;
			PostEffect				= false;	//false
			// Terrain 1 and 40 fps. The user share follows memory: Normal 0.3, High 0.5, anything
			// else 0.2.
			TerrainViewLevel		= 1;		//1
			FrameRateIdx			= 2;

			CalcFrameRate();

			switch (DevieMemoryLevel)
			{
                case EDEVICE_MEMORY_LEVEL.Normal:
                    ScreenUserCNTPercent = 0.3f;
                    break;
                case EDEVICE_MEMORY_LEVEL.High:
                    ScreenUserCNTPercent = 0.5f;
                    break;
                default:
                    ScreenUserCNTPercent = 0.2f;
                    break;
			}
			CalcScreenUserCNT();
		}
		break;

		case 2:
		{
			Effect					= true;
			EffectOtherUser			= true;		//true
			EffectMonster			= true;
			EffectDamage			= true;
			PostEffect				= true; 	//true
			// Post effects on, terrain 1 and 50 fps. Users are 0.5 for Normal, 0.8 for High,
			// otherwise 0.2.
			TerrainViewLevel		= 1;		//1
			FrameRateIdx			= 3;

			CalcFrameRate();

			switch (DevieMemoryLevel)
			{
                case EDEVICE_MEMORY_LEVEL.Normal:
                    ScreenUserCNTPercent = 0.5f;
                    break;
                case EDEVICE_MEMORY_LEVEL.High:
                    ScreenUserCNTPercent = 0.8f;
                    break;
                default:
					ScreenUserCNTPercent = 0.2f;
					break;
			}
			CalcScreenUserCNT();
		}
		break;

		case 3:
		{
			Effect					= true;
			EffectOtherUser			= true;		//true
			EffectMonster			= true;
			EffectDamage			= true;
			PostEffect				= true;		//true
			// Highest preset: terrain 2 with waving grass, and 60 fps. On a High device 1.0 gives
			// all 50 users.
			TerrainViewLevel		= 2;		//2
			FrameRateIdx			= 4;		//FPS Index = 4

			CalcFrameRate();

			switch (DevieMemoryLevel)
			{
                case EDEVICE_MEMORY_LEVEL.Normal:
                    ScreenUserCNTPercent = 0.8f;
                    break;
                case EDEVICE_MEMORY_LEVEL.High:
                    ScreenUserCNTPercent = 1.0f;
                    break;
                default:
					ScreenUserCNTPercent = 0.2f;
					break;
			}
			CalcScreenUserCNT();

		}
		break;
		};
		
		// Quality numbers outside 0..3 match no case and change nothing. Nothing is saved here, so
		// SaveData has to follow for the preset to persist.
		return ;
	}
	#region glolbal
	/// <summary>
	/// Scores the current options: 3 for each of six flags that is on, plus terrain level + 1.
	/// Example: all flags on at level 2 gives 18 + 3 = 21, and all off at level 0 gives 1.
	/// </summary>
	private int GetQualityPoint()
	{
		int Point = 0;

		Point += SEOtherUser	? 3 : 0; 
		Point += EffectOtherUser? 3 : 0;
		Point += EffectMonster	? 3 : 0;
		Point += Effect			? 3 : 0;
		Point += EffectDamage	? 3 : 0;
		Point += (TerrainViewLevel + 1); 
		Point += PostEffect		? 3 : 0;

		return Point;
	}

	/// <summary>
	/// The minimum user count for each memory tier equals the SetDefault starting shares: 0.2, 0.3
	/// and 0.5 of 50. Only a level outside the three named tiers reaches the 0 branch.
	/// </summary>
	public int DeviceScreenUserCNTMin
	{
		get
		{
			//Low	: 10
			//Normal: 15
			//High	: 25
			switch (DevieMemoryLevel)
			{
				case EDEVICE_MEMORY_LEVEL.Low:
					return Mathf.RoundToInt(10);
			case EDEVICE_MEMORY_LEVEL.Normal:
					return Mathf.RoundToInt(15.000001f);
			case EDEVICE_MEMORY_LEVEL.High:
					return Mathf.RoundToInt(25);
				default:
					return 0;
			};
		}
	}

	/// <summary>
	/// Returns true once the share sits at the 0.1 floor, so callers know it cannot drop further.
	/// </summary>
	public bool PriorityScreenUserCNTDown() // 더 이상 줄어들 수 없으면 True 반환
	{
		ScreenUserCNTPercent -= 0.1f;

		// 0.1보다 낮아질 수 없다.
		if (ScreenUserCNTPercent <= 0.1f)
		{
		// Pinning to the exact 0.1f literal is what lets the equality test below succeed. Example:
		// 0.15 - 0.1 is pinned to 0.1, which gives 5 users and returns true.
		ScreenUserCNTPercent = 0.1f;
		}

		CalcScreenUserCNT();
		
		// 0.1 이하로 내려가면 Low GQP로 내려갈 수 없기에 알려준다.
		if (ScreenUserCNTPercent == 0.1f)
		{
			return true;
		}

		return false;
	}

	public bool PriorityScreenUserCNTUp() // 더 이상 올라갈 수 없으면 True 반환
	{
		// Caps the share at the tier's starting value: Low 0.2, Normal 0.3, High 0.5. A share
		// already above the cap, such as 0.8 on High after a preset, is pulled down to 0.5.
		ScreenUserCNTPercent += 0.1f;

		switch (DevieMemoryLevel)

		{
            case EDEVICE_MEMORY_LEVEL.Low:
                if (ScreenUserCNTPercent >= 0.2f)
                {
                    ScreenUserCNTPercent = 0.2f;
                }
                CalcScreenUserCNT();
                if (ScreenUserCNTPercent == 0.2f)
                {
                    return true;
                }
                break;
            case EDEVICE_MEMORY_LEVEL.Normal:
                if (ScreenUserCNTPercent >= 0.3f)
                {
                    ScreenUserCNTPercent = 0.3f;
                }
                CalcScreenUserCNT();
                // Example: Normal at 0.25 steps to 0.35, is capped to 0.3, gives 15 users, and
                // returns true.
                if (ScreenUserCNTPercent == 0.3f)
                {
                    return true;
                }
                break;
            case EDEVICE_MEMORY_LEVEL.High:
                if (ScreenUserCNTPercent >= 0.5f)
                {
                    ScreenUserCNTPercent = 0.5f;
                }
                CalcScreenUserCNT();
                if (ScreenUserCNTPercent == 0.5f)
                {
                    return true;
                }
                break;
        }

		// Also reached for any level outside the three named tiers, which adds 0.1 without
		// recalculating ScreenUserCNT.
		return false;
	}
	#endregion
}
