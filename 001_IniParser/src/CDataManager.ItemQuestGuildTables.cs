/*
 * Builds in-memory lookup tables from flat binary table streams, one loader per table, each
 * storing into a collection field of CDataManager. Every loader has the same shape: it takes the
 * record width from the marshalled size of a struct, reads that many bytes per pass into one
 * reused buffer, and converts the bytes with ByteArrToStruct. It then files the record under one
 * of its fields. There are three storage shapes: one record per key, where a repeated key makes
 * Dictionary.Add throw; a list per key, filled either by appending or by List.Insert at an index
 * taken from the record; and nested dictionaries. The loaders share no state and need no call
 * order. Calling one again on a filled collection throws on Add-keyed tables and duplicates
 * entries in appended lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Runtime.InteropServices;

public partial class CDataManager
{
	/// <summary>
	/// Groups link-skill records by Id. Several records may share one Id, and they stay in file
	/// order within that Id's list. The file's record width must equal the marshalled struct size,
	/// or every record after the first is misaligned.
	/// </summary>
	public void LoadLinkSkillList( BinaryReader Reader )
	{
		// The loop counts bytes rather than checking Read's return value. pos grows by one record
		// size per pass and the loop stops once it reaches the stream length, so a length of 96
		// with a size of 32 gives three passes. This assumes the reader starts at offset 0 and the
		// length is a whole multiple of the size.
		long length = Reader.BaseStream.Length;
		long size = Marshal.SizeOf( typeof( SLinkSkill ) );
		// One buffer serves the whole table; each Read overwrites it before the next conversion.
		byte[] buffer = new byte[size];
		long pos = 0;
		while( pos < length )
		{
			Reader.Read( buffer, 0, (int)size );
			SLinkSkill LinkSkillItem = (SLinkSkill)ByteArrToStruct( buffer, typeof( SLinkSkill ) );
			// The first record seen for an Id creates its list, and later records with that Id are
			// appended behind it.
			if( !m_LinkSkillList.ContainsKey( LinkSkillItem.Id ) )
			{
				m_LinkSkillList.Add( LinkSkillItem.Id, new List<SLinkSkill>() );
			}
			m_LinkSkillList[LinkSkillItem.Id].Add( LinkSkillItem );
			pos += size;
		}
	}

	/// <summary>
	/// Holds one record per Id. Dictionary.Add throws ArgumentException on a repeated Id, which
	/// ends the load part-way through the table.
	/// </summary>
	public void LoadInfluenceDef( BinaryReader Reader )
	{
		long length = Reader.BaseStream.Length;
		long size = Marshal.SizeOf( typeof( SInfluenceDEF ) );
		byte[] buffer = new byte[size];
		long pos = 0;
		while( pos < length )
		{
			Reader.Read( buffer, 0, (int)size );
			SInfluenceDEF DBItem = ( SInfluenceDEF )ByteArrToStruct( buffer, typeof( SInfluenceDEF ) );
			m_InfluenceDef.Add( DBItem.Id, DBItem );
			pos += size;
		}
	}

	/// <summary>
	/// Item definitions are keyed by Id with one record each; a repeated Id throws, as in
	/// LoadInfluenceDef.
	/// </summary>
	public void LoadItemDef( BinaryReader Reader )
	{
		long length = Reader.BaseStream.Length;
		long size = Marshal.SizeOf( typeof( SItemDEF ) );
		byte[] buffer = new byte[size];
		long pos = 0;
		while( pos < length )
		{
			Reader.Read( buffer, 0, (int)size );
			SItemDEF DBItem = (SItemDEF)ByteArrToStruct( buffer, typeof( SItemDEF ) );
			m_ItemDef.Add( DBItem.Id, DBItem );
			pos += size;
		}
	}

	/// <summary>
	/// Stores each ability row twice: as the raw struct under its Id, and as a map from ability
	/// type to value. The map lets a caller read one stat by enum instead of naming a struct field.
	/// </summary>
	public void LoadItemAbility( BinaryReader Reader )
	{
		long length = Reader.BaseStream.Length;
		long size = Marshal.SizeOf( typeof( SItemAbility ) );
		byte[] buffer = new byte[size];
		long pos	= 0;
		while( pos < length )
		{
			Reader.Read( buffer, 0, (int)size );
			SItemAbility DBItem = ( SItemAbility )ByteArrToStruct( buffer, typeof( SItemAbility ) );

			// The raw struct is added first, so a repeated Id throws here before the map is built.
			// Both collections therefore end up holding the same Ids.
			m_ItemAbility.Add( DBItem.Id, DBItem );
			// Every type assigned below gets an entry even when its value is 0, so looking up
			// these types for a loaded Id never misses. Any enum value not assigned here is absent
			// from the map.
			Dictionary<EITEMABILITY_TYPE, float> Dic = new Dictionary<EITEMABILITY_TYPE, float>();
			Dic[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAXHP			] = DBItem.MaxHp;
			Dic[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAXHPRATE		] = DBItem.MaxHpRate;
			Dic[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAXMP			] = DBItem.MaxMp;
			Dic[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAXMPRATE		] = DBItem.MaxMpRate;

			Dic[EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYATT		] = DBItem.PhyAttack;		
			Dic[EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYATTRATE	] = DBItem.PhyAttackRate;	
			Dic[EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYDEF		] = DBItem.PhyDefense;		
			Dic[EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYDEFRATE	] = DBItem.PhyDefenseRate;	
			
			Dic[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAGATT		] = DBItem.MagAttack;		
			Dic[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAGATTRATE	] = DBItem.MagAttackRate;	
			Dic[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAGDEF		] = DBItem.MagDefense;		
			Dic[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAGDEFRATE	] = DBItem.MagDefenseRate;	

			Dic[EITEMABILITY_TYPE.ITEMABILITY_TYPE_HIT				] = DBItem.Hit;				
			Dic[EITEMABILITY_TYPE.ITEMABILITY_TYPE_DODGE				] = DBItem.Dodge;			
			Dic[EITEMABILITY_TYPE.ITEMABILITY_TYPE_CRITICAL			] = DBItem.Critical;		
			Dic[EITEMABILITY_TYPE.ITEMABILITY_TYPE_CRITICALATTACK	] = DBItem.CriticalAttack;	
			Dic[EITEMABILITY_TYPE.ITEMABILITY_TYPE_CRITICALBLOCK		] = DBItem.CriticalBlock;		
			//ext
			Dic[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MOVESPEED			] = DBItem.MoveSpeed;
			Dic[EITEMABILITY_TYPE.ITEMABILITY_TYPE_ATTACKSPEED		] = DBItem.AttackSpeed;
			Dic[EITEMABILITY_TYPE.ITEMABILITY_TYPE_ABSORBHP			] = DBItem.AbsorbHp;
			Dic[EITEMABILITY_TYPE.ITEMABILITY_TYPE_ABSORBMP			] = DBItem.AbsorbMp;
			Dic[EITEMABILITY_TYPE.ITEMABILITY_TYPE_PENETRATERATE		] = DBItem.PenetrateRate;
			Dic[EITEMABILITY_TYPE.ITEMABILITY_TYPE_NEGLECTRATE		] = DBItem.NeglectRate;
			Dic[EITEMABILITY_TYPE.ITEMABILITY_TYPE_ATTACK				] = DBItem.Attack;
			Dic[EITEMABILITY_TYPE.ITEMABILITY_TYPE_ATTACKRATE		] = DBItem.AttackRate;
			Dic[EITEMABILITY_TYPE.ITEMABILITY_TYPE_DEFENSE			] = DBItem.Defense;
			Dic[EITEMABILITY_TYPE.ITEMABILITY_TYPE_DEFENSERATE		] = DBItem.DefenseRate;
			Dic[EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYATTBLOCK	] = DBItem.PhyAttackBlock;
			Dic[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAGATTBLOCK    ] = DBItem.MagAttackBlock;
			Dic[EITEMABILITY_TYPE.ITEMABILITY_TYPE_SKILLCOOLTIME       ] = DBItem.SkillCoolTime;

			// Uniqueness of the Id is already enforced by the Add into m_ItemAbility above.
			m_ItemAbilityDic.Add( DBItem.Id, Dic );
			pos += size;
		}
	}

	/// <summary>
	/// Item limits hold one record per Id; a repeated Id throws.
	/// </summary>
	public void LoadItemLimit( BinaryReader Reader )
	{
		long length = Reader.BaseStream.Length;
		long size = Marshal.SizeOf( typeof( SItemLimit ) );
		byte[] buffer = new byte[size];
		long pos = 0;
		while( pos < length )
		{
			Reader.Read( buffer, 0, (int)size );
			SItemLimit DBItem = (SItemLimit)ByteArrToStruct( buffer, typeof( SItemLimit ) );
			m_ItemLimit.Add( DBItem.Id, DBItem );
			pos += size;
		}
	}

	/// <summary>
	/// Builds a positional list per Id, where each record's Enhance value is its index. List.Insert
	/// throws ArgumentOutOfRangeException when that index exceeds the current count. Rows with
	/// Enhance 0, 1, 2 in order give list[n] equal to the row for level n. A first row with Enhance
	/// 1 throws.
	/// </summary>
	public void LoadItemEnhance( BinaryReader Reader )
	{
		long length = Reader.BaseStream.Length;
		long size = Marshal.SizeOf( typeof( SItemEnhance ) );
		byte[] buffer = new byte[size];
		long pos = 0;
		while( pos < length )
		{
			Reader.Read( buffer, 0, (int)size );
			SItemEnhance DBItem = (SItemEnhance)ByteArrToStruct( buffer, typeof( SItemEnhance ) );
			if( !m_ItemEnhance.ContainsKey( DBItem.Id ) )
			{
				m_ItemEnhance.Add( DBItem.Id, new List<SItemEnhance>() );
			}
			// If an index repeats, the earlier rows shift right. Rows with Enhance 0, 1, 0 (a, b,
			// c) end up as [c, a, b], not as a replacement.
			m_ItemEnhance[DBItem.Id].Insert( DBItem.Enhance, DBItem );
			pos += size;
		}
	}

	/// <summary>
	/// Materials for an Id are appended in file order, and any number of rows may share one Id.
	/// </summary>
	public void LoadItemEnhanceMaterial( BinaryReader Reader )
	{
		long length = Reader.BaseStream.Length;
		long size = System.Runtime.InteropServices.Marshal.SizeOf( typeof( SItemEnhanceMaterial ) );
		byte[] buffer = new byte[size];
		long pos = 0;
		while( pos < length )
		{
			Reader.Read( buffer, 0, (int)size );
			SItemEnhanceMaterial DBItem = (SItemEnhanceMaterial)ByteArrToStruct( buffer, typeof( SItemEnhanceMaterial ) );
			if( !m_ItemEnhanceMaterial.ContainsKey( DBItem.Id ) )
			{
				m_ItemEnhanceMaterial.Add( DBItem.Id, new List<SItemEnhanceMaterial>() );
			}
			m_ItemEnhanceMaterial[DBItem.Id].Add( DBItem );
			pos += size;
		}
	}

	/// <summary>
	/// Keyed by Enhance, not by an item Id, so there is one effect row per enhance value across the
	/// whole table. A repeated value throws.
	/// </summary>
	public void LoadItemEnhanceEffect( BinaryReader Reader )
	{
		long length = Reader.BaseStream.Length;
		long size = System.Runtime.InteropServices.Marshal.SizeOf( typeof( SItemEnhanceEffect ) );
		byte[] buffer = new byte[size];
		long pos = 0;
		while( pos < length )
		{
			Reader.Read( buffer, 0, (int)size );
			SItemEnhanceEffect DBItem = (SItemEnhanceEffect)ByteArrToStruct( buffer, typeof( SItemEnhanceEffect ) );
			m_ItemEnhanceEffect.Add( DBItem.Enhance, DBItem );
			pos += size;
		}
	}

    /// <summary>
    /// Uses the same positional Insert as LoadItemEnhance, with Lev as the index. Each Id's rows
    /// must begin at Lev 0 and never skip past the list's current count.
    /// </summary>
    public void LoadItemReforge(BinaryReader Reader)
    {
        long length = Reader.BaseStream.Length;
        long size = Marshal.SizeOf(typeof(SItemReforge));
        byte[] buffer = new byte[size];
        long pos = 0;
        while (pos < length)
        {
            Reader.Read(buffer, 0, (int)size);
            SItemReforge DBItem = (SItemReforge)ByteArrToStruct(buffer, typeof(SItemReforge));
            if (!m_ItemReforgeList.ContainsKey(DBItem.Id))
            {
                m_ItemReforgeList.Add(DBItem.Id, new List<SItemReforge>());
            }
            m_ItemReforgeList[DBItem.Id].Insert(DBItem.Lev,DBItem);
            pos += size;
        }
    }

	/// <summary>
	/// Reforge experience rows are grouped by Id and appended in file order, with no index taken
	/// from the record.
	/// </summary>
	public void LoadItemReforgeExp( BinaryReader Reader )
	{
		long length = Reader.BaseStream.Length;
		long size = System.Runtime.InteropServices.Marshal.SizeOf( typeof( SItemReforgeExp ) );
		byte[] buffer = new byte[size];
		long pos = 0;
		while( pos < length )
		{
			Reader.Read( buffer, 0, (int)size );
			SItemReforgeExp DBItem = ( SItemReforgeExp )ByteArrToStruct( buffer, typeof( SItemReforgeExp ) );
			if( !m_ItemReforgeExpList.ContainsKey( DBItem.Id ) )
			{
				m_ItemReforgeExpList.Add( DBItem.Id, new List<SItemReforgeExp>() );
			}
			m_ItemReforgeExpList[DBItem.Id].Add( DBItem );
			pos += size;
		}
	}

	/// <summary>
	/// Craft rows are placed by Grade within each Id's list. Grade must start at 0 per Id, and a
	/// Grade above the current count throws.
	/// </summary>
	public void LoadItemCraft( BinaryReader Reader )
	{
		long length = Reader.BaseStream.Length;
		long size = Marshal.SizeOf( typeof( SItemCraft ) );
		byte[] buffer = new byte[size];
		long pos = 0;
		while( pos < length )
		{
			Reader.Read( buffer, 0, (int)size );
			SItemCraft DBItem = (SItemCraft)ByteArrToStruct( buffer, typeof( SItemCraft ) );
			if( !m_ItemCraft.ContainsKey( DBItem.Id ) )
			{
				m_ItemCraft.Add( DBItem.Id, new List<SItemCraft>() );
			}
			m_ItemCraft[DBItem.Id].Insert( DBItem.Grade, DBItem );
			pos += size;
		}
	}

	/// <summary>
	/// AbilityId serves as the list index within each Id. The first row per Id needs AbilityId 0,
	/// and a gap in the sequence throws.
	/// </summary>
	public void LoadItemPolishing( BinaryReader Reader )
	{
		long length = Reader.BaseStream.Length;
		long size = Marshal.SizeOf( typeof( SItemPolishing ) );
		byte[] buffer = new byte[size];
		long pos = 0;
		while( pos < length )
		{
			Reader.Read( buffer, 0, (int)size );
			SItemPolishing DBItem = ( SItemPolishing )ByteArrToStruct( buffer, typeof( SItemPolishing ) );
			if( !m_ItemPolishing.ContainsKey( DBItem.Id ) )
			{
				m_ItemPolishing.Add( DBItem.Id, new List<SItemPolishing>() );
			}
			m_ItemPolishing[DBItem.Id].Insert( DBItem.AbilityId, DBItem );
			pos += size;
		}
	}

	/// <summary>
	/// Count is used as the list index, so each Id's price rows are positioned by Count under the
	/// same no-gap rule as the other Insert-based tables.
	/// </summary>
	public void LoadItemPolishingPrice( BinaryReader Reader )
	{
		long length = Reader.BaseStream.Length;
		long size = Marshal.SizeOf( typeof( SItemPolishingPrice ) );
		byte[] buffer = new byte[size];
		long pos = 0;
		while( pos < length )
		{
			Reader.Read( buffer, 0, (int)size );
			SItemPolishingPrice DBItem = (SItemPolishingPrice)ByteArrToStruct( buffer, typeof( SItemPolishingPrice ) );
			if( !m_ItemPolishingPrice.ContainsKey( DBItem.Id ) )
			{
				m_ItemPolishingPrice.Add( DBItem.Id, new List<SItemPolishingPrice>() );
			}
			m_ItemPolishingPrice[DBItem.Id].Insert( DBItem.Count, DBItem );
			pos += size;
		}
	}

	/// <summary>
	/// Making rows hold one record per Id; a repeated Id throws.
	/// </summary>
	public void LoadItemMaking( BinaryReader Reader )
	{
		long length = Reader.BaseStream.Length;
		long size = Marshal.SizeOf( typeof( SItemMaking ) );
		byte[] buffer = new byte[size];
		long pos = 0;
		while( pos < length )
		{
			Reader.Read( buffer, 0, (int)size );
			SItemMaking DBItem = (SItemMaking)ByteArrToStruct( buffer, typeof( SItemMaking ) );
			m_ItemMaking.Add( DBItem.Id, DBItem );
			pos += size;
		}
	}

	/// <summary>
	/// Recipe rows are grouped by Id, and a single Id may own any number of rows in file order.
	/// </summary>
	public void LoadItemMakingRecipe( BinaryReader Reader )
	{
		long length = Reader.BaseStream.Length;
		long size = Marshal.SizeOf( typeof( SItemMakingRecipe ) );
		byte[] buffer = new byte[size];
		long pos = 0;
		while( pos < length )
		{
			Reader.Read( buffer, 0, (int)size );
			SItemMakingRecipe DBItem = (SItemMakingRecipe)ByteArrToStruct( buffer, typeof( SItemMakingRecipe ) );

			if( !m_ItemMakingRecipe.ContainsKey( DBItem.Id ) )
			{
				m_ItemMakingRecipe.Add( DBItem.Id, new List<SItemMakingRecipe>() );
			}
			m_ItemMakingRecipe[DBItem.Id].Add( DBItem );
			pos += size;
		}
	}

	/// <summary>
	/// Builds a two-level index: Group, then a ushort Category, then the list of rows. Any group
	/// and category pair may hold several rows.
	/// </summary>
	public void LoadItemMakingGroup( BinaryReader Reader )
	{
		long length = Reader.BaseStream.Length;
		long size = Marshal.SizeOf( typeof( SItemMakingGroup ) );
		byte[] buffer = new byte[size];
		long pos = 0;
		while( pos < length )
		{
			Reader.Read( buffer, 0, (int)size );
			SItemMakingGroup DBItem = (SItemMakingGroup)ByteArrToStruct( buffer, typeof( SItemMakingGroup ) );
			
			// The inner dictionary for a group is created the first time that group appears.
			if( !m_ItemMakingGroup.ContainsKey( DBItem.Group ) )
			{
				m_ItemMakingGroup.Add( DBItem.Group, new Dictionary<ushort, List<SItemMakingGroup>>() );
			}

			// Each category list is created lazily under its group, so categories never seen for a
			// group have no key.
			if( !m_ItemMakingGroup[ DBItem.Group ].ContainsKey( DBItem.Category ) )
			{
				m_ItemMakingGroup[ DBItem.Group ].Add( DBItem.Category, new List<SItemMakingGroup>() );
			}
			m_ItemMakingGroup[DBItem.Group][DBItem.Category].Add( DBItem );
			pos += size;
		}
	}

	/// <summary>
	/// Decompose rows are grouped by Id and appended in file order.
	/// </summary>
	public void LoadItemDecompose(BinaryReader Reader)
	{
		long length = Reader.BaseStream.Length;
		long size = Marshal.SizeOf(typeof(SItemDecompose));
		byte[] buffer = new byte[size];
		long pos = 0;
		while (pos < length)
		{
			Reader.Read(buffer, 0, (int)size);
			SItemDecompose DBItem = (SItemDecompose)ByteArrToStruct(buffer, typeof(SItemDecompose));

			if (!m_ItemDecompose.ContainsKey(DBItem.Id))
			{
				m_ItemDecompose.Add(DBItem.Id, new List<SItemDecompose>());
			}
			m_ItemDecompose[DBItem.Id].Add(DBItem);
			pos += size;
		}
	}

	/// <summary>
	/// Keyed by ItemId rather than Id, with one row per ItemId; a repeat throws.
	/// </summary>
	public void LoadItemAlchemy( BinaryReader Reader )
	{
		long length = Reader.BaseStream.Length;
		long size = Marshal.SizeOf( typeof( SItemAlchemy ) );
		byte[] buffer = new byte[size];
		long pos = 0;
		while( pos < length )
		{
			Reader.Read( buffer, 0, (int)size );
			SItemAlchemy DBItem = ( SItemAlchemy )ByteArrToStruct( buffer, typeof( SItemAlchemy ) );
			m_ItemAlchemy.Add( DBItem.ItemId, DBItem );
			pos += size;
		}
	}

	/// <summary>
	/// Reads SItemDescent records into m_ItemDescent keyed by Enhance, one row per value; a
	/// repeated Enhance throws.
	/// </summary>
	public void LoadItemRescent( BinaryReader Reader )
	{
		long length = Reader.BaseStream.Length;
		long size = Marshal.SizeOf( typeof( SItemDescent ) );
		byte[] buffer = new byte[size];
		long pos = 0;
		while( pos < length )
		{
			Reader.Read( buffer, 0, (int)size );
			SItemDescent DBItem = ( SItemDescent )ByteArrToStruct( buffer, typeof( SItemDescent ) );
			m_ItemDescent.Add( DBItem.Enhance, DBItem );
			pos += size;
		}
	}

	/// <summary>
	/// Point definitions are keyed by Type, one per Type.
	/// </summary>
	public void LoadPointDef( BinaryReader Reader )
	{
		long length = Reader.BaseStream.Length;
		long size = Marshal.SizeOf( typeof( SPointDEF ) );
		byte[] buffer = new byte[size];
		long pos = 0;
		while( pos < length )
		{
			Reader.Read( buffer, 0, (int)size );
			SPointDEF DBItem = ( SPointDEF )ByteArrToStruct( buffer, typeof( SPointDEF ) );
			m_PointDef.Add( DBItem.Type, DBItem );
			pos += size;
		}
	}

	/// <summary>
	/// Point-use rows are keyed by Type; a repeated Type throws.
	/// </summary>
	public void LoadPointUse( BinaryReader Reader )
	{
		long length = Reader.BaseStream.Length;
		long size = Marshal.SizeOf( typeof( SPointUse ) );
		byte[] buffer = new byte[size];
		long pos = 0;
		while( pos < length )
		{
			Reader.Read( buffer, 0, (int)size );
			SPointUse DBItem = ( SPointUse )ByteArrToStruct( buffer, typeof( SPointUse ) );
			m_PointUse.Add( DBItem.Type, DBItem );
			pos += size;
		}
	}

	/// <summary>
	/// Booty definitions hold one record per Id.
	/// </summary>
	public void LoadBootyDef( BinaryReader Reader )
	{
		long length = Reader.BaseStream.Length;
		long size = Marshal.SizeOf( typeof( SBootyDEF ) );
		byte[] buffer = new byte[size];
		long pos = 0;
		while( pos < length )
		{
			Reader.Read( buffer, 0, (int)size );
			SBootyDEF DBItem = ( SBootyDEF )ByteArrToStruct( buffer, typeof( SBootyDEF ) );
			m_BootyDef.Add( DBItem.Id, DBItem );
			pos += size;
		}
	}

	/// <summary>
	/// Booty experience rows are grouped per Id in file order.
	/// </summary>
	public void LoadBootyExpTable( BinaryReader Reader )
	{
		long length = Reader.BaseStream.Length;
		long size = Marshal.SizeOf( typeof( SBootyExp ) );
		byte[] buffer = new byte[size];
		long pos = 0;
		while( pos < length )
		{
			Reader.Read( buffer, 0, (int)size );
			SBootyExp DBItem = ( SBootyExp )ByteArrToStruct( buffer, typeof( SBootyExp ) );
			if( !m_BootyExpTable.ContainsKey( DBItem.Id ) )
			{
				m_BootyExpTable.Add( DBItem.Id, new List<SBootyExp>() );
			}
			m_BootyExpTable[DBItem.Id].Add( DBItem );
			pos += size;
		}
	}

	/// <summary>
	/// Price rows are grouped per Id in file order, with no uniqueness check.
	/// </summary>
	public void LoadBootyExpPrice( BinaryReader Reader )
	{
		long length = Reader.BaseStream.Length;
		long size = Marshal.SizeOf( typeof( SBootyExpPrice ) );
		byte[] buffer = new byte[size];
		long pos = 0;
		while( pos < length )
		{
			Reader.Read( buffer, 0, (int)size );
			SBootyExpPrice DBItem = ( SBootyExpPrice )ByteArrToStruct( buffer, typeof( SBootyExpPrice ) );
			if( !m_BootyExpPrice.ContainsKey( DBItem.Id ) )
			{
				m_BootyExpPrice.Add( DBItem.Id, new List<SBootyExpPrice>() );
			}
			m_BootyExpPrice[DBItem.Id].Add( DBItem );
			pos += size;
		}
	}

	/// <summary>
	/// Quest definitions hold one record per Id; a repeated Id throws.
	/// </summary>
	public void LoadQuestDef( BinaryReader Reader )
	{
		long length = Reader.BaseStream.Length;
		long size = Marshal.SizeOf( typeof( SQuestDEF ) );
		byte[] buffer = new byte[size];
		long pos = 0;
		while( pos < length )
		{
			Reader.Read( buffer, 0, (int)size );
			SQuestDEF DBItem = ( SQuestDEF )ByteArrToStruct( buffer, typeof( SQuestDEF ) );
			m_QuestDef.Add( DBItem.Id, DBItem );
			pos += size;
		}
	}

	/// <summary>
	/// Keyed by ProcessId rather than Id, so each process step is unique across the whole table.
	/// </summary>
	public void LoadQuestProcess( BinaryReader Reader )
	{
		long length = Reader.BaseStream.Length;
		long size = Marshal.SizeOf( typeof( SQuestProcess ) );
		byte[] buffer = new byte[size];
		long pos = 0;
		while( pos < length )
		{
			Reader.Read( buffer, 0, (int)size );
			SQuestProcess DBItem = ( SQuestProcess )ByteArrToStruct( buffer, typeof( SQuestProcess ) );
			m_QuestProcess.Add( DBItem.ProcessId, DBItem );
			pos += size;
		}
	}

	/// <summary>
	/// Grouped by RewardId, so one reward can list several rows, for example several items granted
	/// together.
	/// </summary>
	public void LoadQuestRewardList( BinaryReader Reader )
	{
		long length = Reader.BaseStream.Length;
		long size = Marshal.SizeOf( typeof( SQuestReward ) );
		byte[] buffer = new byte[size];
		long pos = 0;
		while( pos < length )
		{
			Reader.Read( buffer, 0, (int)size );
			SQuestReward DBItem = ( SQuestReward )ByteArrToStruct( buffer, typeof( SQuestReward ) );
			if( !m_QuestRewardList.ContainsKey( DBItem.RewardId ) )
			{
				m_QuestRewardList.Add( DBItem.RewardId, new List<SQuestReward>() );
			}
			m_QuestRewardList[DBItem.RewardId].Add( DBItem );
			pos += size;
		}
	}

	/// <summary>
	/// Achievement definitions hold one record per Id.
	/// </summary>
	public void LoadAchieveDef( BinaryReader Reader )
	{
		long length = Reader.BaseStream.Length;
		long size = Marshal.SizeOf( typeof( SAchieveDEF ) );
		byte[] buffer = new byte[size];
		long pos = 0;
		while( pos < length )
		{
			Reader.Read( buffer, 0, (int)size );
			SAchieveDEF DBItem = ( SAchieveDEF )ByteArrToStruct( buffer, typeof( SAchieveDEF ) );
			m_AchieveDef.Add( DBItem.Id, DBItem );
			pos += size;
		}
	}

	/// <summary>
	/// Keyed by ProcessId, unique across the table; a repeat throws.
	/// </summary>
	public void LoadAchieveProcess( BinaryReader Reader )
	{
		long length = Reader.BaseStream.Length;
		long size = Marshal.SizeOf( typeof( SAchieveProcess ) );
		byte[] buffer = new byte[size];
		long pos = 0;
		while( pos < length )
		{
			Reader.Read( buffer, 0, (int)size );
			SAchieveProcess DBItem = ( SAchieveProcess )ByteArrToStruct( buffer, typeof( SAchieveProcess ) );
			m_AchieveProcess.Add( DBItem.ProcessId, DBItem );
			pos += size;
		}
	}

	/// <summary>
	/// Grouped by RewardId and appended in file order.
	/// </summary>
	public void LoadAchieveRewardList( BinaryReader Reader )
	{
		long length = Reader.BaseStream.Length;
		long size = Marshal.SizeOf( typeof( SAchieveReward ) );
		byte[] buffer = new byte[size];
		long pos = 0;
		while( pos < length )
		{
			Reader.Read( buffer, 0, (int)size );
			SAchieveReward DBItem = ( SAchieveReward )ByteArrToStruct( buffer, typeof( SAchieveReward ) );
			if( !m_AchieveRewardList.ContainsKey( DBItem.RewardId ) )
			{
				m_AchieveRewardList.Add( DBItem.RewardId, new List<SAchieveReward>() );
			}
			m_AchieveRewardList[DBItem.RewardId].Add( DBItem );
			pos += size;
		}
	}

	/// <summary>
	/// Regen definitions are stored in m_RegenList keyed by Id via Add, so a repeated Id throws.
	/// </summary>
	public void LoadRegenDef( BinaryReader Reader )
	{
		long length = Reader.BaseStream.Length;
		long size = Marshal.SizeOf( typeof( SRegenDEF ) );
		byte[] buffer = new byte[size];
		long pos = 0;
		while( pos < length )
		{
			Reader.Read( buffer, 0, (int)size );
			SRegenDEF DBItem = ( SRegenDEF )ByteArrToStruct( buffer, typeof( SRegenDEF ) );
			m_RegenList.Add( DBItem.Id, DBItem );
			pos += size;
		}
	}

	/// <summary>
	/// Nested index of Id, then Lev, then the row. Only a repeated (Id, Lev) pair throws; the same
	/// Lev under different Ids is allowed.
	/// </summary>
	public void LoadTransformDef( BinaryReader Reader )
	{
		long length = Reader.BaseStream.Length;
		long size = Marshal.SizeOf( typeof( STransformDEF ) );
		byte[] buffer = new byte[size];
		long pos = 0;
		while( pos < length )
		{
			Reader.Read( buffer, 0, (int)size );
			STransformDEF DBItem = ( STransformDEF )ByteArrToStruct( buffer, typeof( STransformDEF ) );
			if( !m_TransformDefList.ContainsKey( DBItem.Id ) )
			{
				m_TransformDefList.Add( DBItem.Id, new Dictionary<byte, STransformDEF>() );
			}
			m_TransformDefList[DBItem.Id].Add( DBItem.Lev, DBItem );
			pos += size;
		}
	}

	/// <summary>
	/// Rows are grouped per Id and appended, so an Id may have many entries.
	/// </summary>
	public void LoadTransformExDef( BinaryReader Reader )
	{
		long length = Reader.BaseStream.Length;
		long size = Marshal.SizeOf( typeof( STransformExDEF ) );
		byte[] buffer = new byte[size];
		long pos = 0;
		while( pos < length )
		{
			Reader.Read( buffer, 0, (int)size );
			STransformExDEF DBItem = ( STransformExDEF )ByteArrToStruct( buffer, typeof( STransformExDEF ) );
			if( !m_TransformExDefList.ContainsKey( DBItem.Id ) )
			{
				m_TransformExDefList.Add( DBItem.Id, new List<STransformExDEF>() );
			}
			m_TransformExDefList[DBItem.Id].Add( DBItem );
			pos += size;
		}
	}

	/// <summary>
	/// Transform skills are grouped per Id in file order.
	/// </summary>
	public void LoadTransformSkillDef( BinaryReader Reader )
	{
		long length = Reader.BaseStream.Length;
		long size = Marshal.SizeOf( typeof( STransformSkillDEF ) );
		byte[] buffer = new byte[size];
		long pos = 0;
		while( pos < length )
		{
			Reader.Read( buffer, 0, (int)size );
			STransformSkillDEF DBItem = ( STransformSkillDEF )ByteArrToStruct( buffer, typeof( STransformSkillDEF ) );
			if( !m_TransformSkillList.ContainsKey( DBItem.Id ) )
			{
				m_TransformSkillList.Add( DBItem.Id, new List<STransformSkillDEF>() );
			}
			m_TransformSkillList[DBItem.Id].Add( DBItem );
			pos += size;
		}
	}

	/// <summary>
	/// Keyed by Lev with one row per level; a repeated Lev throws.
	/// </summary>
	public void LoadGuildLev( BinaryReader Reader )
	{
		long length = Reader.BaseStream.Length;
		long size = Marshal.SizeOf( typeof( SGuildDevDEF ) );
		byte[] buffer = new byte[size];
		long pos = 0;
		while( pos < length )
		{
			Reader.Read( buffer, 0, (int)size );
			SGuildDevDEF DBItem = ( SGuildDevDEF )ByteArrToStruct( buffer, typeof( SGuildDevDEF ) );
			m_GuildLevList.Add( DBItem.Lev, DBItem );
			pos += size;
		}
	}

	/// <summary>
	/// Keyed by Position, so each position has exactly one permit row.
	/// </summary>
	public void LoadGuildPermit( BinaryReader Reader )
	{
		long length = Reader.BaseStream.Length;
		long size = Marshal.SizeOf( typeof( SGuildPermit ) );
		byte[] buffer = new byte[size];
		long pos = 0;
		while( pos < length )
		{
			Reader.Read( buffer, 0, (int)size );
			SGuildPermit DBItem = ( SGuildPermit )ByteArrToStruct( buffer, typeof( SGuildPermit ) );
			m_GuildPermitList.Add( DBItem.Position, DBItem );
			pos += size;
		}
	}

	/// <summary>
	/// Keyed by CreateType; a repeated CreateType throws.
	/// </summary>
	public void LoadCreateGuild( BinaryReader Reader )
	{
		long length = Reader.BaseStream.Length;
		long size = Marshal.SizeOf( typeof( SCreateGuildDEF ) );
		byte[] buffer = new byte[size];
		long pos = 0;
		while( pos < length )
		{
			Reader.Read( buffer, 0, ( int )size );
			SCreateGuildDEF DBItem = ( SCreateGuildDEF )ByteArrToStruct( buffer, typeof( SCreateGuildDEF ) );
			m_GuildCreateList.Add( DBItem.CreateType , DBItem );
			pos += size;
		}
	}


	/// <summary>
	/// Unlike the Add-only tables, a repeated key is skipped rather than thrown. The first record
	/// for each EventType is kept, and later ones are read and dropped.
	/// </summary>
	public void LoadGuildEvent( BinaryReader Reader )
	{
		long length = Reader.BaseStream.Length;
		long size = Marshal.SizeOf( typeof( SGuildEvent ) );
		byte[] buffer = new byte[size];
		long pos = 0;
		while( pos < length )
		{
			Reader.Read( buffer, 0, ( int )size );
			SGuildEvent DBItem = ( SGuildEvent )ByteArrToStruct( buffer, typeof( SGuildEvent ) );
			if( !m_GuildEventList.ContainsKey( DBItem.EventType ) )
			{
				m_GuildEventList.Add( DBItem.EventType, DBItem );
			}
			pos += size;
		}
	}

	/// <summary>
	/// Keeps the first row per ContribType and silently drops repeats.
	/// </summary>
	public void LoadGuildContrib( BinaryReader Reader )
	{
		long length = Reader.BaseStream.Length;
		long size = Marshal.SizeOf( typeof( SGuildContrib ) );
		byte[] buffer = new byte[size];
		long pos = 0;
		while( pos < length )
		{
			Reader.Read( buffer, 0, ( int )size );
			SGuildContrib DBItem = ( SGuildContrib )ByteArrToStruct( buffer, typeof( SGuildContrib ) );
			if( !m_GuildContribList.ContainsKey( DBItem.ContribType ) )
			{
				m_GuildContribList.Add( DBItem.ContribType, DBItem );
			}
			pos += size;
		}
	}

	/// <summary>
	/// Grouped by CharLev, so each character level can map to several reward rows.
	/// </summary>
	public void LoadGuildContribReward( BinaryReader Reader )
	{
		long length = Reader.BaseStream.Length;
		long size = Marshal.SizeOf( typeof( SGuildContribReward ) );
		byte[] buffer = new byte[size];
		long pos = 0;
		while( pos < length )
		{
			Reader.Read( buffer, 0, ( int )size );
			SGuildContribReward DBItem = ( SGuildContribReward )ByteArrToStruct( buffer, typeof( SGuildContribReward ) );
			if( !m_GuildContribRewardList.ContainsKey( DBItem.CharLev ) )
			{
				m_GuildContribRewardList.Add( DBItem.CharLev, new List<SGuildContribReward>() );
			}
			m_GuildContribRewardList[DBItem.CharLev].Add( DBItem );
			pos += size;
		}
	}

    /// <summary>
    /// Keeps the first row per MonsterId; later rows for the same monster are ignored.
    /// </summary>
    public void LoadGuildBoss( BinaryReader Reader )
    {
        long length = Reader.BaseStream.Length;
        long size = Marshal.SizeOf( typeof( SGuildBoss ) );
        byte[] buffer = new byte[size];
        long pos = 0;
        while( pos < length )
        {
            Reader.Read( buffer, 0, ( int )size );
            SGuildBoss DBItem = ( SGuildBoss )ByteArrToStruct( buffer, typeof( SGuildBoss ) );
            if( !m_GuildBossList.ContainsKey( DBItem.MonsterId))
            {
                m_GuildBossList.Add( DBItem.MonsterId, DBItem );
            }
            pos += size;
        }
    }

	/// <summary>
	/// Wing definitions are keyed by Grade, one row per grade.
	/// </summary>
	public void LoadWingDef( BinaryReader Reader )
	{
		long length = Reader.BaseStream.Length;
		long size = Marshal.SizeOf( typeof( SWingDEF ) );
		byte[] buffer = new byte[size];
		long pos = 0;
		while( pos < length )
		{
			Reader.Read( buffer, 0, ( int )size );
			SWingDEF DBItem = ( SWingDEF )ByteArrToStruct( buffer, typeof( SWingDEF ) );
			m_WingList.Add( DBItem.Grade, DBItem );
			pos += size;
		}
	}

	/// <summary>
	/// Wing abilities are grouped by Grade in file order.
	/// </summary>
	public void LoadWingAbilityList( BinaryReader Reader )
	{
		long length = Reader.BaseStream.Length;
		long size = Marshal.SizeOf( typeof( SWingAbility ) );
		byte[] buffer = new byte[size];
		long pos = 0;
		while( pos < length )
		{
			Reader.Read( buffer, 0, ( int )size );
			SWingAbility DBItem = ( SWingAbility )ByteArrToStruct( buffer, typeof( SWingAbility ) );
			if( !m_WingAbilityList.ContainsKey( DBItem.Grade ) )
			{
				m_WingAbilityList.Add( DBItem.Grade, new List<SWingAbility>() );
			}
			m_WingAbilityList[DBItem.Grade].Add( DBItem );
			pos += size;
		}
	}

	/// <summary>
	/// Territories are grouped by Type, with many rows allowed per Type.
	/// </summary>
	public void LoadTerritoryList( BinaryReader Reader )
	{
		long length = Reader.BaseStream.Length;
		long size = Marshal.SizeOf( typeof( STerritoryDef ) );
		byte[] buffer = new byte[size];
		long pos = 0;
		while( pos < length )
		{
			Reader.Read( buffer, 0, (int)size );
			STerritoryDef DBItem = ( STerritoryDef )ByteArrToStruct( buffer, typeof( STerritoryDef ) );
			if( !m_TerritoryList.ContainsKey( DBItem.Type ) )
			{
				m_TerritoryList.Add( DBItem.Type, new List<STerritoryDef>() );
			}
			m_TerritoryList[DBItem.Type].Add( DBItem );
			pos += size;
		}
	}

	/// <summary>
	/// Grouped by MaterialListId into m_TerritoryMaterialLIst, appended in file order.
	/// </summary>
	public void LoadTerritoryMaterialList( BinaryReader Reader )
	{
		long length = Reader.BaseStream.Length;
		long size = Marshal.SizeOf( typeof( STerritoryMaterialList ) );
		byte[] buffer = new byte[size];
		long pos = 0;
		while( pos < length )
		{
			Reader.Read( buffer, 0, (int)size );
			STerritoryMaterialList DBItem = ( STerritoryMaterialList )ByteArrToStruct( buffer, typeof( STerritoryMaterialList ) );
			if( !m_TerritoryMaterialLIst.ContainsKey( DBItem.MaterialListId ) )
			{
				m_TerritoryMaterialLIst.Add( DBItem.MaterialListId, new List<STerritoryMaterialList>() );
			}
			m_TerritoryMaterialLIst[DBItem.MaterialListId].Add( DBItem );
			pos += size;
		}
	}

	/// <summary>
	/// One row per RewardListId; a repeated RewardListId throws.
	/// </summary>
	public void LoadTerritoryRewardList( BinaryReader Reader )
	{
		long length = Reader.BaseStream.Length;
		long size = Marshal.SizeOf( typeof( STerritoryRewardList ) );
		byte[] buffer = new byte[size];
		long pos = 0;
		while( pos < length )
		{
			Reader.Read( buffer, 0, (int)size );
			STerritoryRewardList DBItem = ( STerritoryRewardList )ByteArrToStruct( buffer, typeof( STerritoryRewardList ) );
			m_TerritoryRewardList.Add( DBItem.RewardListId, DBItem );
			pos += size;
		}
	}
}
