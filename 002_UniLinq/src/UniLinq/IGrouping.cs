/*
 * Distinct from System.Linq's IGrouping, so the two are not interchangeable.
 */
namespace UniLinq
{
	public interface IGrouping<TKey, TElement> : System.Collections.IEnumerable, System.Collections.Generic.IEnumerable<TElement>
	{
		TKey Key { get; }
	}
}
