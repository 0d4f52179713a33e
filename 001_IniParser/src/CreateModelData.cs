using UnityEngine;

/// <summary>
/// What is needed to create an object and its model: passed by ref so that the model control can
/// write back the owning object, and by value where a callback keeps a copy.
/// </summary>
public struct CreateModelData
{
    public uint m_Id;
    public string m_Name;
    public string m_ModelPath;
    public EMODEL_TYPE m_ModelType;
    public CBaseObject m_BaseObject;
    public Vector3 m_Pos;
    public Vector3 m_DestPos;
    public Vector3 m_Dir;
}
