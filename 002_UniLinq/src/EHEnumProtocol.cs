using System;

// EACCOUNT_TYPE : 계정타입
public enum EACCOUNT_TYPE
{
    None = -1,
    Guest = 0,
    Naver = 1,
    Google = 2,
    Facebook = 3,
    GameCenter = 4,
    All = 5,
};


// EACCOUNT_GENDER : 남녀성별구분
public enum EACCOUNT_GENDER
{
	EACCOUNT_GENDER_UNKNOWN	= 0,							// 명시 없음
	EACCOUNT_GENDER_MALE	= 1,							// 남성
	EACCOUNT_GENDER_FEMALE	= 2,							// 여성

};
// ECHARACTER_GENDER : 캐릭터성별
public enum ECHARACTER_GENDER
{
	ECHARACTER_GENDER_MALE = 0,							// 남성
	ECHARACTER_GENDER_FEMALE = 1,							// 여성
};


// ECHARACTER_OPTION : 캐릭터옵션
public enum ECHARACTER_OPTION
{
	ECHARACTER_OPTION_HIDEHELM = 0x0001,					// 머리 가리기
};


// ECHARACTER_RACE : 캐릭터종족
public enum ECHARACTER_RACE
{
	ECHARACTER_RACE_NONE						= 0,		// 없음
	ECHARACTER_RACE_HUMAN						= 1,		// 인간
	ECHARACTER_RACE_ELF							= 2,		// 엘프
	ECHARACTER_RACE_BEAST						= 3,		// 수인
	ECHARACTER_RACE_MAX							= 4,		// 최대치
	BULKAN = 5,
	DECALOS = 6,
	ELYSION = 7,
};


// ECHARACTER_CLASS : 캐릭터전직
public enum ECHARACTER_CLASS
{
	ECHARACTER_CLASS_NONE					= 0,			// 없음
	ECHARACTER_CLASS_FIGHTER				= 1,			// 검사
	ECHARACTER_CLASS_MAGICIAN				= 2,			// 법사
	ECHARACTER_CLASS_RANGER					= 3,			// 레이서
	ECHARACTER_CLASS_END					= 4,			// 최대치
};


// EACHIEVE_GROUP : 업적 타입
public enum EACHIEVE_GROUP
{
	EACHIEVE_GROUP_NORMAL					= 0,			// 일반
	EACHIEVE_GROUP_MISSION					= 1,			// 레벨미션
};


// EACHIEVE_HERO_TYPE : 업적 영웅 타입
public enum EACHIEVE_HERO_TYPE
{
	EACHIEVE_HERO_TYPE_GROWTH				= 0,			// 성장
	EACHIEVE_HERO_TYPE_COMBAT				= 1,			// 전투
	EACHIEVE_HERO_TYPE_EQUIP				= 2,			// 장비
	EACHIEVE_HERO_TYPE_COMMUNITY			= 3,			// 커뮤니티
};


// EACHIEVE_TYPE : 업적 처리타입
public enum EACHIEVE_TYPE
{
	/// <summary>
	/// MIN shares 0 with KILLMONSTER, so a lower-bound check written against MIN includes
	/// KILLMONSTER.
	/// </summary>
	EACHIEVE_TYPE_MIN						= 0,			// 최소값
	EACHIEVE_TYPE_KILLMONSTER				= 0,			// 몬스터 처치
	EACHIEVE_TYPE_PK						= 1,			// 플레이어 PK
	EACHIEVE_TYPE_LEVELUP					= 2,			// 레벨업 달성
	EACHIEVE_TYPE_QUEST						= 3,			// 퀘스트 완료
	EACHIEVE_TYPE_QUEST_RESERVED			= 4,			// 퀘스트 완료 형태 2
	EACHIEVE_TYPE_ADDPOINT					= 5,			// 능력 포인트
	EACHIEVE_TYPE_ENHANCEITEM				= 6,			// 아이템 강화
	EACHIEVE_TYPE_ENHANCEITEMEX				= 7,			// 아이템 강화 특수
	EACHIEVE_TYPE_CONNECT					= 8,			// 접속
	EACHIEVE_TYPE_REFORGEITEM				= 9,			// 아이템 제런
	EACHIEVE_TYPE_REFORGEITEMEX				= 10,			// 아이템 제련 특수

	EACHIEVE_TYPE_DECOMPOSEITEM				= 11,			// 아이템 분해
	EACHIEVE_TYPE_GROWINGUPWING				= 12,			// 스킨 성장
	EACHIEVE_TYPE_GROWINGUPWINGEX			= 13,			// 스킨 특수 성장
	EACHIEVE_TYPE_GROWINGUPTRANSFORM		= 14,			// 변신 성장
	EACHIEVE_TYPE_GROWINGUPTRANSFORMEX		= 15,			// 변신 특수 성장

	EACHIEVE_TYPE_TERRITORY					= 16,			// 영지 생산 수취
	EACHIEVE_TYPE_FRIENDSHIP				= 17,			// 애정도 구입
	EACHIEVE_TYPE_FRIENDSHIPGIFT			= 18,			// 애정도 선물
	EACHIEVE_TYPE_FRIENDSHIPREWARD			= 19,			// 애정도 보상
	EACHIEVE_TYPE_UPGRADETERRITORY			= 20,			// 영지 승급
	EACHIEVE_TYPE_REWARDTERRITORY			= 21,			// 영지 보상 수령

	EACHIEVE_TYPE_MAKINGITEM				= 22,			// 아이템 제조
	EACHIEVE_TYPE_ALCHEMYITEM				= 23,			// 아이템 연금
	EACHIEVE_TYPE_DESCENTITEM				= 24,			// 아이템 강림
	EACHIEVE_TYPE_CRAFTITEM					= 25,			// 아이템 공예
	EACHIEVE_TYPE_GETITEMRARITY				= 26,			// 아이템 획득 희귀도 횟수
	EACHIEVE_TYPE_GETASTRARARITY			= 27,			// 아스트라 획득 희귀도 횟수
	EACHIEVE_TYPE_DIECHARACTER				= 28,			// 캐릭터 죽기
	EACHIEVE_TYPE_GUILDCONTRIB				= 29,			// 길드 공헌도
	EACHIEVE_TYPE_REWARDGUILDBOSS			= 30,			// 길드보스 보상

	EACHIEVE_TYPE_ENTERINDUNTYPE			= 31,			// 특정 던전에 입장
	EACHIEVE_TYPE_CLEARINDUNTYPE			= 32,			// 특정 던전을 클리어
	EACHIEVE_TYPE_ENTERINDUN				= 33,			// 특정 인스던전 입장
	EACHIEVE_TYPE_CLEARINDUN				= 34,			// 특정 인스던전 클리어
	EACHIEVE_TYPE_CLEARINDUNMISSION			= 35,			// 특정 인스던전 클리어 미션
	EACHIEVE_TYPE_WININDUN					= 36,			// 특정 인스던전의 승리 횟수

	/// <summary>
	/// MAX is one past the last real type (36), so valid types are MIN &lt;= t &lt; MAX; a new type
	/// needs MAX raised.
	/// </summary>
	EACHIEVE_TYPE_MAX						= 37,			// 최대치
	EACHIEVE_EFFUSE = 38,
	EACHIEVE_TOTAL_MONEY_STONE = 39,
	EACHIEVE_TOTAL_COST_STONE = 40,
	EACHIEVE_DECOMPOSE = 41,
	EACHIEVE_MAKE_SENTENCE = 42,
	EACHIEVE_UP_SENTENCE = 43,
	EACHIEVE_MAKE_TRANS = 44,
	EACHIEVE_SWITCH_TRANS = 45,
	EACHIEVE_ST_SOLO = 46,
	EACHIEVE_MYBEST_FIRE = 47,
	EACHIEVE_TRACKING_OKAY = 48,
	EACHIEVE_CAPACITY_UP = 49,
	EACHIEVE_ST_STORY1 = 50,
	EACHIEVE_ST_STORY2 = 51,
	EACHIEVE_COST_MAKE = 52,
	EACHIEVE_ANNEALING = 53,
	EACHIEVE_ST_STORY3 = 54,
	EACHIEVE_COST_RIGSPELL = 55,
	EACHIEVE_DAILY_MASTER = 56,
	EACHIEVE_DAILY_ENHANCED = 57,
	EACHIEVE_ST_INDOOR = 58,
	EACHIEVE_MAKE_ARMOR = 59,
	EACHIEVE_DEPTA_DUN = 60,
	EACHIEVE_FIELD_DUN = 61,
	EACHIEVE_ZERO_DUN = 62,
	EACHIEVE_OZ_DUN = 63,
	EACHIEVE_DAILY_SCUFFLE = 64,
	EACHIEVE_DAILY_INVASION = 65,
	EACHIEVE_DAILY_STRONGER = 66,
	KILL_MONSTER_GRADE = 67,
};


// EACHIEVE_ATTRIB : 업적 속성
public enum EACHIEVE_ATTRIB
{
	/// <summary>
	/// Flag values are powers of two and can be combined with bitwise OR.
	/// </summary>
	EACHIEVE_ATTRIB_CASH				    = 0x0001,		// 캐시업적
	SPECIAL = 4,
};


// EACHIEVE_INITTYPE : 업적 초기화 타입
public enum EACHIEVE_INITTYPE
{
	EACHIEVE_INITTYPE_NONE					= 0,			// 초기화 안함
	EACHIEVE_INITTYPE_DAILY					= 1,			// 일일 초기화
};


// EACHIEVE_ICON_TYPE : 업적 대문 아이콘 타입
public enum EACHIEVE_ICON_TYPE 
{
    /// <summary>
    /// These values start at 95 instead of 0 and must match the icon numbering used elsewhere.
    /// </summary>
    EACHIEVE_ICON_TYPE_HOLYGRAIL = 95,      // 일반업적
    EACHIEVE_ICON_TYPE_CASHACHIEVE = 96,      // 캐시업적
};

// EARENAEVENT_RANKINGTYPE : 아레나 이벤트 랭킹 타입
public enum EARENAEVENT_RANKINGTYPE
{
	/// <summary>
	/// No explicit values, so RANKING is 0 and RANKRATE is 1; reordering changes the numbers.
	/// </summary>
	EARENAEVENT_RANKINGTYPE_RANKING,						// 랭킹
	EARENAEVENT_RANKINGTYPE_RANKRATE,						// 명성 승급
};


// EATTEND_ATTRIB : 출석 이벤트 속성
public enum EATTEND_ATTRIB
{
	EATTEND_ATTRIB_AUTOREWARD				= 0x0001,		// 자동일정보상
};


// EATTEND_INITTYPE : 출석 이벤트 초기화 타입
public enum EATTEND_INITTYPE
{
	EATTEND_INITTYPE_NONE					= 0,			// 초기화 안함
	EATTEND_INITTYPE_WEEK					= 1,			// 주간 초기화
};


// EATTEND_TYPE : 출석 타입
public enum EATTEND_TYPE
{
	EATTEND_TYPE_MOUNTH						= 1,			// 월간
	EATTEND_TYPE_WEEK						= 2,			// 주간
};


// EBOOTY_LINKTYPE : 전리품 연결형식
public enum EBOOTY_LINKTYPE
{
	BOOTY_LINKTYPE_UNKNOWN					= 0,			// 명시 없음
	BOOTY_LINKTYPE_ITEM						= 1,			// 아이템
	BOOTY_LINKTYPE_POINT					= 2,			// 포인트
	BOOTY_LINKTYPE_BOOTY					= 3,			// 전리품
	BOOTY_LINKTYPE_TERRITORY				= 4,			// 영지
};


// EBOOTY_LOG_STATE : 전리품 로그 상태 타입
public enum EBOOTY_LOG_STATE
{
	ESTATE_INSERT							= 1,			// 추가
	ESTATE_SELL								= 2,			// 판매
	ESTATE_PICK								= 3,			// 획득
	ESTATE_ENHANCE							= 4,			// 강화
	ESTATE_REFORGE							= 5,			// 재련
	ESTATE_CRAFT							= 6,			// 공예
	ESTATE_POLISHING						= 7,			// 연마
	ESTATE_MAKING							= 8,			// 제조
	ESTATE_DECOMPOSE						= 9,			// 분해
	ESTATE_ALCHEMY							= 10,			// 연금
	ESTATE_QUEST							= 11,			// 퀘스트
	ESTATE_ACHIEVE							= 12,			// 업적
	ESTATE_POST								= 13,			// 우편
	ESTATE_BOX								= 14,			// 보물
	ESTATE_INDUNREWARD						= 15,			// 인던결과보상
	ESTATE_BUY_WINGCOSTUME					= 16,			// 아스트라 구입(구입가격차감)
	ESTATE_NPCGIFT							= 17,			// NPC 선물
	ESTATE_NPCREWARD						= 18,			// NPC 보상
	ESTATE_TERRITORY						= 19,			// 영지 수취
	ESTATE_TRANSFORM						= 20,			// 변신
	ESTATE_BUY								= 21,			// 상점 구입
	ESTATE_CASHSHOP							= 22,			// 캐쉬샵 구입
	ESTATE_CHEAT							= 100,			// 치팅처리
};


// EBOOTY_SUBTYPE : 전리품 서브타입
public enum EBOOTY_SUBTYPE
{
	BOOTY_SUBTYPE_UNKNOWN					= 0,			// 명시 없음

	/// <summary>
	/// BEGIN shares its value with the first member and END is one past the last, so membership is
	/// BEGIN &lt;= v &lt; END; the same pattern holds for each block below.
	/// </summary>
	BOOTY_SUBTYPE_COLLECTION_BEGIN			= 100,			// 수집 최소치
	BOOTY_SUBTYPE_COLLECTION_FRAMING		= 100,			// 철물
	BOOTY_SUBTYPE_COLLECTION_MINING			= 101,			// 채광
	BOOTY_SUBTYPE_COLLECTION_FELLING		= 102,			// 벌목
	BOOTY_SUBTYPE_COLLECTION_FISHING		= 103,			// 낚시
	BOOTY_SUBTYPE_COLLECTION_HUNTING		= 104,			// 시냥
	/// <summary>
	/// END is 105 and FISHING..HUNTING are 103..104, so adding a collection type requires raising
	/// END.
	/// </summary>
	BOOTY_SUBTYPE_COLLECTION_END			= 105,			// 수집 최대치

	BOOTY_SUBTYPE_ASTRA_BEGIN				= 200,			// 아스트라 최소치
	BOOTY_SUBTYPE_ASTRA_SKILL				= 200,			// 아스트라(스킬)
	BOOTY_SUBTYPE_ASTRA_END					= 201,			// 아스트라 최대치

	BOOTY_SUBTYPE_WING_COSTUME_BEGIN		= 300,			// 날개코스튬 최소치
	BOOTY_SUBTYPE_WING_COSTUME				= 300,			// 날개코스튬
	BOOTY_SUBTYPE_WING_COSTUME_END			= 301,			// 날개코스튬 최대치

	BOOTY_SUBTYPE_TRANSFORM_BEGIN			= 400,			// 변신 최소치
	BOOTY_SUBTYPE_TRANSFORM					= 400,			// 변신
	BOOTY_SUBTYPE_TRANSFORM_END				= 401,			// 변신 최대치
};


// EBOOTY_TYPE : 전리품 타입
public enum EBOOTY_TYPE
{
	/// <summary>
	/// The types go in steps of 10 while the matching subtype ranges start at 100, 200, 300 and
	/// 400, so a subtype's hundreds digit equals its type divided by 10.
	/// </summary>
	BOOTY_TYPE_UNKNOWN						= 0,			// 명시 없음
	BOOTY_TYPE_COLLECTION					= 10,			// 수집이벤트
	BOOTY_TYPE_ASTRA						= 20,			// 아스트라
	BOOTY_TYPE_WING_COSTUME					= 30,			// 감정 치장
	BOOTY_TYPE_TRANSFORM					= 40,			// 변신
};

// ECASHPRODUCT_ATTRIB : 캐쉬샵아이템 타입
public enum ECASHPRODUCT_ATTRIB
{
	/// <summary>
	/// Bit flags: a product can be, for example, PACKAGE | LIMITED = 0x0006.
	/// </summary>
	ECASHPRODUCT_ATTRIB_TICKET				= 0x0001,		// 티켓
	ECASHPRODUCT_ATTRIB_PACKAGE				= 0x0002,		// 패키지
	ECASHPRODUCT_ATTRIB_LIMITED				= 0x0004,		// 한정판매
	ECASHPRODUCT_ATTRIB_NOWITHDRAW			= 0x0008,		// 환불불가
	ECASHPRODUCT_ATTRIB_DELETE				= 0x0010,		// 판매종료
};


// ECASHPRODUCT_TYPE : 캐쉬샵 물품 타입
public enum ECASHPRODUCT_TYPE
{
	ECASHPRODUCT_TYPE_NORMAL				= 0,			// 일반
};


// ECASHSHOP_TYPE : 캐쉬샵 타입
public enum ECASHSHOP_TYPE
{
	ECASHSHOP_TYPE_CASH_CHARGE				= 0,			// 충전
	ECASHSHOP_TYPE_CASH_SHOP				= 1,			// 아이템
	ECASHSHOP_TYPE_CASH_MOUNTH				= 2,			// 월간
	ECASHSHOP_TYPE_CASH_PACKAGE				= 3,			// 패키지
	ECASHSHOP_TYPE_CASH_ACHIEVE				= 4,			// 업적
	/// <summary>
	/// MAX is the count of shop types, one past the last, and can be used to size arrays or bound
	/// loops.
	/// </summary>
	ECASHSHOP_TYPE_MAX					= 5,			// 최대치
	NONE = 6,
	CASH_LIMITED = 7,
	CASHSHOP_INNER = 8,
	CASHSHOP_EVENT = 9,
	GACHA_EXTRACT = 10,
	GACHA_SUMMON = 11,
	ECASHSHOP_TYPE_PLAIN_FRAME = 12,
	GROWTHPLAN = 13,
	eShopByCategory = 14,
	SPECIAL = 15,
};


// ECHARACTEREVENT_ATTRIB : 캐릭터 이벤트 속성
public enum ECHARACTEREVENT_ATTRIB
{
	CHARACTEREVENT_ATTRIB_AUTOREWARD		= 0x0001,		// 자동일정보상
	CHARACTEREVENT_TICKET					= 0x0002,		// 이벤트 티켓
};


// ECHARACTEREVENT_REWARD_ATTRIB : 캐릭터 이벤트 보상 속성
public enum ECHARACTEREVENT_REWARD_ATTRIB
{
	CHARACTEREVENT_REWARD_NORMALTICKET		= 0x0001,		// 일반 티켓
	CHARACTEREVENT_REWARD_RARETICKET		= 0x0002,		// 희귀 티켓
	CHARACTEREVENT_REWARD_GIFT				= 0x0004,		// 선물
};


// ECHARACTERRANKING_TYPE : 캐릭터 랭킹타입
public enum ECHARACTERRANKING_TYPE
{
	ECHARACTERRANKING_TYPE_LEV				= 0,			// 레벨순위
	ECHARACTERRANKING_TYPE_GEARSCORE		= 1,			// 장비점수
};


// ECHAT_TYPE : 채팅종류
public enum ECHAT_TYPE
{
	ECHAT_TYPE_WORLD						= 0,			// 월드
	ECHAT_TYPE_RACE							= 1,			// 종족
	ECHAT_TYPE_GUILD						= 2,			// 길드
	ECHAT_TYPE_PARTY						= 3,			// 파티
	ECHAT_TYPE_WHISPER						= 4,			// 귓말
	ECHAT_TYPE_TEAM							= 5,			// PVP
	/// <summary>
	/// NOTICE is 10, leaving 6..9 unused; code that indexes by chat type must allow for this gap.
	/// </summary>
	ECHAT_TYPE_NOTICE						= 10,			// 공지
	ECHAT_TYPE_SYSTEM = 11,
	CHAT_WORLD_PARTY_RECRUIT = 12,
	CHAT_GUILD_RECRUIT = 13,
	CHAT_MSG_TYPE_EMOTICON = 14,
	CHAT_MSG_TYPE_GM = 15,
};


// ECONTENTS_LIMIT_SUB_TYPE : 컨텐츠 제한 서브 타입
public enum ECONTENTS_LIMIT_SUB_TYPE
{
	/// <summary>
	/// Implicit values: NONE 0, LOCK 1, DISABLE 2.
	/// </summary>
	NONE,
	LOCK,
	DISABLE,
	TARGET = 3,
	ECL_EXPAND = 4,
	ECL_NOT_EXPAND = 5,
	ECL_FORCE_EXPAND = 6,
};


// 컨텐츠 제한 타입
public enum ECONTENTS_LIMIT_TYPE
{
	NONE,

	/// <summary>
	/// HERO_MENU_BEGIN is 1 and ENHANCED shares that value, so the hero menu entries fill the range
	/// BEGIN &lt;= v &lt; HERO_MENU_END.
	/// </summary>
	HERO_MENU_BEGIN,
	ENHANCED = HERO_MENU_BEGIN,						// 강화 	
	DESCENT,										// 강림
	CRAFT,											// 공예
	POLISHING,										// 연마
	DECOMPOSE,										// 분해
	MAKE,											// 제조
	ALCHEMY,										// 연금
	PET,											// 펫
	ASTRA,											// 아스트라
	WING,											// 날개 치장
	TRANSFORM,										// 변신
	TERRITORY,										// 영지
	DUNGEON,										// 마궁	
	CHALLENGE,										// 도전
	ARENA,											// 아레나
	GUILD,											// 길드
	/// <summary>
	/// HERO_MENU_END equals TRANSFORM_BUTTON, so a loop to END also covers the non-menu buttons;
	/// the hero menu ends before this value.
	/// </summary>
	HERO_MENU_END,

	TRANSFORM_BUTTON = HERO_MENU_END,				// 변신버튼
	LINK,											// 링크버튼
	/// <summary>
	/// END is one past LINK and serves as the total count of limit types.
	/// </summary>
	END,
	CHAT_TEAM = 20,
	VISUAL_CLOTH = 21,
	DUEL_WING = 22,
	AUTO_BATTLE = 23,
	JUMP = 24,
	ROLL_DICE = 25,
	ECL_QUESTLIST = 26,
	HeroMenu_Transcend = 27,
	HeroMenu_Legion = 28,
	HeroMenu_Abyss = 29,
	CLASS_CHANGE = 30,
	SYNETHESIS = 31,
	SOCKET_UPGRADE = 32,
	COUPLE_BLESSING = 33,
	SERVANT_SYSTEM = 34,
	GUILD_SYSTEM = 35,
	WORLD_WAR = 36,
	BATTLE_RING = 37,
	SERVER_BUF_LV = 38,
	NPC = 39,
	Country = 40,
}


// 에러코드
public enum EERROR_CODE
{
	/// <summary>
	/// Success is 0 and every failure is negative, and each group below takes its own block of 100,
	/// such as the account group at -1100.
	/// </summary>
	SUCCESS_NOERROR							= 0,			// 성공
	UNKNOWN_ERROR							= -1,			// 알수없는 문제

	// 일반
	INVALID_SERVER							= -1000,		// 잘못된 서버명
	SERVER_ISCLOSED							= -1001,		// 신청 비 활성화
	SERVER_ISFULL							= -1002,		// 서버 만원
	NOTFOUND_SERVERINFO						= -1003,		// 서버 정보 없음

	// 계정
	INVALID_USER							= -1100,		// 잘못된 유저ID
	INVALID_UIDORPWD						= -1101,		// 잘못된 유저ID or Pwd
	INVALID_USERTYPE						= -1102,		// 잘못된 유저타입
	CHANGEONLY_GUESTID						= -1103,		// 유저ID 변경 불가
	ALREADY_EXISTS_USER						= -1104,		// 이미 존재하는 유저ID
	DELETED_USER							= -1105,		// 삭제된 유저ID
	BLOCKED_USER							= -1106,		// 차단된 유저ID

	// 캐릭터
	INVALID_CHARACTER						= -1200,		// 잘못된 캐릭터명
	INVALID_CHARACTERNAME					= -1201,		// 잘못된 캐릭터명
	INVALID_CHARACTERINFO					= -1202,		// 잘못된 캐릭터정보
	INVALID_CHARACTERPOS					= -1203,		// 잘못된 캐릭터위치
	NOTFOUND_CHARACTERINFO					= -1204,		// 캐릭터정보 없음
	NOTENOUGH_CHARACTERHP					= -1205,		// 캐릭터HP 부족
	NOTENOUGH_CHARACTERMP					= -1206,		// 캐릭터MP 부족
	DEAD_CHARACTER							= -1207,		// 캐릭터 사망
	DONT_REVIVECHARACTER					= -1208,		// 캐릭터 부활 불가능
	ALREADYSELECT_CHARACTER					= -1209,		// 캐릭터 이미 선택 완료
	CANTDELETE_GUILDMEMBER					= -1210,		// 삭제 불가능한 길드원
	DELETED_CHARACTER						= -1211,		// 삭제된 캐릭터
	NOTENOUGH_CHARACTERLEV					= -1212,		// 캐릭터레벨 부족
	NOTFOUND_TARGETCHARACTER				= -1213,		// 대상의 캐릭터 없음
	NOTFOUND_CHARACTERRESTEXP				= -1214,		// 휴식경험치 없음
	NOTFOUND_CHARACTERRESTEXPPRICE			= -1215,		// 휴식경험치 가격 없음
	STUNNED_CHARACTER						= -1216,		// 스턴 상태의 캐릭터
	MOVINGMAP_CHARACTER						= -1217,		// 캐릭터가 맵 이동중
	CANTMOVINGMAP_CHARACTER					= -1218,		// 캐릭터가 맵 이동불가 상태
	CANTUPDATE_CHARACTEROPTION				= -1219,		// 캐릭터 옵션 변경 불가능
	FULL_CHARACTEREXP						= -1220,		// 경험치 충분함
	
	// 맵
	INVALID_MAP								= -1300,		// 잘못된 맵 정보
	INVALID_MAPREGENINFO					= -1301,		// 잘못된 맵 리젠 정보
	DONTREVIVE_INDUN						= -1302,		// 인던 부활 불가능
	ALREADYRECV_INDUNREWARD					= -1303,		// 인던 보상 이미 수령함
	NOTENOUGH_INDUNPRICE					= -1304,		// 인던 필요 금액 부족함
	NOTENOUGH_INDUNREWARDPRICE				= -1305,		// 인던보상 필요 금액 부족함
	NOTFOUND_INDUNREWARD					= -1306,		// 인던보상 정보 없음
	NOTFOUND_INDUNMISSION					= -1307,		// 인던미션 정보 없음
	NOTENOUGH_ENTERMAPLEV					= -1308,		// 입장 레벨 부족

	// NPC
	INVALID_NPC								= -1400,		// 잘못된 NPC 정보
	INVALID_PORTALINFO						= -1401,		// 잘못된 포탈 정보
	INVALID_SHOPINFO						= -1402,		// 잘못된 상점 정보
	NOTFOUND_SHOPINFO						= -1403,		// 상점 정보 없음
	NOTFOUND_FRIENDSHIP						= -1404,		// 애정도 정보 없음
	NOTENOUGH_FRIENDSHIP					= -1405,		// 애정도 부족
	NOTFOUND_FRIENDSHIPGIFT					= -1406,		// 애정도 선물 정보 없음
	NOTENOUGH_FRIENDSHIPGIFT				= -1407,		// 애정도 선물 부족
	OUTOFSIGHT_NPC							= -1408,		// 시야 밖에 있는 NPC

	// 스킬
	INVALID_SKILL							= -1500,		// 잘못된 스킬정보
	INVALID_SKILLTYPE						= -1501,		// 잘못된 스킬타입
	INVALID_SKILLTARGET						= -1502,		// 잘못된 스킬타겟
	RESTRICT_SKILL							= -1503,		// 스킬 제한됨
	CANTUSE_SKILL							= -1504,		// 스킬 사용 불가능
	LEFT_SKILLDELAY							= -1505,		// 스킬 지연 남음
	LEFT_SKILLCOOLTIME						= -1506,		// 스킬 쿨타임 남음
	NO_SKILLWEAPON							= -1507,		// 스킬에 필요한 무기 없음
	INVALID_CHARACTER_CLASS					= -1508,		// 잘못된 캐릭터 클래스
	INVALID_CHARACTER_LEVEL					= -1509,		// 잘못된 캐릭터 레벨
	NOTENOUGH_SKILLPOINT					= -1510,		// 스킬 포인트 부족
	NOTENOUGH_SKILLMONEY					= -1511,		// 스킬 비용 부족
	NOTFOUND_SKILLTARGET					= -1512,		// 스킬 대상 없음
	CANNOT_INIT_DEFAULTSKILL				= -1513,		// 기본 스킬은 리셋할수 없음

	// 아이템
	INVALID_ITEM							= -1600,		// 잘못된 아이템정보
	INVALID_ITEMPOS							= -1601,		// 잘못된 아이템위치
	NOTENOUGH_ITEM							= -1602,		// 아이템 부족
	NOTENOUGH_ITEMSLOT						= -1603,		// 인벤토리 빈공간 없음
	DONTFULFILL_ITEMLIMIT					= -1604,		// 아이템 사용제한 충족 안됨
	RESTRICT_ITEM							= -1605,		// 아이템 사용 제한됨
	LEFT_ITEMCOOLTIME						= -1606,		// 아이템 쿨타임 남음
	DONTEXIST_ITEM							= -1607,		// 아이템 없음
	DONTUSE_ITEM							= -1608,		// 아이템 사용불가
	DONTENHANCE_ITEM						= -1609,		// 아이템 강화불가
	DONTENHANCE_ITEM_WITHOUTREFORGE			= -1610,		// 아이템 재련 없는 강화 불가능
	NOMOREENHANCE_ITEM						= -1611,		// 아이템 강화 1티어 만렙
	DONTREFORGE_ITEM						= -1612,		// 아이템 제련 불가능
	NOMOREREFORGE_ITEM						= -1613,		// 아이템 제련 3티어 만렙
	DONTCRAFT_ITEM							= -1614,		// 아이템 공예 불가능
	DONTCRAFT_ITEMPOS						= -1615,		// 아이템 위치 공예 불가능
	NOCRAFT_ITEM							= -1616,		// 아이템 재료 없음
	DONTCRAFT_ITEM_WITHOUTREFORGE			= -1617,		// 아이템 재련 없는 공예 불가능
	DONTPOLISHING_ITEM						= -1618,		// 아이템 연마 불가능
	NOPOLISHING_ITEM						= -1619,		// 아이템 재료 없음
	NOMOREPOLISHING_ITEM					= -1620,		// 아이템 옵션 포인트 없음
	DONTMAKING_ITEM							= -1621,		// 아이템 제작 불가능
	DONTDECOMPOSE_ITEM						= -1622,		// 아이템 분해 불가능
	DONTALCHEMY_ITEM						= -1623,		// 아이템 연금 불가능
	DONTEQUIP_ITEM							= -1624,		// 아이템 착용 불가능
	ITEMLIMIT_LEVEL							= -1625,		// 아이템 강림하려면 장비해야 할 레벨 제한
	TOOLOW_DESCENTMATITEM					= -1626,		// 강림 마스터리 아이템 등급 부족
	DIFFTYPE_DESCENTITEM					= -1627,		// 강림어빌리티에서 부여한 강림아이템이 아님
	INVALID_DESCENTITEM						= -1628,		// 강림하려는 아이템이 잘못됨

	// 포인트
	INVALID_POINT							= -1700,		// 잘못된 포인트정보
	NOTENOUGH_POINT							= -1701,		// 포인트 부족
	CANTEXCHANGE_POINT						= -1702,		// 포인트 교환 불가능
	OVERFLOW_POINT							= -1703,		// 포인트 최대치 초과

	// 퀘스트
	INVALID_QUEST							= -1800,		// 잘못된 퀘스트정보
	ALREADY_QUESTTYPE						= -1801,		// 이미 해당 Type 퀘스트 진행중
	DONTCOMPLETE_PREVQUEST					= -1802,		// 이전 퀘스트 완료 못함
	DONTREPEAT_QUEST						= -1803,		// 완료 후 반복 못함
	DONTPROGESS_QUEST						= -1804,		// 진행 불가능 퀘스트
	PROGESSING_QUEST						= -1805,		// 진행 중인 퀘스트
	DONTFULFILL_QUESTLIMIT_LEV				= -1806,		// 퀘스트 레벨 제한 충족 안됨
	DONTFULFILL_QUESTLIMIT_RACE				= -1807,		// 퀘스트 종족 제한 충족 안됨
	DONTFULFILL_QUESTLIMIT_CLASS			= -1808,		// 퀘스트 클래스 제한 충족 안됨
	DONTFULFILL_QUESTLIMIT_GUILD			= -1809,		// 퀘스트 길드 제한 충족 안됨
	NOMORE_RECV_QUEST						= -1810,		// 더 이상 수령 불가능

	// 변신
	INVALID_TRANSFORM						= -1900,		// 잘못된 변신
	NOTENOUGH_TRANSFORMPOINT				= -1901,		// 변신 포인트 부족
	ALREADY_TRANSFORMED						= -1902,		// 이미 변신 중
	NOMORE_GROWUP_TRANSFORM					= -1903,		// 변신 더이상 성장 불가능
	CANNOT_GROWUP_TRANSFORM					= -1904,		// 변신 성장 재료 부족
	CANNOT_TRANSFORM_NOW					= -1905,		// 현재 변신 불가
	CANNOT_TRANSFORM_LEV					= -1906,		// 레벨 부족으로 변신 불가

	// 퀵슬롯
	INVALID_QUICKSLOT						= -2000,		// 잘못된 퀵슬롯
	INVALID_QUICKSLOTTYPE					= -2001,		// 잘못된 퀵슬롯타입
	ALREADY_REGISTEREDQUICKSLOT				= -2002,		// 이미 등록된 퀵슬롯
	CANTREGISTER_SKILL_QUICKSLOT			= -2003,		// 해당 스킬 퀵슬롯에 등록 불가능
	CANTREGISTER_ITEM_QUICKSLOT				= -2004,		// 해당 아이템 퀵슬롯에 등록 불가능
	CANTREGISTER_ASTRA_QUICKSLOT			= -2005,		// 해당 아스트라 퀵슬롯에 등록 불가능

	// 매칭
	NOTFOUND_MATCHINGSERVERINFO				= -2100,		// 매칭에 등록된 "서버정보" 없음
	NOTFOUND_MATCHINGUSERINFO				= -2101,		// 매칭에 등록된 "유저정보" 없음
	TIMEOUT_MATCHINGREADY					= -2102,		// 매칭 준비 시간 초과
	TIMEOUT_MATCHINGINVITE					= -2103,		// 매칭 초대 시간 초과
	INVALID_MATCHINGUSERINFO				= -2104,		// 매칭 유저 정보 틀림
	INVALID_MATCHINGSTATE					= -2105,		// 매칭 상태가 다름
	INVALID_MATCHININDUN					= -2106,		// 매칭 인던 없음
	DONTFULFILL_MATCHINGINDUNLIMIT			= -2107,		// 매칭 인던입장 조건이 충족 안됨
	NOTENOUGH_MATCHINGINDUNPOINT			= -2108,		// 매칭 인던 포인트가 부족
	OVERFLOW_MATCHINGINDUNCOUNT				= -2109,		// 매칭 인던 포인트가 부족
	CLOSED_MATCHINGINDUN					= -2110,		// 매칭 인던 잠김
	ALREADY_MATCHINGINDUN					= -2111,		// 매칭 인던 이미 매칭 중
	NOTFOUND_INVITEMATCHINGUSER				= -2112,		// 존재하지 않는 매칭 유저
	CLOSED_MATCHINGARENA					= -2113,		// 아레나가 비활성화되어있을때 매칭시도
	CLOSED_MATCHINGPVP						= -2114,		// 피버인던이 비활성화되어있을때 매칭시도
	USERISFULL_MATCHINGPVP					= -2115,		// 피버인던이 상대팀이 가득찼을때 매칭시도
	NOTENOUGHUSER_MATCHINGPVP				= -2116,		// 피버인던이 팀이 찰때까지 인원이 부족할때 매칭시도


	// 채팅
	INVALID_CHATTINGTYPE					= -2200,		// 잘못된 채팅시도
	TOOSHORT_CHATTINGLEN					= -2201,		// 채팅내용 너무 짧음
	TOOLONG_CHATTINGLEN						= -2202,		// 채팅내용 너무 김
	NOTFOUND_CHATTINGWHISPERER				= -2203,		// 채팅상대 찾을 수 없음(대상명확하지않음OR오프라인상대)

	// 영지
	INVALID_TERRITORY						= -2300,		// 잘못된 영지
	ALREADY_TERRITORYTYPE					= -2301,		// 해당 건물 수령 불가
    NOT_EXISTS_REWARD                       = -2302,        // 해당 건물 수령 불가
	NOMORE_TERRITORY						= -2303,		// 영지 성장 불가
	NOMORE_TERRITORY_REWARD					= -2304,		// 건물 수령 최대치
	CANNOT_REWARD_TERRITORY_STATE			= -2305,		// 건물 상태 수령 불가
	NOMORE_TERRITORY_UPDATE					= -2306,		// 건물 업그레이드 최대치
	OVERFLOWYIELD_TERRITORY					= -2307,		// 건물 최대 초과치

	// 길드
	INVALID_GUILD							= -2400,		// 잘못된 길드
	INVALID_GUILD_NAME						= -2401,		// 잘못된 길드이름
	ALREADY_GUILD_IN						= -2402,		// 이미 길드 소속
	CANNOT_FIND_GUILDINFO					= -2403,		// 길드 정보 찾을 수 없음
	NOTENOUGH_JOIN_CONDITION				= -2404,		// 길드 가입 조건 충족 안됨
	GUILDMEMBER_FULL						= -2405,		// 길드원 인원 초과
	CANNOT_QUIT_MASTER						= -2406,		// 길마는 길드 탈퇴 불가능
	ONLY_MASTER_RIGHT						= -2407,		// 길드장 권한
	INVALID_JOINSTATE						= -2408,		// 해당 상태에서 가입 불가
	NOT_FOUND_CONTRIBREWARD					= -2409,		// 컨트리뷰션 보상 없음
	U_DONTHAVE_RIGHT						= -2410,		// 해당 권리를 가지지 못함
	CANNOT_FIND_MEMBERINFO					= -2411,		// 찾으려는 멤버가 없거나, 해당 멤버정보를 찾지 못함
	NOMORE_CONTRIB_TODAY					= -2412,		// 길드 공헌도 기여 횟수 최대치
	CANNOT_DEL_GUILD_BY_OTHER				= -2413,		// 타인에 의해 길드 삭제 불가능 (용병단/기간조작/등등 사유)
	CANNOT_YET								= -2414,		// 아직 

	CANNOT_TARGET_CONDITION					= -2415,		// 대상이 길드 해제 조건을 충족함
	ALREADY_JOINWAIT_OTHERGUILD				= -2416,		// 이미 다른 길드에 가입 신청 대기중입니다.
	GUILD_SEARCH_LATER						= -2417,		// 검색 후 일정 시간이 지나지 않아 길드를 검색할 수 없음.
	EXISTS_GUILD_NAME						= -2418,		// 같은 길드이름 존재함

	CANNOT_FIND_GUILDBOSSINFO				= -2419,        // 길드보스 정보를 찾을수 없습니다
	ALEADY_EXISTS_GUILDBOSS					= -2420,        // 길드보스가 이미 소환되어있습니다
	ALREADY_GUILDBOSS_REWARD				= -2421,        // 이미 보상을 받은 길드보스 입니다.

	CANNOT_TARGET_LEVEL_GUILD				= -2422,		// 대상의 길드레벨이 높아 가입 신청할 수 없음
	CANNOT_LEVELCONDITION_GUILD				= -2423,		// 대상의 길드레벨 조건에 충족이 안됨

	NOTFOUND_GUILDINDUNSERVERINFO				= -2424,		// 길드인던 서버정보를 얻을수 없음
	CANNOT_RECALL_GUILDBOSS						= -2425,		// 길드보스 소환재료 부족

	/// <summary>
	/// The values jump from -2425 to -2459, so the range in between is not assigned.
	/// </summary>
	INVALID_GUILD_NAME_SIZE					= -2459,		// 길드명길이
	INVALID_GUILD_RECRUIT_SIZE				= -2460,		// 길드모집공고길이
	INVALID_GUILD_SEARCH_TIME				= -2461,		// 길드 서치

	// PVP 에러
	INVALID_PVPSTATE						= -2500,		// PVP에 잘못된 시도

	// 펫
	INVALID_PET								= -2600,		// 잘못된 펫정보
	INVALID_PETINFO							= -2601,		// 잘못된 펫정보
	INVALID_PETPOS							= -2602,		// 잘못된 펫위치

	// 업적
	INVALID_ACHIEVE							= -2700,		// 잘못된 업적정보
	INVALID_ACHIEVEPROCESS					= -2701,		// 잘못된 업적진행도
	ALREADYUPDATE_ACHIEVEPROCESS			= -2702,		// 업적진행도 갱신완료

	// 날개
	INVALID_WING							= -2800,		// 잘못된 날개
	CANNOT_GROWINGUP						= -2801,		// 성장 재료 부족
	NOMORE_GROWINGUP						= -2802,		// 날개 성장 불가
	ALREADY_EXISTS_WING						= -2803,		// 이미 날개를 가지고 있음
	ALREADY_EQUIP_WING						= -2804,		// 이미 날개를 착용중
	ALREADY_TAKEOFF_WING					= -2805,		// 이미 날개를 벗은 상태
	DONTHAVE_WING							= -2806,		// 날개 없음
	CANNOT_BUY								= -2807,		// 구입 불가
	
	// 전리품
	INVALID_BOOTY							= -2900,		// 잘못된 전리품
	DONTUPDATE_BOOTY						= -2901,		// 일일 갱신 불가능
	NOTENOUGH_BOOTY							= -2902,		// 비용 부족
	DONTEXISTS_BOOTY						= -2903,		// 해당 전리품 정보 찾을 수 없음

	// 우편
	INVALID_POST							= -3000,		// 잘못된 우편
	NOTFOUND_POSTITEM						= -3001,		// 수령가능한 포

		// 인벤토리
	INVALID_EXPAND_INVEN					= -3100,		// 잘못된 인벤토리 확장
	NOMORE_EXPAND_INVEN						= -3101,		// 최대 인벤토리 확장치 도달

	// 파티
	INVALID_PARTY							= -3200,		// 비활성화된 시스템
	INACTIVE_PARTY							= -3201,		// 비활성화된 시스템


	
	/// <summary>
	/// This continues the party block at -3202 after the two entries above, so the party block is
	/// contiguous.
	/// </summary>
	ALREADY_JOINPARTY						= -3202,		// 이미 파티에 참여중
	CANCEL_JOINPARTY						= -3203,		// 파티 참여 취소됨
	CANOT_JOINPARTY							= -3204,		// 파티 참여 불가능함
	FAIL_QUITPARTY							= -3205,		// 파티 종료/탈퇴 실패
	CANOT_QUITPARTY							= -3206,		// 파티 종료/탈퇴 불가능
	ALREADY_JOINPARTYMEMBER					= -3207,		// 이미 파티멤버임
	NOTFOUNT_PARTYMEMBER					= -3208,		// 파티멤버를 찾을 수 없음
	OVERFLOW_PARTYMEMBER					= -3209,		// 파티멤버 수 초과됨

	// 친구
	INVALID_FRIEND							= -3300,		// 잘못된 친구
	DONTEXISTS_FRIEND						= -3301,		// 존재하지 않는 친구
	ALREADYEXISTS_FRIEND					= -3302,		// 이미 친구임
	OVERFLOW_FRIENDLIST						= -3303,		// 친구수 초과됨
	OVERFLOW_FRIEND_FRIENDLIST				= -3304,		// 상대 친구수 초과됨
	CANCEL_INSERTFRIEND						= -3305,		// 친구 수락/거절 처리

	// 캐쉬샵
	INVALID_CASHITEMLIST					= -3400,		// 캐쉬샵 물품 리스트 정보 세팅 실패
	INVALID_CASHITEMEVENTLIST				= -3401,		// 캐쉬샵 아이템 할인 정보 세팅 실패
	INVALID_CASHITEM						= -3402,		// 캐쉬샵 물품 정보 틀림
	NOTFOUND_CASHITEM						= -3403,		// 캐쉬샵 물품 찾을 수 없음
	CANOTBUY_CASHITEM						= -3404,		// 캐쉬샵 구입 불가능(판매기간/조건 등)
	CONSUMED_CASHITEM						= -3405,		// 캐쉬샵 기간제 유료 아이템
	
	// 캐쉬샵 결제
	NEEDPAYMENT_CASHITEM					= -3406,		// 캐쉬샵 결제 필요
	INVALIDPAYMENT_CASHITEM					= -3407,		// 캐쉬샵 잘못된 결제
	INVALIDPAYMENT_USER						= -3408,		// 캐쉬샵 결제 잘못된 사용자
	INVALIDPAYMENT_LOG						= -3409,		// 캐쉬샵 잘못된 결제 로그
	PAYMENT_LOGEXPIRED						= -3410,		// 캐쉬샵 결제 로그 만료됨
	PAYMENT_DIFFCHARACTER					= -3411,		// 캐쉬샵 결제 로그 다른 캐릭터 정보에 있음
	PAYMENT_STATENORMAL						= -3412,		// 캐쉬샵 결제 로그 완료 상태가 아님

	// 캐쉬샵 환불
	CANOTWIDRAW_PAYMENT						= -3413,		// 캐쉬샵 물품 환불 불가

	// 쿠폰
	INVALID_COUPON							= -3500,		// 쿠폰 잘못된 쿠폰
	EXPIRED_COUPON							= -3501,		// 쿠폰 만료된 쿠폰
	ALREADYUSED_COUPON						= -3502,		// 쿠폰 이미 사용된 쿠폰
	UNKNOWN_COUPON_ERROR					= -3503,		// 쿠폰 알수없는 문제
	COUPON_SERVICE_ERROR					= -3504,		// 쿠폰 지급 서비스 장애
	CANTUSE_SAMECOUPON_ERROR				= -3505,		// 쿠폰 어카운트당 동일 쿠폰 우선 지급 에러
	COMMON_INVALID_PROTOCOL = -3506,
	RELEASE_POPUPNOTICE_DESCENT_AMOUNT_LIMIT = -3507,
	NEED_MATERIAL_ITEM = -3508,
	RELEASE_POPUPNOTICE_ENHANCE_EMPTY = -3509,
	NEED_GOLD = -3510,
	RELEASE_POPUPNOTICE_ENHANCE_REFORGE_LIMIT = -3511,
	RELEASE_POPUPNOTICE_ENHANCE_LIMIT = -3512,
	EST_ITEM_LOCK = -3513,
	GROUP_COOLTIME = -3514,
	ITEM_CLASS = -3515,
	ITEM_MIN_LEV = -3516,
	ITEM_NOT_FOUND_SLOT = -3517,
	SKILL_COOLDOWN = -3518,
};

// 에펙트 파일
public enum EFFECT_FILEID
{
	TARGET_SELECT = 50,											// 타겟 선택 에펙트
	LEVELUP = 52,												// 캐릭터 레벨업
	TRANSFORM = 54,												// 캐릭터 변신
	PUSHPULL = 57,												// 밀림/당김
	/// <summary>
	/// The values are not in order (56 is listed after 57); each number identifies an effect file,
	/// so lookups rely on the value, not the position.
	/// </summary>
	WING_LEVELUP = 56,											// 날개 성장
	MOUSE_POS = 59,												// 마우스 지면 표시
	TELEPORT = 61,												// 순간이동
	QUEST_POS = 71,												// 퀘스트 대상 이펙트
	QUEST1 = 72,												// 퀘스트 시작 받음
	QUEST2 = 73,												// 퀘스트 완료 할 수 있음
	MOVESTOP = 81,												// 이동 금지
	ATTACKSTOP = 82,											// 공격 금지
	STUN = 83,													// 스턴
	ITEMSTOP = 84,												// 아이템 사용 금지
};


// EFILTER_TYPE : 필터 타입
public enum EFILTER_TYPE
{
	/// <summary>
	/// Implicit values start at 0; MAX is the count of filters and is 3.
	/// </summary>
	EFILTER_TYPE_ALL,											// 적용 안된 모든 필터의 리스트로 종료됨
	EFILTER_TYPE_CREATE_CHARACTER,								// 캐릭터 생성 시 적용 필터
	EFILTER_TYPE_CHAT,											// 채팅 내용 적용 필터
	EFILTER_TYPE_MAX,											// 최대값
};


// EGOOGLE_IAP_STATE : 상태메시지
public enum EGOOGLE_IAP_STATE
{
	OK = 0,
	
};


// EGUIDE_TYPE : 초보자 안내  타입
public enum EGUIDE_TYPE 
{
	EGUIDE_TYPE_CLOSE_LEVEL					= 1,			//클로스게임 안내 팝업
	EGUIDE_TYPE_NPCTALK						= 2,			// NPC 대화
	EGUIDE_TYPE_ITEM_EQUIP					= 3,			// 아이템 착용
	EGUIDE_TYPE_ITEM_QUICKSLOT				= 4,			// 퀵슬롯 아이템 등록
	EGUIDE_TYPE_LEARN_SKILL					= 5,			// 스킬 배우기
	EGUIDE_TYPE_ITEM_ENHANCED				= 7,			// 아이템 강화
	EGUIDE_TYPE_ITEM_DECOMPOSE				= 8,			// 아이템 분해
	EGUIDE_TYPE_WING						= 9,			// 날개 성장
	EGUIDE_TYPE_TERRITORY					= 10,			// 영지 진입
	EGUIDE_TYPE_DUNGEON						= 11,			// 마궁 경계 (진입시/보상시)
	EGUIDE_TYPE_EVENT_DUNGEON				= 12,			// 이벤트 던전
	EGUIDE_TYPE_ASTRA						= 13,			// 아스트라 성장
	EGUIDE_TYPE_ITEM_CRAFT					= 14,			// 아이템 공예
	EGUIDE_TYPE_QUEST_NAVIGATION			= 15,			// 퀘스트 네이게이션
	EGUIDE_TYPE_TRANS_BUTTON				= 16,			// 변신 버튼 강조
	EGUIDE_TYPE_LINK_BUTTON					= 17,			// 공유하기 버튼 강조
};


// EGUILDMEMBER_POSITION : 길드원 직위
public enum EGUILDMEMBER_POSITION
{
	EGUILDMEMBER_MASTER						= 1,			// 길드장
	EGUILDMEMBER_SUBMASTER					= 2,			// 부길드장
	EGUILDMEMBER_NORMAL						= 3,			// 일반
};


// EFIELD_TYPE : 지역 타입(맵서버에서도 동일로직 엑스포트)
public enum EFIELD_TYPE
{
	/// <summary>
	/// The same numbers are used by the map server, so both sides must change together.
	/// </summary>
	EFIELD_TYPE_UNKNOWN						= 0,			// 명시 없음
	EFIELD_TYPE_VILLAGE						= 1,			// 마을
	EFIELD_TYPE_FIELD						= 2,			// 필드
	EFIELD_TYPE_INDUN						= 3,			// 던전
	NO_TGIANGLE = 4,
};


// EFIELD_PVPTYPE : 지역 피비타입
public enum EFIELD_PVPTYPE
{
	EFIELD_PVPTYPE_OFF						= 0,			// PVP OFF
	EFIELD_PVPTYPE_ON						= 1,			// PVP ON
	EFIELD_PVPTYPE_ALWAYS					= 2,			// PVP 필드
};


// EATTACK_RESULT : 공격 결과
public enum EATTACK_RESULT
{
	/// <summary>
	/// The low seven bits hold one result code from 0 to 6; mask with ATTACK_BIT_MASK before
	/// comparing.
	/// </summary>
	ATTACK_FAIL								= 0x00,			// 실패
	ATTACK_MISS								= 0x01,			// 회피
	ATTACK_BLOCK							= 0x02,			// 막음
	ATTACK_SUCCESS							= 0x03,			// 정상
	ATTACK_CRITICAL							= 0x04,			// 치명타

	ATTACK_DOT								= 0x05,			// 화상

	ATTACK_REFLECT							= 0x06,			// 반사 대미지

	/// <summary>
	/// This is a mask, not a result; (value &amp; 0x7F) recovers the result with the immortal bit
	/// stripped.
	/// </summary>
	ATTACK_BIT_MASK							= 0x7F,			// 비트 마스크

	/// <summary>
	/// The high bit can be set alongside any result, e.g. a critical hit on an immortal target is
	/// 0x84, and 0x84 &amp; 0x7F gives 0x04.
	/// </summary>
	ATTACK_BIT_IMMORTAL						= 0x80,			// 에임의 무적 비트 상태
	EAR_ABSORB = 7,
	EAR_RESTORE = 8,
};
