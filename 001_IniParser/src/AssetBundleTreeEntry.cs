/*
 * A serializable node used by dependency listings. It holds a name, an isExtend flag and assets
 * keyed by platform, and it follows the same add and lookup rules as the plain bundle entry.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AssetBundleTreeEntry
{
    public bool isExtend = false;
    public string name = string.Empty;
    public List<PlatformAssetPair> platformToAsset = new List<PlatformAssetPair>();

    public void Add( UnityEngine.Object obj, string platform ) {
        if( name == string.Empty )
            name = obj.name;

        // The first matching key wins, so re-adding a platform overwrites its asset but leaves its
        // version and crc as they were.
        var pair = platformToAsset.FirstOrDefault( x => x.platform == platform );
        if( pair == null ) {
            pair = new PlatformAssetPair();
            pair.version = 0;
            platformToAsset.Add( pair );
        }

        pair.platform = platform;
        pair.asset = obj;
    }

    public PlatformAssetPair GetAssetForPlatform( string platform ) {
        if( platformToAsset == null )
            platformToAsset = new List<PlatformAssetPair>();

        var pair = platformToAsset.FirstOrDefault( x => x.platform == platform );
        return pair == null ? null : pair;
    }
}
