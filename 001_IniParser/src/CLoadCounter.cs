/*
 * Plain holder of two load counts and one completion action.
 */
using System;

public class CLoadCounter
{
    public int CurLoadCnt = 0;
    public int LoadCntMax = 0;

    public Action Complete = null;
}
