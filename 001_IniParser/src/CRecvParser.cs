/*
 * Routes each received packet buffer to a handler picked by the command code in its header. It
 * also holds the handlers for connection, login and account traffic, server selection, time sync
 * and the event list. Callers hand buffers in through AddPacket under a lock. Update moves them to
 * a second queue and passes each to NetworkParser, which reads only the header, looks the command
 * up in m_FuncPointerMap and calls the bound handler. Init must run first, because the map starts
 * empty and unregistered commands are skipped. A handler's bool result decides whether the
 * connection stays open: false makes Update drop the rest of the batch and close the network.
 */
using UnityEngine;
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using PacketDataDef;
using NetWork.Tcp;

/// <summary>
/// Holds one instance of each area parser. Their methods and this class's own handlers are all
/// bound into one dispatch table, so every command is looked up in a single place.
/// </summary>
public class CRecvParser
{
    //-------------------------------------------------------------------
    public delegate bool FuncPointer(CBuffer Packet);
    /// <summary>
    /// Dispatch table from command code to handler. Each handler receives the whole buffer, header
    /// included. Its bool result is not a parse-success flag; it tells Update whether to keep the
    /// connection. The table is filled with Dictionary.Add, so each command can be registered only
    /// once.
    /// </summary>
    public Dictionary<PacketDef.EPAKCETCMD, FuncPointer> m_FuncPointerMap = new Dictionary<PacketDef.EPAKCETCMD, FuncPointer>();
    //-------------------------------------------------------------------
    public Queue<CBuffer> m_PacketQueue = new Queue<CBuffer>();     // PacketQueue
    /// <summary>
    /// m_PacketQueue is the shared inbox, guarded by lock(m_PacketQueue). Of the methods here, only
    /// Update uses the backup queue. Update moves the inbox into it so that handlers run without
    /// holding the lock. Packets added while a batch is being handled wait in the inbox for the
    /// next Update.
    /// </summary>
    public Queue<CBuffer> m_BackPacketQueue = new Queue<CBuffer>(); // Backup PacketQueue
    //-------------------------------------------------------------------
    protected CRecvParser_Character m_RecvParser_Character = new CRecvParser_Character();
    /// <summary>
    /// These sub-parsers are created with the instance, before Init runs, so AddFunc can bind
    /// delegates to their methods. Assigning a new object to one of these fields after Init would
    /// not change the map, whose delegates stay bound to the old object.
    /// </summary>
    protected CRecvParser_Monster m_RecvParser_Monster = new CRecvParser_Monster();
    protected CRecvParser_Npc m_RecvParser_Npc = new CRecvParser_Npc();
    protected CRecvParser_Pet m_RecvParser_Pet = new CRecvParser_Pet();
    protected CRecvParser_Item m_RecvParser_Item = new CRecvParser_Item();
    protected CRecvParser_Skill m_RecvParser_Skill = new CRecvParser_Skill();
    protected CRecvParser_Cheat m_RecvParser_Cheat = new CRecvParser_Cheat();
    protected CRecvParser_Quest m_RecvParser_Quest = new CRecvParser_Quest();
    protected CRecvParser_Achieve m_RecvParser_Achieve = new CRecvParser_Achieve();
    protected CRecvParser_Mail m_RecvParser_Mail = new CRecvParser_Mail();
    protected CRecvParser_Chat m_RecvParser_Chat = new CRecvParser_Chat();
    protected CRecvParser_InDun m_RecvParser_InDun = new CRecvParser_InDun();
    protected CRecvParser_Guild m_RecvParser_Guild = new CRecvParser_Guild();
    protected CRecvParser_Attendance m_RecvParser_Attend = new CRecvParser_Attendance();
    protected CRecvParser_Party m_RecvParser_Party = new CRecvParser_Party();
    protected CRecvParser_Cash m_RecvParser_Cash = new CRecvParser_Cash();
    //-------------------------------------------------------------------
    [Conditional("UNITY_EDITOR")]
    void DisplayPacket(string MethodName, string Value)
    {
    }
    //-------------------------------------------------------------------
    public void Init()
    {
        // A second call to Init would make the first Add in AddFunc throw ArgumentException,
        // because the keys are already present.
        AddFunc();
    }

    /// <summary>
    /// Fills the dispatch table. Each delegate is made from an instance method, so each entry holds
    /// a reference to this parser or to one of the sub-parser objects. If any Add meets a repeated
    /// key, the exception stops the method, and every entry after it stays unregistered;
    /// NetworkParser would then skip those commands.
    /// </summary>
    public void AddFunc()
    {
         // Heartbeat, connect, time sync, server info, login and account commands are handled by
         // methods of this class itself.
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_HEARTBEAT, SynHeartbeat);               // SYNC
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CONNECT, SynConnect);                   // SYNC
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.REQ_SYNCTIME, ReqSyncTime);                 // SYNC
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_SYNCTIME, AnsSyncTime);                 // SYNC
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_SERVERINFO, AnsServerInfo);               // SYNC
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_ENTERSERVER, AnsEnterServer);             // SYNC
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_ENTERSERVER, SynEnterServer);             // SYNC
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_SERVERSTATE, SynServerState);             // SYNC
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_LOGIN, AnsLogin);                         // SYNC
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_LOGOUT, AnsLogout);                       // SYNC
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_LOGOUT, SynLogout);                       // SYNC
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHANGEUSERSITE, AnsChangeUserSite);       // CUS
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_DELETEUSER, AnsDeleteUser);               // SYNC
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_UPDATEUSERPUSH, AnsUpdateUserPush);       // SYNC
         //-------------------------------------------------------------------
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ON_CONNECT, OnConnect);                       //SYNC
        m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ON_CLOSE, OnClose); 
        //-------------------------------------------------------------------
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CREATECHARACTER, m_RecvParser_Character.AnsCreateCharacter);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_DELETECHARACTER, m_RecvParser_Character.AnsDeleteCharacter);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHARACTERLIST, m_RecvParser_Character.AnsCharacterList);                 // SYNC
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHARACTERINFO, m_RecvParser_Character.AnsCharacterInfo);                 // SYNC
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_ENTERMAP, m_RecvParser_Character.AnsEnterMap);                           // SYNC
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_EXITMAP, m_RecvParser_Character.AnsExitMap);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHARACTERIN, m_RecvParser_Character.SynCharacterIn);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHARACTEROUT, m_RecvParser_Character.SynCharacterOut);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_MOVECHARACTER, m_RecvParser_Character.AnsMoveCharacter);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_MOVECHARACTER, m_RecvParser_Character.SynMoveCharacter);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_MOVEMAP, m_RecvParser_Character.AnsMoveMap);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_MOVEMAP, m_RecvParser_Character.SynMoveMap);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHARACTERSTAT, m_RecvParser_Character.SynCharacterstat);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHARACTERGEARSCORE, m_RecvParser_Character.SynCharacterGearscore);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_UPDATECHARACTEROPTION, m_RecvParser_Character.AnsUpdateCharacterOption);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATECHARACTEROPTION, m_RecvParser_Character.SynUpdateCharacterOption);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHARACTERHP, m_RecvParser_Character.SynCharacterHp);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHARACTERMP, m_RecvParser_Character.SynCharacterMp);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHARACTERTP, m_RecvParser_Character.SynCharacterTp);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHARACTERPUSHPULL, m_RecvParser_Character.SynCharacterPushPull);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHARACTERMOVESPEED, m_RecvParser_Character.SynCharacterMoveSpeed);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHARACTERATTACKSPEED, m_RecvParser_Character.SynCharacterAttackSpeed);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHARACTERSIZE, m_RecvParser_Character.SynCharacterSize);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHARACTERRESTRICT, m_RecvParser_Character.SynCharacterRestrict);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHARACTERDAMAGE, m_RecvParser_Character.SynCharacterDamage);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHARACTEREXP, m_RecvParser_Character.SynCharacterExp);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHARACTERLEVELUP, m_RecvParser_Character.SynCharacterLevelUp);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHARACTERRESTEXP, m_RecvParser_Character.AnsCharacterRestExp);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATEPOINT, m_RecvParser_Character.SynUpdatePoint);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATEPOINTCHARGE, m_RecvParser_Character.SynUpdatePointCharge);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHARGEPOINT, m_RecvParser_Character.AnsChargePoint);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_EXCHANGEPOINT, m_RecvParser_Character.AnsExchangePoint);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_REVIVE, m_RecvParser_Character.AnsRevive);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_REVIVE, m_RecvParser_Character.SynRevive);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_TRANSFORM, m_RecvParser_Character.AnsTransform);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_TRANSFORM, m_RecvParser_Character.SynTransform);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_REGISTERTRANSFORM, m_RecvParser_Character.AnsRegisterTransform);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_GROWINGUPTRANSFORM, m_RecvParser_Character.AnsGrowingupTransform);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHANGEPVPSTATE, m_RecvParser_Character.AnsChangePvpState);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHANGEPVPSTATE, m_RecvParser_Character.SynChangePvpState);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_REGISTERQUICKSLOT, m_RecvParser_Character.AnsRegisterQuickSlot);         // SkillBook
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_REGISTERQUICKSLOTLIST, m_RecvParser_Character.AnsRegisterQuickSlotList);   // SkillBook
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_UPDATEQUICKSLOT, m_RecvParser_Character.AnsUpdateQuickSlot);               // SkillBook
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_VIEWCHARACTERINFO, m_RecvParser_Character.AnsViewCharacterInfo);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_FRIENDLIST, m_RecvParser_Character.AnsFriendList);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_FRIENDINFO, m_RecvParser_Character.SynFriendInfo);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.REQ_INSERTFRIEND, m_RecvParser_Character.ReqInsertFriend);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_INSERTFRIEND, m_RecvParser_Character.AnsInsertFriend);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_DELETEFRIEND, m_RecvParser_Character.AnsDeleteFriend);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHARACTEREVENT, m_RecvParser_Character.AnsCharacterEvent);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHARACTERRANKINGLIST, m_RecvParser_Character.AnsCharacterRankingList);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHARACTERINDUNRANKINGLIST, m_RecvParser_Character.AnsCharacterIndunRankingList);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_RESETCHARACTERRANKING, m_RecvParser_Character.SynResetCharacterRanking);
         //-------------------------------------------------------------------
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_MONSTERIN, m_RecvParser_Monster.SynMonsterIn);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_MOVEMONSTER, m_RecvParser_Monster.SynMoveMonster);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_MONSTEROUT, m_RecvParser_Monster.SynMonsterOut);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_MONSTERHP, m_RecvParser_Monster.SynMonsterHp);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_MONSTERPUSHPULL, m_RecvParser_Monster.SynMonsterPushPull);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_MONSTERMOVESPEED, m_RecvParser_Monster.SynMonsterMoveSpeed);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_MONSTERATTACKSPEED, m_RecvParser_Monster.SynMonsterAttackSpeed);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_MONSTERSIZE, m_RecvParser_Monster.SynMonsterSize);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_MONSTERRESTRIC, m_RecvParser_Monster.SynMonsterRestric);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_MONSTERDAMAGE, m_RecvParser_Monster.SynMonsterDamage);
         //-------------------------------------------------------------------
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_NPCIN, m_RecvParser_Npc.SynNpcIn);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_MOVENPC, m_RecvParser_Npc.SynMoveNpc);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_NPCOUT, m_RecvParser_Npc.SynNpcOut);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_NPCTALK, m_RecvParser_Npc.AnsNpcTalk);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_NPCFRIENDSHIP, m_RecvParser_Npc.AnsNpcFriendship);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_NPCFRIENDSHIPGIFT, m_RecvParser_Npc.AnsNpcFriendshipGift);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_NPCFRIENDSHIPREWARD, m_RecvParser_Npc.AnsNpcFriendshipReward);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_NPCSHOPLITEMLIST, m_RecvParser_Npc.AnsNpcShopItemList);
         //-------------------------------------------------------------------
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_PETIN, m_RecvParser_Pet.SynPetIn);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_MOVEPET, m_RecvParser_Pet.AnsMovePet);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_MOVEPET, m_RecvParser_Pet.SynMovePet);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_PETOUT, m_RecvParser_Pet.SynPetOut);
         //-------------------------------------------------------------------
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHARACTERUSESKILL, m_RecvParser_Skill.AnsCharacterUseSKill);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_INITSKILL, m_RecvParser_Skill.AnsInitSkill);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_SKILLCOOLTIME, m_RecvParser_Skill.SynSkillCoolTime);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_LEARNSKILL, m_RecvParser_Skill.AnsLearnSkill);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHARACTERUSESKILL, m_RecvParser_Skill.SynCharacterUseSKill);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHARACTERUSESKILLASTRA, m_RecvParser_Skill.SynCharacterUseSKillAstra);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHARACTERUSESKILLTRANSFORM, m_RecvParser_Skill.SynCharacterUseSKillTransform);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_MONSTERUSESKILL, m_RecvParser_Skill.SynMonsterUseSKill);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_INSERTCHARACTERINFLUENCE, m_RecvParser_Skill.SynInsertCharacterInfluence);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATECHARACTERINFLUENCE, m_RecvParser_Skill.SynUpdateCharacterInfluence);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_DELETECHARACTERINFLUENCE, m_RecvParser_Skill.SynDeleteCharacterInfluence);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_INSERTMONSTERINFLUENCE, m_RecvParser_Skill.SynInsertMonsterInfluence);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATEMONSTERINFLUENCE, m_RecvParser_Skill.SynUpdateMonsterInfluence);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_DELETEMONSTERINFLUENCE, m_RecvParser_Skill.SynDeleteMonsterInfluence);
         //-------------------------------------------------------------------
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_EQUIPITEM, m_RecvParser_Item.AnsEquipItem);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_EQUIPITEM, m_RecvParser_Item.SynEquipItem);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_BUYITEM, m_RecvParser_Item.AnsBuyItem);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_SELLITEM, m_RecvParser_Item.AnsSellItem);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_DROPITEMLIST, m_RecvParser_Item.SynDropItemList);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_PICKITEM, m_RecvParser_Item.AnsPickItem);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_ADDITEM, m_RecvParser_Item.SynAddItem);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_USEITEM, m_RecvParser_Item.AnsUseItem);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_REMOVEITEM, m_RecvParser_Item.AnsRemoveItem);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_REMOVEITEM, m_RecvParser_Item.SynRemoveItem);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_ENHANCEITEM, m_RecvParser_Item.AnsEnhanceItem);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_ENHANCEITEM, m_RecvParser_Item.SynEnhanceItem);

         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_REFORGEITEM, m_RecvParser_Item.AnsReforgeItem);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CRAFTITEM, m_RecvParser_Item.AnsCraftItem);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_POLISHINGITEM, m_RecvParser_Item.AnsPolishingItem);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_MAKINGITEM, m_RecvParser_Item.AnsMakingItem);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_DECOMPOSEITEM, m_RecvParser_Item.AnsDecomposeItem);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_ALCHEMYITEM, m_RecvParser_Item.AnsAlchemyItem);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_DESCENTITEM, m_RecvParser_Item.AnsDescentItem);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_ADDWING, m_RecvParser_Item.AnsAddWing);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_GROWINGUPWING, m_RecvParser_Item.AnsGrowingUpWing);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_EQUIPWING, m_RecvParser_Item.AnsEquipWing);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHANGEWINGCOSTUME, m_RecvParser_Item.AnsChangeWingCostume);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_BUYWINGCOSTUME, m_RecvParser_Item.AnsBuyWingCostume);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_EQUIPWING, m_RecvParser_Item.SynEquipWing);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_UPDATEBOOTY, m_RecvParser_Item.SynUpdateBooty);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_TERRITORYLIST, m_RecvParser_Item.AnsTerritoryList);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_INITTERRITORYLIST, m_RecvParser_Item.SynInitTerritoryList);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_TERRITORY, m_RecvParser_Item.AnsTerritory);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_TERRITORYREWARD, m_RecvParser_Item.AnsTerritoryReward);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_NOTICETERRITORY, m_RecvParser_Item.SynNoticeTerritory);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_UPGRADETERRITORY, m_RecvParser_Item.AnsUpGradeTerritory);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_SELLBOOTY, m_RecvParser_Item.AnsSellBooty);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_EXPANDINVEN, m_RecvParser_Item.AnsExpandInven);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_NEWGIFT, m_RecvParser_Item.SynNewGift);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_RECVGIFT, m_RecvParser_Item.AnsRecvGift);
         //-------------------------------------------------------------------
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEAT_MOVEMAP, m_RecvParser_Cheat.AnsCheatMoveMap);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEAT_ADDPOINT, m_RecvParser_Cheat.AnsCheatAddPoint);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEAT_ADDITEM, m_RecvParser_Cheat.AnsCheatAddItem);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEAT_ADDBOOTY, m_RecvParser_Cheat.AnsCheatAddBooty);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEAT_RECALLMONSTER, m_RecvParser_Cheat.AnsCheatRecallMonster);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEAT_LEVELUP, m_RecvParser_Cheat.AnsCheatLevelUp);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEAT_ADDEXP, m_RecvParser_Cheat.AnsCheatAddExp);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEAT_DAMAGEMONSTERHP, m_RecvParser_Cheat.AnsCheatDamageMonsterHp);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEAT_KILLMONSTER, m_RecvParser_Cheat.AnsCheatKillMonster);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEAT_ENHANCEITEM, m_RecvParser_Cheat.AnsCheatEnhanceItem);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEAT_REFORGEITEM, m_RecvParser_Cheat.AnsCheatReforgeItem);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEAT_CLEARINVEN, m_RecvParser_Cheat.AnsCheatClearInven);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEAT_INITACHIEVE, m_RecvParser_Cheat.AnsCheatInitAchieve);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEAT_CLEARQUEST, m_RecvParser_Cheat.AnsCheatClearQuest);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEAT_RESETQUEST, m_RecvParser_Cheat.AnsCheatResetQuest);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEAT_CLEARALLQUEST, m_RecvParser_Cheat.AnsCheatClearAllQuest);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEAT_WINGGROWUP, m_RecvParser_Cheat.AnsCheatWingGrowUp);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEAT_TERRITORYREDUCETIME, m_RecvParser_Cheat.AnsCheatTerritoryReduceTime);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEAT_ADDINFLUENCE, m_RecvParser_Cheat.AnsCheatAddInfluece);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEAT_CLEARINFLUENCE, m_RecvParser_Cheat.AnsCheatClearInfluece);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEAT_CHARGETP, m_RecvParser_Cheat.AnsCheatChargeTp);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEAT_TRANSFORM, m_RecvParser_Cheat.AnsCheatTransform);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEAT_INITINDUN, m_RecvParser_Cheat.AnsCheatInitIndun);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHEAT_EXPANDINVEN, m_RecvParser_Cheat.AnsCheatExpandInven);
         //-------------------------------------------------------------------
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_QUESTINFO, m_RecvParser_Quest.SynQuestInfo);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_ADDQUEST, m_RecvParser_Quest.AnsAddQuest);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_QUESTREWARD, m_RecvParser_Quest.AnsQuestReward);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_QUESTLIST, m_RecvParser_Quest.AnsQuestList);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CLEARDAILYQUEST, m_RecvParser_Quest.AnsClearDailyQuest);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_QUESTPROCESS, m_RecvParser_Quest.AnsQuestProcess);
         //-------------------------------------------------------------------
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_REWARDACHIEVE, m_RecvParser_Achieve.AnsRewardAchieve);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_ACHIEVELIST, m_RecvParser_Achieve.AnsAchieveList);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_ACHIEVEINFO, m_RecvParser_Achieve.SynAchieveInfo);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_ACHIEVEINIT, m_RecvParser_Achieve.SynAchieveInit);
         //-------------------------------------------------------------------
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_POSTLIST, m_RecvParser_Mail.AnsPostList);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_POSTINFO, m_RecvParser_Mail.AnsPostInfo);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_GETPOSTITEM, m_RecvParser_Mail.AnsGetPostItem);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_DELETEPOST, m_RecvParser_Mail.AnsDeletePost);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CLEARPOSTLIST, m_RecvParser_Mail.AnsClearPostList);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_ADDPOST, m_RecvParser_Mail.AnsAddPost);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_POSTCOUNT, m_RecvParser_Mail.AnsPostCount);
         //-------------------------------------------------------------------
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_MATCHINGINDUN, m_RecvParser_InDun.AnsMatchingIndun);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_MATCHINGINDUN, m_RecvParser_InDun.SynMatchingIndun);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CANCELMATCHINGINDUN, m_RecvParser_InDun.AnsCancelMatchingIndun);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.REQ_READYMATCHINGINDUN, m_RecvParser_InDun.ReqReadyMatchingIndun);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_READYMATCHINGINDUN, m_RecvParser_InDun.AnsReadyMatchingIndun);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_INVITEMATCHINGINDUN, m_RecvParser_InDun.AnsInviteMatchingIndun);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_JOINMATCHINGINDUN, m_RecvParser_InDun.AnsJoinMatchingIndun);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_INDUNSTATE, m_RecvParser_InDun.SynIndunState);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_INDUNSCENE, m_RecvParser_InDun.SynIndunScene);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYH_INDUNCLEAR, m_RecvParser_InDun.SynIndunClear);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_INDUNREWARD, m_RecvParser_InDun.AnsIndunReward);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_INDUNLIST, m_RecvParser_InDun.AnsIndunList);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_INDUNENTER, m_RecvParser_InDun.AnsIndunEnter);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_INDUNMISSION, m_RecvParser_InDun.AnsIndunMission);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CONFIRM_INDUNMISSION, m_RecvParser_InDun.AnsConfirmIndunMission);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CLEARINDUNMISSION, m_RecvParser_InDun.AnsClearIndunMission);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_INDUNEVENTRANKING, m_RecvParser_InDun.AnsIndunEventRanking);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_AREAEVENTSCORE, m_RecvParser_InDun.AnsArenaEventScore);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_AREAEVENTSCORE, m_RecvParser_InDun.SynArenaEventScore);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_AREANEVENTRANKING, m_RecvParser_InDun.AnsArenaEventRanking);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_ARENAEVENTMATCHING, m_RecvParser_InDun.AnsArenaEventMatching);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_SELECTARENACHARACTER, m_RecvParser_InDun.AnsSelectArenaCharacter);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_PVPEVENTMATCHING, m_RecvParser_InDun.AnsPvpEventMatching);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CANCELPVPEVENTMATCHING, m_RecvParser_InDun.AnsCancelPvpEventMatching);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_PVPEVENTMATCHINGSTATE, m_RecvParser_InDun.AnsPvpEventMatchingState);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_INDUNSCORE, m_RecvParser_InDun.SynIndunScore);
         //-------------------------------------------------------------------
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CHATTINGMSG, m_RecvParser_Chat.AnsChattingMsg);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_SYSTEMNOTICE, m_RecvParser_Chat.SynSystemNotice);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_SYSTEMNOTICEEX, m_RecvParser_Chat.SynSystemNoticeEx);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_SYSTEMNOTICEMSG, m_RecvParser_Chat.SynSystemNoticeMsg);
         //-------------------------------------------------------------------
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CREATEGUILD, m_RecvParser_Guild.AnsCreateGuild);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_QUITGUILD, m_RecvParser_Guild.AnsQuitGuild);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_QUITGUILD, m_RecvParser_Guild.SynQuitGuild);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_GUILDINFO, m_RecvParser_Guild.AnsGuildInfo);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_GUILDLIST, m_RecvParser_Guild.AnsGuildList);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_JOINWAITGUILDINFO, m_RecvParser_Guild.AnsJoinWaitGuildInfo);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_GUILDHISTORYLIST, m_RecvParser_Guild.AnsGuildHistoryList);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_JOINGUILD, m_RecvParser_Guild.AnsJoinGuild);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_JOINGUILD, m_RecvParser_Guild.SynJoinGuild);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_JOINWAITGUILD, m_RecvParser_Guild.SynJoinWaitGuild);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_JOINWAITGUILD, m_RecvParser_Guild.AnsJoinWaitGuild);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CANCELJOINGUILD, m_RecvParser_Guild.AnsCancelJoinGuild);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.REQ_INVITEGUILD, m_RecvParser_Guild.ReqInviteGuild);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_INVITEGUILD, m_RecvParser_Guild.AnsInviteGuild);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_REJECTGUILDMEMBER, m_RecvParser_Guild.AnsRejectGuildMember);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_GUILDWAITLIST, m_RecvParser_Guild.AnsGuildWaitList);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_GUILDCONTRIBSTATE, m_RecvParser_Guild.AnsGuildContribState);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_GUILDCONTRIB, m_RecvParser_Guild.AnsGuildContrib);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_GUILDCONTRIBPOINT, m_RecvParser_Guild.SynGuildContribPoint);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_GUILDRANKING, m_RecvParser_Guild.SynGuildRanking);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_GUILDRECRUITINFO, m_RecvParser_Guild.AnsGuildRecruitInfo);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_SETGUILDRECRUIT, m_RecvParser_Guild.SynSetGuildRecruit);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_SETGUILDRECRUITMSG, m_RecvParser_Guild.SynSetGuildRecruitmsg);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHANGEGUILDMASTER, m_RecvParser_Guild.SynChangeGuildMaster);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_CHANGEGUILDPOSITION, m_RecvParser_Guild.SynChangeGuildPosition);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_ACCEPTJOINGUILD, m_RecvParser_Guild.AnsAcceptJoinGuild);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_DELETEGUILD, m_RecvParser_Guild.AnsDeleteGuild);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_GUILDCHATLIST, m_RecvParser_Guild.AnsGuildChatList);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_SETGUILDNOTICE, m_RecvParser_Guild.SynSetGuildNotice);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_GUILDMEMBERINFO, m_RecvParser_Guild.SynGuildMemberInfo);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_GUILDIN, m_RecvParser_Guild.SynGuildIn);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_GUILDOUT, m_RecvParser_Guild.SynGuildOut);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_GUILDERROR, m_RecvParser_Guild.SynGuildError);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_GUILDBOSSLIST, m_RecvParser_Guild.AnsGuildBossList);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_RECALLGUILDBOSS, m_RecvParser_Guild.AnsRecallGuildBoss);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_RECALLGUILDBOSS, m_RecvParser_Guild.SynRecallGuildBoss);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_GUILDBOSSRECALLEFFECT, m_RecvParser_Guild.SynGuildBossRecallEffect);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_GUILDBOSSREWARD, m_RecvParser_Guild.SynGuildBossReward);
         //-------------------------------------------------------------------
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_ATTENDLIST, m_RecvParser_Attend.AnsAttendList);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_ATTENDREWARD, m_RecvParser_Attend.AnsAttendReward);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_EVENTCLEAR, SynEventClear);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_EVENTLIST, SynEventList);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_INDUNEVENTUPDATE, m_RecvParser_InDun.SynIndunEventUpdate);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_AREAEVENTSUPDATE, m_RecvParser_InDun.SynArenaEventUpdate);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_PVPEVENTUPDATE, m_RecvParser_InDun.SynPvpEventUpdate);

         //-------------------------------------------------------------------
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.REQ_JOINPARTY, m_RecvParser_Party.ReqJoinParty);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_JOINPARTY, m_RecvParser_Party.AnsJoinParty);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_QUITPARTY, m_RecvParser_Party.AnsQuitParty);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_PARTYMEMBER, m_RecvParser_Party.SynPartyMember);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_PARTYMEMBERINFO, m_RecvParser_Party.SynPartyMemberInfo);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.SYN_PVPTEAMMEMBER, m_RecvParser_Party.SynPvpTeamMember);
         //-------------------------------------------------------------------
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CASHITEMLIST, m_RecvParser_Cash.AnsCashItemList);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CASHITEMEVENTLIST, m_RecvParser_Cash.AnsCashItemEventList);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_BUYCASHITEM, m_RecvParser_Cash.AnsBuyCashItem);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_PAYMENTPAYLOAD, m_RecvParser_Cash.AnsPaymentPayload);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_PAYMENTPURCHASEPRODUCT, m_RecvParser_Cash.AnsPaymentPurchaseProduct);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_CANCELPAYMENTPURCHASE, m_RecvParser_Cash.AnsCancelPaymentPurchase);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_PAYMENTLOGLIST, m_RecvParser_Cash.AnsPaymentLogList);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_WITHDRAWPAYMENT, m_RecvParser_Cash.AnsWithdrawPayment);
         m_FuncPointerMap.Add(PacketDef.EPAKCETCMD.ANS_RECVCOUPON, m_RecvParser_Cash.AnsRecvCoupon);
    }

    /// <summary>
    /// Discards the packets still waiting in the inbox. Packets that Update has already moved to
    /// m_BackPacketQueue are not affected and are still dispatched. Dropped buffers never reach a
    /// handler.
    /// </summary>
    public void ClearPacket()
    {
        lock (m_PacketQueue)
        {
            m_PacketQueue.Clear();
        }
    }

    /// <summary>
    /// Takes the same lock as Update and ClearPacket. Queue&lt;T&gt; is not synchronized on its
    /// own, so an enqueue here cannot interleave with the drain in Update.
    /// </summary>
    public void AddPacket(CBuffer Packet)
    {
        lock (m_PacketQueue)
        {
            m_PacketQueue.Enqueue(Packet);
        }
    }

    /// <summary>
    /// Works in two phases. It first moves the inbox into the backup queue under the lock, then
    /// dispatches outside the lock. Callers of AddPacket are therefore held only for the copy and
    /// not while handlers run.
    /// </summary>
    public void Update()
    {
        // Pop Packet Queue
        CBuffer PacketBuff = null;
        lock (m_PacketQueue)
        {
            // Moves every pending packet in FIFO order. After this loop the inbox is empty, and
            // arrival order is kept in the backup queue, so handlers see packets in the order they
            // were added.
            while (m_PacketQueue.Count > 0)
            {
                PacketBuff = m_PacketQueue.Dequeue();
                m_BackPacketQueue.Enqueue(PacketBuff);
            }
        }

        // Parsing Packet Queue
        while (m_BackPacketQueue.Count > 0)
        {
            PacketBuff = m_BackPacketQueue.Dequeue();
            // Handlers return false to end the session. Examples are a failed AnsLogin, an
            // AnsServerInfo error, or any SynLogout, which returns false whatever its content.
            if(!NetworkParser(PacketBuff))
            {
                // Packets queued behind the failing one are thrown away without being dispatched,
                // so no handler runs after the close is decided.
                m_BackPacketQueue.Clear();
                Global.NetworkMgr.Close();
                break;
            }
        }
    }

    /// <summary>
    /// Commands with no registered handler return true, so an unknown command never closes the
    /// connection.
    /// </summary>
    public bool NetworkParser(CBuffer PacketBuff)
    {
        // Marshal.SizeOf gives the unmanaged size of PACKET_HEADER. The reader is limited to that
        // many bytes because only the header is needed to pick a handler; the handler builds its
        // own reader over the full buffer.
        int HeaderSize = Marshal.SizeOf(typeof(PacketDef.PACKET_HEADER));
        CPacketReader PacketReader = new CPacketReader(PacketBuff.Buff, HeaderSize);
        PacketDef.PACKET_HEADER PacketHeader = PacketReader.Read<PacketDef.PACKET_HEADER>();

        bool Result = true;

        FuncPointer Func = null;
        // Header.Cmd is cast to the command enum. A value with no entry in the map skips the call,
        // and Result keeps its initial true.
        if (m_FuncPointerMap.TryGetValue((PacketDef.EPAKCETCMD)PacketHeader.Cmd, out Func) == true)
        {
            Result = Func(PacketBuff);
            // The buffer goes back to CBufferPool right after its handler returns. A handler must
            // therefore finish with PacketBuff before returning and must not keep it, for example
            // inside a callback that runs later.
            CBufferPool.g_Instance.Free(PacketBuff);
        }

        return Result;
    }

    /// <summary>
    /// Answers a heartbeat by sending the received struct straight back, with the same command
    /// code.
    /// </summary>
    public bool SynHeartbeat(CBuffer PacketBuff)
    {
        // Handlers read from offset zero over the whole buffer, so each PacketDef struct includes
        // the header as well as the body; answer structs expose it as Data.Header.
        CPacketReader PacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_HEARTBEAT Data = PacketReader.Read<PacketDef.SYN_HEARTBEAT>();

        // Serializes the struct into a new byte array whose full length is then sent.
        byte[] TempPacketBuff = CPacket.PacketToBytes(Data);
        Global.NetworkMgr.Send(TempPacketBuff, TempPacketBuff.Length, true);
        
        return true;
    }

    /// <summary>
    /// Reacts to the type of server reached. An entry server gets a server-info request, and a
    /// session server gets either an account-site change or a login. The handler returns false,
    /// closing the connection, only when the stored account type on a session server is None or out
    /// of range; every other path returns true.
    /// </summary>
    public bool SynConnect(CBuffer PacketBuff)
    {
        CPacketReader PacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_CONNECT Data = PacketReader.Read<PacketDef.SYN_CONNECT>();

        // ServerType values other than entry and session match no case and reach the final return
        // true without sending anything.
        switch ((ESERVER_TYPE)Data.ServerType)
        {
            // On the entry server, Guest identifies with GameMgr.GetUserId(), while Google and
            // Facebook identify with GlobalValue.AccountID.
            case ESERVER_TYPE.SERVER_TYPE_ENTRY:
                switch (Global.GameMgr.m_Option.AccountType)
                {
                    case EACCOUNT_TYPE.Guest:
                        {
                            Global.NetworkMgr.ReqServerInfo(EACCOUNT_TYPE.Guest, Global.GameMgr.GetUserId());
                        }
                        break;
                    case EACCOUNT_TYPE.Google:
                        {
                            Global.NetworkMgr.ReqServerInfo(EACCOUNT_TYPE.Google, GlobalValue.AccountID);
                        }
                        break;
                    case EACCOUNT_TYPE.Facebook:
                        {
                            Global.NetworkMgr.ReqServerInfo(EACCOUNT_TYPE.Facebook, GlobalValue.AccountID);
                        }
                        break;
                    // An unknown account type releases the LOGIN net lock, because no request
                    // follows, and logs a warning. The connection is kept.
                    default:
                        Global.NetworkMgr.NetUnLock(ENET_LOCK.LOGIN);
                        UnityEngine.Debug.LogWarning("Out of Range..." + Global.GameMgr.m_Option.AccountType.ToString());
                        break;
                }
                break;
            case ESERVER_TYPE.SERVER_TYPE_SESSION:
                // In the account-site change flow, the target type comes from the active
                // CChangeUserSiteWindow, and the source is always Guest with GameMgr.GetUserId().
                // If that window is not active, nothing is sent and the handler still returns
                // true.
                if (Global.GameMgr.m_Option.LoginSceneType == ELOGIN_SCENE_TYPE.ChangeUserSite)
                {
                    CChangeUserSiteWindow window = Global.WindowMgr.GetActiveWindow<CChangeUserSiteWindow>(EWINDOW_ID.ChangeUserSiteWindow);
                    if (window != null)
                    {
                        switch (window.AccountType)
                        {
                            case EACCOUNT_TYPE.Google:
                                {
                                    Global.NetworkMgr.ReqChangeUserSite(EACCOUNT_TYPE.Guest, Global.GameMgr.GetUserId(), EACCOUNT_TYPE.Google, GlobalValue.AccountID);
                                }
                                break;
                            case EACCOUNT_TYPE.Facebook:
                                {
                                    Global.NetworkMgr.ReqChangeUserSite(EACCOUNT_TYPE.Guest, Global.GameMgr.GetUserId(), EACCOUNT_TYPE.Facebook, GlobalValue.AccountID);
                                }
                                break;
                            default:
                                Global.NetworkMgr.NetUnLock(ENET_LOCK.LOGIN);
                                UnityEngine.Debug.LogWarning("Unsupport... type: " + window.AccountType.ToString());
                                break;
                        }
                    }
                }
                else
                {
                    switch (Global.GameMgr.m_Option.AccountType)
                    {
                        // Native
                        case EACCOUNT_TYPE.Guest:
                            // A login is sent only while IsNetLock(LOGIN) is false. When the lock
                            // is held, this branch sends nothing and the handler still returns
                            // true.
                            if (Global.NetworkMgr.IsNetLock(ENET_LOCK.LOGIN) == false)
                            {
                                Global.NetworkMgr.ReqLogin(EACCOUNT_TYPE.Guest, Global.GameMgr.GetUserId(), null, Global.AccountManager.ServerUserPush);
                            }
                            break;

                        // Google Play Game Console
                        case EACCOUNT_TYPE.Google:
                            // With an account manager, the user profile is sent only when
                            // IsChangeData is set, and push data comes from AccountManager in both
                            // cases. Without an account manager, both profile and push are null.
                            if (Global.IsAccountManager)
                            {
                                if (Global.AccountManager.IsChangeData)
                                {
                                    if (Global.NetworkMgr.IsNetLock(ENET_LOCK.LOGIN) == false)
                                    {
                                        Global.NetworkMgr.ReqLogin(EACCOUNT_TYPE.Google, GlobalValue.AccountID, Global.AccountManager.ServerUserProfile, Global.AccountManager.ServerUserPush);
                                    }
                                }
                                else
                                {
                                    if (Global.NetworkMgr.IsNetLock(ENET_LOCK.LOGIN) == false)
                                    {
                                        Global.NetworkMgr.ReqLogin(EACCOUNT_TYPE.Google, GlobalValue.AccountID, null, Global.AccountManager.ServerUserPush);
                                    }
                                }
                            }
                            else
                            {
                                if (Global.NetworkMgr.IsNetLock(ENET_LOCK.LOGIN) == false)
                                {
                                    Global.NetworkMgr.ReqLogin(EACCOUNT_TYPE.Google, GlobalValue.AccountID, null, null);
                                }
                            }
                            break;

                        // Same three-way choice as the Google case: profile and push, push only,
                        // or neither, depending on IsAccountManager and IsChangeData.
                        case EACCOUNT_TYPE.Facebook:
                            if (Global.IsAccountManager)
                            {
                                if (Global.AccountManager.IsChangeData)
                                {
                                    if (Global.NetworkMgr.IsNetLock(ENET_LOCK.LOGIN) == false)
                                    {
                                        Global.NetworkMgr.ReqLogin(EACCOUNT_TYPE.Facebook, GlobalValue.AccountID, Global.AccountManager.ServerUserProfile, Global.AccountManager.ServerUserPush);
                                    }
                                }
                                else
                                {
                                    if (Global.NetworkMgr.IsNetLock(ENET_LOCK.LOGIN) == false)
                                    {
                                        Global.NetworkMgr.ReqLogin(EACCOUNT_TYPE.Facebook, GlobalValue.AccountID, null, Global.AccountManager.ServerUserPush);
                                    }
                                }
                            }
                            else
                            {
                                if (Global.NetworkMgr.IsNetLock(ENET_LOCK.LOGIN) == false)
                                {
                                    Global.NetworkMgr.ReqLogin(EACCOUNT_TYPE.Facebook, GlobalValue.AccountID, null, null);
                                }
                            }
                            break;

                        // None Account
                        case EACCOUNT_TYPE.None:
                            // None and out-of-range types both release the LOGIN lock before
                            // returning false, so Update closes the connection with the lock
                            // already cleared.
                            UnityEngine.Debug.LogWarning("RP Unsupport");
                            Global.NetworkMgr.NetUnLock(ENET_LOCK.LOGIN);
                            return false;

                        default:
                            UnityEngine.Debug.LogWarning("Out of Range p accounttype");
                            Global.NetworkMgr.NetUnLock(ENET_LOCK.LOGIN);
                            return false;
                    }
                }
                break;
        }

        return true;
    }

    /// <summary>
    /// Handles the entry server's reply. On an error it shows the message and ends the connection.
    /// On success it stores the token, builds the server and character lists for the server select
    /// window, and then creates IAPManager with the key id and key carried in the packet.
    /// </summary>
    public bool AnsServerInfo(CBuffer PacketBuff)
    {
        CPacketReader PacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_SERVERINFO Data = PacketReader.Read<PacketDef.ANS_SERVERINFO>();

        // bInsert equal to 1 triggers IgawMgr.TryJoin and LoginComplete before the result code is
        // checked, so these two calls run even when Rtn is negative.
        if (Data.bInsert == 1)
        {
            Global.IgawMgr.TryJoin();
            Global.IgawMgr.LoginComplete();
        }
        
        // The waiting window is stopped for both outcomes, before the branch on Rtn.
        Global.WindowMgr.WaitingWindow.Stop(0.0f);

        // Error text is looked up by the absolute value of the code. For example, Rtn -5 shows
        // GetErrorText(5). All net locks are cleared first.
        if (Data.Header.Rtn < 0)
        {
            Global.NetworkMgr.ClearNetLock(true);

            // Only Guest and Facebook have cases in this callback; for other account types,
            // closing the box does nothing more. The handler returns false right after creating
            // the box, so the connection closes at once, while the callback runs later when the
            // box is answered.
            Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetErrorText(Math.Abs(Data.Header.Rtn)), EMSG_BOX_STYLE.OK, null, delegate(bool bResult)
            {
                if (bResult)
                {
                    switch (Global.GameMgr.m_Option.AccountType)
                    {
                        case EACCOUNT_TYPE.Guest:
                            {
                                // Guest: closing the box deletes the network object.
                                Global.NetworkMgr.Delete();
                            }
                            break;
                        case EACCOUNT_TYPE.Facebook:
                            {
                                // Facebook: a second yes/no box follows. Yes requests a logout
                                // through AccountManager.Google, and no deletes the network
                                // object.
                                Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(12078), EMSG_BOX_STYLE.YES_NO, null, delegate(bool bResult2)
                                {
                                    if (bResult2)
                                    {
                                        Global.AccountManager.Google.RequestLogOut(delegate(string text)
                                        {
                                            // A reply that does not parse as a number counts
                                            // as failure (-1).
                                            int status_code = -1;
                                            if (!Int32.TryParse(text, out status_code))
                                                status_code = -1;
                                            // A status of 0 clears the stored account type and
                                            // resets the guide data, creating it first if it is
                                            // missing, and then quits the application.
                                            if (status_code == 0)
                                            {
                                                // Success RequestLogout
                                                Global.GameMgr.m_Option.ClearAccountType(true);
                                                if (Global.GameMgr.m_GuideData != null)
                                                {
                                                    Global.GameMgr.m_GuideData.Reset();
                                                }
                                                else
                                                {
                                                    // The guide data key is "GD_" followed by
                                                    // GlobalValue.ServerIdx; for example, server index 3
                                                    // gives "GD_3".
                                                    Global.GameMgr.m_GuideData = new CGuideData("GD_" + GlobalValue.ServerIdx.ToString());
                                                    Global.GameMgr.m_GuideData.Reset();
                                                }

                                                Global.GameMgr.AppliactionQuit();
                                            }
                                            else
                                            {
                                                // Any other status, including -1 from a reply that
                                                // does not parse, is put into interface text 12046
                                                // and shown in an OK box.
                                                string temp = string.Format(Global.DataMgr.GetInterFaceText(12046), status_code);
                                                Global.WindowMgr.CreateMsgBox(temp, EMSG_BOX_STYLE.OK, null, null);
                                            }
                                        });
                                    }
                                    else
                                    {
                                        Global.NetworkMgr.Delete();
                                    }
                                });
                            }
                            break;
                    }
                }
                
            });
            return false;
        }

        // The token is stored only on the success path, after the error return above.
        Global.GameMgr.m_Token = Data.szToken;
        
        SERVER_STATEINFO[] stateInfoArray = null;
        // Records follow the fixed struct in packet order: ServerNum SERVER_STATEINFO entries,
        // then CharacterNum USER_CHARACTERINFO entries. Reading them in another order would
        // misread both lists. A count of zero leaves the array null, and AddServerList receives
        // that null.
        if (Data.ServerNum > 0)
        {
            stateInfoArray = new SERVER_STATEINFO[Data.ServerNum];
            for (int i = 0; i < Data.ServerNum; ++i)
            {
                stateInfoArray[i] = PacketReader.Read<SERVER_STATEINFO>();
                // szName arrives as Base64 of UTF-16LE bytes (Encoding.Unicode) and is replaced in
                // place by the decoded text. Input that is not valid Base64 makes
                // Convert.FromBase64String throw FormatException.
                stateInfoArray[i].szName = System.Text.Encoding.Unicode.GetString(Convert.FromBase64String(stateInfoArray[i].szName));
            }
        }

        USER_CHARACTERINFO[] characInfoArray = null;
        if (Data.CharacterNum > 0)
        {
            characInfoArray = new USER_CHARACTERINFO[Data.CharacterNum];
            for (int i = 0; i < Data.CharacterNum; ++i)
                characInfoArray[i] = PacketReader.Read<USER_CHARACTERINFO>();
        }

        // The lists reach the window only when GetDynamicWindow returns one; otherwise the arrays
        // are discarded.
        CServerSelectWindow window = Global.WindowMgr.GetDynamicWindow<CServerSelectWindow>(EWINDOW_ID.ServerSelectWindow);
        if (window != null)
        {
            window.AddServerList(stateInfoArray, characInfoArray);
        }

        // IAPManager is created whether or not the window exists. Its callback treats only the
        // string "0" as success and otherwise just logs a warning, so the connection is not
        // affected.
        Global.IAPManager.Create(Data.KeyId, Data.szKey, delegate(string result)
        {
            if (result != "0")
            {
                UnityEngine.Debug.LogWarning("Init Error");
            }
        });

        return true;
    }

    /// <summary>
    /// The outcome is chosen from Rtn, WaitCount and ServerIdx. For example: Rtn negative with
    /// WaitCount 12 gives SetWaitingLines(true, 12). Rtn negative with WaitCount 0 shows the error
    /// text. Rtn non-negative with ServerIdx 0 gives SetWaitingLines(false, 0). Rtn non-negative
    /// with ServerIdx 2 reconnects to PublicPort and szPublicIp.
    /// </summary>
    public bool AnsEnterServer(CBuffer PacketBuff)
    {
        CPacketReader PacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_ENTERSERVER Data = PacketReader.Read<PacketDef.ANS_ENTERSERVER>();

        if (Data.Header.Rtn < 0)
        {
            Global.WindowMgr.WaitingWindow.Stop(0.0f);

            if (Data.WaitCount > 0)
            {
                CServerSelectWindow window = Global.WindowMgr.GetActiveWindow<CServerSelectWindow>(EWINDOW_ID.ServerSelectWindow);
                // The waiting count is shown only when the server select window is both returned
                // and active; otherwise the count is dropped.
                if (window != null && window.IsActive() == true)
                {
                    window.SetWaitingLines(true, Data.WaitCount);
                }
            }
            else
            {
                Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetErrorText(Math.Abs(Data.Header.Rtn)), EMSG_BOX_STYLE.OK, null, null);
            }
        }
        else
        {
            if (Data.ServerIdx == 0)
            {
                Global.WindowMgr.WaitingWindow.Stop(0.0f);
                
                CServerSelectWindow window = Global.WindowMgr.GetActiveWindow<CServerSelectWindow>(EWINDOW_ID.ServerSelectWindow);
                if (window != null && window.IsActive() == true)
                { 
                    window.SetWaitingLines(false, 0);
                }
            }
            else
            {
                // The waiting window is not stopped on this branch, so it stays up across the
                // reconnect.
                Global.NetworkMgr.Reconnect(Data.PublicPort, Data.szPublicIp);
            }
        }

        return true;
    }
    
    /// <summary>
    /// Pushes an updated waiting count into the active server select window, if any. The packet is
    /// ignored when that window is not active.
    /// </summary>
    public bool SynEnterServer(CBuffer PacketBuff)
    {
        CPacketReader PacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_ENTERSERVER Data = PacketReader.Read<PacketDef.SYN_ENTERSERVER>();

        CServerSelectWindow window = Global.WindowMgr.GetActiveWindow<CServerSelectWindow>(EWINDOW_ID.ServerSelectWindow);
        if (window != null && window.IsActive() == true)
        {
            window.SetWaitingLines(true, Data.WaitCount);
        }

        return true;
    }

    /// <summary>
    /// Rtn &gt;= 0 passes the server's entry to UpdateServerState, and a negative Rtn removes it.
    /// Only the update branch decodes szName, so DeleteServerState receives the name in its Base64
    /// form.
    /// </summary>
    public bool SynServerState(CBuffer PacketBuff)
    {
        CPacketReader PacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_SERVERSTATE Data = PacketReader.Read<PacketDef.SYN_SERVERSTATE>();

        if (Data.Rtn >= 0)
        {
            CServerSelectWindow window = Global.WindowMgr.GetActiveWindow<CServerSelectWindow>(EWINDOW_ID.ServerSelectWindow);
            if (window != null && window.IsActive() == true)
            {
                Data.ServerInfo.szName = System.Text.Encoding.Unicode.GetString(Convert.FromBase64String(Data.ServerInfo.szName));
                window.UpdateServerState(Data.ServerInfo);
            }
        }
        else
        {
            CServerSelectWindow window = Global.WindowMgr.GetActiveWindow<CServerSelectWindow>(EWINDOW_ID.ServerSelectWindow);
            if (window != null && window.IsActive() == true)
            {
                window.DeleteServerState(Data.ServerInfo);
            }
        }
        
        return true;
    }

    // Server or Client
    public bool OnConnect(CBuffer PacketBuff)
    {
        // Reads only the user packet header. Rtn <= 0 takes the failure branch, and a positive Rtn
        // counts as a successful connect.
        CPacketReader PacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.USERPACKET_HEADER Data = PacketReader.Read<PacketDef.USERPACKET_HEADER>();

        // ClearNetLock(false) runs for both outcomes, before the result is checked.
        Global.NetworkMgr.ClearNetLock(false);

        if (Data.Rtn <= 0)
        {
            // On the login window, a failure is either retried or reported, depending on
            // RetryConnect. Anywhere else, the box quits the application when it is answered.
            if (Global.WindowMgr.GetActiveWindow<CLoginWindow>(EWINDOW_ID.LoginWindow) != null)
            {
                Global.WindowMgr.WaitingWindow.Stop(0.0f);

                if (Global.NetworkMgr.RetryConnect == true)
                {
                    // Retry: the network object is deleted and a fresh connect is made to the
                    // address from GameMgr.GetIPAndPort(), with the port cast to ushort.
                    Global.NetworkMgr.Delete();

                    SConnectServerInfo serverInfo = Global.GameMgr.GetIPAndPort();
                    Global.NetworkMgr.Connect((ushort)serverInfo.Port, serverInfo.Ip);
                }
                else
                {
                    // Without a retry, interface text 96 is shown, and the network object is
                    // deleted when the box is closed.
                    Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(96), EMSG_BOX_STYLE.OK, null, delegate(bool bResult) 
                    {
                        Global.NetworkMgr.Delete();
                    });
                }
            }
            else
            {
                Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(97), EMSG_BOX_STYLE.OK, null, delegate(bool bResult) 
                {
                    Global.GameMgr.AppliactionQuit();
                });
            }
        }
        else
        {
            // Success clears RetryConnect, so a later failure shows the message instead of
            // retrying.
            Global.NetworkMgr.RetryConnect = false;
        }

        return true;
    }

    public bool OnClose(CBuffer PacketBuff)
    {
        // Handles a closed connection. The waiting window is stopped first, whichever message
        // follows.
        Global.WindowMgr.WaitingWindow.Stop(0.0f);

        if (Global.WindowMgr.GetActiveWindow<CLoginWindow>(EWINDOW_ID.LoginWindow) != null)
        {
            // On the login window, a closed connection shows interface text 98 and quits the
            // application when the box is closed.
            Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(98), EMSG_BOX_STYLE.OK, null, delegate(bool bResult) 
            {
                Global.GameMgr.AppliactionQuit();
            });
        }
        else if (Global.NetworkMgr.OverlapLogin == false)
        {
            // Outside the login window, the box asking to go back to login is skipped when
            // OverlapLogin is set; SynLogout sets that flag and shows its own box.
            // SetInputStop(false) is called before this box.
            Global.InputMgr.SetInputStop(false);

            Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(100), EMSG_BOX_STYLE.YES_NO, null, delegate(bool bResult) 
            {
                if (bResult == true)
                {
                    // Yes returns to login through BackToLogin(true); no quits the application.
                    Global.GameMgr.BackToLogin(true);
                }
                else
                {
                    Global.GameMgr.AppliactionQuit();
                }
            });
        }
        
        // Whichever box was shown, a live hero stops moving. Auto hunting is also stopped when it
        // is active and an AutoManager exists.
        if(null != Global.HERO)
        {
            if (Global.HERO.ObjectState.IsAutoHunting && Global.HERO.AutoManager != null)
            {
                Global.HERO.AutoManager.StopAutoHunting();
            }
            Global.HERO.MoveStop();
        }
        
        return true;
    }

    public bool AnsLogin(CBuffer PacketBuff)
    {
        Global.WindowMgr.WaitingWindow.Stop(0.0f);
        // The waiting window and the LOGIN lock are released before the result is checked, so both
        // outcomes leave them cleared.
        Global.NetworkMgr.NetUnLock(ENET_LOCK.LOGIN);

        CPacketReader PacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_LOGIN Data = PacketReader.Read<PacketDef.ANS_LOGIN>();
        
        if (Data.Header.Rtn < 0)
        {
            // The message is interface text 12045, the raw code in parentheses, a line break, then
            // the error text for the absolute code. For example, Rtn -1002 gives the text, then
            // "(-1002)", then GetErrorText(1002) on the next line.
            string message = string.Format("{0}({1})\n{2}", Global.DataMgr.GetInterFaceText(12045), Data.Header.Rtn, Global.DataMgr.GetErrorText(Math.Abs(Data.Header.Rtn)));
            Global.WindowMgr.CreateMsgBox(message, EMSG_BOX_STYLE.OK, null, null);
            // Returning false makes Update close the connection after the box is created.
            return false;
        }

        // Login Success
        Global.GameMgr.m_UserIdx = Data.Idx;
        // The GCM token is saved only when a GCM object exists and the option reports that the
        // token differs from the stored one.
        if (null != Global.GCM && Global.GameMgr.m_Option.IsChangeGCMData(Global.GCM.GCMToken))
        {
            Global.GameMgr.m_Option.SaveDataUseGCMRegID(Global.GCM.GCMToken, true);
        }

        // When moving between session and in-dungeon servers, the login is finished through
        // InDungeonMgr and the scene is not changed here. Only a fresh login saves account data,
        // destroys the three login-related windows and loads the Select map.
        if (Global.InDungeonMgr.ConnectServer == EFromToServer.SessionToInDun)
        {
            Global.InDungeonMgr.AnsLoginInDun();
        }
        else if (Global.InDungeonMgr.ConnectServer == EFromToServer.InDunToSession)
        {
            Global.InDungeonMgr.AnsLoginSession();
        }
        else
        {
            switch ((EACCOUNT_TYPE)Global.GameMgr.m_Option.AccountType)
            {
                // Native
                case EACCOUNT_TYPE.Guest:
                    break;

                // Google Play Game Console
                case EACCOUNT_TYPE.Google:
                    // For Google and Facebook, account info is saved only when IsChangeData is
                    // set. Guest saves nothing, and None or out-of-range types only log a warning.
                    if (Global.AccountManager.IsChangeData)
                    {
                        Global.AccountManager.SaveUserInfo(true);
                    }
                    break;

                case EACCOUNT_TYPE.Facebook:
                    if (Global.AccountManager.IsChangeData)
                    {
                        Global.AccountManager.SaveUserInfo(true);
                    }
                    break;

                // None Account
                case EACCOUNT_TYPE.None:
                    UnityEngine.Debug.LogWarning("RP AL Unsupport");
                    break;

                default:
                    UnityEngine.Debug.LogWarning("Out of Range l accounttype");
                    break;
            }

            Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.ChangeUserSiteWindow);
            Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.LoginWindow);
            Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.ServerSelectWindow);

            // The Select map is loaded by its enum value cast to ushort.
            Global.SceneMgr.LoadLevel_Scene((ushort)EMAP.Select);   
        }

        return true;
    }

    /// <summary>
    /// During a server transfer, the logout answer triggers a reconnect to the other server's
    /// stored port and IP, and the handler returns true before any UI state is touched.
    /// </summary>
    public bool AnsLogout(CBuffer PacketBuff)
    {
        if (Global.InDungeonMgr.ConnectServer == EFromToServer.InDunToSession)
        {
            // InDunToSession goes back to the session endpoint, and SessionToInDun goes to the
            // in-dungeon endpoint, both taken from InDungeonMgr.
            Global.NetworkMgr.Reconnect(Global.InDungeonMgr.m_SessionPort, Global.InDungeonMgr.m_SessionIP);
            return true;
        }
        else if (Global.InDungeonMgr.ConnectServer == EFromToServer.SessionToInDun)
        {
            Global.NetworkMgr.Reconnect(Global.InDungeonMgr.m_IndunPort, Global.InDungeonMgr.m_IndunIP);
            return true;
        }

        // Outside a transfer, the e-mail value and ESC lock are cleared and the waiting window
        // stopped. The handler returns true only when the game option window asked for the logout.
        // In every other case it returns false, and Update closes the connection.
        GlobalValue.EMail = string.Empty;

        Global.GameMgr.LockESC = false;
        Global.WindowMgr.WaitingWindow.Stop(0.0f);

        CGameOptionWindow window = Global.WindowMgr.GetActiveWindow<CGameOptionWindow>(EWINDOW_ID.GameOptionWindow);
        if (window != null)
        {
            if (window.IsLogout)
            {
                // The network object is deleted before the option window is told that the logout
                // finished.
                Global.NetworkMgr.Delete();
                window.AnsServerLogOut();
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns false whatever Rtn holds, so Update closes the connection and drops the rest of the
    /// batch after every SynLogout.
    /// </summary>
    public bool SynLogout(CBuffer PacketBuff)
    {
        CPacketReader PacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_LOGOUT Data = PacketReader.Read<PacketDef.SYN_LOGOUT>();

        if (Data.Rtn > 0)
        {
            // Rtn > 0 sets OverlapLogin, which makes OnClose skip its own box. Interface text 22
            // is then shown, and the application quits when the box is closed.
            Global.NetworkMgr.OverlapLogin = true;
            Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(22), EMSG_BOX_STYLE.OK, null, delegate (bool bResult) 
            {
                Global.GameMgr.AppliactionQuit();
            });
        }

        return false;
    }

    public bool AnsChangeUserSite(CBuffer PacketBuff)
    {
        // The ESC lock and waiting window are cleared first. Error codes -1103 and -1104 have
        // their own flows, and any other negative code shows interface text 101 with its error
        // text.
        Global.GameMgr.LockESC = false;
        Global.WindowMgr.WaitingWindow.Stop(0.0f);

        CPacketReader PacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_CHANGEUSERSITE Data = PacketReader.Read<PacketDef.ANS_CHANGEUSERSITE>();

        if (Data.Header.Rtn < 0)
        {
            if (Data.Header.Rtn == -1103)
            {
                Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetInterFaceText(129), EMSG_BOX_STYLE.OK, null, delegate(bool bResult) 
                {
                    // A relogin happens only when the server's SId differs from the stored account
                    // type. SId is saved as the new account type and the login scene is reset to
                    // None. If the LOGIN lock is free, the waiting window starts and ReqLogin is
                    // sent with EACCOUNT_TYPE.Google and no profile.
                    if (Data.SId != (int)Global.GameMgr.m_Option.AccountType)
                    {
                        Global.GameMgr.m_Option.SaveDataAccountType((EACCOUNT_TYPE)Data.SId, false);
                        Global.GameMgr.m_Option.SaveDataLoginSceneType(ELOGIN_SCENE_TYPE.None, true);
                        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.LOGIN) == false)
                        {
                            Global.WindowMgr.WaitingWindow.Play(true, true);

                            Global.NetworkMgr.ReqLogin(EACCOUNT_TYPE.Google, GlobalValue.AccountID, null, Global.AccountManager.ServerUserPush);
                        }
                    }
                });

                Global.NetworkMgr.NetUnLock(ENET_LOCK.LOGIN);
            }
            else if (Data.Header.Rtn == -1104)
            {
                Global.WindowMgr.CreateMsgBox(Global.DataMgr.GetErrorText(Data.Header.Rtn), EMSG_BOX_STYLE.OK, null, delegate(bool bResult) 
                {
                    // For -1104, closing the box hides the server select window and reactivates
                    // the change-user-site window. For the Facebook type, it asks
                    // AccountManager.Google to log out and only logs the returned status.
                    Global.WindowMgr.HideWindow(EWINDOW_ID.ServerSelectWindow);
                    CChangeUserSiteWindow window = Global.WindowMgr.GetActiveWindow<CChangeUserSiteWindow>(EWINDOW_ID.ChangeUserSiteWindow);
                    if (window != null)
                    {
                        window.SetActiveWindow(true);
                        switch (window.AccountType)
                        {
                            case EACCOUNT_TYPE.Facebook:
                                {
                                    Global.AccountManager.Google.RequestLogOut(delegate(string text)
                                    {
                                        int status_code = -1;
                                        Int32.TryParse(text, out status_code);
                                        if (status_code == 0)
                                        {
                                            // Success
                                            UnityEngine.Debug.Log("Success RequestLogOutStatusCode:" + status_code);
                                        }
                                        else
                                        {
                                            // Failure
                                            UnityEngine.Debug.Log("Google Signout error StatusCode:" + status_code);
                                        }
                                    });
                                }
                                break;
                            default:
                                UnityEngine.Debug.LogWarning("CUS Unsupport");
                                break;
                        }
                    }
                });
            }
            else
            {
                // The message follows the "{0} ({1})" pattern, for example interface text 101
                // followed by the error text in parentheses.
                string temp = string.Format("{0} ({1})", Global.DataMgr.GetInterFaceText(101), Global.DataMgr.GetErrorText(Data.Header.Rtn));
                Global.WindowMgr.CreateMsgBox(temp, EMSG_BOX_STYLE.OK, null, null);
            }

            // The LOGIN lock is released on the error path before any box is answered. The relogin
            // inside the -1103 callback therefore finds the lock free. The connection is kept.
            Global.NetworkMgr.NetUnLock(ENET_LOCK.LOGIN);
            return true;
        }

        // On success, the SId from the reply becomes the saved account type and the login scene is
        // reset to None. A login with profile and push data is then sent if the LOGIN lock is
        // free.
        Global.GameMgr.m_Option.SaveDataAccountType((EACCOUNT_TYPE)Data.SId, false);
        Global.GameMgr.m_Option.SaveDataLoginSceneType(ELOGIN_SCENE_TYPE.None, true);

        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.LOGIN) == false)
        {
            Global.WindowMgr.WaitingWindow.Play(true, true);

            Global.NetworkMgr.ReqLogin(EACCOUNT_TYPE.Google, GlobalValue.AccountID, Global.AccountManager.ServerUserProfile, Global.AccountManager.ServerUserPush);
        }
        return true;
    }

    public bool AnsDeleteUser(CBuffer PacketBuff)
    {
        // The ESC lock and waiting window are released before the result is checked.
        Global.GameMgr.LockESC = false;
        Global.WindowMgr.WaitingWindow.Stop(0.0f);

        CPacketReader PacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_DELETEUSER Data = PacketReader.Read<PacketDef.ANS_DELETEUSER>();

        // An error shows interface text 12045 with the error text but returns true, so the
        // connection is kept.
        if (Data.Header.Rtn < 0)
        {
            string temp = string.Format("{0} ({1})", Global.DataMgr.GetInterFaceText(12045), Global.DataMgr.GetErrorText(Data.Header.Rtn));
            Global.WindowMgr.CreateMsgBox(temp, EMSG_BOX_STYLE.OK, null, null);

            return true;
        }

        CGameOptionWindow window = Global.WindowMgr.GetActiveWindow<CGameOptionWindow>(EWINDOW_ID.GameOptionWindow);
        if (window != null)
        {
            // On success, the option window is told about the deletion only if it is active;
            // otherwise nothing further happens.
            window.AnsDestoryAccount();
        }

        return true;
    }

    public bool AnsUpdateUserPush(CBuffer PacketBuff)
    {
        CPacketReader PacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_UPDATEUSERPUSH Data = PacketReader.Read<PacketDef.ANS_UPDATEUSERPUSH>();

        // Errors are ignored and the connection is kept.
        if (Data.Header.Rtn < 0)
        {
            return true;
        }

        // On success, the option's current UseGCM value is saved again. No value is read from the
        // packet body.
        Global.GameMgr.m_Option.SaveDataUseGCM(Global.GameMgr.m_Option.UseGCM, true);

        return true;
    }
    public bool ReqSyncTime(CBuffer PacketBuff)
    {
        CPacketReader PacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.REQ_SYNCTIME Data = PacketReader.Read<PacketDef.REQ_SYNCTIME>();
        
        // CSyncTimer is set from the server's SystemTime before the reply is built.
        CSyncTimer.g_Instance.Set(Data.SystemTime);

        // The reply reuses the received struct and changes only the command to ANS_SYNCTIME, so
        // the server gets its own SystemTime back.
        Data.Header.Cmd = (UInt16)PacketDef.EPAKCETCMD.ANS_SYNCTIME;
        byte[] SynChronizedTimePacketBuff = CPacket.PacketToBytes(Data);
        Global.NetworkMgr.Send(SynChronizedTimePacketBuff, SynChronizedTimePacketBuff.Length, true);

        return true;
    }

    /// <summary>
    /// Reads the struct but acts on none of its fields; it returns true so the connection stays
    /// open.
    /// </summary>
    public bool AnsSyncTime(CBuffer PacketBuff)
    {
        CPacketReader PacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_SYNCTIME Data = PacketReader.Read<PacketDef.ANS_SYNCTIME>();

        return true;
    }

    public bool SynEventClear(CBuffer PacketBuff)
    {
        CPacketReader PacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_EVENTCLEAR Data = PacketReader.Read<PacketDef.SYN_EVENTCLEAR>();

        // Removes the event entries from the right-top window. When that window is not active, the
        // packet has no effect.
        CRightTopWIndow win = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.RightTopWindow);
        if (null != win)
        {
            win.RemoveEventIndun();
        }

        return true;
    }

    /// <summary>
    /// Rebuilds the right-top event list. Existing entries are removed first. Indun, arena and pvp
    /// records are then read in that order and added, and UIReset runs last.
    /// </summary>
    public bool SynEventList(CBuffer PacketBuff)
    {
        CPacketReader PacketReader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.SYN_EVENTLIST Data = PacketReader.Read<PacketDef.SYN_EVENTLIST>();

        CRightTopWIndow win = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.RightTopWindow);
        if (null != win)
        {
            win.RemoveEventIndun();
        }

        //인던 이벤트
        if ( Data.IndunEventInfoNum > 0 )
        {
            // Records are read even when the window is absent, so the reader stays aligned for the
            // arena and pvp sections that follow.
            for (int i = 0; i < Data.IndunEventInfoNum; ++i)
            {
                PacketDataDef.INDUNEVENT_INFO rData = PacketReader.Read<PacketDataDef.INDUNEVENT_INFO>();
                if (null != win)
                {
                    // Indun events pass their own clear count and maximum clear count to the
                    // window.
                    win.AddEventIndun(rData.IndunId, rData.State, rData.LeftTime, rData.ClearCount, rData.MaxClearCount);
                }
            }
        }

        //아레나 이벤트
        if ( Data.ArenaEventInfoNum > 0 )
        {
            for ( int i = 0; i < Data.ArenaEventInfoNum; ++i )
            {
                PacketDataDef.ARENAEVENT_INFO rData = PacketReader.Read<PacketDataDef.ARENAEVENT_INFO>();
                // Only the first arena record is shown and drives ArenaMgr; later records are read
                // only to move the reader forward. For example, a first record with IndunId 7,
                // State 1 and LeftTime 300 sets ArenaId 7, ArenaLifeTime 300 and IsActiveArena
                // true. State 0 sets ArenaId to 0 and IsActiveArena to false, and LeftTime is
                // stored in both cases.
                if (i == 0)
                {
                    if (null != win)
                    {
                        // Arena and pvp entries pass 0 for both clear counts.
                        win.AddEventIndun(rData.IndunId, rData.State, rData.LeftTime, 0, 0);
                    }

                    if (rData.State != 0)
                    {
                        Global.ArenaMgr.ArenaId = rData.IndunId;
                        Global.ArenaMgr.ArenaLifeTime = rData.LeftTime;
                        Global.ArenaMgr.IsActiveArena = true;
                    }
                    else
                    {
                        Global.ArenaMgr.ArenaId = 0;
                        Global.ArenaMgr.IsActiveArena = false;
                        Global.ArenaMgr.ArenaLifeTime = rData.LeftTime;
                    }
                }
            }
        }

        //Pvp 이벤트
        if ( Data.PvpEventInfoNum > 0 )
        {
            for (int i = 0; i < Data.PvpEventInfoNum; ++i)
            {
                // Every pvp record is read and added while the window exists; unlike arena, none
                // of them change manager state.
                PacketDataDef.PVPEVENT_INFO rData = PacketReader.Read<PacketDataDef.PVPEVENT_INFO>();
                if (null != win)
                {
                    win.AddEventIndun(rData.IndunId, rData.State, rData.LeftTime, 0, 0);
                }
            }
        }

        if (null != win)
        {
            // UIReset runs once, after all sections have been added, and only when the window was
            // found at the start.
            win.UIReset();
        }

        return true;
    }
}
