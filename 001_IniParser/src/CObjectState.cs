/// <summary>
/// State flags of one object; the stun and restrict checks combine the three stop flags.
/// </summary>
public class CObjectState
{
    public bool IsMove;             //움직이는지 체크 true-움직임
    public bool IsAutoMove;         //자동이동 체크 true-자동이동
    public bool IsMoveStop;         //이동제어기 체크 true-스턴
    public bool IsAttack;           //공격중인지 체크 true-공격
    public bool IsAttackFollow;     //추적중인지 체크 true-추적
    public bool IsAttackStop;       //공격제어기 체크 true-스턴
    public bool IsItemStop;         //아이템사용불가 체크 true-사용불가
    public bool IsMapchange;        //같은 맵에서 채널체인지 체크 true-채널체인지
    public bool IsDie;              //죽었는지 체크 true-다름
    public bool IsTransform;        //변신중인지 체크 true-변신
    public bool IsAutoHunting;      //자동사냥 체크. true-자동사냥 
    public bool IsHideHelmet;       //헬멧 상태 체크. true-투구 숨김
    public EOBJECT_PVPSTATE PVPState;   //pvp 상태 플래그

    public void SetState(EOBJECT_STATE State)
    {
        switch (State)
        {
            case EOBJECT_STATE.EOBJECT_STATE_DIE:
                IsDie = true;
                break;
        }
    }

    public bool IsPvpState(EOBJECT_PVPSTATE State)
    {
        // PVPState is a bit set; true if any bit of State is set.
        return (PVPState & State) != 0 ? true : false;
    }

    public bool IsStun
    {
        get 
        {
            // Stun means attack, move and item use are all blocked.
            if (IsAttackStop == true && IsMoveStop == true && IsItemStop == true)
                return true;

            return false;
        }
    }

    public bool IsRestrict
    {
        get
        {
            // Restricted when at least one of attack, move or item use is blocked.
            if (IsAttackStop == false && IsMoveStop == false && IsItemStop == false)
                return false;

            return true;
        }
    }
}
