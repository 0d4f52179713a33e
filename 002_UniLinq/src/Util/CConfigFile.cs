using System.IO;
using System.Text;

namespace Util {

/// <summary>
/// One small text value kept in a file of its own under the application path.
/// </summary>
public class CConfigFile
{
	private string m_FilePath;

	public CConfigFile(string FileName)
	{
		m_FilePath = CFilePath.GetApplicationPathForFile(FileName);
	}

	/// <summary>
	/// Null when the file does not exist.
	/// </summary>
	public string ReadStringFromFile()
	{
		if (!File.Exists(m_FilePath))
			return null;

		return File.ReadAllText(m_FilePath, Encoding.UTF8);
	}

	public void WriteStringToFile(string Text)
	{
		File.WriteAllText(m_FilePath, Text, Encoding.UTF8);
	}

	public void DeleteFile()
	{
		File.Delete(m_FilePath);
	}
}

}
