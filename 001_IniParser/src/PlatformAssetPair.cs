/*
 * A serializable record pairing a platform key with its asset, plus version and crc fields.
 */
using System;
using UnityEngine;

[Serializable]
public class PlatformAssetPair
{
    public string platform;
    public UnityEngine.Object asset;
    public int version = 0;
    public string crc = null;
}
