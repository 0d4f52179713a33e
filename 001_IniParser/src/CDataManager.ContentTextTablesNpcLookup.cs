/*
 * Fills CDataManager's lookup tables from game data and serves lookups on some of them. The binary
 * loaders read a stream as back-to-back fixed-size records and convert each one to a struct
 * through ByteArrToStruct. The text loaders parse tab-separated tables through CTxtParser. The
 * loaders put rows into member tables in one of two ways: one row per key, or a list of rows per
 * key. Localized text tables load only when Global.GameMgr exists and its m_GameTextLocal flag is
 * set. Patch text is loaded on demand from Resources and tracked by whether its dictionary is
 * null, so IsPatchTextList, LoadPatchTextList and ClearPatchTextList work together as its load
 * cycle.
 */
#region using
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;
using System.Runtime.InteropServices;
using CTxtParser = Util.CTxtParser;
#endregion


public partial class CDataManager
{
#region tooldata

    /// <summary>
    /// Reads the whole stream as STerritoryClientDef records and groups them by Type, so one Type
    /// can hold several rows, kept in file order.
    /// </summary>
    public void LoadTerritoryClientDef(BinaryReader Reader)
    {
        // The loop is bounded by the full stream length but curSize starts at zero, so the reader
        // is expected to sit at the start of the stream when this is called.
        long maxSize  = Reader.BaseStream.Length;

        // The record width comes from the struct's marshalled layout, so the file's records must
        // match that layout byte for byte; for example, a 24-byte layout and a 240-byte stream
        // give 10 passes.
        long strucrSize  = Marshal.SizeOf(typeof(STerritoryClientDef));
        // One buffer serves every record; each pass overwrites it before the bytes are converted.
        byte[] byte_data = new byte[strucrSize];
        long curSize = 0;

        while(maxSize > curSize)
        {
            // Progress is counted in whole records: curSize grows by the record size on each pass,
            // not by the value Read returns.
            Reader.Read(byte_data, 0, (int)strucrSize);
            // The type given to ByteArrToStruct and the cast must name the same struct, or the
            // cast fails at run time.
            STerritoryClientDef Data = (STerritoryClientDef)ByteArrToStruct(byte_data, typeof(STerritoryClientDef));

            // The first row of a Type creates its list and later rows append; for example, rows
            // with Types 2, 2 and 7 give {2: [row1, row2], 7: [row3]}.
            if (!m_TerritoryClientDef.ContainsKey(Data.Type))
                m_TerritoryClientDef.Add(Data.Type, new List<STerritoryClientDef>());

            m_TerritoryClientDef[Data.Type].Add(Data);

            curSize += strucrSize;
        }

    }

    /// <summary>
    /// Uses the same fixed-size record loop, but stores one SGuideDef per Id with no ContainsKey
    /// guard, unlike the grouped tables, so each Id is expected only once in the file.
    /// </summary>
    public void LoadGuideDef(BinaryReader Reader)
    {
        long maxSize  = Reader.BaseStream.Length;

        long strucrSize  = Marshal.SizeOf(typeof(SGuideDef));
        byte[] byte_data = new byte[strucrSize];
        long curSize = 0;

        while(maxSize > curSize)
        {
            Reader.Read(byte_data, 0, (int)strucrSize);
            SGuideDef Data = (SGuideDef)ByteArrToStruct(byte_data, typeof(SGuideDef));

            m_GuideDef.Add(Data.Id, Data);        

            curSize += strucrSize;
        }

    }

    /// <summary>
    /// Groups SGuideObjList rows into a list per Id, so one guide Id maps to all of its object rows
    /// in file order.
    /// </summary>
    public void LoadGuideObjList(BinaryReader Reader)
    {
        long maxSize  = Reader.BaseStream.Length;

        long strucrSize  = Marshal.SizeOf(typeof(SGuideObjList));
        byte[] byte_data = new byte[strucrSize];
        long curSize = 0;

        while(maxSize > curSize)
        {
            Reader.Read(byte_data, 0, (int)strucrSize);
            SGuideObjList Data = (SGuideObjList)ByteArrToStruct(byte_data, typeof(SGuideObjList));

            if (!m_GuidObjList.ContainsKey(Data.Id))
                m_GuidObjList.Add(Data.Id, new List<SGuideObjList>());

            m_GuidObjList[Data.Id].Add(Data);        

            curSize += strucrSize;
        }

    }  
   
    /// <summary>
    /// Keys each SInvenExpandDef by SlotCnt rather than by an Id, one entry per slot count value.
    /// </summary>
    public void LoadInvenExpandDef(BinaryReader Reader)
    {
        long maxSize  = Reader.BaseStream.Length;

        long strucrSize  = Marshal.SizeOf(typeof(SInvenExpandDef));
        byte[] byte_data = new byte[strucrSize];
        long curSize = 0;

        while(maxSize > curSize)
        {
            Reader.Read(byte_data, 0, (int)strucrSize);
            SInvenExpandDef Data = (SInvenExpandDef)ByteArrToStruct(byte_data, typeof(SInvenExpandDef));
       
            m_InvenExpandDefList.Add(Data.SlotCnt, Data);

            curSize += strucrSize;
        }

    }

    /// <summary>
    /// Stores one SCutSceneDef per Id, using the same record loop as the other single-entry tables.
    /// </summary>
    public void LoadCutSceneDef(BinaryReader Reader)
    {
        long maxSize  = Reader.BaseStream.Length;

        long strucrSize  = Marshal.SizeOf(typeof(SCutSceneDef));
        byte[] byte_data = new byte[strucrSize];
        long curSize = 0;

        while(maxSize > curSize)
        {
            Reader.Read(byte_data, 0, (int)strucrSize);
            SCutSceneDef Data = (SCutSceneDef)ByteArrToStruct(byte_data, typeof(SCutSceneDef));
       
            m_CutSceneDef.Add(Data.Id, Data);

            curSize += strucrSize;
        }

    }
   
    /// <summary>
    /// Stores one SAttendDef per Id in m_AttendanceList, which has a different name from the
    /// method.
    /// </summary>
    public void LoadAttendDef(BinaryReader Reader)
    {
        long maxSize  = Reader.BaseStream.Length;

        long strucrSize  = Marshal.SizeOf(typeof(SAttendDef));
        byte[] byte_data = new byte[strucrSize];
        long curSize = 0;

        while(maxSize > curSize)
        {
            Reader.Read(byte_data, 0, (int)strucrSize);
            SAttendDef Data = (SAttendDef)ByteArrToStruct(byte_data, typeof(SAttendDef));
       
            m_AttendanceList.Add(Data.Id, Data);

            curSize += strucrSize;
        }

    }

    /// <summary>
    /// Groups attendance reward rows into a list per Id, so one attendance entry can carry several
    /// reward rows.
    /// </summary>
    public void LoadAttendRewardList(BinaryReader Reader)
    {
        long maxSize  = Reader.BaseStream.Length;

        long strucrSize  = Marshal.SizeOf(typeof(SAttendReward));
        byte[] byte_data = new byte[strucrSize];
        long curSize = 0;

        while(maxSize > curSize)
        {
            Reader.Read(byte_data, 0, (int)strucrSize);
            SAttendReward Data = (SAttendReward)ByteArrToStruct(byte_data, typeof(SAttendReward));

            if (!m_AttendRewardList.ContainsKey(Data.Id))
                m_AttendRewardList.Add(Data.Id, new List<SAttendReward>());

            m_AttendRewardList[Data.Id].Add(Data);        

            curSize += strucrSize;
        }

    }

    /// <summary>
    /// Fills m_NpcPortal, the table that GetNpcPortal exposes. Because that field is a Dictionary,
    /// a repeated Id makes Add throw ArgumentException, which ends the load at that record.
    /// </summary>
    public void LoadNpcPortalDef(BinaryReader Reader)
    {
        long maxSize  = Reader.BaseStream.Length;

        long strucrSize  = Marshal.SizeOf(typeof(SNpcPortal));
        byte[] byte_data = new byte[strucrSize];
        long curSize = 0;

        while(maxSize > curSize)
        {
            Reader.Read(byte_data, 0, (int)strucrSize);
            SNpcPortal Data = (SNpcPortal)ByteArrToStruct(byte_data, typeof(SNpcPortal));

            m_NpcPortal.Add(Data.Id, Data);                

            curSize += strucrSize;
        }

    }

    /// <summary>
    /// Groups portal rows by SourceFieldId, so looking up a source field returns every portal row
    /// that starts there.
    /// </summary>
    public void LoadFieldPortalDef(BinaryReader Reader)
    {
        long maxSize  = Reader.BaseStream.Length;

        long strucrSize  = Marshal.SizeOf(typeof(SFieldPortalDEF));
        byte[] byte_data = new byte[strucrSize];
        long curSize = 0;

        while(maxSize > curSize)
        {
            Reader.Read(byte_data, 0, (int)strucrSize);
            SFieldPortalDEF Data = (SFieldPortalDEF)ByteArrToStruct(byte_data, typeof(SFieldPortalDEF));

            if (!m_FieldPortalDef.ContainsKey(Data.SourceFieldId))
                m_FieldPortalDef.Add(Data.SourceFieldId, new List<SFieldPortalDEF>());

            m_FieldPortalDef[Data.SourceFieldId].Add(Data);        
       
            curSize += strucrSize;
        }

    }

    /// <summary>
    /// Stores one SArenaEventDef per Id.
    /// </summary>
    public void LoadArenaEventDef(BinaryReader Reader)
    {        
        long maxSize  = Reader.BaseStream.Length;

        long strucrSize  = Marshal.SizeOf(typeof(SArenaEventDef));
        byte[] byte_data = new byte[strucrSize];
        long curSize = 0;

        while(maxSize > curSize)
        {
            Reader.Read(byte_data, 0, (int)strucrSize);
            SArenaEventDef Data = (SArenaEventDef)ByteArrToStruct(byte_data, typeof(SArenaEventDef));

            m_ArenaEventDef.Add(Data.Id, Data);

            curSize += strucrSize;
        }

    }

    /// <summary>
    /// Groups ranking reward rows into a list per Id, so one arena event can hold several reward
    /// rows.
    /// </summary>
    public void LoadArenaEventRankingReward(BinaryReader Reader)
    {
        long maxSize  = Reader.BaseStream.Length;

        long strucrSize  = Marshal.SizeOf(typeof(SArenaEventRankingReward));
        byte[] byte_data = new byte[strucrSize];
        long curSize = 0;

        while(maxSize > curSize)
        {
            Reader.Read(byte_data, 0, (int)strucrSize);
            SArenaEventRankingReward Data = (SArenaEventRankingReward)ByteArrToStruct(byte_data, typeof(SArenaEventRankingReward));

            if (!m_ArenaEventRankingReward.ContainsKey(Data.Id))
                m_ArenaEventRankingReward.Add(Data.Id, new List<SArenaEventRankingReward>());

            m_ArenaEventRankingReward[Data.Id].Add(Data);        

            curSize += strucrSize;
        }

    }

    /// <summary>
    /// Groups cash shop rows into a list per Id, in file order.
    /// </summary>
    public void LoadCashShopList(BinaryReader Reader)
    {
        long maxSize  = Reader.BaseStream.Length;

        long strucrSize  = Marshal.SizeOf(typeof(SCashShopDef));
        byte[] byte_data = new byte[strucrSize];
        long curSize = 0;

        while(maxSize > curSize)
        {
            Reader.Read(byte_data, 0, (int)strucrSize);
            SCashShopDef Data = (SCashShopDef)ByteArrToStruct(byte_data, typeof(SCashShopDef));

            if (!m_CashShopList.ContainsKey(Data.Id))
                m_CashShopList.Add(Data.Id, new List<SCashShopDef>());

            m_CashShopList[Data.Id].Add(Data);        

            curSize += strucrSize;
        }

    }

    /// <summary>
    /// Stores one SCashProduct per Id.
    /// </summary>
    public void LoadCashProduct(BinaryReader Reader)
    {
        long maxSize  = Reader.BaseStream.Length;

        long strucrSize  = Marshal.SizeOf(typeof(SCashProduct));
        byte[] byte_data = new byte[strucrSize];
        long curSize = 0;

        while(maxSize > curSize)
        {
            Reader.Read(byte_data, 0, (int)strucrSize);
            SCashProduct Data = (SCashProduct)ByteArrToStruct(byte_data, typeof(SCashProduct));

            m_CashProduct.Add(Data.Id, Data); 

            curSize += strucrSize;
        }

    }

    /// <summary>
    /// Groups item rows by ProductId rather than by their own Id, so one product maps to all of its
    /// item rows.
    /// </summary>
    public void LoadCashProductItemList(BinaryReader Reader)
    {
        long maxSize  = Reader.BaseStream.Length;

        long strucrSize  = Marshal.SizeOf(typeof(SCashProductitemList));
        byte[] byte_data = new byte[strucrSize];
        long curSize = 0;

        while(maxSize > curSize)
        {
            Reader.Read(byte_data, 0, (int)strucrSize);
            SCashProductitemList Data = (SCashProductitemList)ByteArrToStruct(byte_data, typeof(SCashProductitemList));

            if (!m_CashProducItemList.ContainsKey(Data.ProductId))
                m_CashProducItemList.Add(Data.ProductId, new List<SCashProductitemList>());

            m_CashProducItemList[Data.ProductId].Add(Data); 

            curSize += strucrSize;
        }

    }

    /// <summary>
    /// Stores one SCashAdbrixName per ProductId.
    /// </summary>
    public void LoadCashAdbrixName(BinaryReader Reader)
    {
        long maxSize  = Reader.BaseStream.Length;

        long strucrSize  = Marshal.SizeOf(typeof(SCashAdbrixName));
        byte[] byte_data = new byte[strucrSize];
        long curSize = 0;

        while(maxSize > curSize)
        {
            Reader.Read(byte_data, 0, (int)strucrSize);
            SCashAdbrixName Data = (SCashAdbrixName)ByteArrToStruct(byte_data, typeof(SCashAdbrixName));

            m_CashAdbrixNameList.Add(Data.ProductId, Data); 

            curSize += strucrSize;
        }

    }

    /// <summary>
    /// Stores one SContentsLimitDef per Type, keeping the first row seen for each Type.
    /// </summary>
    public void LoadContentsLimitDef(BinaryReader Reader)
    {
        long maxSize  = Reader.BaseStream.Length;

        long strucrSize  = Marshal.SizeOf(typeof(SContentsLimitDef));
        byte[] byte_data = new byte[strucrSize];
        long curSize = 0;

        while(maxSize > curSize)
        {
            Reader.Read(byte_data, 0, (int)strucrSize);
            SContentsLimitDef Data = (SContentsLimitDef)ByteArrToStruct(byte_data, typeof(SContentsLimitDef));

            // A later row with a Type already stored is skipped without any log; for example, rows
            // A and then B, both Type 4, leave A as the entry for Type 4.
            if (!m_ContentsLimitDef.ContainsKey(Data.Type))
                m_ContentsLimitDef.Add(Data.Type, Data);        

            curSize += strucrSize;
        }

    }

	/// <summary>
	/// Groups filter word rows by Type, so each Type holds its own word list in file order.
	/// </summary>
	public void LoadFilterwordDef(BinaryReader Reader)
	{
		long maxSize = Reader.BaseStream.Length;

        long strucrSize  = Marshal.SizeOf(typeof(SFilterwordDef));
        byte[] byte_data = new byte[strucrSize];
        long curSize = 0;

        while(maxSize > curSize)
        {
            Reader.Read(byte_data, 0, (int)strucrSize);
            SFilterwordDef Data = (SFilterwordDef)ByteArrToStruct(byte_data, typeof(SFilterwordDef));

            if (!m_FilterwordDef.ContainsKey(Data.Type))
                m_FilterwordDef.Add(Data.Type, new List<SFilterwordDef>());

            m_FilterwordDef[Data.Type].Add(Data);     

            curSize += strucrSize;
        }
	}

	/// <summary>
	/// Groups SLinkSystemDef rows by Type into lists.
	/// </summary>
	public void LoadLinkSystemDef(BinaryReader Reader)
	{
		long maxSize = Reader.BaseStream.Length;
		
		long strucrSize  = Marshal.SizeOf(typeof(SLinkSystemDef));
		byte[] byte_data = new byte[strucrSize];
		long curSize = 0;
		
		while(maxSize > curSize)
		{
			Reader.Read(byte_data, 0, (int)strucrSize);
			SLinkSystemDef Data = (SLinkSystemDef)ByteArrToStruct(byte_data, typeof(SLinkSystemDef));

			if (!m_LinkSystemDef.ContainsKey(Data.Type))
				m_LinkSystemDef.Add(Data.Type, new List<SLinkSystemDef>());
			
			m_LinkSystemDef[Data.Type].Add(Data);     
			
			curSize += strucrSize;
		}
	}

	/// <summary>
	/// Groups SLinkContenctDef rows by Id into lists.
	/// </summary>
	public void LoadLinkContenctDef(BinaryReader Reader)
	{			
		long maxSize = Reader.BaseStream.Length;
		
		long strucrSize  = Marshal.SizeOf(typeof(SLinkContenctDef));
		byte[] byte_data = new byte[strucrSize];
		long curSize = 0;
		
		while(maxSize > curSize)
		{
			Reader.Read(byte_data, 0, (int)strucrSize);
			SLinkContenctDef Data = (SLinkContenctDef)ByteArrToStruct(byte_data, typeof(SLinkContenctDef));
			
			if (!m_LinkContenctDef.ContainsKey(Data.Id))
				m_LinkContenctDef.Add(Data.Id, new List<SLinkContenctDef>());
			
			m_LinkContenctDef[Data.Id].Add(Data);     
			
			curSize += strucrSize;
		}
	}

	/// <summary>
	/// Groups SLinkScoreDef rows by Id, so one Id can carry several score rows.
	/// </summary>
	public void LoadLinkScoreDef(BinaryReader Reader)
	{				
		long maxSize = Reader.BaseStream.Length;
		
		long strucrSize  = Marshal.SizeOf(typeof(SLinkScoreDef));
		byte[] byte_data = new byte[strucrSize];
		long curSize = 0;
		
		while(maxSize > curSize)
		{
			Reader.Read(byte_data, 0, (int)strucrSize);
			SLinkScoreDef Data = (SLinkScoreDef)ByteArrToStruct(byte_data, typeof(SLinkScoreDef));
			
			if (!m_LinkScoreDef.ContainsKey(Data.Id))
				m_LinkScoreDef.Add(Data.Id, new List<SLinkScoreDef>());
			
			m_LinkScoreDef[Data.Id].Add(Data);     
			
			curSize += strucrSize;
		}
	}

	/// <summary>
	/// Groups SLinkGradeDef rows by Id, so one Id can carry several grade rows.
	/// </summary>
	public void LoadLinkGradeDef(BinaryReader Reader)
	{			
		long maxSize = Reader.BaseStream.Length;
				
		long strucrSize  = Marshal.SizeOf(typeof(SLinkGradeDef));
		byte[] byte_data = new byte[strucrSize];
		long curSize = 0;
		
		while(maxSize > curSize)
		{
			Reader.Read(byte_data, 0, (int)strucrSize);
			SLinkGradeDef Data = (SLinkGradeDef)ByteArrToStruct(byte_data, typeof(SLinkGradeDef));
			
			if (!m_LinkGradeDef.ContainsKey(Data.Id))
				m_LinkGradeDef.Add(Data.Id, new List<SLinkGradeDef>());
			
			m_LinkGradeDef[Data.Id].Add(Data);     
			
			curSize += strucrSize;
		}
	}

    /// <summary>
    /// Stores one SCharacterEvent per Id.
    /// </summary>
    public void LoadCharacterEvent(BinaryReader Reader)
    {
        long maxSize  = Reader.BaseStream.Length;

        long strucrSize  = Marshal.SizeOf(typeof(SCharacterEvent));
        byte[] byte_data = new byte[strucrSize];
        long curSize = 0;

        while(maxSize > curSize)
        {
            Reader.Read(byte_data, 0, (int)strucrSize);
            SCharacterEvent Data = (SCharacterEvent)ByteArrToStruct(byte_data, typeof(SCharacterEvent));
       
            m_CharacterEventList.Add(Data.Id, Data);

            curSize += strucrSize;
        }

    }
   
    /// <summary>
    /// Stores one SCharacterExpPrice per Id.
    /// </summary>
    public void LoadCharacterExpPrice(BinaryReader Reader)
    {
        long maxSize  = Reader.BaseStream.Length;

        long strucrSize  = Marshal.SizeOf(typeof(SCharacterExpPrice));
        byte[] byte_data = new byte[strucrSize];
        long curSize = 0;

        while(maxSize > curSize)
        {
            Reader.Read(byte_data, 0, (int)strucrSize);
            SCharacterExpPrice Data = (SCharacterExpPrice)ByteArrToStruct(byte_data, typeof(SCharacterExpPrice));
       
            m_CharacterExpPriceList.Add(Data.Id, Data);

            curSize += strucrSize;
        }

    }

    /// <summary>
    /// Reads SRegenDataDEF records with the same fixed-size loop and passes each one to
    /// m_RegenDataList.Add with its RegenId as the key.
    /// </summary>
    public void LoadRegenDataDef(BinaryReader Reader)
    {
        long maxSize  = Reader.BaseStream.Length;

        long strucrSize  = Marshal.SizeOf(typeof(SRegenDataDEF));
        byte[] byte_data = new byte[strucrSize];
        long curSize = 0;

        while(maxSize > curSize)
        {
            Reader.Read(byte_data, 0, (int)strucrSize);
            SRegenDataDEF Data = (SRegenDataDEF)ByteArrToStruct(byte_data, typeof(SRegenDataDEF));
       
            // Grouped by RegenId; rows sharing a RegenId go into one list.
            m_RegenDataList.Add(Data.RegenId, Data);

            curSize += strucrSize;
        }

    }

#endregion tooldata

#region tooltxt
	
    /// <summary>
    /// Parses a tab-separated table with one row per entry, reading each field from the named
    /// column. This is the only text loader here that guards against repeated keys.
    /// </summary>
    public void LoadFileList(StreamReader Reader)
    {
        CTxtParser Parser = new CTxtParser(Reader, '\t');

        for(int i = 0; i < Parser.Count; ++i)
        {
            SFileList tData = new SFileList();

            tData.Id = Parser[i].ToUI16("Id");
            tData.PathType = Parser[i].ToUI16("PathType");
            tData.FileName = Parser[i].ToS("FileName");
			
            // On a repeated Id the first row stays and the later row is logged and skipped; for
            // example, two rows with Id 12 keep the first row and print "Same Key : 12", and the
            // load goes on.
            if(m_FileList.ContainsKey(tData.Id))
            {
                Debug.LogError("Same Key : " + tData.Id);
                continue;
            }
            m_FileList.Add(tData.Id, tData);
        }
    }

    /// <summary>
    /// Stores one model file row per Id. Note that the FileName01 and FileName02 columns fill the
    /// FilePath01 and FilePath02 fields.
    /// </summary>
    public void LoadModelFileList(StreamReader Reader)
    {
        CTxtParser Parser = new CTxtParser(Reader, '\t');

        for(int i = 0; i < Parser.Count; ++i)
        {
            SModelFileList tData = new SModelFileList();

            tData.Id = Parser[i].ToUI32("Id");
            tData.BasePartsActive01 = Parser[i].ToUI16("BasePartsActive01");
            tData.BasePartsActive02 = Parser[i].ToUI16("BasePartsActive02"); 
            tData.FilePath01 = Parser[i].ToS("FileName01");
            tData.FilePath02 = Parser[i].ToS("FileName02");
            tData.BundleName01 = Parser[i].ToS("BundleName01");
            tData.BundleName02 = Parser[i].ToS("BundleName02");
            m_ModelFileList.Add(tData.Id, tData);
        }
    }

    /// <summary>
    /// Groups rows by model Id, so one model maps to a list of ModelFileId values in file order.
    /// </summary>
    public void LoadModelList(StreamReader Reader)
    {
        CTxtParser Parser = new CTxtParser(Reader, '\t');

        for(int i = 0; i < Parser.Count; ++i)
        {
            SModelList tData = new SModelList();

            tData.Id = Parser[i].ToUI32("Id");
            tData.ModelFileId = Parser[i].ToUI32("ModelFileId");

            if (!m_ModelList.ContainsKey(tData.Id))
                m_ModelList.Add(tData.Id, new List<SModelList>());

            m_ModelList[tData.Id].Add(tData);
        }
    }
	
    /// <summary>
    /// Stores one atlas row per Id, with Type read as a 16-bit value and the prefab and sprite
    /// names read as text.
    /// </summary>
    public void LoadAtlasFileList(StreamReader Reader)
    {
        CTxtParser Parser = new CTxtParser(Reader, '\t');

        for(int i = 0; i < Parser.Count; ++i)
        {
            SAtlasFileList tData = new SAtlasFileList();

            tData.Id = Parser[i].ToUI32("Id");
            tData.Type = Parser[i].ToUI16("Type");
            tData.AtlasPrefab = Parser[i].ToS("AtlasPrefab");
            tData.SpriteName = Parser[i].ToS("SpriteName");
            m_AtlasFileList.Add(tData.Id, tData);
        }
    }

    /// <summary>
    /// Loads the base name text table, one SText per Id. The localized copy is filled separately by
    /// LoadNameTextList_Local.
    /// </summary>
    public void LoadNameTextList(StreamReader Reader)
    {
        CTxtParser Parser = new CTxtParser(Reader, '\t');

        for(int i = 0; i < Parser.Count; ++i)
        {
            SText tData = new SText();

            tData.Id = Parser[i].ToUI32("Id");
            tData.Text = Parser[i].ToS("Text");
            m_NameTextList.Add(tData.Id, tData);
        }
    }
	public void LoadNameTextList_Local(StreamReader Reader)
	{
		// Both guards return before the parser is built, so the stream is left unread and
		// m_NameTextList_Local is left as it was. Local text therefore loads only when GameMgr
		// exists and m_GameTextLocal is true.
		if(Global.GameMgr == null)
		{
			return;
		}
		if(!Global.GameMgr.m_GameTextLocal)
		{
			return;
		}

		CTxtParser Parser = new CTxtParser(Reader, '\t');

		for(int i = 0; i < Parser.Count; ++i)
		{
			SText tData = new SText();
			
			tData.Id = Parser[i].ToUI32("Id");
			tData.Text = Parser[i].ToS("Text");
			m_NameTextList_Local.Add(tData.Id, tData);
		}
	}

    /// <summary>
    /// Loads the base game text table. Each row also carries a LinkId read from its own column.
    /// </summary>
    public void LoadGameTextList(StreamReader Reader)
    {
        CTxtParser Parser = new CTxtParser(Reader, '\t');

        for(int i = 0; i < Parser.Count; ++i)
        {
            STextList tData = new STextList();

            tData.Id = Parser[i].ToUI32("Id");
            tData.Text = Parser[i].ToS("Text");
            tData.LinkId = Parser[i].ToUI32("LinkId");

            m_GameTextList.Add(tData.Id, tData);  
        }
    }
	/// <summary>
	/// Uses the same localization gate as the other _Local loaders, then parses the same three
	/// columns as LoadGameTextList into m_GameTextList_Local.
	/// </summary>
	public void LoadGameTextList_Local(StreamReader Reader)
	{
		if(Global.GameMgr == null)
		{
			return;
		}
		if(!Global.GameMgr.m_GameTextLocal)
		{
			return;
		}

		CTxtParser Parser = new CTxtParser(Reader, '\t');

		for(int i = 0; i < Parser.Count; ++i)
		{
			STextList tData = new STextList();
			
			tData.Id = Parser[i].ToUI32("Id");
			tData.Text = Parser[i].ToS("Text");
			tData.LinkId = Parser[i].ToUI32("LinkId");
			
			m_GameTextList_Local.Add(tData.Id, tData);  
		}
	}

    /// <summary>
    /// Loads interface text, one SText per Id, into the base table.
    /// </summary>
    public void LoadInterFaceTextList(StreamReader Reader)
    {
        CTxtParser Parser = new CTxtParser(Reader, '\t');

        for (int i = 0; i < Parser.Count; ++i)
        {
            SText tData = new SText();

            tData.Id = Parser[i].ToUI32("Id");
            tData.Text = Parser[i].ToS("Text");
 
            m_InterFaceTextList.Add(tData.Id, tData);  
        }
    }
	/// <summary>
	/// Localized interface text. It is skipped entirely unless GameMgr exists and m_GameTextLocal
	/// is set.
	/// </summary>
	public void LoadInterFaceTextList_Local(StreamReader Reader)
	{
		if(Global.GameMgr == null)
		{
			return;
		}

		if(!Global.GameMgr.m_GameTextLocal)
		{
			return;
		}

		CTxtParser Parser = new CTxtParser(Reader, '\t');

		for (int i = 0; i < Parser.Count; ++i)
		{
			SText tData = new SText();
			
			tData.Id = Parser[i].ToUI32("Id");
			tData.Text = Parser[i].ToS("Text");
			
			m_InterFaceTextList_Local.Add(tData.Id, tData);  
		}
	}

    /// <summary>
    /// Loads error text, one SText per Id, into the base table.
    /// </summary>
    public void LoadErrorTextList(StreamReader Reader)
    {
        CTxtParser Parser = new CTxtParser(Reader, '\t');

        for (int i = 0; i < Parser.Count; ++i)
        {
            SText tData = new SText();

            tData.Id = Parser[i].ToUI32("Id");
            tData.Text = Parser[i].ToS("Text");
 
            m_ErrorTextList.Add(tData.Id, tData);  
        }
    }
	/// <summary>
	/// Localized error text, gated in the same way as the other _Local loaders.
	/// </summary>
	public void LoadErrorTextList_Local(StreamReader Reader)
	{
		if(Global.GameMgr == null)
		{
			return;
		}
		if(!Global.GameMgr.m_GameTextLocal)
		{
			return;
		}

		CTxtParser Parser = new CTxtParser(Reader, '\t');

		for (int i = 0; i < Parser.Count; ++i)
		{
			SText tData = new SText();
			
			tData.Id = Parser[i].ToUI32("Id");
			tData.Text = Parser[i].ToS("Text");
			
			m_ErrorTextList_Local.Add(tData.Id, tData);  
		}
	}

    /// <summary>
    /// Appends rows to a list in file order with no key, so a repeated Id is kept as a separate
    /// entry. Id here is read as a 16-bit value, while ImageId is read as 32-bit.
    /// </summary>
    public void LoadLoadingInfoList(StreamReader Reader)
    {
        CTxtParser Parser = new CTxtParser(Reader, '\t');

        for (int i = 0; i < Parser.Count; ++i)
        {
            SLoadingInfo tData = new SLoadingInfo();

            tData.Id = Parser[i].ToUI16("Id");
            tData.ImageId = Parser[i].ToUI32("ImageId");
            tData.ToolTipText = Parser[i].ToS("ToolTipText");

            m_LoadingInfoList.Add(tData);  
        }
    }

    /// <summary>
    /// A null table means patch text has not been loaded. Once LoadPatchTextList has created the
    /// dictionary this returns true, even when the asset was missing and the table is empty.
    /// </summary>
    public bool IsPatchTextList()
    {
        if (m_PatchTextList == null)
            return false;
        else
            return true;
    }
    /// <summary>
    /// Loads the patch text tables from bundled Resources rather than from a caller's stream, so it
    /// can run before any other data is available.
    /// </summary>
    public void LoadPatchTextList()
    {
        // Creating the dictionary before reading marks the table as loaded. A second call returns
        // here without touching the local table, so only ClearPatchTextList allows a reload.
        if (m_PatchTextList == null)
            m_PatchTextList = new Dictionary<uint, SText>();
        else
            return;

        // A missing asset makes the "as" cast yield null, which skips parsing and leaves an empty
        // but non-null table.
        TextAsset Asset = Resources.Load("Data/patchtextlist") as TextAsset;
        if (Asset != null)
        {
            // Both streams are disposed by the using blocks once the rows have been copied into
            // the dictionary.
            using (MemoryStream MS_STBL_txt = new MemoryStream(Asset.bytes))
            {
                using (StreamReader Reader = new StreamReader(MS_STBL_txt))
                {
                    CTxtParser Parser = new CTxtParser(Reader, '\t');

                    for (int i = 0; i < Parser.Count; ++i)
                    {
                        SText tData = new SText();

                        tData.Id = Parser[i].ToUI32("Id");
                        tData.Text = Parser[i].ToS("Text");

                        m_PatchTextList.Add(tData.Id, tData);
                    }
                }
            }
        }
        // The local patch text follows the same GameMgr and m_GameTextLocal gate as the other
        // _Local loaders, and it is checked only after the base table has been filled.
        if(Global.GameMgr == null)
		{
			return;
		}
		if(!Global.GameMgr.m_GameTextLocal)
		{
			return;
		}
		// Handles the local table in its own create-once step, so a table already created is never
		// parsed twice.
		if (m_PatchTextList_Local == null)
			m_PatchTextList_Local = new Dictionary<uint, SText>();
		else
			return;
		
		Asset = Resources.Load("Data/patchtextlist_local") as TextAsset;
		if (Asset != null)
		{
			using (MemoryStream MS_STBL_txt = new MemoryStream(Asset.bytes))
			{
				using (StreamReader Reader = new StreamReader(MS_STBL_txt))
				{
					CTxtParser Parser = new CTxtParser(Reader, '\t');
					
					for (int i = 0; i < Parser.Count; ++i)
					{
						SText tData = new SText();
						
						tData.Id = Parser[i].ToUI32("Id");
						tData.Text = Parser[i].ToS("Text");
						
						m_PatchTextList_Local.Add(tData.Id, tData);
					}
				}
			}
		}
    }

    /// <summary>
    /// Setting both tables back to null makes IsPatchTextList return false and lets the next
    /// LoadPatchTextList call read both assets again.
    /// </summary>
    public void ClearPatchTextList()
    {
        if (m_PatchTextList != null)
            m_PatchTextList.Clear();

        m_PatchTextList = null;
		
		if (m_PatchTextList_Local != null)
			m_PatchTextList_Local.Clear();
		
		m_PatchTextList_Local = null;
    }

    /// <summary>
    /// Stores one SAnimationDEF per Id. EndEvent is read as a byte and ReturnEventTime as a float.
    /// </summary>
    public void LoadAnimationDef(StreamReader Reader)
    {
        CTxtParser Parser = new CTxtParser(Reader, '\t');

        for(int i = 0; i < Parser.Count; ++i)
        {
            SAnimationDEF tData = new SAnimationDEF();

            tData.Id = Parser[i].ToUI16("Id");
            tData.AniName = Parser[i].ToS("AniName");
            tData.EndEvent = Parser[i].ToByte("EndEvent");
            tData.ReturnEventTime = Parser[i].ToF("ReturnEventTime");
            m_AnimationList.Add(tData.Id, tData);
        }

    }

#endregion tooltxt

#region
    
    /// <summary>
    /// Looks up two levels, first Race and then Class. It returns null when either key is missing
    /// and otherwise returns the stored definition.
    /// </summary>
    public SCharacterDEF? GetCharacterDef(ushort Race, ushort Class)
    {        
        if (!m_CharacterDef.ContainsKey(Race))
            return null;

        Dictionary<ushort, SCharacterDEF> tClass = m_CharacterDef[Race];

        if (tClass.ContainsKey(Class))
            return tClass[Class];
        else
            return null;
    }

    /// <summary>
    /// This overload takes only Class and returns that class's list of default rows, or null rather
    /// than an empty list when the class is absent, so callers must check for null.
    /// </summary>
    public List<SCharacterDefault> GetCharacterDef(ushort Class)
    {
        
        if (!m_CharacterDefault.ContainsKey(Class))
            return null;

        return m_CharacterDefault[Class];
    }

    /// <summary>
    /// Returns the Id of the first default row for the class whose Type is 1 and Pos is 0. For
    /// example, rows (Type 1, Pos 2) and then (Type 1, Pos 0, Id 300) return 300.
    /// </summary>
    public ushort GetCharacterDefaultSkillId(ushort Class)
    {     
        if (!m_CharacterDefault.ContainsKey(Class))
            return 0;

        // The list is scanned in stored order, so when several rows match, the earliest one wins.
        for(int i = 0; i < m_CharacterDefault[Class].Count;i++)
        {
            if(m_CharacterDefault[Class][i].Type == 1)
            {
                if(m_CharacterDefault[Class][i].Pos == 0)
                {
                    return m_CharacterDefault[Class][i].Id;
                }
            }
        }

        // Zero stands for both "class unknown" and "no matching row"; callers cannot tell these
        // cases apart.
        return 0; 
    }

    /// <summary>
    /// Returns the field itself, a reference to the live table, so any change a caller makes is
    /// seen by every other lookup.
    /// </summary>
    public Dictionary<ushort, SMonsterDEF> GetMonsterDef()
    { 
        return m_MonsterDef; 
    }
    /// <summary>
    /// Single-key lookup: null when the Id is absent, otherwise the stored entry.
    /// </summary>
    public SMonsterDEF? GetMonsterDef(ushort Id)
    {
        if (!m_MonsterDef.ContainsKey(Id))
            return null;

        return m_MonsterDef[Id];
    }

    /// <summary>
    /// Returns the live NPC table itself, not a copy.
    /// </summary>
    public Dictionary<ushort, SNpcDEF> GetNpcDef()
    { 
        return m_NpcDef; 
    }
    public SNpcDEF? GetNpcDef(ushort Id)
    {
        if (!m_NpcDef.ContainsKey(Id))
            return null;

        return m_NpcDef[Id];
    }

    public Dictionary<ushort, List<SNpcFunc>> GetNpcFuncList()
    { 
        return m_NpcFuncList; 
    }
    /// <summary>
    /// Returns the stored list itself for the Id, or null when the Id has no functions.
    /// </summary>
    public List<SNpcFunc> GetNpcFuncList(ushort Id)
    {
        if (!m_NpcFuncList.ContainsKey(Id))
            return null;

        return m_NpcFuncList[Id];
    }
    /// <summary>
    /// Scans every NPC's function list and returns the Id of the first entry whose Attrib equals
    /// OPENDIRECT and whose FuncId equals FuncType.
    /// </summary>
    public ushort GetVIPNpcFuncByType(ushort FuncType)
    {
        // Dictionary enumeration order decides which NPC is reached first, so when several entries
        // match, the result follows that order.
        Dictionary<ushort, List<SNpcFunc>>.Enumerator tEnumerator = m_NpcFuncList.GetEnumerator();

        while(tEnumerator.MoveNext())
        {
            List<SNpcFunc> tFuncList = tEnumerator.Current.Value;

            for(int i = 0; i < tFuncList.Count; ++i)
            {
                // The enum value is cast to uint to compare it with Attrib; both conditions must
                // hold before an entry counts as a match.
                if(tFuncList[i].Attrib == (uint)ENPC_FUNCTION_ATTRIB.ENPC_FUNCTION_ATTRIB_OPENDIRECT)
                {
                    if(tFuncList[i].FuncId == FuncType)
                    {
                        return tFuncList[i].Id;
                    }
                }
            }
        }
        // Returns zero when no NPC has a matching direct-open function.
        return 0;
    }


    /// <summary>
    /// Returns the live friendship table; the overload below looks up a single Id.
    /// </summary>
    public Dictionary<ushort, SNpcFriendship> GetNpcFriendship()
    { 
        return m_NpcFriendshipList; 
    }
    public SNpcFriendship? GetNpcFriendship(ushort Id)
    {
        if (!m_NpcFriendshipList.ContainsKey(Id))
            return null;

        return m_NpcFriendshipList[Id];
    }

    public Dictionary<ushort, SNpcFriendshipInfo> GetNpcFriendshipInfo()
    {
        return m_NpcFriendshipInfoList;
    }
    /// <summary>
    /// Returns null for an unknown Id, otherwise the stored friendship info.
    /// </summary>
    public SNpcFriendshipInfo? GetNpcFriendshipInfo(ushort Id)
    {
        if (!m_NpcFriendshipInfoList.ContainsKey(Id))
            return null;

        return m_NpcFriendshipInfoList[Id];
    }

    /// <summary>
    /// Returns the gift table, which holds a list of gift rows per Id.
    /// </summary>
    public Dictionary<ushort, List<SNpcFriendshipGift>> GetNpcFriendshipGiftList()
    { 
        return m_NpcFriendshipGiftList; 
    }
    /// <summary>
    /// Returns null rather than an empty list when the Id has no gifts.
    /// </summary>
    public List<SNpcFriendshipGift> GetNpcFriendshipGiftList(ushort Id)
    {
        if (!m_NpcFriendshipGiftList.ContainsKey(Id))
            return null;

        return m_NpcFriendshipGiftList[Id];
    }

    public Dictionary<ushort, List<SNpcFriendshipGiftAmount>> GetNpcFriendshipGiftAmountList()
    { 
        return m_NpcFriendshipGiftAmountList; 
    }
    /// <summary>
    /// Returns the gift amount rows for the Id, or null when there are none.
    /// </summary>
    public List<SNpcFriendshipGiftAmount> GetNpcFriendshipGiftAmountList(ushort Id)
    {
        if (!m_NpcFriendshipGiftAmountList.ContainsKey(Id))
            return null;

        return m_NpcFriendshipGiftAmountList[Id];
    }

    public Dictionary<ushort, List<SNpcFriendshipReward>> GetNpcFriendshipRewardList()
    {
        return m_NpcFriendshipRewardList;
    }
    /// <summary>
    /// Returns the reward rows for the Id, or null when there are none.
    /// </summary>
    public List<SNpcFriendshipReward> GetNpcFriendshipRewardList(ushort Id)
    {
        if (!m_NpcFriendshipRewardList.ContainsKey(Id))
            return null;

        return m_NpcFriendshipRewardList[Id];
    }

    /// <summary>
    /// Returns the table that LoadNpcPortalDef fills.
    /// </summary>
    public Dictionary<ushort, SNpcPortal> GetNpcPortal()
    { 
        return m_NpcPortal;
    }
    /// <summary>
    /// Returns null when no portal was loaded for the Id.
    /// </summary>
    public SNpcPortal? GetNpcPortal(ushort Id)
    {
        if (!m_NpcPortal.ContainsKey(Id))
            return null;

        return m_NpcPortal[Id];
    }

    public Dictionary<ushort, SPetDEF> GetPetDef()
    { 
        return m_PetDef; 
    }
    /// <summary>
    /// The parameter is named Race, but it is used directly as the key into m_PetDef; null is
    /// returned when that key is absent.
    /// </summary>
    public SPetDEF? GetPetDef(ushort Race)
    {
        if (!m_PetDef.ContainsKey(Race))
            return null;

        return m_PetDef[Race];
    }
	    


#endregion    
}
