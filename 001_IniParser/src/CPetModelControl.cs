/*
 * Controls a pet model. After base initialization it loops Idle unless m_bMovement is set, then
 * notifies the base object that the model is created. Movement start and end switch between
 * looping Run and Idle.
 */
using UnityEngine;

public class CPetModelControl : CBaseModelControl
{
    public CPetModelControl() { }

    public override void Init(ref CreateModelData ModelData, bool IgnoreModelLoadCnt)
    {
        base.Init(ref ModelData, IgnoreModelLoadCnt);

        if (!m_bMovement)
            m_AniContorl.CrossFade(m_AniContorl[EAnimationType.Idle], WrapMode.Loop);

        if (m_BaseObject != null)
        {
            m_BaseObject.CreateModelComplete();
        }
    }

    public override void MoveStartCallBack()
    {
        base.MoveStartCallBack();
        m_AniContorl.CrossFade(m_AniContorl[EAnimationType.Run], WrapMode.Loop);
    }

    public override void MoveEndCallBack()
    {
        base.MoveEndCallBack();
        m_AniContorl.CrossFade(m_AniContorl[EAnimationType.Idle], WrapMode.Loop);
    }
}
