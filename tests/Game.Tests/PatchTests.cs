/*
 * Checks the patch-list text format in two ways: parsed directly by SPatchFileData, and fetched as
 * a zip by a CPatch component that unpacks and parses it before it reports that patching has
 * ended. Both tests share one list template, and its inspection flag is filled in by
 * string.Format, so the same text yields an inspection list (1) and a normal one (0). The CPatch
 * test must run one frame before it overwrites the private list address, so that Start's own
 * address does not replace it afterwards.
 */
using System.IO;
using System.Reflection;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using Xunit;

public class PatchTests
{
	/// <summary>
	/// {0} is the only format slot. Each Patch List key is "flag:path" with the version after "=",
	/// and the assertions below read a leading 1 as a bundle and 0 as a plain file.
	/// </summary>
	const string List = "[Notice]\nInspection = {0}\nMsg = Back soon\nUrl = http://notice\nDownView = http://down\n"
		+ "[App Version]\nVer = 1.5\n[App URL]\n0 = apple\n1 = play\n[Patch Path]\nCur = Live\n"
		+ "[Connect Server]\n127.0.0.1:27100 = 0\n10.0.0.9:27200 = 1\n"
		+ "[Patch List]\n1:DataFile.unity3d = 3\n0:Sound/Bgm.unity3d = 7\n";

	[Fact]
	public void ParsesPlainPatchListLeavingOutBypassedServers()
	{
		SPatchFileData data = new SPatchFileData();
		data.Parse(string.Format(List, 1));

		Assert.True(data.m_Inspection);
		Assert.Equal("Back soon", data.m_InspectionMsg);
		Assert.Equal("http://down", data.m_DownViewUrl);
		Assert.Equal(1.5f, data.m_ServerAppVersion);
		Assert.Equal(new[] { "apple", "play" }, data.m_AppURL);
		Assert.Equal(ECONNECT_PATCH_SERVER_TYPE.Live, data.m_ConServerGameType);
		SConnectServerInfo server = Assert.Single(data.m_ConServerInfo);	// "= 1" marks a server to pass over
		Assert.Equal("127.0.0.1", server.Ip);
		Assert.Equal(27100, server.Port);
		// Entries keep file order, so index 0 is the DataFile line and index 1 is the Sound line.
		Assert.Equal(2, data.m_ListPatchFile.Count);
		Assert.True(data.m_ListPatchFile[0].IsBundle);
		Assert.False(data.m_ListPatchFile[1].IsBundle);
		Assert.Equal("Sound/Bgm.unity3d", data.m_ListPatchFile[1].FilePath);
		Assert.Equal(7, data.m_ListPatchFile[1].version);
	}

	[Fact]
	public void ConnectPatchUnzipsAndParsesTheZippedList()
	{
		string zip = Path.Combine(Directory.CreateTempSubdirectory().FullName, "PatchList.zip");
		using (ZipOutputStream z = new ZipOutputStream(File.Create(zip)))
		{
			// Inspection is 0 here, so the fetched list must parse as a normal, non-inspection
			// list.
			byte[] text = Encoding.UTF8.GetBytes(string.Format(List, 0));
			z.PutNextEntry(new ZipEntry("PatchList.txt"));
			z.Write(text, 0, text.Length);
		}
		Engine.Reset();
		GlobalValue.Loacle = ELOCALE.Korea;
		new GameObject("AssetBundleManager").AddComponent<CAssetBundleManager>();
		GlobalValue.ResurceLoadType = ERESOURCE_LOAD_TYPE.AssetBundleStreaming;
		Object.Instantiate(Resources.Load("Windows/WaitingWindow"));
		CPatch patch = new GameObject("PatchSystem").AddComponent<CPatch>();
		patch.m_PatchListZip = true;
		patch.m_AppVersion = 2f;
		// Stays null until the end delegate fires, so Assert.True fails both when patching never
		// ends and when it ends with false.
		bool? ended = null;
		patch.m_DelegateEndPatch = ok => ended = ok;
		Engine.RunFrame();		// Start builds the list's address; this test's list lies in a temporary folder
		typeof(CPatch).GetField("m_URLPatchListFile", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(patch, "file://" + zip);

		patch.ConnectPatch();
		// The list is a local file, so three frames give the fetch, unzip and parse room to
		// finish.
		for (int i = 0; i < 3; i++) Engine.RunFrame();
		Assert.True(ended);
		Assert.False(patch.m_PatchFileData.m_Inspection);
		Assert.Equal(1.5f, patch.m_PatchFileData.m_ServerAppVersion);
		Assert.Equal(27100, Assert.Single(patch.m_PatchFileData.m_ConServerInfo).Port);
		Assert.Equal(2, patch.m_PatchFileData.m_ListPatchFile.Count);
	}
}
