// 안티에일리어싱 방식
public enum AAMode
{
	/// <summary>
	/// Values run 0 through 6 with no gaps or duplicates.
	/// </summary>
	FXAA2 = 0,
	FXAA3Console = 1,
	FXAA1PresetA = 2,
	FXAA1PresetB = 3,
	NFAA = 4,
	SSAA = 5,
	DLAA = 6,
}
