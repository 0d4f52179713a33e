using System.Collections.Generic;
using UnityEngine;

namespace Navigation
{
	/// <summary>
	/// The field's navigation mesh: one CNaviCell per triangle of the scene's baked NavMesh, each
	/// linked to the cells it shares an edge with. A cell's Index is its place in m_NaviMesh.
	/// </summary>
	public class CNaviMap
	{
		public List<CNaviCell> m_NaviMesh = new List<CNaviCell>();

		public List<CNaviCell> MaviMash()
		{
			return m_NaviMesh;
		}

		public void Clear()
		{
			m_NaviMesh.Clear();
		}

		/// <summary>
		/// Builds the cells from the triangulation. Vertices at the same place (the NavMesh repeats
		/// them where its tiles meet) are taken as one, so the tiles link up; flat triangles are
		/// skipped.
		/// </summary>
		public void Load(ref NavMeshTriangulation Navi)
		{
			Vector3[] Vertices = Navi.vertices;
			int[] Indices = Navi.indices;

			int[] Weld = new int[Vertices.Length];
			Dictionary<(int, int, int), int> Places = new Dictionary<(int, int, int), int>();
			for (int i = 0; i < Vertices.Length; ++i)
			{
				var Key = (Mathf.RoundToInt(Vertices[i].x * 100f), Mathf.RoundToInt(Vertices[i].y * 100f), Mathf.RoundToInt(Vertices[i].z * 100f));
				int Id;
				if (!Places.TryGetValue(Key, out Id))
				{
					Id = i;
					Places.Add(Key, i);
				}
				Weld[i] = Id;
			}

			Dictionary<(int, int), (CNaviCell, int)> Edges = new Dictionary<(int, int), (CNaviCell, int)>();
			for (int t = 0; t + 2 < Indices.Length; t += 3)
			{
				int[] Id = { Weld[Indices[t]], Weld[Indices[t + 1]], Weld[Indices[t + 2]] };
				Vector3 A = Vertices[Id[0]], B = Vertices[Id[1]], C = Vertices[Id[2]];
				if (Mathf.Abs((B.x - A.x) * (C.z - A.z) - (B.z - A.z) * (C.x - A.x)) < 1e-6f)
					continue;

				CNaviCell Cell = new CNaviCell(m_NaviMesh.Count, A, B, C);
				m_NaviMesh.Add(Cell);

				for (int e = 0; e < 3; ++e)
				{
					int V0 = Id[e], V1 = Id[(e + 1) % 3];
					var Key = (Mathf.Min(V0, V1), Mathf.Max(V0, V1));
					(CNaviCell, int) Other;
					if (Edges.TryGetValue(Key, out Other))
					{
						Cell.m_Link[e] = Other.Item1;
						Other.Item1.m_Link[Other.Item2] = Cell;
						Edges.Remove(Key);
					}
					else
					{
						Edges.Add(Key, (Cell, e));
					}
				}
			}
		}
	}
}
