using System.Collections.Generic;

/// <summary>
/// Shortest ways over a graph of numbered places given as one-way edges with a cost, such as the
/// field portals (CFieldManager): Dijkstra.Engine.CalculateShortestPathBetween.
/// </summary>
public static class Dijkstra
{
	public class Path
	{
		public ushort	Source;
		public ushort	Destination;
		public int		Cost;
		public object	Data;		// what the edge stands for, e.g. its portal definition
	}

	public static class Engine
	{
		/// <summary>
		/// The edges to take from Source to Destination in order, with the least cost in all;
		/// empty when Destination can't be reached or is Source.
		/// </summary>
		public static List<Path> CalculateShortestPathBetween(ushort Source, ushort Destination, List<Path> Paths)
		{
			Dictionary<ushort, int> Cost = new Dictionary<ushort, int>();
			Dictionary<ushort, Path> Via = new Dictionary<ushort, Path>();
			PriorityQueue<ushort, int> Open = new PriorityQueue<ushort, int>();
			Cost[Source] = 0;
			Open.Enqueue(Source, 0);

			ushort Place;
			int PlaceCost;
			while (Open.TryDequeue(out Place, out PlaceCost))
			{
				if (Place == Destination)
					break;
				if (PlaceCost > Cost[Place])
					continue;

				for (int i = 0; i < Paths.Count; ++i)
				{
					Path Edge = Paths[i];
					if (Edge.Source != Place)
						continue;

					int NextCost = PlaceCost + Edge.Cost;
					int OldCost;
					if (Cost.TryGetValue(Edge.Destination, out OldCost) && OldCost <= NextCost)
						continue;

					Cost[Edge.Destination] = NextCost;
					Via[Edge.Destination] = Edge;
					Open.Enqueue(Edge.Destination, NextCost);
				}
			}

			List<Path> Result = new List<Path>();
			Path Step;
			for (ushort At = Destination; At != Source && Via.TryGetValue(At, out Step); At = Step.Source)
				Result.Insert(0, Step);
			return Result;
		}
	}
}
