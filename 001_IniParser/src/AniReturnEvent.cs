/// <summary>
/// Called when an animation reaches its return point (or is cancelled), with the same arguments as
/// AniEndEvent.
/// </summary>
public delegate void AniReturnEvent(uint AninationID, string AnimationName, EAniEventType EventType);
