/*
 * Keeps a HUD element over a 3D model each frame. It projects a point above the model through the
 * main camera and shows or hides its children, depending on whether that point lands inside the
 * view and outside the minimap. It then moves itself to the matching point of the 2D UI camera.
 * SetTarget must be called before Start, because a missing target disables the component; Reset
 * clears the target and hides the children.
 */
using UnityEngine;
using System.Reflection;

[ObfuscationAttribute(Exclude = true, ApplyToMembers = true)]
public class HUDFollowTarget : MonoBehaviour
{
    public float fHeight = 0;
    private CBaseModelControl   target;
    private Transform           mTrans;
    private bool                mIsVisible;
    private bool                mStartVisible;

    void Awake() { mTrans = transform; }

    void Start()
    {
        if (target == null)
        {
            Debug.LogError("Expected to have 'target' set to a valid transform", this);
            // Turning the component off stops Update, so a target set later has no effect until
            // the component is enabled again.
            enabled = false;
        } 
    }

    public void Reset() 
    { 
        target          = null; 
        SetVisible(false);
        // Clearing this makes the first Update with a target apply visibility, even when it
        // matches mIsVisible.
        mStartVisible   = false;
    }

    public void SetTarget(CBaseModelControl baseModelCtrl)
    {
        target = baseModelCtrl;
    }

    void SetVisible(bool val)
    {
        mIsVisible = val;

        // Only the children are toggled; this object stays active, so Update keeps running.
        for (int i = 0, imax = mTrans.childCount; i < imax; ++i)
        {
            NGUITools.SetActive(mTrans.GetChild(i).gameObject, val, false);
        }
    }
    
    void Update()
    {
        if (target == null)
        {
            return;
        }
        Camera targetCamera = Camera.main;
        if (targetCamera != null  && Global.WindowMgr.Win_Root.m_UICamera != null)
        {
            float faltHeight = 0;
            if(target.BaseObject != null)
            {
                // In the transformed state the height scales with the object's radius and fHeight
                // is ignored. Otherwise fHeight is added, so ModelHeight 2 and fHeight 0.5 place
                // the point 2.5 units above the model transform's position.
                if (target.BaseObject.ObjectState.IsTransform)
                {
                    faltHeight = target.ModelHeight * target.BaseObject.ObjectRadius();
                }
                else
                {
                    faltHeight = target.ModelHeight + fHeight; 
                }
            }
            else
            {
                faltHeight = target.ModelHeight + fHeight; 
            }
               
            Vector3 pos = target.ModelTransform.position;
            pos.y += faltHeight;
            Vector3 worldToViewportPos       = targetCamera.WorldToViewportPoint(pos);
            // Viewport coordinates run from 0 to 1 across the screen, and for a perspective camera
            // z must be positive, which means the point is in front of the camera.
            bool bCanCameraSee               = (targetCamera.orthographic || worldToViewportPos.z > 0f)
                                                && (worldToViewportPos.x > 0 && worldToViewportPos.x < 1f)
                                                && (worldToViewportPos.y > 0 && worldToViewportPos.y < 1f);
            if (Global.MiniMap.m_MinimapCamera != null)
            {
                // The minimap camera's rect is in the same viewport units, so a label that would
                // lie over the minimap is hidden.
                if (Global.MiniMap.m_MinimapCamera.rect.Contains(worldToViewportPos))
                {
                    bCanCameraSee = false;
                }
            }

            if (!mStartVisible)
            {
                SetVisible(bCanCameraSee);
                mStartVisible = true;
            }
            else if (mIsVisible != bCanCameraSee)
            {
                SetVisible(bCanCameraSee);
            }

            if (bCanCameraSee)
            {
                transform.position  = Global.WindowMgr.Win_Root.m_UICamera2D.ViewportToWorldPoint(worldToViewportPos);
                worldToViewportPos  = mTrans.localPosition;
                // Flooring the local position keeps the label on whole-unit coordinates: 12.7
                // becomes 12 and -3.2 becomes -4.
                worldToViewportPos.x        = Mathf.FloorToInt(worldToViewportPos.x);
                worldToViewportPos.y        = Mathf.FloorToInt(worldToViewportPos.y);
                worldToViewportPos.z        = 0;
                mTrans.localPosition        = worldToViewportPos;
            }
        }
    }
}
