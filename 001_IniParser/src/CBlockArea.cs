/*
 * Builds a mask around a target UI widget. Four block widgets are sized and placed to cover
 * everything to the left, right, top and bottom of the target's bounds, leaving its area open,
 * with an optional black screen behind them. CalcInBoxCorners instead covers only the target with
 * the left widget and hides the other three, which stay hidden until ClearCalcInBoxSetting is
 * called. The class can also hold one clone of a game object, placed on its layer and over a
 * target, and each new clone replaces the previous one.
 */
using UnityEngine;

public class CBlockArea : MonoBehaviour
{
    public UIWidget m_Left;
    public UIWidget m_Top;
    public UIWidget m_Right;
    public UIWidget m_Bottom;
    public BoxCollider m_BlockAll;
    public GameObject m_BlackScreen;
    public GameObject m_Block4;

    /// <summary>
    /// Holds at most one clone; each SetCopy call destroys the previous clone first.
    /// </summary>
    GameObject m_CopyGameObject;

    /// <summary>
    /// Half the black screen's size in local units, cached on first use; 0 means it has not been
    /// measured yet.
    /// </summary>
    float ScreenHalfWidth;
    float ScreenHalfHeight;

    public UIWidget m_TargetWidget;

    [System.Reflection.Obfuscation(Exclude = true)]
    void Awake()
    {
        ScreenHalfWidth = 0;
        ScreenHalfHeight = 0;
    }
    
    [System.Reflection.Obfuscation(Exclude = true)]
    void OnDestroy()
    {
        if(m_BlackScreen != null)
        {
            Destroy(m_BlackScreen);
            m_BlackScreen = null;
        }
    }

    [ContextMenu("CalcAreaBlock")]
    void CalcAreaBlock()
    {
        CalcBoxCorners(m_TargetWidget, true);
    }

    public void SetBlockAll(bool enable)
    {
        // The full-area collider and the four-block group are exclusive: enabling one hides the
        // other.
        m_BlockAll.enabled = enable;
        m_Block4.SetActive(!enable);
    }

    public void CalcBoxCorners(UIWidget target, bool BlackScreen)
    {
        if (BlackScreen != m_BlackScreen.activeSelf)
        {
            m_BlackScreen.SetActive(BlackScreen);
        }

        // Measured once from the black screen widget; later calls reuse the cached values.
        if(ScreenHalfWidth == 0)
        {
            Bounds bounds = m_BlackScreen.GetComponent<UIWidget>().CalculateBounds(transform);
            ScreenHalfWidth = bounds.size.x * 0.5f;
            ScreenHalfHeight = bounds.size.y * 0.5f;
        }

        // Example with a half size of 640 by 360 and target bounds x -100..100, y -50..50: left is
        // 540 by 100 at (-370, 0), right is 540 by 100 at (370, 0), top is 1280 by 310 at (0, 205)
        // and bottom is 1280 by 310 at (0, -205).
        Bounds boxBounds = target.CalculateBounds(transform);

        float xMin = boxBounds.min.x;
        float xMax = boxBounds.max.x;
        float yMax = boxBounds.max.y;
        float yMin = boxBounds.min.y;


        // 좌측 패널
        float from = -ScreenHalfWidth;
        float fromR = yMax;

        float to = xMin;
        float toR = yMin;

        // Each panel's center is its start edge plus or minus half its size, rounded to whole
        // units.
        int width = Mathf.RoundToInt(Mathf.Abs(to - from));
        int height = Mathf.RoundToInt(Mathf.Abs(toR - fromR));

        float averageX = width * 0.5f;
        float averageR = height * 0.5f;

        float ResultX = Mathf.Round(from + averageX);    
        float ResultR = Mathf.Round(fromR - averageR);

        Vector3 TargetPosition = new Vector3(ResultX, ResultR, 0);

        m_Left.transform.localPosition = TargetPosition;
        m_Left.width = width;
        m_Left.height = height;


        // 오른 패널
        from = xMax;
        to = ScreenHalfWidth;

        width = Mathf.RoundToInt(Mathf.Abs(to - from));
        averageX = Mathf.RoundToInt(width * 0.5f);
        ResultX = Mathf.Round(from + averageX);


        TargetPosition = new Vector3(ResultX, ResultR, 0);

        m_Right.transform.localPosition = TargetPosition;
        m_Right.width = width;
        m_Right.height = height;


        // 상단 패널

        fromR = ScreenHalfHeight;
        toR = yMax;
        // Top and bottom span the full screen width, so the side panels only need to cover the
        // target's height.
        width = Mathf.RoundToInt(ScreenHalfWidth * 2);
        height = Mathf.RoundToInt(Mathf.Abs(toR - fromR));
        averageR = height * 0.5f;

        ResultX = 0;
        ResultR = Mathf.Round(fromR - averageR);

        TargetPosition = new Vector3(ResultX, ResultR, 0);

        m_Top.transform.localPosition = TargetPosition;
        m_Top.width = width;
        m_Top.height = height;


        // 하단

        fromR = yMin;
        toR = -ScreenHalfHeight;

        height = Mathf.RoundToInt(Mathf.Abs(toR - fromR));
        averageR = Mathf.RoundToInt(height * 0.5f);

        ResultX = 0;
        ResultR = Mathf.Round(fromR - averageR);

        TargetPosition = new Vector3(ResultX, ResultR, 0);

        m_Bottom.transform.localPosition = TargetPosition;
        m_Bottom.width = width;
        m_Bottom.height = height;
    }

    /// <summary>
    /// CalcBoxCorners에 포함되지만 큰영역 제한을 받기때문에
    /// 큰영역보다 적어도 덮을 수 있는 블럭영역을 계산하여 주변에 블럭되도록한다.
    /// 이 함수는 터치영역보다 작아도 되는 블럭 프로세스
    /// </summary>
    public void CalcInBoxCorners(UIWidget target, bool BlackScreen)
    {
        if (BlackScreen != m_BlackScreen.activeSelf)
        {
            m_BlackScreen.SetActive(BlackScreen);
        }
        
        Bounds boxBounds = target.CalculateBounds(transform);

        // The left widget takes the target's own size and center, so it covers the target instead
        // of surrounding it.
        m_Left.width = Mathf.RoundToInt(boxBounds.size.x);
        m_Left.height = Mathf.RoundToInt(boxBounds.size.y);

        m_Left.transform.localPosition = boxBounds.center;

        // CalcBoxCorners does not reactivate these widgets, so ClearCalcInBoxSetting must run
        // before it is used again.
        m_Right.gameObject.SetActive(false);
        m_Bottom.gameObject.SetActive(false);
        m_Top.gameObject.SetActive(false);
    }

    public void ClearCalcInBoxSetting()
    {
        m_Right.gameObject.SetActive(true);
        m_Bottom.gameObject.SetActive(true);
        m_Top.gameObject.SetActive(true);
    }

    public void SetCopyGameObject(GameObject go, UIWidget targetPos)
    {
        DestroyCopyGameObject();
        m_CopyGameObject = Instantiate(go) as GameObject;
        // Parenting under this transform and copying the layer below makes the clone render with
        // this mask's UI.
        m_CopyGameObject.transform.parent = transform;

        // The clone is centered on the target's bounds, measured in this object's local space.
        Vector3 localCenter = targetPos.CalculateBounds(transform).center;
        m_CopyGameObject.transform.localPosition = localCenter;

        m_CopyGameObject.transform.localScale = Vector3.one;
        m_CopyGameObject.layer = gameObject.layer;

        NGUITools.SetChildLayer(m_CopyGameObject.transform, gameObject.layer);
    }

    public GameObject SetCopyGameObjectOverLay(GameObject go)
    {
        DestroyCopyGameObject();
        m_CopyGameObject = Instantiate(go) as GameObject;
        m_CopyGameObject.transform.parent = transform;
        m_CopyGameObject.transform.localScale = Vector3.one;
        m_CopyGameObject.layer = gameObject.layer;

        NGUITools.SetChildLayer(m_CopyGameObject.transform, gameObject.layer);

        // Moves the clone over the source object's on-screen position before it is returned to the
        // caller.
        NGUIMath.OverlayPosition(m_CopyGameObject.transform, go.transform);

        return m_CopyGameObject;
    }

    public void DestroyCopyGameObject()
    {
        if (m_CopyGameObject != null)
        {
            Destroy(m_CopyGameObject);
            m_CopyGameObject = null;
        }
    }
}
