/// <summary>
/// 유저 상태
/// </summary>
public enum EUSER_STATE
{
	/// <summary>
	/// Only NORMAL is given a value; BLOCK and HALT get 1 and 2 from their position.
	/// </summary>
	USER_STATE_NORMAL = 0,	// 정상 인증
	USER_STATE_BLOCK,		// 차단
	USER_STATE_HALT			// 접근 중지
}


/// <summary>
/// 유저 타입
/// </summary>
public enum EUSER_TYPE
{
	/// <summary>
	/// GM and ADMIN are set apart from the ordinary values at 99 and 100.
	/// </summary>
	USER_TYPE_UNKNOWN = 0,
	USER_TYPE_NORMAL = 1,
	USER_TYPE_GM = 99,
	USER_TYPE_ADMIN = 100	// 절대 그랜드 어드민 (Root Server Only, DB값이 100인 놈)
}
