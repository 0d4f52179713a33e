/// <summary>
/// A pending purchase kept by CPayLoader: the store's transaction id and receipt, empty until the
/// store has answered.
/// </summary>
public struct SPayloadData
{
    public string txId;
    public string receipt;
}
