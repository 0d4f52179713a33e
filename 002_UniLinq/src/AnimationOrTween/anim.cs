/*
 * Direction and DisableCondition share a sign rule: -1 is reverse, 1 forward, 0 neither.
 */
using UnityEngine;

namespace AnimationOrTween{
public enum Direction { Reverse = -1, Toggle = 0, Forward = 1, }
public enum EnableCondition { DoNothing = 0, EnableThenPlay = 1, IgnoreDisabledState = 2, }
public enum DisableCondition { DisableAfterReverse = -1, DoNotDisable = 0, DisableAfterForward = 1, }
}
