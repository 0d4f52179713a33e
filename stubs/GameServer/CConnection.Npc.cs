// Part of the game-server stand-in: the town's NPCs and what they give (talk, friendship, the shop),
// quests, achievements and attendance. The stand-in holds per character what the client asked for
// (friendship with each NPC, quests in progress, achievements, attendance) and answers from it;
// results are plain: a talk or a gift raises friendship by a fixed step, a quest's step counts one
// (a talk to the NPC it names, a kill of its monster, its place reached) up to its count, a quest's
// reward and a day's attendance pay their rows, an item sold pays its price, an achievement claimed
// gives a fixed sum of points.
using System;
using System.Collections.Generic;
using NetWork.Tcp;
using PacketDataDef;
using PacketDef;

public partial class CCharacter
{
	public Dictionary<uint, NPCFRIENDSHIP_INFO> m_Friendships = new Dictionary<uint, NPCFRIENDSHIP_INFO>();
	public HashSet<uint> m_NpcTalked = new HashSet<uint>();
	public List<SYN_QUEST_INFO> m_Quests = new List<SYN_QUEST_INFO>();
	public List<SYN_ACHIEVE_INFO> m_Achieves = new List<SYN_ACHIEVE_INFO>();
	public List<ATTEND_INFO> m_Attends = new List<ATTEND_INFO>();
}

public partial class CConnection
{
	// The town's NPCs (Race is the npcdef row) near where a new character stands: the merchant (shop, friendship) and
	// the elder (quests).
	static readonly NPC_INFO[] g_Npcs =
	{
		new NPC_INFO { Id = 50001, Race = 1, FieldId = TOWN_FIELD_ID, PosX = FIELD_CENTER + 4f, PosY = FIELD_CENTER + 4f, DestPosX = FIELD_CENTER + 4f, DestPosY = FIELD_CENTER + 4f, DirY = -1f, MoveSpeed = 1f },
		new NPC_INFO { Id = 50002, Race = 2, FieldId = TOWN_FIELD_ID, PosX = FIELD_CENTER - 4f, PosY = FIELD_CENTER + 4f, DestPosX = FIELD_CENTER - 4f, DestPosY = FIELD_CENTER + 4f, DirY = -1f, MoveSpeed = 1f },
	};
	// The shop's goods (price in money, SHOPITEM_INFO.Amount).
	static readonly SHOPITEM_INFO[] g_ShopItems =
	{
		new SHOPITEM_INFO { Pos = 0, ItemId = 3050, Type = PROPERTY_POINT, ObjectId = POINT_MONEY, Amount = 50 },
		new SHOPITEM_INFO { Pos = 1, ItemId = 3051, Type = PROPERTY_POINT, ObjectId = POINT_MONEY, Amount = 200 },
	};
	// What an item sold pays in money, each: its itemdef Price, which the sell tab shows.
	static readonly (ushort ItemId, int Price)[] g_SellPrices =
	{
		(ITEM_SWORD, 100), (ITEM_ARMOR, 100), (ITEM_POTION, 10), (ITEM_CRAFTJEWEL, 50), (ITEM_MATERIAL, 5), (3050, 25), (3051, 100),
	};
	// Friendship: a talk and a gift raise it by a step; at the npcfriendship row's Friendship the client asks for the reward.
	const int FRIENDSHIP_TALK = 20;
	const int FRIENDSHIP_GIFT = 50;
	const int FRIENDSHIP_MAX = 100;
	const int FRIENDSHIP_GIFT_PRICE = 10;
	const int FRIENDSHIP_REWARD_MONEY = 500;
	const ushort FRIENDSHIP_REWARD_BOOTY = 2101;
	const int ACHIEVE_REWARD_POINT = 10;
	// The game's values (EPROPERTY_TYPE, EPOINT_TYPE, EATTEND_TYPE, EQUEST_STATE) that the stand-in's packets carry.
	const ushort PROPERTY_POINT = 1, POINT_ACHIEVE = 5, ATTEND_MONTH = 1, ATTEND_WEEK = 2;
	const byte QUEST_ACTIVE = 2, QUEST_COMPLETE = 4;
	// Each quest's step (its questdef ProcessId's questprocess row): what it counts (a talk to the NPC of that npcdef row: the
	// elder; a place reached; a kill of that monsterdef row: the hunting field's Slime) and its count (SubjectValue).
	static readonly (ushort QuestId, EQUEST_SUBJECTTYPE Type, ushort SubjectId, int Count)[] g_QuestSteps =
	{
		(1, EQUEST_SUBJECTTYPE.EQUEST_SUBJECTTYPE_NPCTALK, 2, 1),
		(2, EQUEST_SUBJECTTYPE.EQUEST_SUBJECTTYPE_FIND, 0, 1),
		(3, EQUEST_SUBJECTTYPE.EQUEST_SUBJECTTYPE_KILLMONSTER, 1, 2),
	};
	// Each quest's reward (its questdef PostRewardId's questreward rows), as the NPC window shows it: EXP.
	static readonly (ushort QuestId, EQUEST_REWARDTYPE Type, ushort ObjectId, int Value)[] g_QuestRewards =
	{
		(1, EQUEST_REWARDTYPE.EQUEST_REWARDTYPE_EXP, 0, 100),
		(2, EQUEST_REWARDTYPE.EQUEST_REWARDTYPE_EXP, 0, 200),
		(3, EQUEST_REWARDTYPE.EQUEST_REWARDTYPE_EXP, 0, 100),
	};
	// Each day's attendance reward (attendrewardlist: the attendance, the days attended before, EPROPERTY_TYPE, id, amount), as
	// the event window shows it: the monthly one 100, 200, 300 money, the weekly one 50 money a day.
	static readonly (ushort Id, uint Attend, ushort Type, ushort ItemId, int Amount)[] g_AttendRewards =
	{
		(ATTEND_MONTH, 0, PROPERTY_POINT, POINT_MONEY, 100), (ATTEND_MONTH, 1, PROPERTY_POINT, POINT_MONEY, 200), (ATTEND_MONTH, 2, PROPERTY_POINT, POINT_MONEY, 300),
		(ATTEND_WEEK, 0, PROPERTY_POINT, POINT_MONEY, 50), (ATTEND_WEEK, 1, PROPERTY_POINT, POINT_MONEY, 50), (ATTEND_WEEK, 2, PROPERTY_POINT, POINT_MONEY, 50),
		(ATTEND_WEEK, 3, PROPERTY_POINT, POINT_MONEY, 50), (ATTEND_WEEK, 4, PROPERTY_POINT, POINT_MONEY, 50), (ATTEND_WEEK, 5, PROPERTY_POINT, POINT_MONEY, 50),
		(ATTEND_WEEK, 6, PROPERTY_POINT, POINT_MONEY, 50),
	};

	// A new character has one achievement done and not claimed (achievedef 1 with progress 1, no process claimed yet)
	// and a monthly and a weekly attendance to claim.
	[NewCharacter]
	void NpcNewCharacter(CCharacter Character)
	{
		Character.m_Achieves.Add(new SYN_ACHIEVE_INFO { AchieveId = 1, ProcessId = 0, Progress = 1 });
		Character.m_Attends.Add(new ATTEND_INFO { Id = ATTEND_MONTH, bReward = 1 });
		Character.m_Attends.Add(new ATTEND_INFO { Id = ATTEND_WEEK, bReward = 1 });
	}

	// The field's NPCs, then the lists the client waits for: quests (one page), achievements, attendance.
	[AfterEnterMap]
	void NpcAfterEnterMap()
	{
		CCharacter Character = m_Character;
		foreach (NPC_INFO Npc in g_Npcs)
		{
			if (Npc.FieldId != Character.m_Info.FieldId) continue;
			SYN_NPCIN Syn = new SYN_NPCIN();
			Syn.Header = Answer(EPAKCETCMD.SYN_NPCIN, 0);
			Syn.NpcInfo = Npc;
			Send(Syn);
		}

		ANS_QUESTLIST Quests = new ANS_QUESTLIST();
		Quests.Header = Answer(EPAKCETCMD.ANS_QUESTLIST, 0);
		Quests.QuestNum = (ushort)Character.m_Quests.Count;
		Quests.PageSize = Quests.QuestNum + 1;
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Quests);
		Character.m_Quests.ForEach(Writer.Write);
		Send(Writer.Buff, Writer.Size);

		ANS_ACHIEVELIST Achieves = new ANS_ACHIEVELIST();
		Achieves.Header = Answer(EPAKCETCMD.ANS_ACHIEVELIST, 0);
		Achieves.AchieveNum = (ushort)Character.m_Achieves.Count;
		Writer = new CPacketWriter();
		Writer.Write(Achieves);
		Character.m_Achieves.ForEach(Writer.Write);
		Send(Writer.Buff, Writer.Size);

		AnsAttendList(null);
	}

	NPCFRIENDSHIP_INFO Friendship(uint NpcId)
	{
		NPCFRIENDSHIP_INFO Info;
		m_Character.m_Friendships.TryGetValue(NpcId, out Info);
		return Info;
	}

	// A talk counts a step of each quest in progress whose step names this NPC (before the answer, so that the window opens on a
	// quest done). Rtn is the communion state the window opens on: 0 (talk) until the hero has talked to this NPC, then 1 (gift).
	[Answers(ESEND_CMD.SEND_CMD_NPCTALK)]
	void AnsNpcTalk(CPacketReader Reader)
	{
		REQ_NPCTALK Req = Reader.Read<REQ_NPCTALK>();
		QuestCount(EQUEST_SUBJECTTYPE.EQUEST_SUBJECTTYPE_NPCTALK, Array.Find(g_Npcs, n => n.Id == Req.NpcId).Race);
		ANS_NPCTALK Ans = new ANS_NPCTALK();
		Ans.Header = Answer(EPAKCETCMD.ANS_NPCTALK, (short)(m_Character.m_NpcTalked.Contains(Req.NpcId) ? 1 : 0));
		Ans.NpcId = Req.NpcId;
		Ans.FriendshipInfo = Friendship(Req.NpcId);
		Send(Ans);
	}

	[Answers(ESEND_CMD.SEND_CMD_NPCFRIENDSHIP)]
	void AnsNpcFriendship(CPacketReader Reader)
	{
		REQ_NPCFRIENDSHIP Req = Reader.Read<REQ_NPCFRIENDSHIP>();
		NPCFRIENDSHIP_INFO Info = Friendship(Req.NpcId);
		Info.Friendship += FRIENDSHIP_TALK;
		m_Character.m_Friendships[Req.NpcId] = Info;
		m_Character.m_NpcTalked.Add(Req.NpcId);

		ANS_NPCFRIENDSHIP Ans = new ANS_NPCFRIENDSHIP();
		Ans.Header = Answer(EPAKCETCMD.ANS_NPCFRIENDSHIP, 0);
		Ans.FriendshipInfo = Info;
		Ans.NpcId = Req.NpcId;
		Send(Ans);
	}

	// A gift of money (the only gift the stand-in takes) costs a fixed sum and raises friendship by a step.
	[Answers(ESEND_CMD.SEND_CMD_NPCFRIENDSHIPGIFT)]
	void AnsNpcFriendshipGift(CPacketReader Reader)
	{
		REQ_NPCFRIENDSHIPGIFT Req = Reader.Read<REQ_NPCFRIENDSHIPGIFT>();
		ANS_NPCFRIENDSHIPGIFT Ans = new ANS_NPCFRIENDSHIPGIFT();
		Ans.NpcId = Req.NpcId;
		Ans.GiftType = Req.Type;
		bool bPaid = Req.Type == PROPERTY_POINT && GetPoint(m_Character, Req.ItemId) >= FRIENDSHIP_GIFT_PRICE;
		NPCFRIENDSHIP_INFO Info = Friendship(Req.NpcId);
		if (bPaid)
		{
			Info.Friendship += FRIENDSHIP_GIFT;
			Info.Count++;
			m_Character.m_Friendships[Req.NpcId] = Info;
		}
		Ans.Header = Answer(EPAKCETCMD.ANS_NPCFRIENDSHIPGIFT, (short)(bPaid ? 0
			: Req.Type != PROPERTY_POINT ? EERROR_CODE.NOTFOUND_FRIENDSHIPGIFT : EERROR_CODE.NOTENOUGH_FRIENDSHIPGIFT));
		Ans.FriendshipInfo = Info;
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Ans);
		if (bPaid) Writer.Write(AddPoint(m_Character, Req.ItemId, -FRIENDSHIP_GIFT_PRICE));
		Send(Writer.Buff, Writer.Size);
	}

	// At full friendship the reward: a sum of money and one of the NPC's token (booty); the gauge starts again.
	[Answers(ESEND_CMD.SEND_CMD_NPCFRIENDSHIPREWARD)]
	void AnsNpcFriendshipReward(CPacketReader Reader)
	{
		REQ_NPCFRIENDSHIPREWARD Req = Reader.Read<REQ_NPCFRIENDSHIPREWARD>();
		NPCFRIENDSHIP_INFO Info = Friendship(Req.NpcId);
		bool bFull = Info.Friendship >= FRIENDSHIP_MAX;
		ANS_NPCFRIENDSHIPREWARD Ans = new ANS_NPCFRIENDSHIPREWARD();
		Ans.Header = Answer(EPAKCETCMD.ANS_NPCFRIENDSHIPREWARD, (short)(bFull ? 0 : EERROR_CODE.NOTENOUGH_FRIENDSHIP));
		Ans.NpcId = Req.NpcId;
		CPacketWriter Writer = new CPacketWriter();
		if (bFull)
		{
			Info.Friendship -= FRIENDSHIP_MAX;
			m_Character.m_Friendships[Req.NpcId] = Info;
			int Index = m_Character.m_Booties.FindIndex(b => b.BootyId == FRIENDSHIP_REWARD_BOOTY);
			BOOTY_INFO Booty = (Index >= 0) ? m_Character.m_Booties[Index] : new BOOTY_INFO { BootyId = FRIENDSHIP_REWARD_BOOTY };
			Booty.Amount++;
			if (Index >= 0) m_Character.m_Booties[Index] = Booty; else m_Character.m_Booties.Add(Booty);
			Ans.PointNum = 1;
			Ans.BootyNum = 1;
			Ans.Friendship = Info.Friendship;
			Writer.Write(Ans);
			Writer.Write(AddPoint(m_Character, POINT_MONEY, FRIENDSHIP_REWARD_MONEY));
			Writer.Write(Booty);
		}
		else Writer.Write(Ans);
		Send(Writer.Buff, Writer.Size);
	}

	[Answers(ESEND_CMD.SEND_CMD_NPCSHOPITEMLIST)]
	void AnsNpcShopItemList(CPacketReader Reader)
	{
		REQ_NPCSHOPITEMLIST Req = Reader.Read<REQ_NPCSHOPITEMLIST>();
		ANS_NPCSHOPITEMLIST Ans = new ANS_NPCSHOPITEMLIST();
		Ans.Header = Answer(EPAKCETCMD.ANS_NPCSHOPLITEMLIST, 0);
		Ans.NpcId = Req.NpcId;
		Ans.FuncId = Req.FuncId;
		Ans.ShopItemNum = (ushort)g_ShopItems.Length;
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Ans);
		foreach (SHOPITEM_INFO Item in g_ShopItems) Writer.Write(Item);
		Send(Writer.Buff, Writer.Size);
	}

	// Buys Amount of the goods at Pos with the money held: the item goes on its stack or into the first free bag place.
	[Answers(ESEND_CMD.SEND_CMD_BUYITEM)]
	void AnsBuyItem(CPacketReader Reader)
	{
		REQ_BUYITEM Req = Reader.Read<REQ_BUYITEM>();
		SHOPITEM_INFO Goods = Array.Find(g_ShopItems, g => g.Pos == Req.Pos && g.ItemId == Req.ItemId);
		int Price = Goods.Amount * Req.Amount;
		int Index = m_Character.m_Items.FindIndex(i => i.ItemId == Req.ItemId && i.Pos >= INVEN_POS_MIN);
		ushort Place = (Index >= 0) ? m_Character.m_Items[Index].Pos : NpcFreePlace();
		ANS_BUYITEM Ans = new ANS_BUYITEM();
		if (Goods.ItemId == 0 || Req.Amount == 0 || GetPoint(m_Character, Goods.ObjectId) < Price || Place == 0)
		{
			Ans.Header = Answer(EPAKCETCMD.ANS_BUYITEM, (short)(Goods.ItemId == 0 || Req.Amount == 0 ? EERROR_CODE.NOTFOUND_SHOPINFO
				: GetPoint(m_Character, Goods.ObjectId) < Price ? EERROR_CODE.NEED_GOLD : EERROR_CODE.NOTENOUGH_ITEMSLOT));
			Send(Ans);
			return;
		}
		ITEM_INFO Item = AddBagItem(Req.ItemId, Req.Amount);
		Ans.Header = Answer(EPAKCETCMD.ANS_BUYITEM, 0);
		Ans.ItemNum = 1;
		Ans.PointNum = 1;
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Ans);
		Writer.Write(Item);
		Writer.Write(AddPoint(m_Character, Goods.ObjectId, -Price));
		Send(Writer.Buff, Writer.Size);
	}

	// The items go from the bag; each pays its price (g_SellPrices).
	[Answers(ESEND_CMD.SEND_CMD_SELLITEM)]
	void AnsSellItem(CPacketReader Reader)
	{
		REQ_SELLITEM Req = Reader.Read<REQ_SELLITEM>();
		List<ITEM_INFO> Sold = new List<ITEM_INFO>();
		int Money = 0;
		for (int i = 0; i < Req.ItemNum; i++)
		{
			SELLITEM_INFO Sell = Reader.Read<SELLITEM_INFO>();
			int Index = m_Character.m_Items.FindIndex(it => it.Pos == Sell.Pos && it.ItemId == Sell.ItemId);
			if (Index < 0) continue;
			ITEM_INFO Item = m_Character.m_Items[Index];
			m_Character.m_Items.RemoveAt(Index);
			Money += Array.Find(g_SellPrices, p => p.ItemId == Item.ItemId).Price * Item.Amount;
			Item.Amount = 0;
			Sold.Add(Item);
		}
		POINT_INFO Point = AddPoint(m_Character, POINT_MONEY, Money);
		ANS_SELLITEM Ans = new ANS_SELLITEM();
		Ans.Header = Answer(EPAKCETCMD.ANS_SELLITEM, 0);
		Ans.PointType = Point.Type;
		Ans.PointBalance = Point.Balance;
		Ans.ItemNum = (ushort)Sold.Count;
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Ans);
		Sold.ForEach(Writer.Write);
		Send(Writer.Buff, Writer.Size);
	}

	// A quest asked for (at the NPC or given by itself) starts with no progress.
	[Answers(ESEND_CMD.SEND_CMD_ADDQUEST)]
	void AnsAddQuest(CPacketReader Reader)
	{
		REQ_ADDQUEST Req = Reader.Read<REQ_ADDQUEST>();
		bool bHeld = m_Character.m_Quests.Exists(q => q.QuestId == Req.QuestId);
		SYN_QUEST_INFO Quest = new SYN_QUEST_INFO { QuestId = Req.QuestId, State = QUEST_ACTIVE };
		if (bHeld == false) m_Character.m_Quests.Add(Quest);
		ANS_ADDQUEST Ans = new ANS_ADDQUEST();
		Ans.Header = Answer(EPAKCETCMD.ANS_ADDQUEST, (short)(bHeld ? EERROR_CODE.PROGESSING_QUEST : 0));
		Ans.QuestInfo = Quest;
		Send(Ans);
		if (bHeld == false) SynQuestInfo(Quest);
	}

	// The client's count of a step (a place reached); the client sees when the process's count is reached.
	[Answers(ESEND_CMD.SEND_CMD_QUESTPROCESS)]
	void AnsQuestProcess(CPacketReader Reader)
	{
		REQ_QUESTPROCESS Req = Reader.Read<REQ_QUESTPROCESS>();
		int Index = m_Character.m_Quests.FindIndex(q => q.QuestId == Req.QuestId && q.State == QUEST_ACTIVE);
		ANS_QUESTPROCESS Ans = new ANS_QUESTPROCESS();
		Ans.Header = Answer(EPAKCETCMD.ANS_QUESTPROCESS, (short)(Index >= 0 ? 0 : EERROR_CODE.DONTPROGESS_QUEST));
		Ans.QuestId = Req.QuestId;
		Send(Ans);
		if (Index >= 0) QuestStep(Index);
	}

	// A talk to an NPC or a kill of a monster (its npcdef, monsterdef row) counts a step of each quest in progress whose step names it.
	void QuestCount(EQUEST_SUBJECTTYPE Type, ushort SubjectId)
	{
		for (int i = 0; i < m_Character.m_Quests.Count; i++)
		{
			SYN_QUEST_INFO Quest = m_Character.m_Quests[i];
			if (Quest.State == QUEST_ACTIVE && Array.Exists(g_QuestSteps, s => s.QuestId == Quest.QuestId && s.Type == Type && s.SubjectId == SubjectId)) QuestStep(i);
		}
	}

	// A step counts one, up to its count.
	void QuestStep(int Index)
	{
		SYN_QUEST_INFO Quest = m_Character.m_Quests[Index];
		if (Quest.Progress >= Array.Find(g_QuestSteps, s => s.QuestId == Quest.QuestId).Count) return;
		Quest.Progress++;
		m_Character.m_Quests[Index] = Quest;
		SynQuestInfo(Quest);
	}

	// The quest is complete and pays its reward: EXP with the kill's level-up, points or an item (SYN_UPDATEPOINT with the quest
	// reward's box, SYN_ADDITEM).
	[Answers(ESEND_CMD.SEND_CMD_QUESTREWARD)]
	void AnsQuestReward(CPacketReader Reader)
	{
		REQ_QUESTREWARD Req = Reader.Read<REQ_QUESTREWARD>();
		int Index = m_Character.m_Quests.FindIndex(q => q.QuestId == Req.QuestId && q.State != QUEST_COMPLETE);
		ANS_QUESTREWARD Ans = new ANS_QUESTREWARD();
		Ans.Header = Answer(EPAKCETCMD.ANS_QUESTREWARD, (short)(Index >= 0 ? 0 : EERROR_CODE.DONTPROGESS_QUEST));
		Send(Ans);
		if (Index < 0) return;
		SYN_QUEST_INFO Quest = m_Character.m_Quests[Index];
		Quest.State = QUEST_COMPLETE;
		m_Character.m_Quests[Index] = Quest;
		SynQuestInfo(Quest);
		foreach (var Reward in Array.FindAll(g_QuestRewards, r => r.QuestId == Quest.QuestId))
		{
			if (Reward.Type == EQUEST_REWARDTYPE.EQUEST_REWARDTYPE_EXP) AddExp(Reward.Value);
			else if (Reward.Type == EQUEST_REWARDTYPE.EQUEST_REWARDTYPE_POINT) SynAdd(PROPERTY_POINT, Reward.ObjectId, Reward.Value, (byte)eitemPointLog.POINT_QUEST_REWARD);
			else if (Reward.Type == EQUEST_REWARDTYPE.EQUEST_REWARDTYPE_ITEM) SynAdd(PROPERTY_ITEM, Reward.ObjectId, Reward.Value, 0);
		}
	}

	void SynQuestInfo(SYN_QUEST_INFO Quest)
	{
		SYN_QUESTINFO Syn = new SYN_QUESTINFO();
		Syn.Header = Answer(EPAKCETCMD.SYN_QUESTINFO, 0);
		Syn.QuestInfo = Quest;
		Send(Syn);
	}

	// A done achievement's process claimed (once): achievement points; the achievement holds the process claimed.
	[Answers(ESEND_CMD.SEND_CMD_REWARDACHIEVE)]
	void AnsRewardAchieve(CPacketReader Reader)
	{
		REQ_REWARDACHIEVE Req = Reader.Read<REQ_REWARDACHIEVE>();
		int Index = m_Character.m_Achieves.FindIndex(a => a.AchieveId == Req.AchieveId && a.ProcessId < Req.ProcessId);
		ANS_REWARDACHIEVE Ans = new ANS_REWARDACHIEVE();
		Ans.Header = Answer(EPAKCETCMD.ANS_REWARDACHIEVE, (short)(Index >= 0 ? 0 : EERROR_CODE.ALREADYUPDATE_ACHIEVEPROCESS));
		Ans.AchieveId = Req.AchieveId;
		Ans.ProcessId = Req.ProcessId;
		CPacketWriter Writer = new CPacketWriter();
		if (Index >= 0)
		{
			SYN_ACHIEVE_INFO Achieve = m_Character.m_Achieves[Index];
			Achieve.ProcessId = Req.ProcessId;
			m_Character.m_Achieves[Index] = Achieve;
			Ans.PointNum = 1;
			Writer.Write(Ans);
			Writer.Write(AddPoint(m_Character, POINT_ACHIEVE, ACHIEVE_REWARD_POINT));
		}
		else Writer.Write(Ans);
		Send(Writer.Buff, Writer.Size);
	}

	// Points of one kind exchanged one for one into money.
	[Answers(ESEND_CMD.SEND_CMD_EXCHANGEPOINT)]
	void AnsExchangePoint(CPacketReader Reader)
	{
		REQ_EXCHANGEPOINT Req = Reader.Read<REQ_EXCHANGEPOINT>();
		bool bHeld = Req.Point > 0 && GetPoint(m_Character, Req.Type) >= Req.Point;
		ANS_EXCHANGEPOINT Ans = new ANS_EXCHANGEPOINT();
		Ans.Header = Answer(EPAKCETCMD.ANS_EXCHANGEPOINT, (short)(bHeld ? 0 : EERROR_CODE.NOTENOUGH_POINT));
		if (bHeld)
		{
			POINT_INFO From = AddPoint(m_Character, Req.Type, -(int)Req.Point), To = AddPoint(m_Character, POINT_MONEY, (int)Req.Point);
			Ans.Type = From.Type;
			Ans.Balance = From.Balance;
			Ans.ExchangeType = To.Type;
			Ans.ExchangeBalance = To.Balance;
		}
		Send(Ans);
	}

	[Answers(ESEND_CMD.SEND_CMD_ATTENDLIST)]
	void AnsAttendList(CPacketReader Reader)
	{
		ANS_ATTENDLIST Ans = new ANS_ATTENDLIST();
		Ans.Header = Answer(EPAKCETCMD.ANS_ATTENDLIST, 0);
		Ans.AttendInfoNum = (ushort)m_Character.m_Attends.Count;
		CPacketWriter Writer = new CPacketWriter();
		Writer.Write(Ans);
		m_Character.m_Attends.ForEach(Writer.Write);
		Send(Writer.Buff, Writer.Size);
	}

	// Today's attendance claimed: Rtn 1 with the days before it (the client counts this one); the day's reward paid.
	[Answers(ESEND_CMD.SEND_CMD_ATTENDREWARD)]
	void AnsAttendReward(CPacketReader Reader)
	{
		REQ_ATTENDREWARD Req = Reader.Read<REQ_ATTENDREWARD>();
		int Index = m_Character.m_Attends.FindIndex(a => a.Id == Req.Id && a.bReward == 1);
		ANS_ATTENDREWARD Ans = new ANS_ATTENDREWARD();
		Ans.Header = Answer(EPAKCETCMD.ANS_ATTENDREWARD, (short)(Index >= 0 ? 1 : (int)EERROR_CODE.NOT_EXISTS_REWARD));
		Ans.Id = Req.Id;
		if (Index >= 0)
		{
			ATTEND_INFO Attend = m_Character.m_Attends[Index];
			var Reward = Array.Find(g_AttendRewards, r => r.Id == Attend.Id && r.Attend == Attend.Attend);
			SynAdd(Reward.Type, Reward.ItemId, Reward.Amount, 0);
			Ans.Attend = Attend.Attend;
			Attend.Attend++;
			Attend.bReward = 0;
			m_Character.m_Attends[Index] = Attend;
		}
		Send(Ans);
	}


	ushort NpcFreePlace()
	{
		for (ushort Place = INVEN_POS_MIN; Place < m_Character.m_InvenMaxSize; Place++)
			if (m_Character.m_Items.Exists(i => i.Pos == Place) == false) return Place;
		return 0;
	}
}
