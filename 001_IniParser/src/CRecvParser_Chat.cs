/*
 * Turns received chat packets into calls on the chat and notice managers. Each handler wraps the
 * buffer in a CPacketReader and reads the fixed-size message struct first. Where the struct gives
 * a MsgLen, the handler then reads that many chars that follow it from the same reader, so the
 * struct must be read before the characters. Every handler returns true.
 */
using System;
using System.Diagnostics;
using NetWork.Tcp;
using UnityEngine;
using PacketDef;
using PacketDataDef;

public class CRecvParser_Chat
{
	public CRecvParser_Chat(){ }			

	[Conditional("UNITY_EDITOR")]
	private void DisplayPacket(string MethodName, string Value) { }
//=================================================================================================
	public bool AnsChattingMsg(CBuffer PacketBuff)
	{
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_CHATTINGMSG Message = Reader.Read<ANS_CHATTINGMSG>();

		// A negative Rtn is passed on as the error text for that code, with no sender info and the
		// type taken from the message.
		if (Message.Header.Rtn < 0)
		{
			Global.ChatMgr.AnsChattingMsg
				(
					null
					, Global.DataMgr.GetErrorText(Message.Header.Rtn)
					, (ECHAT_TYPE)Message.Type
					, 0
					, 0
				);
		}

		if (Message.MsgLen > 0)
		{
			if( Global.FriendMgr.IsBlockUser(Message.CharacterInfo.szName) ==  true //차단 유저
				&& Message.Type != (sbyte)ECHAT_TYPE.ECHAT_TYPE_SYSTEM) // SYSTEM 메시지(공지메시지) 아닐 경우(차단에 걸리지않음)
			{
				return true;;
			}

			// MsgLen counts chars, not bytes; with MsgLen 3 the loop reads three chars after the
			// struct and joins them into a three-character string.
			char[] result = new char[Message.MsgLen];
			for (int i = 0; i < Message.MsgLen; i++)
			{
				result[i] = Reader.Read<char>();
			}

			// The sender's CharacterInfo goes with the text so the chat manager can attribute it.
			Global.ChatMgr.AnsChattingMsg
				(
					Message.CharacterInfo
					, new string(result)
					, (ECHAT_TYPE)Message.Type
					, 0
					, 0
				);
		}
		return true;
	}

	public bool SynSystemNotice(CBuffer PacketBuff)
	{
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_SYSTEMNOTICE Message = Reader.Read<SYN_SYSTEMNOTICE>();
		Global.ChatMgr.SynSystemNotice( Message );

		return true;
	}

	public bool SynSystemNoticeEx(CBuffer PacketBuff)
	{
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_SYSTEMNOTICEEX Message = Reader.Read<SYN_SYSTEMNOTICEEX>();
		Global.ChatMgr.SynSystemNoticeEX( Message );

		return true;
	}

	public bool SynSystemNoticeMsg(CBuffer PacketBuff)
	{
		CPacketReader Reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_SYSTEMNOTICEMSG Message = Reader.Read<SYN_SYSTEMNOTICEMSG>();

		if (Message.MsgLen > 0)
		{
			// The characters are read the same way as in AnsChattingMsg, directly after the
			// SYN_SYSTEMNOTICEMSG struct.
			char[] result = new char[Message.MsgLen];
			for (int i = 0; i < Message.MsgLen; i++)
			{
				result[i] = Reader.Read<char>();
			}
			// The same text goes both to the chat log as a system message with no sender and to
			// the headline notices.
			Global.ChatMgr.AnsChattingMsg(null, new string(result), ECHAT_TYPE.ECHAT_TYPE_SYSTEM, 0, 0);
			Global.NoticeMgr.AddMsgHeadLine(new string(result));
		}
		return true;
	}
//=================================================================================================
} //class CRecvParser_Chat
