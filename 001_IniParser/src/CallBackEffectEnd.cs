/// <summary>
/// Called when an effect ends, with the value given to CEffect.SetEffectEndCallBack.
/// </summary>
public delegate void CallBackEffectEnd(object CallBackRtn);
