/*
 * Holds process-wide settings in static fields: bundle file names, resource load type, locale,
 * server and version values, account details, and physics layer masks. The mask properties can be
 * set only from this class or subclasses, and they stay 0 until InitCommonLayerMaskField runs.
 */
using UnityEngine;

public class GlobalValue
{
    public static readonly string       g_DataBundleName        = "DataFile.unity3d";
    public static readonly string       g_DynamicDataBundleName = "DDataFile.unity3d";
    public static readonly string       g_EffectName            = "Effect.unity3d";


    public static ERESOURCE_LOAD_TYPE   ResurceLoadType;
    /// <summary>
    /// Starts at the ELOCALE value 0. CIAPManager accepts only Korea, ENG and JPN.
    /// </summary>
    public static ELOCALE               Loacle          = 0;
    public static bool                      m_bServerChecking   = false;
    public static ulong                 ServerIdx = ulong.MaxValue;
    public static float AppVersion = 0f;
    public static int StoreVersion = 0;
    public static string AccountID;
    public static string EMail;

    public static int MaskHero
    {
        get;
        protected set;
    }

    public static int MaskMonster
    {
        get;
        protected set;
    }

    public static int MaskNpc
    {
        get;
        protected set;
    }

    public static int MaskUnit
    {
        get;
        protected set;
    }

    public static int MaskTerrain
    {
        get;
        protected set;
    }

    public static int MaskDefault
    {
        get;
        protected set;
    }

    /// <summary>
    /// Each mask is a single bit at the named layer's index; for example, layer 9 gives 1 &lt;&lt;
    /// 9 = 512. NameToLayer returns -1 for an unknown name, and C# masks a shift count of -1 to 31,
    /// which gives int.MinValue.
    /// </summary>
    public static void InitCommonLayerMaskField()
    {
        MaskHero = 1 << LayerMask.NameToLayer(ELayerName.Hero.ToString());
        MaskMonster = 1 << LayerMask.NameToLayer( ELayerName.Monster.ToString( ) );
        MaskNpc = 1 << LayerMask.NameToLayer(ELayerName.Npc.ToString());
        MaskUnit = 1 << LayerMask.NameToLayer(ELayerName.Unit.ToString());
        MaskTerrain = 1 << LayerMask.NameToLayer(ELayerName.Terrain.ToString());
        MaskDefault = 1 << LayerMask.NameToLayer("Default");
    }
}
