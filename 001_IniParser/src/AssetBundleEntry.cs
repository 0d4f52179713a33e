/*
 * A serializable named entry that maps platform keys to assets. Add inserts a platform's pair or
 * overwrites it, and GetAssetForPlatform finds it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AssetBundleEntry
{
    public string name = string.Empty;
    public List<PlatformAssetPair> platformToAsset = new List<PlatformAssetPair>();

    public void Add( UnityEngine.Object obj, string platform ) {
        // Only the first added object names the entry, and later adds for other platforms keep
        // that name.
        if( name == string.Empty )
            name = obj.name;

        // The first pair with a matching key is reused, so re-adding a platform swaps its asset
        // but keeps its version. Only new pairs start at version 0.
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
        // The list is recreated when null, so a lookup returns null instead of throwing.
        if( platformToAsset == null )
            platformToAsset = new List<PlatformAssetPair>();

        var pair = platformToAsset.FirstOrDefault( x => x.platform == platform );
        return pair == null ? null : pair;
    }
}
