/*
 * Holds one float per ESTATUS_TYPE value, indexed by the enum's byte value. Reading ESTATUS_MAX
 * returns 0, and writing to it is ignored.
 */
using System;

public class CBaseObjectStatusEx
{
    public float[] m_Status = new float[(byte)ESTATUS_TYPE.ESTATUS_MAX];   //기본능력치, 상태이상, 타로카드, 성좌, 아템, 보석 적용된 능력치

    public float GetStatus(ESTATUS_TYPE Type)
    {
        if(Type == ESTATUS_TYPE.ESTATUS_MAX)
            return 0.0f;

        return m_Status[(byte)Type];
    }

    public void SetStatus(ESTATUS_TYPE Type, float Value)
    {
        if(Type == ESTATUS_TYPE.ESTATUS_MAX)
            return;

        m_Status[(byte)Type] = Value;
    }
}
