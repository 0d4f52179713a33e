/// <summary>
/// Callback signatures for bullets, message boxes, number boxes and skill actions, plus small
/// interfaces for collecting marks and indexing reusable cells.
/// </summary>
public delegate void EndCallbackBullet();

public delegate void MsgBoxEvent(bool bResult);

public delegate void NumberBoxBootyEvent(ushort totalCount, long totalPrice);

public delegate void NumberBoxEvent(bool bResult, ushort Number, object ReturnObject);

public delegate void SkillActionCallback();

public interface IMark
{
    void MarkCollect();
}

public interface IReuseCellData
{
    int Index { get; set; }
}
