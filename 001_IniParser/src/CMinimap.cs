/*
 * Runs a single persistent minimap: a top-down camera plus a UI map sprite sized to the active
 * terrain, with pooled icons laid on it for characters, monsters, NPCs, regen groups and location
 * markers. Once a terrain exists, Init stores the terrain offset, centres this object over the
 * terrain and loads the field's map sprite. It then sizes the sprite to the terrain plus a margin,
 * and InitMapPosData derives the offsets and switches to Short mode. Every LateUpdate, UpdatePos
 * either slides the camera over the target (Short) or places and turns the player icon on the map
 * sprite (map modes). Unit icons live in per-type dictionaries keyed by id, so they can be moved,
 * recoloured and handed back to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CMinimap : MonoBehaviour
{
    /// <summary>
    /// Multiplied into world X, then divided by the sprite's inner width, when converting the
    /// player position; Init overwrites it with 2.3.
    /// </summary>
    public float m_ScaleFactorW;
    public float m_ScaleFactorH;
    /// <summary>
    /// Extra pixels added to the map sprite's width and height beyond the terrain size. Every
    /// conversion subtracts it again to get the inner map size, and Init resets it to 52.
    /// </summary>
    public float m_MapSizeOffSet = 52.0f;
    public UIPanel m_Panel;
    public UISprite m_SprIconPC;
    public UISprite m_SprCircle;
    public UI2DSprite m_2DSprMap;
    public GameObject m_Radar;
    public Camera m_MinimapCamera;
    public UIViewportSet m_MinimapViewPortSet;
    public Transform m_Characters;
    public Transform m_Target;
    public Transform m_NPCs;
    public Transform m_Monsters;
    public Transform m_RegenGroups;
    /// <summary>
    /// Viewport corner anchors given to m_MinimapViewPortSet: the Short pair in Short mode, the
    /// FullCurMap pair in both FullCurMap and SimpleCurMap.
    /// </summary>
    public Transform m_ShortLeftTop;    //UI 设置
    public Transform m_ShortRightBottom;//UI 设置
    public Transform m_FullCurMapLeftTop;     //UI 设置
    public Transform m_FullCurMapRightBottom; //UI 设置
    public Transform m_LocationTracking;
    public int m_MapIdx;
    /// <summary>
    /// Terrain position stored by Init; ConvertUnitMapPos subtracts it, and InitMapPosData folds it
    /// into the player-icon offsets.
    /// </summary>
    private Vector3 m_FieldOffsetPos;
    /// <summary>
    /// Offsets that ConvertMapPos subtracts, in the same scaled units as a converted position, so
    /// the terrain centre maps to zero.
    /// </summary>
    private float m_MapOffsetPosX;
    private float m_MapOffsetPosY;
    /// <summary>
    /// Short-mode camera local position, saved when leaving Short for a map mode and written back
    /// when ChangeMode returns to Short.
    /// </summary>
    public Vector3 m_CurCameraPos;
    /// <summary>
    /// Clamp range for the camera's local Y in MinimapScale.
    /// </summary>
    private readonly float CameraPosYMax = 40.0f;
    private readonly float CameraPosYMin = 20.0f;

    /// <summary>
    /// Icon transforms keyed by unit id, one dictionary per unit type; AddUnit logs an id that is
    /// already present and does not add it again.
    /// </summary>
    private Dictionary<uint, Transform> m_CharacterObjects = new Dictionary<uint, Transform>();
    private Dictionary<uint, Transform> m_NPCObjects = new Dictionary<uint, Transform>();
    private Dictionary<uint, Transform> m_MonsterObjects = new Dictionary<uint, Transform>();
    /// <summary>
    /// One regen-group collider object per regen id, created in AddLoactionTracking.
    /// </summary>
    private Dictionary<ushort, GameObject> m_dicRegenGroups = new Dictionary<ushort, GameObject>();
    /// <summary>
    /// Tracking icons are not keyed, so repeated calls for the same spot add more icons until
    /// RemoveLoactionTracking.
    /// </summary>
    private List<GameObject> m_ListLoactionTracking = new List<GameObject>();
    /// <summary>
    /// ChangeMode reads this previous mode before overwriting it, so its value decides how a map
    /// mode is entered.
    /// </summary>
    private EMinimpMode m_eMinimapMode = EMinimpMode.Short;
    /// <summary>
    /// Keeps StartUpdateMousePos from starting a second click coroutine; RemoveLoactionTracking
    /// clears it.
    /// </summary>
    private bool m_bUpdateInputMousePos = false;
    private ushort m_SelectObjectType = 0;
    private ushort m_SelectObjectId = 0;

    /// <summary>
    /// The Conditional attribute drops calls to this method from builds where UNITY_EDITOR is not
    /// defined; in the editor it logs each unassigned inspector reference.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    void CheckUnityParameter()
    {
        if (m_SprIconPC == null)
        {
            Debug.LogError("m_SprIconPC == null");
        }
        if (m_2DSprMap == null)
        {
            Debug.LogError("m_2DSprMap == null");
        }
        if (m_MinimapCamera == null)
        {
            Debug.LogError("m_MinimapCamera == null");
        }
        if (m_NPCs == null)
        {
            Debug.LogError("m_Objects == null");
        }
        if (m_MinimapViewPortSet == null)
        {
            Debug.LogError("m_MinimapViewPort == null");
        }
    }

    /// <summary>
    /// The first instance registers itself in Global.MiniMap and survives scene loads; any later
    /// instance destroys its own game object and returns before registering.
    /// </summary>
    void Awake()
    {
        if (Global.MiniMap != null)
        {
            GameObject.Destroy(gameObject);
            return;
        }
        Global.MiniMap = this;
        GameObject.DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        // While the object is inactive, neither LateUpdate nor its coroutines run.
        this.gameObject.SetActive(false);
    }

    void LateUpdate()
    {
        UpdatePos();
    }

    public void UpdatePos() // 更新自己的位置
    {
        // Nothing moves until a target and the hero's unit both exist; FullWorldMap falls through
        // the switch untouched.
        if (m_Target == null)
        {
            return;
        }
        if (Global.HERO == null || Global.HERO.Unit == null)
        {
            return;
        }
        switch (m_eMinimapMode)
        {
            case EMinimpMode.FullCurMap:
            case EMinimpMode.SimpleCurMap:
                // In the map modes the camera stays fixed and the player icon moves across the
                // sprite instead.
                m_SprIconPC.transform.localPosition = ConvertMapPos(m_Target.localPosition);
                // The hero's yaw becomes the icon's negated roll, so a yaw of 30 gives (0, 0, -30)
                // and the icon turns on screen the same way the model turns seen from above.
                Vector3 MinimapMapRotation = Global.HERO.Unit.m_ModelTransform.localEulerAngles;
                MinimapMapRotation.x = 0;
                MinimapMapRotation.z = -MinimapMapRotation.y;
                MinimapMapRotation.y = 0;
                m_SprIconPC.transform.localEulerAngles = MinimapMapRotation;
                break;
            case EMinimpMode.Short:
                // Only X and Z follow the target; the camera keeps its own height, which
                // MinimapScale controls, and the icon stays centred.
                Vector3 CameraPos = m_Target.position;
                Vector3 SetCamreaPos = m_MinimapCamera.transform.position;
                SetCamreaPos.x = CameraPos.x;
                SetCamreaPos.z = CameraPos.z;
                m_MinimapCamera.transform.position = SetCamreaPos;

                Vector3 ArrowRotation = Global.HERO.Unit.m_ModelTransform.localEulerAngles;
                ArrowRotation.x = 0;
                ArrowRotation.z = -ArrowRotation.y;
                ArrowRotation.y = 0;
                m_SprIconPC.transform.localEulerAngles = ArrowRotation; // 角色模型跟随的角度
                break;

        }
    }

    /// <summary>
    /// Exposed in the inspector context menu. The result equals the terrain centre converted the
    /// way ConvertMapPos converts positions. Example: terrain 1000 wide at x -500 gives sprite
    /// width 1052 and W 1000. Half width 500 times 2.3 over 1000 is 1.15; -500 times 2.3 over 1000
    /// is -1.15; the sum is 0.
    /// </summary>
    [ContextMenu("InitMapPosData")]
    void InitMapPosData()
    {
        float W = m_2DSprMap.width - m_MapSizeOffSet;
        float H = m_2DSprMap.height - m_MapSizeOffSet;
        m_MapOffsetPosX = W * 0.5f;
        m_MapOffsetPosY = H * 0.5f;

        m_MapOffsetPosX *= m_ScaleFactorW;
        m_MapOffsetPosX /= W;
        m_MapOffsetPosY *= m_ScaleFactorH;
        m_MapOffsetPosY /= H;

        //对应地图偏移
        float offsetPosX = m_FieldOffsetPos.x * m_ScaleFactorW / W;
        float offsetPosY = m_FieldOffsetPos.z * m_ScaleFactorH / H;

        m_MapOffsetPosX += offsetPosX;
        m_MapOffsetPosY += offsetPosY;

        // Every initialisation ends in Short mode, which also restores the saved camera position.
        ChangeMode(EMinimpMode.Short);
    }

    /// <summary>
    /// Maps world X/Z to sprite X/Y as scale/W times (x - fieldX - W/2) and keeps the icon's
    /// current Z as depth. With scale 2.3 and W 1000, a point 100 units right of the terrain centre
    /// gives 0.23.
    /// </summary>
    Vector3 ConvertMapPos(Vector3 pos)
    {
        Vector3 vector = m_SprIconPC.transform.localPosition;
        vector.x = pos.x;
        vector.y = pos.z;

        float W = m_2DSprMap.width - m_MapSizeOffSet;
        float H = m_2DSprMap.height - m_MapSizeOffSet;

        vector.x *= m_ScaleFactorW;
        vector.x /= W;
        vector.y *= m_ScaleFactorH;
        vector.y /= H;

        vector.x -= m_MapOffsetPosX;
        vector.y -= m_MapOffsetPosY;

        return vector;
    }

    /// <summary>
    /// Unlike ConvertMapPos, this applies no scale: the sprite's inner size equals the terrain
    /// size, so one world unit is one sprite unit. Example: field x 0, W 1000, pos.x 600 gives 600
    /// - 0 - 500 = 100.
    /// </summary>
    public Vector3 ConvertUnitMapPos(Vector3 pos)
    {
        Vector3 vector = new Vector3(pos.x, pos.z, 0);

        vector.x += m_FieldOffsetPos.x * -1f;
        vector.y += m_FieldOffsetPos.z * -1f;

        float W = m_2DSprMap.width - m_MapSizeOffSet;
        float H = m_2DSprMap.height - m_MapSizeOffSet;

        vector.x -= W * 0.5f;
        vector.y -= H * 0.5f;
        return vector;
    }

    /// <summary>
    /// Only the name-based StopCoroutine can stop a coroutine started by name, so this pair
    /// restarts the wait and leaves one copy running.
    /// </summary>
    public void StartUpdateTerrain()
    {
        StopCoroutine("Co_UpdateTerrain");
        StartCoroutine("Co_UpdateTerrain");
    }

    /// <summary>
    /// Polls once per frame (yield return 0) until Terrain.activeTerrain exists. It then
    /// initialises from that terrain's position and size, refreshes the map window if it is open,
    /// and ends.
    /// </summary>
    IEnumerator Co_UpdateTerrain()
    {

        while (true)
        {
            Terrain terrain = Terrain.activeTerrain;
            if (terrain != null)
            {
                Init(Global.SceneMgr.CurrentFieldID, terrain.transform.localPosition, terrain.terrainData.size.x,
                     terrain.terrainData.size.z);
                CMapWindow Map = Global.WindowMgr.GetActiveWindow<CMapWindow>(EWINDOW_ID.MapWindow);
                if (Map != null)
                {
                    Map.EnterMap(Global.SceneMgr.CurrentFieldID);
                }
                yield break;
            }
            yield return 0;
        }
    }

    public void StartUpdatePos()
    {
        // Runs alongside LateUpdate, adding one more refresh after rendering while the hero moves.
        StartCoroutine("Co_UpdatePos");
    }

    public void StopUpdatePos()
    {
        StopCoroutine("Co_UpdatePos");
    }

    IEnumerator Co_UpdatePos()
    {

        // Ends at once without a target; otherwise one WaitForEndOfFrame object is reused while
        // the hero is in a move state.
        if (m_Target)
        {
            WaitForEndOfFrame Wait = new WaitForEndOfFrame();
            while (Global.HERO.CheckStateMove())
            {
                yield return Wait;
                UpdatePos();
            }
        }
    }

    /// <summary>
    /// Turns left-button releases into regen-group clicks. It casts a ray from the minimap camera
    /// through the mouse position, up to 1000 units, against only the Minimap layer, whose mask is
    /// 1 shifted by the layer index.
    /// </summary>
    IEnumerator Co_UpdateInputMousePos()
    {
        int layerMask = 1 << LayerMask.NameToLayer(ELayerName.Minimap.ToString());
        while (true)
        {
            if (Input.GetMouseButtonUp(0)) // 鼠标左键抬起
            {
                Ray ray = m_MinimapCamera.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit, 1000, layerMask))
                {
                    CMinimapRegenGroup Regen = hit.transform.GetComponent<CMinimapRegenGroup>();
                    // A hit on a collider without CMinimapRegenGroup is only logged.
                    if (Regen != null)
                    {
                        Regen.OnClickRegenGroup();
                    }
                    else
                    {
                        Debug.Log("com == null");
                    }

                }
            }

            yield return 0;
        }
    }

    public void Init(ushort FieldID, Vector3 FieldOffsetPos, float TerrainWidth, float TerrainHeight)
    {
        // Without a camera nothing is stored, so earlier offsets and sprite stay in force.
        if (m_MinimapCamera == null)
        {
            return;
        }
        // Must be stored before InitMapPosData, which reads it.
        m_FieldOffsetPos = FieldOffsetPos;
        var position = transform.localPosition;
        // Centres this object over the terrain at a fixed height of 400.
        position.x = FieldOffsetPos.x + TerrainWidth * 0.5f;
        position.y = 400f;
        position.z = FieldOffsetPos.z + TerrainHeight * 0.5f;
        transform.localPosition = position;

        // The sprite arrives later through a load callback; the sizing and offsets below do not
        // wait for it.
        SetMinimapSprite(FieldID);
        // Scale factors and margin must be set before the sprite is sized and InitMapPosData runs,
        // since both read them.
        m_ScaleFactorW = 2.3f;
        m_ScaleFactorH = 2.3f;
        m_MapSizeOffSet = 52.0f;

        // The terrain size is truncated to int, then the margin is added: width 1000.7 becomes
        // 1052, and later conversions see W as 1000.
        m_2DSprMap.width = (int)TerrainWidth;
        m_2DSprMap.height = (int)TerrainHeight;
        m_2DSprMap.width = m_2DSprMap.width + (int)m_MapSizeOffSet;
        m_2DSprMap.height = m_2DSprMap.height + (int)m_MapSizeOffSet;

        InitMapPosData();
    }

    void SetMinimapSprite(ushort FieldIdx)
    {
        // Zero means no field bundle is held yet; otherwise the previous field's bundle is
        // unloaded first.
        if (m_MapIdx != 0)
        {
            SFieldDEF? Field = Global.DataMgr.GetFieldDef((ushort)m_MapIdx);
            if (Field.HasValue && string.IsNullOrEmpty(Field.Value.MinMapName) == false)
            {
                string bundleName = string.Format("{0}.unity3d", Field.Value.MinMapName);
                Global.AssetBundleMgr.UnloadCacheType(bundleName);
            }
        }
        // Updated even when the new field has no map name, so the early return below keeps the
        // previous sprite while m_MapIdx already names the new field.
        m_MapIdx = FieldIdx;
        m_SprIconPC.color = Color.green;
        SFieldDEF? fieldDef = Global.DataMgr.GetFieldDef(FieldIdx);
        if (!fieldDef.HasValue || string.IsNullOrEmpty(fieldDef.Value.MinMapName))
            return;

        string assetName = string.Format("{0}.unity3d", fieldDef.Value.MinMapName);
        // The sprite is assigned in the load callback, and the viewport is refreshed then so it
        // fits the new sprite.
        Global.AssetBundleMgr.LoadCacheType(assetName, typeof(Sprite), (Object obj) =>
        {
            m_2DSprMap.sprite2D = obj as Sprite;
            m_MinimapViewPortSet.SetViewPort();
        });
    }

    /// <summary>
    /// Clamps the camera's local Y to 20..40, so a camera at 38 zoomed by +5 stops at 40.
    /// </summary>
    void MinimapScale(float AddValue)
    {
        Vector3 CameraPos = m_MinimapCamera.transform.localPosition;
        CameraPos.y += AddValue;
        if (CameraPos.y < CameraPosYMin)
        {
            CameraPos.y = CameraPosYMin;
        }
        else if (CameraPos.y > CameraPosYMax)
        {
            CameraPos.y = CameraPosYMax;
        }
        m_MinimapCamera.transform.localPosition = CameraPos;
    }

    public EMinimpMode MinimapMode { get { return m_eMinimapMode; } }
    public void ChangeMode(EMinimpMode eMode)
    {
        // Short enables the camera and map, centres the icon, shows radar, NPCs and monsters,
        // hides regen groups and restores the saved camera position.
        switch (eMode)
        {
            case EMinimpMode.Short:
                if (m_MinimapCamera.gameObject.activeSelf == false)
                {
                    m_MinimapCamera.gameObject.SetActive(true);
                }
                if (m_2DSprMap.gameObject.activeSelf == false)
                {
                    m_2DSprMap.gameObject.SetActive(true);
                }
                m_SprIconPC.transform.localPosition = new Vector3(0f, 0f, 1f);
                m_SprCircle.gameObject.SetActive(false);
                m_Radar.SetActive(true);
                m_NPCs.gameObject.SetActive(true);
                m_Monsters.gameObject.SetActive(true);
                m_RegenGroups.gameObject.SetActive(false);
                m_MinimapCamera.transform.localPosition = m_CurCameraPos;
                m_MinimapCamera.depth = 1;
                m_MinimapCamera.farClipPlane = 45;
                m_SprIconPC.transform.localScale = new Vector3(0.02f, 0.02f, 1);
                m_Radar.transform.localScale = new Vector3(45.0f, 45.0f, 0.0f);
                m_MinimapCamera.fieldOfView = 93.0f;
                m_MinimapViewPortSet.topLeft = m_ShortLeftTop;
                m_MinimapViewPortSet.bottomRight = m_ShortRightBottom;
                m_MinimapViewPortSet.SetViewPort();
                break;

            case EMinimpMode.FullCurMap:
                // Only a switch from Short saves the Short camera position and repositions the
                // camera. Other previous modes, such as FullWorldMap, just reactivate the camera
                // and sprite and keep the camera settings they had.
                if (m_eMinimapMode == EMinimpMode.Short)
                {
                    m_SprIconPC.transform.localPosition = new Vector3(0f, 0f, 1.5f);
                    m_SprIconPC.transform.localScale = new Vector3(0.01f, 0.01f, 1);
                    m_Radar.SetActive(false);
                    m_CurCameraPos = m_MinimapCamera.transform.localPosition;
                    m_MinimapCamera.transform.localPosition = new Vector3(0f, 0f, -167f);
                    m_MinimapCamera.depth = 3;
                    m_MinimapCamera.farClipPlane = 168;
                    m_MinimapCamera.fieldOfView = 84.0f;
                    m_MinimapViewPortSet.topLeft = m_FullCurMapLeftTop;
                    m_MinimapViewPortSet.bottomRight = m_FullCurMapRightBottom;
                    m_MinimapViewPortSet.SetViewPort();
                }
                else
                {
                    m_MinimapCamera.gameObject.SetActive(true);
                    m_2DSprMap.gameObject.SetActive(true);
                }
                m_NPCs.gameObject.SetActive(false);
                m_Monsters.gameObject.SetActive(false);
                m_RegenGroups.gameObject.SetActive(true);
                break;

            // Same camera setup as FullCurMap, but the player icon is larger and regen groups stay
            // hidden.
            case EMinimpMode.SimpleCurMap:
                if (m_eMinimapMode == EMinimpMode.Short)
                {
                    m_SprIconPC.transform.localPosition = new Vector3(0f, 0f, 1.5f);
                    m_SprIconPC.transform.localScale = new Vector3(0.013f, 0.013f, 1);
                    m_Radar.SetActive(false);
                    m_CurCameraPos = m_MinimapCamera.transform.localPosition;
                    m_MinimapCamera.transform.localPosition = new Vector3(0f, 0f, -167f);
                    m_MinimapCamera.depth = 3;
                    m_MinimapCamera.farClipPlane = 168;
                    m_MinimapCamera.fieldOfView = 84.0f;
                    m_MinimapViewPortSet.topLeft = m_FullCurMapLeftTop;
                    m_MinimapViewPortSet.bottomRight = m_FullCurMapRightBottom;
                    m_MinimapViewPortSet.SetViewPort();
                }
                else
                {
                    m_MinimapCamera.gameObject.SetActive(true);
                    m_2DSprMap.gameObject.SetActive(true);
                }
                m_NPCs.gameObject.SetActive(false);
                m_Monsters.gameObject.SetActive(false);
                m_RegenGroups.gameObject.SetActive(false);
                break;

            case EMinimpMode.FullWorldMap:
                // Only the camera and sprite are hidden; unit icons and their dictionaries are
                // kept.
                m_MinimapCamera.gameObject.SetActive(false);
                m_2DSprMap.gameObject.SetActive(false);
                break;

            default:
                // An unknown mode logs and returns before m_eMinimapMode changes.
                Debug.LogError("Out of Range");
                return;
        }

        m_eMinimapMode = eMode;
    }

    /// <summary>
    /// Spawns a pooled icon, puts it under the group for its type and converts the position with
    /// ConvertUnitMapPos. Characters appear only in PvP, coloured blue for the team of Idx and red
    /// otherwise; monsters are red and NPCs yellow.
    /// </summary>
    public void AddUnit(EOBJECT_TYPE eType, CreateModelData unitModelData, ulong Idx = 0)
    {
        GameObject MinimapIcon = Global.PoolMgr.Spawn("MinimapIcon");
        MinimapIcon.SetActive(true);
        UISprite Sprite = MinimapIcon.GetComponent<UISprite>();
        float scale = 0.4f;
        switch (eType)
        {
            case EOBJECT_TYPE.OBJECT_CHARACTER:
                if (Global.PvpMgr.IsPvp == false)
                {
                    Global.PoolMgr.Despawn(MinimapIcon);
                    return;
                }
                MinimapIcon.transform.parent = m_Characters;
                // Pooled icons can keep an earlier scale, so scale is written only when X differs;
                // characters get Z 0.1, others 1.
                if (MinimapIcon.transform.localScale.x != scale)
                {
                    MinimapIcon.transform.localScale = new Vector3(scale, scale, 0.1f);
                }
                MinimapIcon.transform.localEulerAngles = Vector3.zero;
                MinimapIcon.transform.localPosition = ConvertUnitMapPos(unitModelData.m_Pos);
                if (Global.PvpMgr.IsTeamMember(Idx))
                {
                    Sprite.color = Color.blue;
                }
                else
                {
                    Sprite.color = Color.red;
                }
                // Keyed by the model data's m_Id, not by Idx, which only decides team colour.
                if (m_CharacterObjects.ContainsKey(unitModelData.m_Id))
                {
                    Debug.LogWarning("add id:" + unitModelData.m_Id);
                }
                else
                {
                    m_CharacterObjects.Add(unitModelData.m_Id, MinimapIcon.transform);
                }
                break;

            case EOBJECT_TYPE.OBJECT_MONSTER:
                MinimapIcon.transform.parent = m_Monsters;
                if (MinimapIcon.transform.localScale.x != scale)
                {
                    MinimapIcon.transform.localScale = new Vector3(scale, scale, 1.0f);
                }
                MinimapIcon.transform.localEulerAngles = Vector3.zero;
                MinimapIcon.transform.localPosition = ConvertUnitMapPos(unitModelData.m_Pos);
                Sprite.color = Color.red;
                if (m_MonsterObjects.ContainsKey(unitModelData.m_Id))
                {
                    Debug.LogWarning("add id:" + unitModelData.m_Id);
                }
                else
                {

                    m_MonsterObjects.Add(unitModelData.m_Id, MinimapIcon.transform);
                }
                break;

            case EOBJECT_TYPE.OBJECT_NPC:
                MinimapIcon.transform.parent = m_NPCs;
                if (MinimapIcon.transform.localScale.x != scale)
                {
                    MinimapIcon.transform.localScale = new Vector3(scale, scale, 1.0f);
                }
                MinimapIcon.transform.localEulerAngles = Vector3.zero;
                MinimapIcon.transform.localPosition = ConvertUnitMapPos(unitModelData.m_Pos);
                Sprite.color = Color.yellow;
                if (m_NPCObjects.ContainsKey(unitModelData.m_Id))
                {
                    Debug.LogWarning("add id:" + unitModelData.m_Id);
                }
                else
                {
                    m_NPCObjects.Add(unitModelData.m_Id, MinimapIcon.transform);
                }
                break;

            default:
                Debug.LogError("Out of Range");
                return;
        }
    }

    /// <summary>
    /// Despawns the icon and drops its entry; an unknown id or another type does nothing.
    /// </summary>
    public void RemoveUnit(EOBJECT_TYPE eType, uint id)
    {
        switch (eType)
        {
            case EOBJECT_TYPE.OBJECT_CHARACTER:
                Transform go;
                if (m_CharacterObjects.TryGetValue(id, out go))
                {
                    Global.PoolMgr.Despawn(go.gameObject);
                    m_CharacterObjects.Remove(id);
                }
                break;

            case EOBJECT_TYPE.OBJECT_MONSTER:
                if (m_MonsterObjects.TryGetValue(id, out go))
                {
                    Global.PoolMgr.Despawn(go.gameObject);
                    m_MonsterObjects.Remove(id);
                }
                break;

            case EOBJECT_TYPE.OBJECT_NPC:
                if (m_NPCObjects.ContainsKey(id))
                {
                    Global.PoolMgr.Despawn(m_NPCObjects[id].gameObject);
                    m_NPCObjects.Remove(id);
                }
                break;
        }
    }

    /// <summary>
    /// Moves only character and monster icons; NPC icons stay where AddUnit put them.
    /// </summary>
    public void UpdateUnitPos(EOBJECT_TYPE eType, uint id, Vector3 pos)
    {
        switch (eType)
        {
            case EOBJECT_TYPE.OBJECT_CHARACTER:
                Transform go;
                if (m_CharacterObjects.TryGetValue(id, out go))
                {
                    go.localPosition = ConvertUnitMapPos(pos);
                    // Character icons are rescaled on every move to match the mode: 1 in
                    // SimpleCurMap, 0.5 in any other mode.
                    if (m_eMinimapMode == EMinimpMode.SimpleCurMap)
                    {
                        if (go.localScale.x != 1.0f)
                        {
                            go.localScale = new Vector3(1, 1, 1);
                        }
                    }
                    else
                    {
                        if (go.localScale.x != 0.5f)
                        {
                            go.localScale = new Vector3(0.5f, 0.5f, 1);
                        }
                    }
                }
                break;

            case EOBJECT_TYPE.OBJECT_MONSTER:
                if (m_MonsterObjects.TryGetValue(id, out go))
                {
                    go.localPosition = ConvertUnitMapPos(pos);
                }
                break;
        }
    }

    public void UpdateCharacter() //更新小地图角色颜色
    {
        // Recolours by current team membership; characters that ObjectMgr no longer returns are
        // skipped and keep their colour.
        var e = m_CharacterObjects.GetEnumerator();
        while (e.MoveNext())
        {
            CBaseObject obj = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_CHARACTER, e.Current.Key);
            if (obj == null)
            {
                continue;
            }
            UISprite Sprite = e.Current.Value.GetComponent<UISprite>();
            if (Sprite != null)
            {
                if (Global.PvpMgr.IsTeamMember(obj.ObjectIdentity.m_Idx))
                {
                    Sprite.color = Color.blue;
                }
                else
                {
                    Sprite.color = Color.red;
                }
            }
        }
    }

    public void RemoveAllUnit()
    {
        // Each dictionary is despawned before it is cleared, because here it holds the only
        // reference to those pooled icons.
        var e1 = m_CharacterObjects.GetEnumerator();
        while (e1.MoveNext())
        {
            Global.PoolMgr.Despawn(e1.Current.Value.gameObject);
        }
        m_CharacterObjects.Clear();

        var e2 = m_NPCObjects.GetEnumerator();
        while (e2.MoveNext())
        {
            Global.PoolMgr.Despawn(e2.Current.Value.gameObject);
        }
        m_NPCObjects.Clear();

        var e3 = m_MonsterObjects.GetEnumerator();
        while (e3.MoveNext())
        {
            Global.PoolMgr.Despawn(e3.Current.Value.gameObject);
        }
        m_MonsterObjects.Clear();
    }

    /// <summary>
    /// Returns tracking icons and regen groups to the pool. It also resets the mouse flag and stops
    /// the click coroutine, so StartUpdateMousePos can start it again.
    /// </summary>
    public void RemoveLoactionTracking()
    {
        for (int i = 0; i < m_ListLoactionTracking.Count; i++)
        {
            Global.PoolMgr.Despawn(m_ListLoactionTracking[i]);
        }
        m_ListLoactionTracking.Clear();

        var e4 = m_dicRegenGroups.GetEnumerator();
        while (e4.MoveNext())
        {
            Global.PoolMgr.Despawn(e4.Current.Value);
        }
        m_dicRegenGroups.Clear();
        m_bUpdateInputMousePos = false;
        StopCoroutine("Co_UpdateInputMousePos");
    }

    public void StartUpdateMousePos()
    {
        if (m_bUpdateInputMousePos)
        {
            return;
        }
        m_bUpdateInputMousePos = true;
        StartCoroutine("Co_UpdateInputMousePos");
    }

    public ushort SelectObjectType { get { return m_SelectObjectType; } }
    public ushort SelectObjectId { get { return m_SelectObjectId; } }
    /// <summary>
    /// Only stores the pair for the SelectObjectType and SelectObjectId properties.
    /// </summary>
    public void SetSelectObject(ushort ObjectType, ushort ObjectId)
    {
        m_SelectObjectType = ObjectType;
        m_SelectObjectId = ObjectId;
    }

    /// <summary>
    /// Creates a regen-group collider once per RegenID, named after the id, with its sprite
    /// enabled. Every call then adds a tracking icon at (posX, 0, PosZ): red for monsters, green
    /// for NPCs.
    /// </summary>
    public void AddLoactionTracking(ushort ObjecType, ushort RegenID, float posX, float PosZ)
    {
        if (m_dicRegenGroups.ContainsKey(RegenID) == false)
        {
            GameObject RegenGroup = Global.PoolMgr.Spawn("RegenGroupCol");
            if (RegenGroup != null)
            {
                RegenGroup.name = string.Format("RegenGroup: {0}", RegenID);
                RegenGroup.transform.parent = m_RegenGroups;
                RegenGroup.transform.localScale = Vector3.one;
                CMinimapRegenGroup Script = RegenGroup.GetComponent<CMinimapRegenGroup>();
                Script.SetRegenGroup(RegenID);
                if (Script.m_Sprite.enabled == false)
                {
                    Script.m_Sprite.enabled = true;
                }
                m_dicRegenGroups.Add(RegenID, RegenGroup);
            }
            else
            {
                Debug.LogWarning("check Pool Spawn");
            }
        }

        Vector3 vector = new Vector3(0.4f, 0.4f, 1.0f);
        GameObject MinimapIcon = Global.PoolMgr.Spawn("MinimapIcon");
        if (MinimapIcon != null)
        {
            MinimapIcon.SetActive(true);
            MinimapIcon.transform.parent = m_LocationTracking;
            // Vector3 equality here is Unity's approximate comparison, so the scale is rewritten
            // only when it really differs.
            if (MinimapIcon.transform.localScale != vector)
            {
                MinimapIcon.transform.localScale = new Vector3(0.4f, 0.4f, 1.0f);
            }
            MinimapIcon.transform.localEulerAngles = Vector3.zero;
            MinimapIcon.transform.localPosition = ConvertUnitMapPos(new Vector3(posX, 0f, PosZ));
            UISprite Sprite = MinimapIcon.GetComponent<UISprite>();
            switch ((EOBJECT_TYPE)ObjecType)
            {
                case EOBJECT_TYPE.OBJECT_MONSTER:
                    Sprite.color = Color.red;
                    break;

                case EOBJECT_TYPE.OBJECT_NPC:
                    Sprite.color = Color.green;
                    break;

                // Other object types log and return before the icon is added to the tracking list.
                default:
                    Debug.LogError("Out of Range");
                    return;
            }
            m_ListLoactionTracking.Add(MinimapIcon);
        }
        else
        {
            Debug.LogWarning("check Pool Spawn");
        }
    }

    /// <summary>
    /// Sends OnStopBlink to every regen group; DontRequireReceiver avoids an error when an object
    /// has no handler for it.
    /// </summary>
    public void StopRegenGroupBlink()
    {
        var e = m_dicRegenGroups.GetEnumerator();
        while (e.MoveNext())
        {
            e.Current.Value.SendMessage("OnStopBlink", SendMessageOptions.DontRequireReceiver);
        }
    }
}
