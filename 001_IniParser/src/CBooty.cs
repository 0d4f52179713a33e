/// <summary>
/// Holds the client's state for one booty: its id, experience, amount and level, plus a definition
/// looked up by id. Init sets all four values and re-resolves the definition from Global.DataMgr,
/// logging when none exists. The setters change single values without touching the definition.
/// GetExpTable combines the definition's ExpTableId with the current level, so it depends on Init
/// having found a definition.
/// </summary>
public class CBooty
{
    ushort m_Id;
    ushort m_Exp;
    short m_Amount;
    byte m_Lev;
    SBootyDEF? m_Def;

    public CBooty()
    {
    }

    public ushort Id
    {
        get { return m_Id; }
    }

    public SBootyDEF? Def
    {
        get { return m_Def; }
    }

    public void Init( ushort Id, ushort Exp, short Amount, byte Lev )
    {
        m_Id = Id;
        m_Exp = Exp;
        m_Amount = Amount;
        m_Lev = Lev;

        m_Def = Global.DataMgr.GetBootyDef( m_Id );

        if( !m_Def.HasValue )
            UnityEngine.Debug.Log( "Error GetBootyDef Null" );
    }

    public void SetLevel( byte Lev )
    {
        m_Lev = Lev;
    }

    public byte GetLevel()
    {
        return m_Lev;
    }

    public void SetAmount( short Amount )
    {
        m_Amount = Amount;
    }

    public short GetAmount()
    {
        return m_Amount;
    }

    public void SetExp( ushort Exp )
    {
        m_Exp = Exp;
    }

    public ushort GetExp()
    {
        return m_Exp;
    }

    public SBootyExp? GetExpTable()
    {
        return Global.DataMgr.GetBootyExpTable( m_Def.Value.ExpTableId, m_Lev );
    }
}
