/*
 * Turns mouse and on-screen joystick input into game queries: whether input is paused, whether the
 * pointer is over UI, where the joystick sits, and what the cursor points at in the world. The
 * constructor fixes two layer masks, one for monsters, NPCs and units and one for terrain. The ray
 * and sphere casts from the main camera read these masks when picking a model or a ground point.
 */
using UnityEngine;

public class CInputManager
{
    /// <summary>
    /// Assigned from outside. The joystick position getters below read it without a null check, so
    /// it must be set before they are called; IsJsoystick is the only member that tolerates null.
    /// </summary>
    public UIJoystick m_UIJoystick;
    private int m_LayerMask = 0;
    private int m_LayerMaskMove;

    bool m_InputStop = false;

    /// <summary>
    /// Model picks only hit the combined monster, NPC and unit layers, and ground picks only hit
    /// terrain, so a click can test for a target and for a destination separately.
    /// </summary>
    public CInputManager()
    {
        m_LayerMask = 0;
        m_LayerMask |= GlobalValue.MaskMonster | GlobalValue.MaskNpc | GlobalValue.MaskUnit;

        m_LayerMaskMove = GlobalValue.MaskTerrain;
    }

    public bool IsInputStop
    {
        get { return m_InputStop; }
    }

    /// <summary>
    /// Keeps this flag and the window manager's flag in step, so change the stop state through this
    /// method rather than the field.
    /// </summary>
    public void SetInputStop(bool bStop)
    {
        m_InputStop = bStop;
        Global.WindowMgr.SetInputStop(bStop);
    }

    public bool IsUIHover()
    {
        if (UICamera.isOverUI)
            return true;

        return false;
    }

    public bool IsJsoystick()
    {
        if (m_UIJoystick == null)
            return false;

        if (m_UIJoystick.mPressed)
            return true;

        return false;
    }

    public float GetUIJoystickX()
    {
        return m_UIJoystick.position.x;
    }

    public float GetUIJoystickY()
    {
        return m_UIJoystick.position.y;
    }

    public Vector2 GetUIJoystickPos()
    {
        return m_UIJoystick.position;
    }

    public Vector3 GetMouseScreenPos()
    {
        return Input.mousePosition;
    }

    public Vector3 GetMouseWorldPos()
    {
        // Input.mousePosition has a z of 0, so the result lies at zero depth from the camera, not
        // on the ground. GetMousePickPos gives a ground point.
        Vector3 v = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        return v;
    }

    //不带模型判定
    public bool GetMousePickPos(ref Vector3 OutPos)
    {
        if (Camera.main == null)
            return false;

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        // Casts up to 1000 units against terrain only. On a miss OutPos is left unchanged and
        // false is returned. Unlike the model picks, this cast runs even while the pointer is over
        // UI.
        if(Physics.Raycast(ray, out hit, 1000.0f, m_LayerMaskMove))
        {
            OutPos = hit.point;
            return true;
        }

        return false;               
    }

    public CBaseModelControl GetMousePickObjectModel()
    {
        if (Camera.main == null)
            return null;

        // Returns null while the pointer is over UI, so a click on a window does not also select a
        // world object.
        if (IsUIHover())
            return null;

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);       

        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 1000.0f, m_LayerMask))
        {
            GameObject obj = hit.transform.gameObject;
            if (obj != null)
            {
                // Only the object from hit.transform is searched for the component, so a hit on an
                // object without it yields null.
                CBaseModelControl pModel = obj.GetComponent<CBaseModelControl>();
                if (pModel != null)
                {
                    return pModel;
                }
            }
        }

        return null;
    }

    public CBaseModelControl GetMouseSphereCastPickObjectModel()
    {
        if (Camera.main == null)
            return null;

        if (IsUIHover())
            return null;

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        RaycastHit hit;
        // A sphere of radius 2 instead of a thin ray makes small targets easier to pick. Like
        // Unity's SphereCast in general, it misses colliders the sphere already overlaps at the
        // ray origin.
        if (Physics.SphereCast(ray, 2.0f, out hit, 1000.0f, m_LayerMask))
        {
            GameObject obj = hit.transform.gameObject;
            if (obj != null)
            {
                CBaseModelControl pModel = obj.GetComponent<CBaseModelControl>();
                if (pModel != null)
                {
                    return pModel;
                }
            }
        }

        return null;
    }
}
