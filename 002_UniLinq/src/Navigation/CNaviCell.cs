using UnityEngine;

namespace Navigation
{
	/// <summary>
	/// One triangle of the navigation mesh. Tests work on the ground (x, z); the height comes from
	/// the triangle's plane. m_Link[i] is the cell across edge i, from m_Vertex[i] to
	/// m_Vertex[(i + 1) % 3], or null at the border of the walkable area.
	/// </summary>
	public class CNaviCell
	{
		const float EPSILON = 0.0001f;

		public Vector3[]	m_Vertex = new Vector3[3];
		public CNaviCell[]	m_Link = new CNaviCell[3];
		public Vector3		m_Center;

		int		m_Index;
		Vector3	m_Normal;

		public CNaviCell(int Index, Vector3 A, Vector3 B, Vector3 C)
		{
			m_Index = Index;
			m_Vertex[0] = A;
			m_Vertex[1] = B;
			m_Vertex[2] = C;
			m_Center = (A + B + C) / 3f;
			m_Normal = Vector3.Cross(B - A, C - A);
		}

		public int Index()
		{
			return m_Index;
		}

		public float Height(float x, float z)
		{
			if (Mathf.Abs(m_Normal.y) < EPSILON)
				return m_Center.y;
			return m_Vertex[0].y - (m_Normal.x * (x - m_Vertex[0].x) + m_Normal.z * (z - m_Vertex[0].z)) / m_Normal.y;
		}

		static float Cross2(float ax, float az, float bx, float bz)
		{
			return ax * bz - az * bx;
		}

		/// <summary>
		/// True when x, z lies inside the triangle or on its border, whatever its winding.
		/// </summary>
		public bool IsPointIn(float x, float z)
		{
			bool bNeg = false, bPos = false;
			for (int i = 0; i < 3; ++i)
			{
				Vector3 A = m_Vertex[i], B = m_Vertex[(i + 1) % 3];
				float Side = Cross2(B.x - A.x, B.z - A.z, x - A.x, z - A.z);
				if (Side < -EPSILON) bNeg = true;
				if (Side > EPSILON) bPos = true;
			}
			return !(bNeg && bPos);
		}

		/// <summary>
		/// The point of the cell nearest to Pos on the ground, at the cell's height.
		/// </summary>
		public Vector3 ClosestPoint(Vector3 Pos)
		{
			float x = Pos.x, z = Pos.z;
			if (!IsPointIn(x, z))
			{
				float Best = float.MaxValue;
				for (int i = 0; i < 3; ++i)
				{
					Vector3 A = m_Vertex[i], B = m_Vertex[(i + 1) % 3];
					float dx = B.x - A.x, dz = B.z - A.z, Len = dx * dx + dz * dz;
					float t = (Len > 0f) ? Mathf.Clamp01(((Pos.x - A.x) * dx + (Pos.z - A.z) * dz) / Len) : 0f;
					float px = A.x + dx * t, pz = A.z + dz * t;
					float Dist = (Pos.x - px) * (Pos.x - px) + (Pos.z - pz) * (Pos.z - pz);
					if (Dist < Best)
					{
						Best = Dist;
						x = px;
						z = pz;
					}
				}
			}
			return new Vector3(x, Height(x, z), z);
		}

		/// <summary>
		/// The edge through which the line From -> To leaves this cell, or -1 when To is in it.
		/// Cross is where the line crosses that edge.
		/// </summary>
		public int ExitEdge(Vector3 From, Vector3 To, out Vector3 Cross)
		{
			Cross = To;
			if (IsPointIn(To.x, To.z))
				return -1;

			float dx = To.x - From.x, dz = To.z - From.z;
			int Edge = -1;
			float MaxT = -EPSILON;
			for (int i = 0; i < 3; ++i)
			{
				Vector3 A = m_Vertex[i], B = m_Vertex[(i + 1) % 3];
				float ex = B.x - A.x, ez = B.z - A.z;
				float Denom = Cross2(dx, dz, ex, ez);
				if (Mathf.Abs(Denom) < 1e-9f)
					continue;

				float t = Cross2(A.x - From.x, A.z - From.z, ex, ez) / Denom;
				float u = Cross2(A.x - From.x, A.z - From.z, dx, dz) / Denom;
				if (u < -EPSILON || u > 1f + EPSILON || t <= MaxT)
					continue;

				MaxT = t;
				Edge = i;
			}

			if (Edge >= 0)
			{
				float t = Mathf.Clamp01(MaxT);
				Cross = new Vector3(From.x + dx * t, 0f, From.z + dz * t);
				Cross.y = Height(Cross.x, Cross.z);
			}
			return Edge;
		}
	}
}
