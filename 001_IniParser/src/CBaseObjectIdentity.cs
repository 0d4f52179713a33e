/// <summary>
/// Identity of a world object; m_Id is used as the unload key.
/// </summary>
public class CBaseObjectIdentity
{
    public uint m_Id;                           //Object Id
    public ulong m_Idx;                         //개체 유일 넘버
    public EOBJECT_TYPE m_Type;                 //오브젝트 타입
    public string m_Name;                       //이름
    public ulong m_GuildId;                     //길드 Id
    public string m_GuildName;                  //길드 이름
}
