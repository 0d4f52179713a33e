/*
 * Looks up character-event and experience-price records by id in CDataManager's tables, returning
 * null for ids they lack. It also checks or clears the dynamically loaded regen data, the only
 * asset name these switches accept; any other name logs an error.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class CDataManager
{
    /// <summary>
    /// Returns null instead of throwing when the id is absent; CEventManager.AddEvent uses this to
    /// skip events that have no definition.
    /// </summary>
    public SCharacterEvent? GetCharacterEvent(ushort Id)
    {
        if( !m_CharacterEventList.ContainsKey(Id) )
        {
            return null;
        }

        return m_CharacterEventList[Id];
    }

    public SCharacterExpPrice? GetCharacterExpPrice(ushort Id)
    {
        if (!m_CharacterExpPriceList.ContainsKey(Id))
        {
            return null;
        }

        return m_CharacterExpPriceList[Id];
    }

    /// <summary>
    /// Returns the dictionary reference itself, so changes a caller makes alter the manager's
    /// table.
    /// </summary>
    public Dictionary<ushort, SCharacterExpPrice> GetCharacterExpPrice()
    {
        return m_CharacterExpPriceList;
    }

    public bool IsLoadingDynamicAsset(EDATA_IN_ASSET_NAME inAssetName)
    {
        switch (inAssetName)
        {
            case EDATA_IN_ASSET_NAME.regendata:
                
                // An empty regen table counts as not loaded.
                if( m_RegenDataList.dic.Count == 0 )
                    return false;                 
                return true;
            default:
                Debug.LogError("Out of Range inassetName");
                break;
        }

        return false;
    }

    public void ClearDyanmicAsset(EDATA_IN_ASSET_NAME inAssetName)
    {
        switch (inAssetName)
        {
            case EDATA_IN_ASSET_NAME.regendata:
                m_RegenDataList.dic.Clear();
                break;
            default:
                Debug.LogError("Out of Range");
                break;
        }
    }

    
}
