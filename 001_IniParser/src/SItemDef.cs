/*
 * Item data: SItemDEF is a serializable table row describing an item kind, CItem an owned item
 * instance, and SGoods a shop product row. CItem.GetTooltipText joins the two, reading the
 * definition's name, icon, type and description and the instance's enchant level, attributes and
 * stat ranges, and writing colour-tagged markup into the caller's builder. The option lines are
 * worked out once per instance and kept in TextDatas until Clear resets them. All tooltips are
 * assembled in one static StringBuilder shared by every CItem, which each call empties first.
 */
using System;
using System.Text;
using UnityEngine;

[Serializable]
public partial struct SItemDEF{
	public ushort Id;
	public string szCode;
    public string szName;
    public string szScript;
    /// <summary>
    /// The description is stored in a pak; the szDescription property reads and writes through it.
    /// </summary>
    public PakLoadString szDescriptionPak;
    public string szDescription
    {
        get
        {
            return TableCommon.GetStringFromPak(szDescriptionPak);
        }
        set
        {
            szDescriptionPak.UpdateString(value);
        }
    }
    public byte Quality;
	public ushort ItemType;
	public ushort ItemSubType;
	public ushort ItemAttrType;
	public ushort Attribute;
	public uint Touch;
	public byte MaxStackCount;
	public ushort Level;
	public bool Bind;
	public ushort DisassemblyId;
	public ushort DisassemblyCount;
	public ushort EnhanceType;
	public uint EnhancePrice;
	public ushort SellType;
	public long SellPrice;
	public ushort UseType;
	public ushort UseId;
	public ushort UseCount;
	public ushort UseValue;
	public uint UseCoolTime;
	public ushort CoolTimeGroup;
	public uint CoolTime;
	public ushort MinDmg;
	public ushort MaxDmg;
	public ushort ASpd;
	public ushort MPic;
	public ushort WPic;
	public ushort DPic;
	public ushort AC;
	public ushort APic;
	public ushort Logic;
	public ushort Prob;
	public ushort EquipType;
	public ushort ReqRaceType;
	public ushort ReqGender;
	public ushort ReqClass;
	public ushort ReqTerritoryId;
	public ushort ReqIdentityLev;
	public uint ReqIdentityExp;
	public uint ReqLev;
	public ushort ReqSkillType;
	public ushort ReqSkillLev;
	public ushort ReqMLev;
	public ushort ReqWLev;
	public ushort ReqDLev;
	public ushort ReqPoint1Count;
	public uint ReqPoint1Value;
	public ushort ReqPoint2Count;
	public uint ReqPoint2Value;
	public ushort ReqPoint3Count;
	public uint ReqPoint3Value;
	public ushort ReqQuestId;
	public ushort ShotItemType;
	public ushort ShotItemCount;
	public ushort SellNarrate;
    public string ModelAttachPos;
    public ushort Category;
    public ushort AmountType;
    public int Amount;
    public string szIconImage;
    public string szItemImage;
    public string szEquipEfcMaterial;
    public string szEquipEfcTexture;
    public float SlotEquipZoom;
    public float InvenEquipZoom;
    public byte InvenTab;
    public byte InvenEquipPos;
    public long BuyAmount;
    public ushort Rate; //0~1000
    public GOODS_INFO[] stGoods;

    /// <summary>
    /// Maps the raw Quality byte to ItemQuality; any byte not listed here reads as Normal.
    /// </summary>
    public ItemQuality ItemQuality
    {
        get
        {
            switch(Quality)
            {
                case (byte)ITEM_QUALITY.NORMAL:
                    return ItemQuality.Normal;
                case (byte)ITEM_QUALITY.ADVANCED:
                    return ItemQuality.Advanced;
                case (byte)ITEM_QUALITY.RARE:
                    return ItemQuality.Rare;
                case (byte)ITEM_QUALITY.HERO:
                    return ItemQuality.Hero;
                case (byte)ITEM_QUALITY.LEGEND:
                    return ItemQuality.Legend;
            }
            return ItemQuality.Normal;
        }
    }
}

/// <summary>
/// An item instance; the four stat arrays start null, so whoever creates a CItem must allocate at
/// least three entries each before Copy, Clear or GetTooltipText use them.
/// </summary>
[Serializable]
public sealed class CItem{
	public ushort Id;
	public ushort Account;
	public ushort Position;
	public ushort Enchant;
	public ushort Count;
	public ushort LastUseCount;
	public ushort Durability;
	public ulong ExpireTime;
	public ulong Attr;
    public ulong UpgradeExp;
    public ushort[] StatResult;
    public ushort[] StatAdd;
    public ushort[] StatMin;
    public ushort[] StatMax;

    public const int OPTION_CLAMP = 0;
    public const int OPTION_OVER_UPGRADE = 1;

    /// <summary>
    /// Option lines built from the stat arrays on the first tooltip and reused after that; Clear
    /// sets this back to null so the next tooltip rebuilds it.
    /// </summary>
    public STextData[] TextDatas;
    /// <summary>
    /// Appends the tooltip markup to a_stringBuilder and returns a line count. The text is built in
    /// the static builder shared by all items, so one call's result is appended before another call
    /// can start over.
    /// </summary>
    public int GetTooltipText(SItemDEF a_ItemDef, int a_IconScale, ref StringBuilder a_stringBuilder, STooltipFormat a_Format, EITEM_TOOL_TIP_TYPE a_CurrentUseType, CUnitData _UnitData)
    {
        if (TextDatas == null)
        {
            TextDatas = CItemRules.DoOptionProduceInfo(a_ItemDef, StatResult, StatMin, StatMax);
        }

        // Empties the shared builder; the name line then gets the quality colour, and with Enchant
        // 3 it reads as +3 before the name.
        stringBuilderForText.Length = 0;

        ///////name
        if (0 < Enchant)
            stringBuilderForText.Append(String.Format("[{0}]+{1} {2}", a_ItemDef.ItemQuality._03Color, Enchant, a_ItemDef.szName));
        else
            stringBuilderForText.Append(String.Format("[{0}]{1}", a_ItemDef.ItemQuality._03Color, a_ItemDef.szName));

        ///////Icon
        if (TableData.gItemTypeData.IsEquip(a_ItemDef.ItemType) == true)
        {
            // Equip items show a second image named from their item type, e.g. type 5 gives
            // click.Weapon_part_b_5; both images use a_IconScale and the line ends with the type
            // name.
            stringBuilderForText.Append(String.Format("<Image:{0},{1}><Image:click.Weapon_part_b_{2},{3}>[-]{4}\n",
            a_ItemDef.szIconImage, a_IconScale, a_ItemDef.ItemType, a_IconScale, TableData.gItemTypeData.Get(a_ItemDef.ItemType).szName));
        }
        else
        {
            stringBuilderForText.Append(String.Format("<Image:{0},{1}>[-]{2}\n",
            a_ItemDef.szIconImage, a_IconScale, TableData.gItemTypeData.Get(a_ItemDef.ItemType).szName));
        }

        ///////ItemAttr
        if (0 < a_ItemDef.ItemAttrType)
        {
            STextData[] ItemAttrTextDatas;
            // Each attribute line shows an attribute id through a Data tag in colour 62, and a
            // separator image closes the block.
            int ItemAttrlineCount = CItemRules.GetItemAttr((ushort)Attr, out ItemAttrTextDatas);

            for (int i = 0; i < ItemAttrlineCount; i++)
            {
                stringBuilderForText.Append(String.Format("[{0}]<Data:{1}>[-]\n", TableCommon.GetColor(62), ItemAttrTextDatas[i].itemAttrId));
            }

            stringBuilderForText.Append(String.Format("<Image:Tangle.White_Button,0,3>\n"));
        }

        ///////option
        int lineCount = TextDatas.Length;

        // forUI reserves one extra pass for the footer: with 3 options lineCount is 4, passes 0 to
        // 2 print options and pass 3 prints the footer and breaks.
        if (a_Format == STooltipFormat.forUI)
            lineCount += 1;

        for (int i = 0; i < lineCount; i++)
        {
            if (lineCount - 1 == i && a_Format == STooltipFormat.forUI)
            {
                if (TableData.gItemTypeData.IsEquip(a_ItemDef.ItemType) == true)
                {
                    stringBuilderForText.Append("\n");
                    stringBuilderForText.Append(TableCommon.GetStringFromNotify(a_ItemDef.UseText));

                    if (_UnitData != null)
                    {
                        // Damage per second divides average damage by the attack interval in
                        // seconds: ASpd 1250 is 1.25 s, so an average of 100 gives 80.0.
                        float fDPS = ((float)(CItemRules.GetAverageDMG(this, _UnitData) / (a_ItemDef.ASpd / 1000f)));
                        float fAtTime = (a_ItemDef.ASpd / 1000f);
                        string szColor = TableCommon.GetColor(70);

                        stringBuilderForText.Append(string.Format("\n[{0}]{1}[-] : {2:0.0}", szColor, TableCommon.GetStringFromNotify(671), fDPS));
                        stringBuilderForText.Append(string.Format("\n[{0}]{1}[-] : {2:0.0}", szColor, TableCommon.GetStringFromNotify(669), fAtTime));
                    }
                }
                else
                {
                    // USE shows the description, or notify text 2460 for quick potions; VIEW shows
                    // the description only for other items; any other tooltip type shows 2460 only
                    // for quick potions.
                    if (a_CurrentUseType == EITEM_TOOL_TIP_TYPE.USE)
                    {
                        stringBuilderForText.Append("\n");

                        if (a_ItemDef.ItemType != (int)ITEM_TYPE.QUICK_POTION)
                            stringBuilderForText.Append(a_ItemDef.szDescription);
                        else
                            stringBuilderForText.Append(TableCommon.GetStringFromNotify(2460));
                    }
                    else if (a_CurrentUseType == EITEM_TOOL_TIP_TYPE.VIEW)
                    {
                        if (a_ItemDef.ItemType != (int)ITEM_TYPE.QUICK_POTION)
                        {
                            stringBuilderForText.Append("\n");
                            stringBuilderForText.Append(a_ItemDef.szDescription);
                        }
                    }
                    else
                    {
                        if (a_ItemDef.ItemType == (int)ITEM_TYPE.QUICK_POTION)
                        {
                            stringBuilderForText.Append("\n");
                            stringBuilderForText.Append(TableCommon.GetStringFromNotify(2460));
                        }
                    }
                }

                break;
            }

            // Each option line takes its colour from the option table and its text from the option
            // type and its float and int values.
            stringBuilderForText.Append(String.Format("[{0}]{1}[-]\n", TableData.gItemOptionData.Get(TextDatas[i].optionId).szEffectColor, TableData.GetItemOptionDesc(TextDatas[i].type, TextDatas[i].fValue, TextDatas[i].iValue)));
        }

        string[] szOptionExs = new string[3] { "", "", "" };
        // Upgrade ids are read at a_Format + i, so the format's numeric value offsets into the id
        // array.
        ushort[] upgradeOptionIds = TableData.gItemTransferData.GetUpgradeOptionIds(Id);
        byte upgradeOptionCount = TableData.gItemTransferData.GetUpgradeOptionCount(Id);

        short iOptionExCounter;

        for (int i = 0; i < lineCount; i++)
        {
            // Stops at no ids, a zero id at the format's own slot, or upgradeOptionCount lines,
            // and never runs past lineCount.
            if (upgradeOptionIds == null || upgradeOptionIds[(int)a_Format] == 0 || upgradeOptionCount <= i)
                break;

            iOptionExCounter = (short)i;

            if (iOptionExCounter != -1)
            {
                // Each upgrade line is built in three colour variants, the first in colour 62 and
                // the other two in colour 51.
                szOptionExs[0] += (String.Format("[{0}]{1}[-]\n", TableCommon.GetColor(62), TableCommon.GetStringFromNotify((int)upgradeOptionIds[(int)a_Format + iOptionExCounter])));
                szOptionExs[1] += (String.Format("[{0}]{1}[-]\n", TableCommon.GetColor(51), TableCommon.GetStringFromNotify((int)upgradeOptionIds[(int)a_Format + iOptionExCounter])));
                szOptionExs[2] += (String.Format("[{0}]{1}[-]\n", TableCommon.GetColor(51), TableCommon.GetStringFromNotify((int)upgradeOptionIds[(int)a_Format + iOptionExCounter])));
            }
        }

        // Picks the first non-empty variant; if another variant differs in length, all non-empty
        // variants are appended instead of just one.
        bool bFirst = true;
        // With no upgrade lines all three variants are empty, bIndex stays 0 and an empty string
        // is appended.
        uint bIndex = 0;
        bool bSetValues = true;

        for (int i = 0; i < szOptionExs.Length; ++i)
        {
            if(bFirst == true && 0 < szOptionExs[i].Length)
            {
                bIndex = (UInt32)i;
                bFirst = false;
            }
            else
            {
                if(bIndex != i && szOptionExs[bIndex].Length != szOptionExs[i].Length)
                {
                    bSetValues = false;
                    break;
                }
            }
        }

        if (bSetValues == true)
        {
            stringBuilderForText.Append(szOptionExs[bIndex]);
        }
        else
        {
            if (0 < szOptionExs[0].Length)
                stringBuilderForText.Append(szOptionExs[0]);

            if (0 < szOptionExs[1].Length)
                stringBuilderForText.Append(szOptionExs[1]);

            if (0 < szOptionExs[2].Length)
                stringBuilderForText.Append(szOptionExs[2]);
        }

        a_stringBuilder.Append(stringBuilderForText.ToString());

        // Returns TextDatas.Length + lineCount, plus 1 when the item has attributes: 3 options
        // with forUI and attributes give 3 + 4 + 1 = 8.
        return TextDatas.Length + lineCount + ((0 < a_ItemDef.ItemAttrType) ? 1 : 0);
    }

    /// <summary>
    /// Copies the scalar fields and the first three entries of each stat array into the target's
    /// own arrays; TextDatas is not copied, so the target keeps any option lines it already had.
    /// </summary>
    static public void Copy(ref CItem target, CItem source)
	{
		target.Id = source.Id;
		target.Account = source.Account;
		target.Position = source.Position;
		target.Enchant = source.Enchant;
		target.Count = source.Count;
		target.LastUseCount = source.LastUseCount;
		target.Durability = source.Durability;
		target.ExpireTime = source.ExpireTime;
		target.Attr = source.Attr;
        target.UpgradeExp = source.UpgradeExp;
        for (int i = 0; i < 3; i++)
        {
            target.StatResult[i] = source.StatResult[i];
            target.StatAdd[i] = source.StatAdd[i];
            target.StatMin[i] = source.StatMin[i];
            target.StatMax[i] = source.StatMax[i];
        }
    }

    /// <summary>
    /// Shared by every CItem's GetTooltipText; the starting capacity of 2048 characters grows when
    /// a tooltip needs more.
    /// </summary>
    static StringBuilder stringBuilderForText = new StringBuilder(2048);

    /// <summary>
    /// Zeroes the fields and the first three entries of each stat array in place, keeping the
    /// arrays, and drops TextDatas so the next tooltip recomputes it.
    /// </summary>
    static public void Clear(ref CItem target)
	{
		target.Id= 0;
		target.Account= 0;
		target.Position= 0;
		target.Enchant= 0;
		target.Count= 0;
		target.LastUseCount= 0;
		target.Durability= 0;
		target.ExpireTime= 0;
		target.Attr= 0;
        target.UpgradeExp = 0;
        for (int i = 0; i < 3; i++)
        {
            target.StatResult[i] = 0;
            target.StatAdd[i] = 0;
            target.StatMin[i] = 0;
            target.StatMax[i] = 0;
        }

        target.TextDatas = null;
    }
}

/// <summary>
/// Serializable shop product row with no methods; its array fields start null until filled.
/// </summary>
[Serializable]
public struct SGoods{
	public int			nIndex;				// SItemGoods 인덱스
	public ushort		nCategory;			// 분류 카테고리 코드
	public string		szName;				// 상품명
	public ushort		nSellType;			// 판매 타입
	public long			nSellAmount;		// 판매 가격
	public ushort		nItemCount;			// 아이템 개수
	public ushort[]		nItemID;			// 아이템 ID
	public ushort[]		nItemGID;			// 아이템 GID
    public ushort[]		nItemAmount;		// 아이템 개수
    public ushort		nSaleType;			// 할인 타입
	public long 		discountprice;		// 할인율
	public ushort		nSalePeriod;		// 할인 기간
	public int			nStockAmount;		// 재고 수량
	public ulong		nStartSellTime;		// 판매 시작 시간
	public ulong		nEndSellTime;		// 판매 종료 시간
	public ushort		nLogicIndex;		// LogicIndex
	public string		groupCode;			// group code (배열이 아니라, string))
}
