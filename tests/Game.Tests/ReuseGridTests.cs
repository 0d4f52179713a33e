/*
 * Builds a guild-history window by hand (a cell prefab with two labels, a clipping panel, a reuse
 * scroll view and a grid) and checks that UIReuseGrid keeps only as many cell objects as the view
 * needs while the data grows. Rows go in through AddHistoryList and SetPostion scrolls. The test
 * then reads each cell's shown text and its Index.
 */
using PacketDataDef;
using UnityEngine;
using Xunit;

public class ReuseGridTests
{
	/// <summary>
	/// A hidden cell yields null, so one array comparison checks both the shown text and which
	/// slots are hidden.
	/// </summary>
	static string Shown(UIReuseScrollViewCell cell) { return cell.gameObject.activeSelf ? ((CGuildHistoryCell)cell).m_TimeLabel.text : null; }

	[Fact]
	public void GuildHistoryListShowsItsRowsThroughFewReusedCells()
	{
		Engine.Reset();
		CGuildHistoryCell cell = new GameObject("Cell").AddComponent<CGuildHistoryCell>();
		cell.m_TimeLabel = new GameObject("Time").AddComponent<UILabel>();
		cell.m_TimeLabel.transform.parent = cell.transform;
		cell.m_HistoryLabel = new GameObject("Text").AddComponent<UILabel>();
		cell.m_HistoryLabel.transform.parent = cell.transform;

		GameObject window = new GameObject("GuildHistoryWindow");
		window.SetActive(false);
		CGuildHistoryWindow history = window.AddComponent<CGuildHistoryWindow>();
		GameObject view = new GameObject("View");
		view.transform.parent = window.transform;
		view.AddComponent<UIPanel>();		// clips 200 high
		view.AddComponent<UIReuseScrollView>();
		history.m_Grid = new GameObject("Grid").AddComponent<UIReuseGrid>();	// cells 100 high
		history.m_Grid.transform.parent = view.transform;
		history.m_Grid.m_CellPrefab = cell.gameObject;
		history.Initialization();		// as the window manager does before it shows a window

		for (int i = 0; i < 5; i++) history.AddHistoryList(new GUILD_HISTORY { strDate = "day " + i, CharName = "" });
		UIReuseScrollViewCell[] cells = history.m_Grid.CellListData;
		// A 200-high view over 100-high cells gives three cells for five rows (two visible plus
		// one spare), showing rows 0 to 2.
		Assert.Equal(new[] { "day 0", "day 1", "day 2" }, System.Array.ConvertAll(cells, Shown));
		// GetCellData still reaches row 4 when no cell shows it, so row data is kept apart from
		// the cell objects.
		Assert.Equal(4, history.m_Grid.GetCellData(4).Index);

		history.m_Grid.SetPostion(2);
		Assert.Equal(new[] { "day 2", "day 3", "day 4" }, System.Array.ConvertAll(cells, Shown));
		Assert.Equal(new[] { 2, 3, 4 }, System.Array.ConvertAll(cells, c => c.Index));
		history.m_Grid.SetPostion(4);		// no further than the end: the last two rows fill the view, the spare cell hides
		Assert.Equal(new[] { "day 3", "day 4", null }, System.Array.ConvertAll(cells, Shown));
		// Clear hides every cell, but the grid's cell array still holds the same three objects.
		history.Clear();
		Assert.Equal(new string[] { null, null, null }, System.Array.ConvertAll(cells, Shown));
	}
}
