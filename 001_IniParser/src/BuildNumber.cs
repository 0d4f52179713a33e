/// <summary>
/// Exposes the build number as one static, writable uint.
/// </summary>
public class BuildNumber
{
	public static uint Version = 17884;
}
