using System.Runtime;

/// <summary>
/// This struct has no StructLayout attribute, unlike the table records below.
/// </summary>
public struct SAnimationDEF
{
	public ushort		Id;		                        // 애니메이션 Id
	public string		AniName;		                // 애니메이션 이름
	/// <summary>
	/// Goes together with the UnconditionalEndAniCallBack skill action attribute.
	/// </summary>
	public byte			EndEvent;		                // 애니메이션 종료 이벤트(UnconditionalEndAniCallBack)
	public float		ReturnEventTime;		        // 애니메이션 리턴 이벤트 타임(해당 시간이 지나면 애니메이션 종료처리 진행)
}
