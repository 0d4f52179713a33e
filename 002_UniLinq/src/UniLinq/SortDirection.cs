/*
 * Internal sort order; Ascending is 0, so it is the default value.
 */
namespace UniLinq {
    internal enum SortDirection
	{
		Ascending,
		Descending
	}
}
