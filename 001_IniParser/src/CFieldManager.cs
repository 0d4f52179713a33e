/*
 * Builds a graph whose nodes are field ids and whose edges are field portal definitions. It then
 * asks Dijkstra.Engine for the route between two fields and returns the portals along it, in the
 * order the engine yields them.
 */
using System.Collections.Generic;

public class CFieldManager {
    List<Dijkstra.Path> m_FieldPathList = new List<Dijkstra.Path>();

    public CFieldManager()
    {
    }

    public void Init()
    {
        var PortalDefList = Global.DataMgr.GetFieldPortalDef();

        Dictionary<ushort, List<SFieldPortalDEF>>.Enumerator etor = PortalDefList.GetEnumerator();

        while (etor.MoveNext())
        {
            var List = etor.Current.Value;
            for( int i = 0; i < List.Count; i++ )
            {
                var FieldPortalDef = List[i];
                // Every edge costs 1, so the shortest route is the one with the fewest portal
                // hops; the definition rides along in Data so ShortestPathBetween can cast it
                // back.
                m_FieldPathList.Add(new Dijkstra.Path() { Source = FieldPortalDef.SourceFieldId, Destination = FieldPortalDef.DestinationFieldId, Cost = 1, Data = FieldPortalDef });
            }
        }        
    }

    public List<SFieldPortalDEF> ShortestPathBetween(ushort SourceFieldId, ushort DestinationFieldId)
    {
        var List = Dijkstra.Engine.CalculateShortestPathBetween(SourceFieldId, DestinationFieldId, m_FieldPathList);

        List<SFieldPortalDEF> PortalList = null;

        var Etor = List.GetEnumerator();
        while ( Etor.MoveNext() )
        {
            // The list is created only at the first step, so an empty engine result returns null
            // rather than an empty list.
            if (null == PortalList)
                PortalList = new List<SFieldPortalDEF>();

            SFieldPortalDEF Data = (SFieldPortalDEF)Etor.Current.Data;

            PortalList.Add(Data);
        }

        return PortalList;
    }
}
