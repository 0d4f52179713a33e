/*
 * Applies the server's monster sync packets to client-side monster objects. Each method reads one
 * fixed struct, plus a counted influence list on entry. It then creates or deletes the monster,
 * updates its unit or stats through Global.ObjectMgr by Id, or hands HP and damage data to
 * Global.SkillMgr. Handlers that look a monster up do nothing when the Id is not found, and every
 * method returns true.
 */
using System.Diagnostics;
using PacketDef;
using PacketDataDef;
using NetWork.Tcp;

public class CRecvParser_Monster
{
    /// <summary>
    /// Flags enum with one bit per sync method, so values can be OR-ed into a mask; it is the type
    /// DisplayPacket takes.
    /// </summary>
    [System.Flags]
    public enum ERecvParser_MonsterType
    {
        SynMonsterIn            = 1 << 0,
        SynMoveMonster          = 1 << 1,
        SynMonsterOut           = 1 << 2,
        SynMonsterHp            = 1 << 3,

        SyncMonsterPushPull     = 1 << 4,
        SynMonsterMoveSpeed     = 1 << 5,
        SynMonsterAttackSpeed   = 1 << 6,
        SynMonsterSize          = 1 << 7,
        SynMonsterRestric       = 1 << 8,

        SynMonsterDamage        = 1 << 9,
    }

    /// <summary>
    /// 생성자
    /// </summary>
    public CRecvParser_Monster()
    {
    }

    /// <summary>
    /// Conditional on UNITY_EDITOR, so calls compile only in builds defining that symbol; the body
    /// is empty.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    void DisplayPacket(string MethodName, ERecvParser_MonsterType curType, string Value)
    {
    }

    /// <summary>
    /// The InfluenceNum INFLUENCE_INFO records follow the SYN_MONSTERIN struct and are read right
    /// after it. With a count of zero or less, null is passed to Net_CreateMonster.
    /// </summary>
    public bool SynMonsterIn(CBuffer PacketBuff)
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        SYN_MONSTERIN Data   = Reader.Read<SYN_MONSTERIN>();

        INFLUENCE_INFO[] InfluenceInfo = null;
        if (0 < Data.InfluenceNum)
        {
            InfluenceInfo = new INFLUENCE_INFO[Data.InfluenceNum];

            for (int i = 0; i < Data.InfluenceNum; ++i)
            {
                InfluenceInfo[i] = Reader.Read<INFLUENCE_INFO>();
            }
        }

        Global.ObjectMgr.Net_CreateMonster(Data.MonsterInfo, InfluenceInfo);

        return true;
    }

    /// <summary>
    /// Server positions are 2D: PosX and PosY map to the ground plane's x and z, with y fixed at 0.
    /// The move runs only when the monster has a Unit and CellIdx resolves to a navigation cell,
    /// and pathfinder updates are unpaused first.
    /// </summary>
    public bool SynMoveMonster(CBuffer PacketBuff)
    {
        CPacketReader Reader            = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        SYN_MOVEMONSTER Data            = Reader.Read<SYN_MOVEMONSTER>();

        CMonster pObject = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_MONSTER, Data.Id) as CMonster;
        if (null != pObject && null != pObject.Unit)
        {
            UnityEngine.Vector3 vecPosition = UnityEngine.Vector3.zero;
            vecPosition.x = Data.PosX;
            vecPosition.y = 0.0f;
            vecPosition.z = Data.PosY;

            UnityEngine.Vector3 vecDestPosition = UnityEngine.Vector3.zero;
            vecDestPosition.x = Data.DestPosX;
            vecDestPosition.y = 0.0f;
            vecDestPosition.z = Data.DestPosY;

            Navigation.CNaviCell cell = pObject.Unit.GetCell(Data.CellIdx);
            if (null != cell)
            {

                pObject.Unit.PathFinderUpdatePause(false);

                            pObject.Unit.MoveToPosition(vecPosition, vecDestPosition, cell, null);
            }
        }

        return true;
    }

    public bool SynMonsterOut(CBuffer PacketBuff)
    {
        CPacketReader Reader    = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        SYN_MONSTEROUT Data    = Reader.Read<SYN_MONSTEROUT>();

        // Minimap removal and the hero's CheckTarget run before DeleteObject, while the object is
        // still registered.
        Global.MiniMap.RemoveUnit(EOBJECT_TYPE.OBJECT_MONSTER, Data.Id);
        Global.HERO.CheckTarget(Data.Id);
        Global.ObjectMgr.DeleteObject(EOBJECT_TYPE.OBJECT_MONSTER, Data.Id);

        return true;
    }

    /// <summary>
    /// HP changes go to SkillMgr rather than to the monster object directly.
    /// </summary>
    public bool SynMonsterHp(CBuffer PacketBuff)
    {
        CPacketReader Reader    = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        SYN_MONSTERHP Data      = Reader.Read<SYN_MONSTERHP>();

        Global.SkillMgr.Net_SynMonsterHp(Data);

        return true;
    }

    /// <summary>
    /// A dash influence moves the monster with SetDash, and any other influence type uses PushPull;
    /// both go toward the same ground point (PosX, 0, PosY).
    /// </summary>
    public bool SynMonsterPushPull(CBuffer PacketBuff)
    {
        CPacketReader Reader        = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        SYN_MONSTERPUSHPULL Data    = Reader.Read<SYN_MONSTERPUSHPULL>();

        CMonster pObject            = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_MONSTER, Data.Id) as CMonster;
        if (null != pObject && null != pObject.Unit)
        {
            UnityEngine.Vector3 vecDest = new UnityEngine.Vector3(Data.PosX, 0.0f, Data.PosY);

                 if (Data.InfluenceType == (byte)EINFLUENCE_TYPE.INFLUENCE_TYPE_DASH)      pObject.Unit.SetDash(vecDest);
            else pObject.Unit.PushPull(vecDest);
        }

        return true;
    }

    /// <summary>
    /// Move and attack speed packets share the SYN_MONSTERSPEED layout; only the setter differs.
    /// </summary>
    public bool SynMonsterMoveSpeed(CBuffer PacketBuff)
    {
        CPacketReader Reader            = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        SYN_MONSTERSPEED Data           = Reader.Read<SYN_MONSTERSPEED>();

        CMonster pObject                = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_MONSTER, Data.Id) as CMonster;
        if (null != pObject)
        {
            pObject.SetMoveSpeed(Data.Speed);
        }

        return true;
    }

    public bool SynMonsterAttackSpeed(CBuffer PacketBuff)
    {
        CPacketReader Reader            = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        SYN_MONSTERSPEED Data           = Reader.Read<SYN_MONSTERSPEED>();

        CMonster pObject                = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_MONSTER, Data.Id) as CMonster;
        if (null != pObject)
        {
            pObject.SetAttackSpeed(Data.Speed);
        }

        return true;
    }

    /// <summary>
    /// The size value is applied as the object's radius.
    /// </summary>
    public bool SynMonsterSize(CBuffer PacketBuff)
    {
        CPacketReader Reader        = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        SYN_MONSTERSIZE Data        = Reader.Read<SYN_MONSTERSIZE>();

        CMonster pObject            = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_MONSTER, Data.Id) as CMonster;
        if (null != pObject)
        {
            pObject.SetObjectRadius(Data.Size);
        }

        return true;
    }

    public bool SynMonsterRestric(CBuffer PacketBuff)
    {
        CPacketReader Reader        = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        SYN_MONSTERRESTRIC Data     = Reader.Read<SYN_MONSTERRESTRIC>();

        CMonster pObject            = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_MONSTER, Data.Id) as CMonster;
        if (null != pObject)
        {
            pObject.SetRestric(Data.Restrict);
        }

        return true;
    }

    /// <summary>
    /// Damage goes to SkillMgr, as HP does.
    /// </summary>
    public bool SynMonsterDamage(CBuffer PacketBuff)
    {
        CPacketReader Reader    = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        SYN_MONSTERDAMAGE Data  = Reader.Read<SYN_MONSTERDAMAGE>();

        Global.SkillMgr.Net_SynMonsterDamage(Data);

        return true;
    }
}
