/*
 * Loads a small portal graph into the shared Global data and asks a fresh CFieldManager for
 * routes. The rows are removed again in finally, so later tests see only the game's own tables.
 */
using System.Linq;
using Xunit;

public class FieldPathTests
{
	/// <summary>
	/// NpcId is the sum of both ends, so 9001 to 9002 carries 18003 and 9002 to 9003 carries 18005;
	/// that makes each hop in the result easy to identify.
	/// </summary>
	static SFieldPortalDEF Portal(ushort from, ushort to) { return new SFieldPortalDEF { SourceFieldId = from, DestinationFieldId = to, NpcId = (ushort)(from + to) }; }

	[Fact]
	public void ShortestPathTakesTheFewestPortalsAndNoneLeadsBackAgainstThem()
	{
		// Field numbers of their own, so that the tables the game loaded stay apart.
		Global.DataMgr.LoadFieldPortalDef(DataTests.Table(Portal(9001, 9004), Portal(9004, 9005), Portal(9005, 9003), Portal(9001, 9002), Portal(9002, 9003)));
		try
		{
			CFieldManager fields = new CFieldManager();
			fields.Init();
			// Two routes reach 9003: three portals through 9004 and 9005, or two through 9002. The
			// two-portal route is the one expected.
			Assert.Equal(new[] { (9001, 9002, 18003), (9002, 9003, 18005) },
				fields.ShortestPathBetween(9001, 9003).Select(p => ((int)p.SourceFieldId, (int)p.DestinationFieldId, (int)p.NpcId)));
			Assert.Null(fields.ShortestPathBetween(9003, 9001));
		}
		finally
		{
			// Rows are removed by their source field, so 9003, which starts no portal, is not in
			// the list.
			foreach (ushort id in new ushort[] { 9001, 9002, 9004, 9005 }) Global.DataMgr.GetFieldPortalDef().Remove(id);
		}
	}
}
