using System.IO;

namespace Util {

/// <summary>
/// Files the game writes for itself (options, block list, guide and event flags) live in the
/// application's persistent data folder.
/// </summary>
public class CFilePath
{
	public static string GetApplicationPathForFile(string FileName)
	{
		return Path.Combine(UnityEngine.Application.persistentDataPath, FileName);
	}
}

}
