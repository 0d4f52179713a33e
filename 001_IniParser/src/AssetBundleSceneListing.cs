/*
 * A scene listing that resolves a flat list of platform-mapped entries for one platform. It falls
 * back to the "Default" pair when the platform's pair exists but holds no asset.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class AssetBundleSceneListing : ScriptableObject
{
    public string path;
    public List<AssetBundleEntry> assets = new List<AssetBundleEntry>();
    public bool version_editor = false;

    public List<UnityEngine.Object> GetListingForPlatform( string platform ) {
        // Gives one result per entry, in order. An entry with no pair for the platform yields null
        // and keeps its slot.
        return assets.ConvertAll<UnityEngine.Object>( x => {
            var platformPair = x.GetAssetForPlatform( platform );
            if( platformPair == null )
                return null;

            var asset = platformPair.asset;
            // fallback case, return the default asset
            if( !asset ) {
                var defaultPair = x.GetAssetForPlatform( "Default" );
                return defaultPair == null ? null : defaultPair.asset;
            }
            else
                return asset;

        }).ToList();
    }
}
