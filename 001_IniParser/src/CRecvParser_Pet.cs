/*
 * Applies pet packets to the scene. Spawn, despawn and position updates all go through the global
 * object manager, looked up by pet id with the OBJECT_PET type. Server positions are 2D: the
 * packet's Y maps to world z, and height is fixed at 0.
 */
using NetWork.Tcp;
using UnityEngine;

public class CRecvParser_Pet
{
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    void DisplayPacket(string MethodName, string Value)
    {
    }

    public CRecvParser_Pet()
    {
    }

    public bool SynPetIn( CBuffer PacketBuff )
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_PETIN info = Reader.Read<PacketDef.SYN_PETIN>();

        Global.ObjectMgr.Net_CreatePet(info.PetInfo, null);

        return true;
    }

    public bool SynPetOut(CBuffer PacketBuff)
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_PETOUT info = Reader.Read<PacketDef.SYN_PETOUT>();

        // The minimap entry and the hero's target are cleared before the object is deleted, so
        // both still see the id while the pet exists.
        Global.MiniMap.RemoveUnit(EOBJECT_TYPE.OBJECT_PET, info.Id);
        Global.HERO.CheckTarget(info.Id);
        Global.ObjectMgr.DeleteObject(EOBJECT_TYPE.OBJECT_PET, info.Id);

        return true;
    }

    public bool AnsMovePet(CBuffer PacketBuff)
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_MOVEPET info = Reader.Read<PacketDef.ANS_MOVEPET>();

        CPet Pet = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_PET, info.Id) as CPet;
        if (null != Pet)
        {
            // Snaps the pet to the answered position and loops an idle animation, with no movement
            // path.
            Pet.Unit.SetPosition(new Vector3(info.PosX, 0, info.PosY));
            Pet.Unit.m_AniContorl.CrossFade(Global.HERO.Unit.m_AniContorl[EAnimationType.Idle], WrapMode.Loop);
        }

        return true;
    }

    public bool SynMovePet(CBuffer PacketBuff)
    {
        CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_MOVEPET info = Reader.Read<PacketDef.SYN_MOVEPET>();

        CPet Pet = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_PET, info.Id) as CPet;
        if (null != Pet && null != Pet.Unit)
        {
            Vector3 vecNowPos;
            vecNowPos.x = info.PosX;
            vecNowPos.y = 0;
            vecNowPos.z = info.PosY;
            Vector3 vecDestPos;
            vecDestPos.x = info.DestPosX;
            vecDestPos.y = 0;
            vecDestPos.z = info.DestPosY;

            Navigation.CNaviCell cCell = Pet.Unit.GetCell(info.CellIdx);

            // Without a unit or a navigation cell for CellIdx, the move is dropped.
            if (null != cCell)
            {
                Pet.Unit.MoveToPosition(vecNowPos, vecDestPos, cCell, null);
            }
        }

        return true;
    }
}
