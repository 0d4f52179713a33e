using System.Runtime.InteropServices;

/// <summary>
/// Sequential layout with 4-byte packing; the fields have to stay in order and keep the same width
/// for the table records to be read.
/// </summary>
[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4)]
public struct SCharacterDEF
{
    /// <summary>
    /// Two ushort fields take 4 bytes, so NameId is aligned without padding.
    /// </summary>
    public ushort		Race;					        // 종족	
    public ushort		Class;					        // 클래스	
    public uint			NameId;					        // 명칭	
    /// <summary>
    /// Three ushort fields here plus InvenMaxCnt make 8 bytes, so MoveSpeed starts on a 4-byte
    /// boundary.
    /// </summary>
    public ushort		StartField;				        // 시작시 필드
    public ushort		StartPosX;				        // 시작시 위치 X
    public ushort		StartPosY;				        // 시작시 위치 Y
    public ushort		InvenMaxCnt;			        // 최대인벤할수 있는 보관수
    public float		MoveSpeed;				        // 이동속도	
    public float		AttackSpeed;			        // 공격속도
    public float		Height;					        // 캐릭터 높이
    public float        Size;				            // 사이즈
    public float        MaxMoveSpeed;			        // 이동속도제한
    public float        MaxAttackSpeed;			        // 공격속도제한
    public float        RandDamage;				        // 랜덤데미지	
    public float        MaxReflectDamage;		        // 최대 리플렉션
    public float        MinHit;					        // 최소 명중
    public float        MinCritical;			        // 최소 치명타
    public float	    MaxCritical;			        // 최대 치명타
    public float        MaxAbsorbHp;			        // 흡수 한계치
    public float        MaxAbsorbMp;			        // 흡수 한계치
    public float        MaxPenetrateRate;		        // 방어력 무시
    public float        MaxNeglectRate;			        // 피해 감소
    public float        MaxPhyAttackBlock;              // 물리 피해감소
    public float        MaxMagAttackBlock;              // 마법 피해감소
    public float        MaxSkillCoolTime;               // 스킬 쿨타임감소
    public int          MaxTp;				            // 틱포인트 한계치
    public uint         ModelId;                        // 모델 Id
    public uint         HairModelListId;                // 헤어 모델 리스트 Id
    public uint         FaceModelListId;                // 얼굴 모델 리스트 Id
    public uint         BodyModelId;                    // 몸 모델 리스트 Id
    public uint         HandModelId;                    // 손 모델 Id
    public uint         FootModelId;                    // 발 모델 Id
    public uint         SelectHairId;                   // 선택 가능한 헤어 Id
    public uint         SelectBodyId;                   // 선택 가능한 몸 Id
    public uint         SelectHandId;                   // 선택 가능한 손 Id
    public uint         SelectFootId;                   // 선택 가능한 발 Id
    public uint         SelectWeaponId;                 // 선택 가능한 무기 Id
    public uint         RaceTextId;                     // 종족 텍스트 Id
    public uint         ClassTextId;                    // 클래스 텍스트 Id
};
