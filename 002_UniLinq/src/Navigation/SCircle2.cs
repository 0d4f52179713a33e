using UnityEngine;

namespace Navigation
{
	/// <summary>
	/// Circle on the ground (x, z) around a point, e.g. the reach around a target. Points given as
	/// Vector3 use x and z, as Vector2 x and y.
	/// </summary>
	public struct SCircle2
	{
		float m_X;
		float m_Y;
		float m_Radius;

		public SCircle2(float X, float Y, float Radius)
		{
			m_X = X;
			m_Y = Y;
			m_Radius = Radius;
		}

		public void SetRadius(float Radius)
		{
			m_Radius = Radius;
		}

		/// <summary>
		/// True when Pos is inside the circle grown by Epsilon. A radius below -Epsilon holds nothing.
		/// </summary>
		public bool PointIn(Vector3 Pos, float Epsilon)
		{
			float dx = Pos.x - m_X, dy = Pos.z - m_Y;
			return Mathf.Sqrt(dx * dx + dy * dy) <= m_Radius + Epsilon;
		}

		/// <summary>
		/// Where the line from Pos outside the circle to its centre crosses into it, Epsilon inside
		/// the rim so that PointIn holds there. False when Pos is already inside or there is no circle.
		/// </summary>
		public bool Intersection(Vector2 Pos, float Epsilon, ref Vector2 Result)
		{
			float dx = Pos.x - m_X, dy = Pos.y - m_Y;
			float Dist = Mathf.Sqrt(dx * dx + dy * dy);
			if (m_Radius <= 0f || Dist <= m_Radius)
				return false;

			float Scale = Mathf.Max(m_Radius - Epsilon, 0f) / Dist;
			Result = new Vector2(m_X + dx * Scale, m_Y + dy * Scale);
			return true;
		}
	}
}
