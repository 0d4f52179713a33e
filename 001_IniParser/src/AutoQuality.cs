/*
 * Watches the frame rate and steps rendering load down or up. A coroutine started by SetStart and
 * stopped by SetPause samples FPS every half second. Every fifth sample it averages them, buckets
 * the average into a five-entry window of frame-rate states, and lets Analysis choose to lower
 * quality, raise it, or record no change. PriorityQuality applies each change by walking a ladder:
 * on-screen user count, then the effect pool hard limit, then pool limits. Each decision joins a
 * five-entry history, and a down-up-down swing in that history puts Analysis into a blocked mode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class AutoQuality : MonoBehaviour {

	const int FrameMax = 5;

	// 스크린 유저 -> 이펙트 풀 하드 리밋 -> 이펙트 풀 new 하드 리밋01 -> new 하드 리밋 02
	enum EPRIORITY_STEP
	{
		/// <summary>
		/// Lowering walks ScreenUser, EffectPoolSetHardLimit, EffectPool, End; raising walks back,
		/// and reaching None means the screen user count has been fully raised again.
		/// </summary>
		None,
		ScreenUser,
		EffectPoolSetHardLimit,
		EffectPool,
		End,
	}

	int CheckCnt = 0;
	public int FramesPerSec { get; protected set; }
	public int AverageFPS{ get; set; }
	int[] FrameRates = new int[FrameMax];

	const int m_rgMaxFRS = 5;
	/// <summary>
	/// Rolling window of frame-rate states stored as ints, newest last, capped at five by AddFRS;
	/// every comparison below uses the enum's numeric order.
	/// </summary>
	List< int > m_rgFRS = new List< int >( m_rgMaxFRS );

	enum EQUALITY_CHANGE_STATE
	{
		None,
		QualityUp,
		QualityDown,
	};

	List<EQUALITY_CHANGE_STATE> m_ListHistoryChangeState = new List<EQUALITY_CHANGE_STATE>(m_rgMaxFRS);

	EQUALITY_CHANGE_STATE m_eQualityChangeState;

	/// <summary>
	/// Set after a down-up-down swing; while set, Analysis counts over the whole window instead of
	/// the newest run.
	/// </summary>
	bool m_bBlockChangeOption;

	EPRIORITY_STEP CurPriorityStep = EPRIORITY_STEP.ScreenUser;

	int m_SkillEffectHardLimitCnt = 0;

	void Awake()
    {
        // Only the first instance is registered globally; any later one still survives scene
        // loads.
        if(Global.autoQuality == null)
            Global.autoQuality = this;

        DontDestroyOnLoad(this);
    }

    void Start()
    {
        if(!Global.GameMgr.m_Option.autoQuality)
            enabled = false;
    }
	
	public void SetPause()
	{
        // Stopping by name only halts coroutines started with the same string, so SetStart must
        // keep passing the name.
        StopCoroutine("Co_FPS");
	}

	public void SetStart()
	{
        StartCoroutine("Co_FPS");
	}

	IEnumerator Co_FPS()
    {
        WaitForSeconds wait = new WaitForSeconds(0.5f); 
        
        while(true)
        {
			int lastFrameCount = Time.frameCount;
			float lastTime = Time.realtimeSinceStartup;
            yield return wait;

			float timeSpan = Time.realtimeSinceStartup - lastTime;
			int frameCount = Time.frameCount-lastFrameCount;
					
			// Example: 16 frames over 0.52 real seconds gives 30.77, which rounds to 31.
			FrameRates[CheckCnt++] = FramesPerSec = Mathf.RoundToInt(frameCount/timeSpan);

			if(CheckCnt >= FrameMax)
			{	
				CheckCnt = 0;
						
				int TotalFPS = 0;
						for(int i=0; i < FrameMax; i++)
				{
					TotalFPS += FrameRates[i];
				}
						
				// Integer division truncates: samples 30, 31, 29, 30, 32 sum to 152 and average to
				// 30.
				AverageFPS = TotalFPS/FrameMax;
				
				SetAutoQuality();
			}

        }
    }


    public List<int> GetFRPs()
    {
        return m_rgFRS;
    }

    void AddFRS(EFRAME_RATE_STATE State)
    {
        if(m_rgFRS.Count >= m_rgMaxFRS)
            m_rgFRS.RemoveAt(0);
        
		m_rgFRS.Add((int)State);
    }

    /// <summary>
    /// Reports the second-newest state, not the newest; with one entry it reports that one, and
    /// with none it falls back to Bad_21_25.
    /// </summary>
    public int FrameRateState
    {
        get
        {
            if(m_rgFRS.Count == 0)
                return (int)EFRAME_RATE_STATE.Bad_21_25;
            else if(m_rgFRS.Count == 1)
                return m_rgFRS[m_rgFRS.Count-1];

            return m_rgFRS[m_rgFRS.Count-2];
        }
    }
    # region common method
	protected void SetFrameRateState(EFRAME_RATE_STATE State)
    {
        AddFRS(State);
    }

    /// <summary>
    /// Counts the newest entries in a row that fall on one side of the threshold and stops at the
    /// first that does not. Example: threshold 2 and window 3, 1, 1 (newest last) give a down count
    /// of 2 and an up count of 0.
    /// </summary>
    int GetConsecutiveFrameState(int FrameRateState, bool Up)
    {
        
        if(m_rgFRS.Count == 0)
            return 0;
        
        int Cnt = 0;
        for(int i=m_rgFRS.Count-1; i>=0; i--)
        {
            if(Up)
            {
                if(m_rgFRS[i] >= FrameRateState)
                    Cnt++;
                else
                    break;
            }
            else
            {
                if(m_rgFRS[i] < FrameRateState)
                    Cnt++;
                else
                    break;
            }
        }
        return Cnt;
    }

    /// <summary>
    /// Tallies the whole window without stopping, so UpCnt plus DownCnt always equals the window
    /// size. Example: threshold 2 and window 1, 3, 1, 3, 3 give UpCnt 3 and DownCnt 2.
    /// </summary>
    void GetConsecutiveFrameState(int FrameRateState, out int UpCnt, out int DownCnt)
    {
        UpCnt=DownCnt=0;

        if(m_rgFRS.Count == 0)
            return;

        for(int i=m_rgFRS.Count-1; i>=0; i--)
        {
            if(m_rgFRS[i] >= FrameRateState)
                UpCnt++;
            

            if(m_rgFRS[i] < FrameRateState)
                DownCnt++;
        }
    }


    /// <summary>
    /// True only when the three newest decisions are down, up, down in that order.
    /// </summary>
    bool IsPingPongDownState()
    {
        if(m_ListHistoryChangeState.Count < 3)
            return false;

        int Last = m_ListHistoryChangeState.Count;
        if(m_ListHistoryChangeState[Last - 1] == EQUALITY_CHANGE_STATE.QualityDown
            && m_ListHistoryChangeState[Last - 2] == EQUALITY_CHANGE_STATE.QualityUp
            && m_ListHistoryChangeState[Last - 3] == EQUALITY_CHANGE_STATE.QualityDown)
            return true;

        return false;
    }

    /// <summary>
    /// Enum order is None &lt; QualityUp &lt; QualityDown, so asking for QualityUp matches both
    /// kinds of change; true only when each of the newest CheckCnt records meets that bar.
    /// </summary>
    bool IsChangeState(EQUALITY_CHANGE_STATE ChangeState, int CheckCnt)
    {
        if(m_rgFRS.Count < CheckCnt)
            return false;

        if(CheckCnt == 1)
        {
            if(m_ListHistoryChangeState[m_ListHistoryChangeState.Count-1] >= ChangeState)
                return true;
            
            return false;
        }

        int Last = m_ListHistoryChangeState.Count - CheckCnt;

        int HitCnt = 0;
        for(int i=m_ListHistoryChangeState.Count-1; i>=Last; i--)
        {
            if(m_ListHistoryChangeState[i] >= ChangeState)
                HitCnt++;
        }

        // 히트 된 횟수가 체크 횟수 만큼 되어 있다면. 
        if(HitCnt == CheckCnt)
            return true;
        
        return false;
    }

    EQUALITY_CHANGE_STATE QualityChangeState
    {
        get { return m_eQualityChangeState; }
        set
        {
            // Every assignment, None and repeats included, is appended to the history;
            // PriorityQuality paths that assign nothing leave it untouched.
            if(m_ListHistoryChangeState.Count == m_rgMaxFRS)
                m_ListHistoryChangeState.RemoveAt(0);

            m_ListHistoryChangeState.Add(value);
            m_eQualityChangeState = value;
        }
    }

    void RecordFrameRateState()
    {
        // Buckets: 33 and up VeryGood, 26 to 32 Good, 21 to 25 Bad_21_25, 11 to 20 Bad_11_20, 10
        // or less Bad_00_10.
        if(AverageFPS > 32)
        {
            SetFrameRateState(EFRAME_RATE_STATE.VeryGood);
        }
        else if(AverageFPS > 25 && AverageFPS <= 32 )
        {
            SetFrameRateState(EFRAME_RATE_STATE.Good);
        }
        else if(AverageFPS > 20 && AverageFPS <= 25)
        {
            SetFrameRateState(EFRAME_RATE_STATE.Bad_21_25);
        }
        else if(AverageFPS > 10 && AverageFPS <= 20)
        {
            SetFrameRateState(EFRAME_RATE_STATE.Bad_11_20);
        }
        else
        {
            SetFrameRateState(EFRAME_RATE_STATE.Bad_00_10);
        }
    }

    void Analysis()
    {
        // With a full window, a DownCnt of 3 to 5 lowers quality and an UpCnt of 5 raises it, and
        // either one clears the block. Both switches run, so DownCnt 3 with UpCnt 2 lowers quality
        // and then records None.
        if(m_bBlockChangeOption)
        {
            int UpCnt;
            int DownCnt;
            GetConsecutiveFrameState((int)EFRAME_RATE_STATE.Bad_21_25, out UpCnt, out DownCnt);

            switch(DownCnt)
            {
                case m_rgMaxFRS:
                case m_rgMaxFRS-1:
                case m_rgMaxFRS-2:
                m_bBlockChangeOption = false;
                PriorityQuality(EQUALITY_CHANGE_STATE.QualityDown);
                break;
                case 0:
                case 1:
                case 2:
                    QualityChangeState = EQUALITY_CHANGE_STATE.None;
                break;
            }

            switch(UpCnt)
            {
                case m_rgMaxFRS:
                m_bBlockChangeOption = false;
                PriorityQuality(EQUALITY_CHANGE_STATE.QualityUp);
                break;
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                    QualityChangeState = EQUALITY_CHANGE_STATE.None;
                break;
            }

            return;
        }

        // 현재 프레임 레이트 상태가 Bad 인지. 
        int DownState = GetConsecutiveFrameState((int)EFRAME_RATE_STATE.Bad_21_25, false);

        // Any run of newest entries below the threshold lowers quality and returns. A run of one
        // after a down-up-down history also turns on blocked mode, so the code below runs only
        // when the newest entry is at or above the threshold.
        switch(DownState)
        {
            case 0:
            break;

            case 1:
            {
                if(IsPingPongDownState())
                {
                    m_bBlockChangeOption = true;
                    PriorityQuality(EQUALITY_CHANGE_STATE.QualityDown);
                }
                else
                {
                    PriorityQuality(EQUALITY_CHANGE_STATE.QualityDown);
                }
            }
            return;

            default:
                PriorityQuality(EQUALITY_CHANGE_STATE.QualityDown);
            return;
        }

        // Even with a good newest entry, a down-up-down history forces one more step down and
        // turns on blocked mode.
        if(IsPingPongDownState())
        {
            m_bBlockChangeOption = true;
            PriorityQuality(EQUALITY_CHANGE_STATE.QualityDown);
            return;
        }

        int UpState = GetConsecutiveFrameState((int)EFRAME_RATE_STATE.Bad_21_25, true);

        switch(UpState)
        {
            case 2:
            case 3:
            case 4:
            case 5:
                PriorityQuality(EQUALITY_CHANGE_STATE.QualityUp);
            break;

            case 1:
                PriorityQuality(EQUALITY_CHANGE_STATE.QualityUp);
            break;
        
            default:
                QualityChangeState = EQUALITY_CHANGE_STATE.None;
            break;
        }
    }

    /// <summary>
    /// Recording must come before Analysis, because every count starts from the newest window
    /// entry.
    /// </summary>
    public void SetAutoQuality()
    {
        RecordFrameRateState();     
        
        
        Analysis();
    }
    
    #endregion common method

	#region Hard Limit
	public int SkillEffectHardLimitCnt { get { return m_SkillEffectHardLimitCnt; } }

	/// <summary>
	/// Moves the counter by a step set by the quality level and clamps it to the memory level's
	/// range: High 10 to 20, Normal 5 to 10, Low 1 to 5, any other level 1 to 10. Returns true only
	/// when the value is clamped up to the minimum, or on High when it already sits at 10, which
	/// returns before any change. Example: Normal memory, counter 6 and Low quality give 4, which
	/// clamps to 5 and returns true.
	/// </summary>
	public bool CalcSkillEffectHardLimit(EQUALITY_STATE QualityState)
	{
		int HardLimitCntMax = 10;
		int HardLimitCntMin = 1;

		switch(Global.GameMgr.m_Option.DevieMemoryLevel)
		{
		case EDEVICE_MEMORY_LEVEL.High:
			HardLimitCntMax = 20;
			HardLimitCntMin = 10;
			if(HardLimitCntMin == m_SkillEffectHardLimitCnt)
				return true;
			break;
		case EDEVICE_MEMORY_LEVEL.Normal:
			HardLimitCntMax = 10;
			HardLimitCntMin = 5;
			break;
		case EDEVICE_MEMORY_LEVEL.Low:
			HardLimitCntMax = 5;
			HardLimitCntMin = 1;
			break;
		}
		
		// Normal quality returns false with no change, and an unlisted level leaves the step at 0.
		int Mufti = 0;
		//모니터링으로 체크된 퀄러티에 따른 것.
		switch(QualityState)
		{
		case EQUALITY_STATE.VeryLow:	Mufti = -2; break;
		case EQUALITY_STATE.Low:		Mufti = -2;	break;
		case EQUALITY_STATE.Normal:		return false;
		case EQUALITY_STATE.High:		Mufti = 1;	break;
		case EQUALITY_STATE.VeryHigh:	Mufti = 2;	break;
		}

		m_SkillEffectHardLimitCnt += Mufti; 
		if(m_SkillEffectHardLimitCnt > HardLimitCntMax)
			m_SkillEffectHardLimitCnt = HardLimitCntMax;
		if(m_SkillEffectHardLimitCnt < HardLimitCntMin)
		{
			m_SkillEffectHardLimitCnt = HardLimitCntMin;
			return true;
		}
		
		return false;
	}
	#endregion Hard Limit

	/// <summary>
	/// Applies one ladder step. Lowering moves on at EffectPool once CalcPoolHardLimit(false)
	/// reports true, and at End it only records None. Raising from End moves to EffectPool and
	/// re-enters once, and each recursive call lands on a step that does not recurse again.
	/// </summary>
	void PriorityQuality(EQUALITY_CHANGE_STATE ChangeState)
	{
        switch(ChangeState)
        {
            case EQUALITY_CHANGE_STATE.QualityUp:
            {
                switch(CurPriorityStep)
                {
                    case EPRIORITY_STEP.None:
                        QualityChangeState = EQUALITY_CHANGE_STATE.None;
                    break;
                    case EPRIORITY_STEP.ScreenUser:
                    {

                        // Raising checks GetLoadPCCnt while lowering counts character objects;
                        // when this check fails, no decision is recorded.
                        if(Global.GameMgr.m_Option.DeviceScreenUserCNTMin > Global.ObjectMgr.GetLoadPCCnt())
                        {

                            if(Global.GameMgr.m_Option.PriorityScreenUserCNTUp())
                            {
                                CurPriorityStep = EPRIORITY_STEP.None;
                                QualityChangeState = EQUALITY_CHANGE_STATE.QualityUp;
                            }
                            else
                            {
                                QualityChangeState = EQUALITY_CHANGE_STATE.QualityUp;
                            }
                        }
                        else
                        {
                        }
                    }
                    break;
                    case EPRIORITY_STEP.EffectPoolSetHardLimit:
                    {
                        Global.DynamicPoolMgr.SetHardLimitAll(false);
                        CurPriorityStep = EPRIORITY_STEP.ScreenUser;
                        QualityChangeState = EQUALITY_CHANGE_STATE.QualityUp;
                    }
                    return;
                    case EPRIORITY_STEP.EffectPool:
                    {   
                        if(Global.DynamicPoolMgr.CalcPoolHardLimit(true))
                        {
                            CurPriorityStep = EPRIORITY_STEP.EffectPoolSetHardLimit;
                            QualityChangeState = EQUALITY_CHANGE_STATE.QualityUp;
                        }
                        else
                        {
                            QualityChangeState = EQUALITY_CHANGE_STATE.QualityUp;
                        }
                    }
                    break;
                    case EPRIORITY_STEP.End:
                    {
                        CurPriorityStep = EPRIORITY_STEP.EffectPool;
                        PriorityQuality(EQUALITY_CHANGE_STATE.QualityUp);
                    }
                    break;
                }
            }
            break;
            case EQUALITY_CHANGE_STATE.QualityDown:
            {
                switch(CurPriorityStep)
                {
                    case EPRIORITY_STEP.None:
                    {
                        // Lowering from None first returns to ScreenUser and re-enters, so the
                        // step down happens in this same call.
                        CurPriorityStep = EPRIORITY_STEP.ScreenUser;
                        PriorityQuality(EQUALITY_CHANGE_STATE.QualityDown);
                    }
                    break;

                    case EPRIORITY_STEP.ScreenUser:
                    {
                        int PCCnt = Global.ObjectMgr.GetObjectCnt(EOBJECT_TYPE.OBJECT_CHARACTER);

                        if(Global.GameMgr.m_Option.DeviceScreenUserCNTMin < PCCnt)
                        {
                            if(Global.GameMgr.m_Option.PriorityScreenUserCNTDown())
                            {
                                CurPriorityStep = EPRIORITY_STEP.EffectPoolSetHardLimit;
                                QualityChangeState = EQUALITY_CHANGE_STATE.QualityDown;
                            }
                            else
                            {
                                QualityChangeState = EQUALITY_CHANGE_STATE.QualityDown;
                            }
                        }
                        else
                        {
                            // No change is recorded this round. The next down step enables the
                            // pool hard limit at EffectPoolSetHardLimit.
                            CurPriorityStep = EPRIORITY_STEP.EffectPoolSetHardLimit;
                        }
                    }
                    break;

                    case EPRIORITY_STEP.EffectPoolSetHardLimit:
                    {
                        Global.DynamicPoolMgr.SetHardLimitAll(true);
                        CurPriorityStep = EPRIORITY_STEP.EffectPool;
                        QualityChangeState = EQUALITY_CHANGE_STATE.QualityDown;
                    }
                    return;
                    case EPRIORITY_STEP.EffectPool:
                    {
                        if(Global.DynamicPoolMgr.CalcPoolHardLimit(false))
                        {
                            CurPriorityStep = EPRIORITY_STEP.End;
                            QualityChangeState = EQUALITY_CHANGE_STATE.QualityDown;
                        }
                        else
                        {
                            QualityChangeState = EQUALITY_CHANGE_STATE.QualityDown;
                        }
                    }
                    break;
                    case EPRIORITY_STEP.End:
                        QualityChangeState = EQUALITY_CHANGE_STATE.None;
                    break;
                }
            }
            break;
        }
	}

}
