/*
 * Pairs a Vector3 position with a CNaviCell in one value-type record.
 */
using UnityEngine;

namespace Navigation
{	
	public struct _Position
	{
		public Vector3 Position;
		public CNaviCell pCell;
	}	
}
