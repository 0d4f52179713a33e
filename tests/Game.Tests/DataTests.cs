/*
 * Packs rows into the binary form the data files hold and feeds them to CDataManager's loaders. It
 * then checks that a lookup by id gives each row back field by field, and gives null for an id
 * that no row has.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

public class DataTests
{
	// A binary table as the data files hold it: the marshalled records back to back.
	internal static BinaryReader Table<T>(params T[] rows) where T : struct
	{
		// One row's marshalled size fixes the layout. With size S, row i lands at bytes i*S up to
		// i*S+S-1, so two rows fill 2S bytes.
		int size = Marshal.SizeOf<T>();
		byte[] bytes = new byte[size * rows.Length];
		// A single unmanaged buffer the size of one row is reused for every row, and it is freed
		// once all rows are copied.
		IntPtr p = Marshal.AllocHGlobal(size);
		for (int i = 0; i < rows.Length; i++)
		{
			Marshal.StructureToPtr(rows[i], p, false);
			Marshal.Copy(p, bytes, i * size, size);
		}
		Marshal.FreeHGlobal(p);
		return new BinaryReader(new MemoryStream(bytes));
	}

	[Fact]
	public void FieldTableLoadsThroughItsLoaderWithTextAndNumbersInPlace()
	{
		CDataManager dm = new CDataManager();
		dm.LoadFieldDef(Table(
			new SFieldDEF { Id = 1, NameId = 70001, Type = 2, GridSize = 4, SceneName = "Login", FileName = "login.map", CameraFar = 35f, Fog = 1 },
			new SFieldDEF { Id = 1000, NameId = 70002, SceneName = "Town", MinMapName = "town_mini", RegenFileName = "town.regen", LightColorB = 0.5f, Preload = 1 }));

		SFieldDEF login = dm.GetFieldDef(1).Value, town = dm.GetFieldDef(1000).Value;
		Assert.Equal((70001u, (ushort)2, (ushort)4, "Login", "login.map", 35f, (byte)1), (login.NameId, login.Type, login.GridSize, login.SceneName, login.FileName, login.CameraFar, login.Fog));
		Assert.Equal(("town_mini", "town.regen", 0.5f, (byte)0, (byte)1), (town.MinMapName, town.RegenFileName, town.LightColorB, town.Fog, town.Preload));
		// No row has id 2, so the lookup gives null rather than a default row.
		Assert.Null(dm.GetFieldDef(2));
	}

	[Fact]
	public void AchievementTableLoadsThroughItsLoaderAndAnswersByIdAndAttrib()
	{
		CDataManager dm = new CDataManager();
		dm.LoadAchieveDef(Table(
			new SAchieveDEF { Id = 1, Type = 3, ProcessId = 10, Value = 5, NameId = 501 },
			new SAchieveDEF { Id = 2, Type = 3, ProcessId = 11, Value = 20, NameId = 502, Attrib = 1 }));

		SAchieveDEF second = dm.GetAchieveDef(2).Value;
		Assert.Equal(((ushort)11, 20, 502u, 1u), (second.ProcessId, second.Value, second.NameId, second.Attrib));
		// Both rows have Type 3, yet GetAchieveData(3) gives back only Id 1.
		Assert.Equal(new ushort[] { 1 }, dm.GetAchieveData(3).ConvertAll(a => a.Id));
		Assert.Null(dm.GetAchieveDef(3));
	}
}
