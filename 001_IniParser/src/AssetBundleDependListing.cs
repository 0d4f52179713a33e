/*
 * Stores a root asset and a list of child assets, each holding assets keyed by platform name, and
 * resolves them for one requested platform. Both lookups fall back to the entry's "Default" pair
 * only when the requested platform has a pair whose asset is missing. When there is no pair for
 * that platform at all, the result is null with no fallback.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class AssetBundleDependListing : ScriptableObject
{
    public string path;
    public AssetBundleTreeEntry CurrentAsset = new AssetBundleTreeEntry();
    public List<AssetBundleTreeEntry> ChildAssets = new List<AssetBundleTreeEntry>();
    public bool gatherDependencies = true;
    public bool view_crc;
    public bool compressed = true;
    public bool version_editor = false;

    public UnityEngine.Object GetCurrentPlatform( string platform ) {
        var platformPair = CurrentAsset.GetAssetForPlatform(platform);
        if( platformPair == null )
            return null;

        var asset = platformPair.asset;
        // fallback case, return the default asset
        if( !asset )
            return CurrentAsset.GetAssetForPlatform("Default")?.asset;
        else
            return asset;
    }

    public List<UnityEngine.Object> GetListingForPlatform( string platform ) {
        // Returns one element per child, in list order, and keeps the nulls so that each result's
        // index matches its index in ChildAssets.
        return ChildAssets.ConvertAll<UnityEngine.Object>(x => {
            var platformPair = x.GetAssetForPlatform( platform );
            if( platformPair == null )
                return null;

            var asset = platformPair.asset;
            // fallback case, return the default asset
            if( !asset )
                return x.GetAssetForPlatform( "Default" )?.asset;
            else
                return asset;

        }).ToList();
    }
}
