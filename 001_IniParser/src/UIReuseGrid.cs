using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// List of any length shown through a few reused cells. It keeps the data list and makes, once, as
/// many cells from m_CellPrefab as fill the scroll view's clip height plus one line, m_LineCount
/// cells to a line, m_CellSize apart. The cells show the lines in view: on every scroll they move to
/// the place of the data now under them and get that data through UpdateData; the cells past the
/// end of the list are hidden. Data Index is its place in the list.
/// </summary>
public class UIReuseGrid : MonoBehaviour
{
	public GameObject			m_CellPrefab;
	public UIReuseScrollView	m_ReuseScrollView;
	public int					m_LineCount = 1;
	public Vector2				m_CellSize = new Vector2(100f, 100f);

	List<IReuseCellData>		m_DataList = new List<IReuseCellData>();
	UIReuseScrollViewCell[]		m_CellList = null;
	int[]						m_CellDataIndex = null;		// data shown by each cell, -1 for none
	float						m_Offset = 0f;				// how far the list is scrolled down
	bool						m_bDirty = false;			// the list changed since the cells got their data

	public List<IReuseCellData> DataList { get { return m_DataList; } }
	public UIReuseScrollViewCell[] CellListData { get { return m_CellList; } }
	public int MaxCellData { get { return m_DataList.Count; } }
	public int MaxCellList { get { return (m_CellList != null) ? m_CellList.Length : 0; } }

	float ViewHeight { get { return m_ReuseScrollView.panel.baseClipRegion.w; } }
	float MaxOffset
	{
		get
		{
			int Lines = (m_DataList.Count + m_LineCount - 1) / m_LineCount;
			return Mathf.Max(0f, Lines * m_CellSize.y - ViewHeight);
		}
	}

	public bool IsInit()
	{
		return m_CellList != null;
	}

	/// <summary>
	/// Makes the cells on the first call and scrolls back to the top. A List given replaces the
	/// data; null keeps it.
	/// </summary>
	public void InitData(List<IReuseCellData> List = null)
	{
		if (List != null)
			ChangeItem(List);

		if (m_ReuseScrollView == null)
			m_ReuseScrollView = GetComponentInParent<UIReuseScrollView>();
		m_ReuseScrollView.m_Grid = this;

		if (m_CellList == null)
		{
			int Count = (Mathf.CeilToInt(ViewHeight / m_CellSize.y) + 1) * m_LineCount;
			m_CellList = new UIReuseScrollViewCell[Count];
			m_CellDataIndex = new int[Count];
			for (int i = 0; i < Count; ++i)
			{
				m_CellList[i] = NGUITools.AddChild(gameObject, m_CellPrefab).GetComponent<UIReuseScrollViewCell>();
				m_CellList[i].gameObject.SetActive(false);
				m_CellDataIndex[i] = -1;
			}
		}

		m_Offset = 0f;
		m_bDirty = true;
	}

	public IReuseCellData GetCellData(int Index)
	{
		if (Index < 0 || Index >= m_DataList.Count)
			return null;
		return m_DataList[Index];
	}

	public void AddItem(IReuseCellData Data, bool bUpdate = true)
	{
		Data.Index = m_DataList.Count;
		m_DataList.Add(Data);
		Changed(bUpdate);
	}

	public void InsertItem(int Index, IReuseCellData Data, bool bUpdate = true)
	{
		m_DataList.Insert(Index, Data);
		SetIndex(Index);
		Changed(bUpdate);
	}

	public void RemoveItem(IReuseCellData Data, bool bUpdate = true)
	{
		int Index = m_DataList.IndexOf(Data);
		if (Index < 0)
			return;

		m_DataList.RemoveAt(Index);
		SetIndex(Index);
		Changed(bUpdate);
	}

	/// <summary>
	/// Shows a copy of List; the caller keeps its own list.
	/// </summary>
	public void ChangeItem(List<IReuseCellData> List)
	{
		m_DataList = new List<IReuseCellData>(List);
		SetIndex(0);
		m_bDirty = true;
	}

	public void ClearItem(bool bUpdate = true)
	{
		m_DataList.Clear();
		m_Offset = 0f;
		Changed(bUpdate);
	}

	/// <summary>
	/// Places every cell and hands each its data again.
	/// </summary>
	public void UpdateAllCellData()
	{
		m_bDirty = true;
		Reposition();
	}

	/// <summary>
	/// Hands the data at Index again to the cell showing it, if one does.
	/// </summary>
	public void UpdateCellData(int Index)
	{
		if (m_CellList == null)
			return;

		for (int i = 0; i < m_CellList.Length; ++i)
		{
			if (m_CellDataIndex[i] == Index)
				m_CellList[i].UpdateData(m_DataList[Index]);
		}
	}

	public void UpdateCellData(int Index, IReuseCellData Data)
	{
		Data.Index = Index;
		m_DataList[Index] = Data;
		UpdateCellData(Index);
	}

	/// <summary>
	/// Scrolls so that the line holding the data at Index is the first in view, as far as the
	/// list reaches.
	/// </summary>
	public void SetPostion(int Index)
	{
		m_Offset = (Index / m_LineCount) * m_CellSize.y;
		Reposition();
	}

	/// <summary>
	/// Scrolls to Amount of the way down, 0 the top and 1 the end.
	/// </summary>
	public void SetDragAmount(float Amount)
	{
		m_Offset = Amount * MaxOffset;
		Reposition();
	}

	public void Scroll(float Delta)
	{
		m_Offset += Delta;
		Reposition();
	}

	public void SendMessageFromCellList(string FunctionName)
	{
		if (m_CellList == null)
			return;

		for (int i = 0; i < m_CellList.Length; ++i)
			m_CellList[i].gameObject.SendMessage(FunctionName, SendMessageOptions.DontRequireReceiver);
	}

	void SetIndex(int From)
	{
		for (int i = From; i < m_DataList.Count; ++i)
			m_DataList[i].Index = i;
	}

	void Changed(bool bUpdate)
	{
		m_bDirty = true;
		if (bUpdate)
			Reposition();
	}

	void Reposition()
	{
		if (m_CellList == null)
			InitData();		// a list shown before its window made the cells

		m_Offset = Mathf.Clamp(m_Offset, 0f, MaxOffset);
		int First = (int)(m_Offset / m_CellSize.y) * m_LineCount;
		for (int i = 0; i < m_CellList.Length; ++i)
		{
			UIReuseScrollViewCell Cell = m_CellList[i];
			int Index = First + i;
			if (Index >= m_DataList.Count)
			{
				Cell.gameObject.SetActive(false);
				m_CellDataIndex[i] = -1;
				continue;
			}

			Cell.transform.localPosition = new Vector3((Index % m_LineCount) * m_CellSize.x, m_Offset - (Index / m_LineCount) * m_CellSize.y, 0f);
			Cell.gameObject.SetActive(true);
			if (m_bDirty || m_CellDataIndex[i] != Index)
			{
				m_CellDataIndex[i] = Index;
				Cell.Index = Index;
				Cell.UpdateData(m_DataList[Index]);
			}
		}
		m_bDirty = false;

		float Max = MaxOffset;
		m_ReuseScrollView.UpdateScrollBar((Max > 0f) ? m_Offset / Max : 0f);
	}
}
