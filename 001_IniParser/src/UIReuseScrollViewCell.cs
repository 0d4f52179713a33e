using UnityEngine;

/// <summary>
/// One reused row of a UIReuseGrid. The grid moves it to the place of the data it shows and hands
/// it that data through UpdateData; Index is the data's place in the grid's list.
/// </summary>
public abstract class UIReuseScrollViewCell : MonoBehaviour
{
	public virtual int Index { get; set; }

	public abstract void UpdateData(IReuseCellData CellData);
}
