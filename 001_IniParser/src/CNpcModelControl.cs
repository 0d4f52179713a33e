/*
 * Controls an NPC model: after base initialization it notifies the base object. Its movement
 * callbacks only call the base class.
 */
using UnityEngine;

public class CNpcModelControl : CBaseModelControl
{
    public CNpcModelControl() { }

    public override void Init(ref CreateModelData ModelData, bool IgnoreModelLoadCnt)
    {
        base.Init(ref ModelData, IgnoreModelLoadCnt);

        if (m_BaseObject != null)
        {
            m_BaseObject.CreateModelComplete();
        }
    }

    public override void MoveStartCallBack()
    {
        base.MoveStartCallBack();
    }

    public override void MoveEndCallBack()
    {
        base.MoveEndCallBack();
    }
}
