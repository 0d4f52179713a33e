using System;
using System.Runtime;

/// <summary>
/// This struct is not marked Serializable and has no explicit layout.
/// </summary>
public struct SAtlasFileList
{
	public uint		Id;		    //Atlas 테이블 ID
	public ushort	Type;	    //Atlas 타입
    public string 	AtlasPrefab;//Atlas 가져올 리소스 이름.
    public string   SpriteName; //가져올 스프라이트 이름.
}
