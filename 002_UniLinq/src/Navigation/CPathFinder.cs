using System;
using System.Collections.Generic;
using UnityEngine;

namespace Navigation
{
	/// <summary>
	/// Moves one object over the navigation mesh. A move finds the cells between here and the goal
	/// (A* over the cell links), cuts the way through the shared edges short wherever the line of
	/// sight allows, and Update walks it at the set speed on the cells' height.
	/// MoveStart is called when a move starts from standing, MoveUpdate after each step and MoveEnd
	/// when the object stops. The move callback learns whether its goal was reached: true on arrival,
	/// false when the move is stopped, replaced by another one or refused.
	/// </summary>
	public class CPathFinder
	{
		public const float _MOVEMENT_THRESHOLD = 0.1f;
		const int MAX_WALK = 100000;		// cells one straight walk may cross

		List<CNaviCell>		m_NaviMesh;
		Vector3				m_Position;
		CNaviCell			m_Cell;
		List<_Position>		m_Path = new List<_Position>();		// way points ahead, the goal last
		float				m_Speed = 0f;
		bool				m_bMovement = false;
		bool				m_bPause = false;

		Action				m_MoveStart;
		Action				m_MoveEnd;
		Action				m_MoveUpdate;
		Action<bool>		m_MovePositionCallBack;

		public CPathFinder(Action MoveStart, Action MoveEnd, Action MoveUpdate)
		{
			m_MoveStart = MoveStart;
			m_MoveEnd = MoveEnd;
			m_MoveUpdate = MoveUpdate;
		}

		/// <summary>
		/// Puts Pos on the nearest cell of Mesh (the cell under it, or the nearest border point) at
		/// that cell's height and returns the cell; null when the mesh is empty.
		/// </summary>
		public static CNaviCell SnapPointToCell(ref List<CNaviCell> Mesh, ref Vector3 Pos)
		{
			CNaviCell Best = null;
			Vector3 BestPos = Pos;
			float BestDist = float.MaxValue, BestHeight = float.MaxValue;
			for (int i = 0; i < Mesh.Count; ++i)
			{
				Vector3 P = Mesh[i].ClosestPoint(Pos);
				float Dist = (P.x - Pos.x) * (P.x - Pos.x) + (P.z - Pos.z) * (P.z - Pos.z);
				float Height = Mathf.Abs(P.y - Pos.y);
				// On the ground the nearest wins; where cells lie over each other, the nearest height.
				if (Dist < BestDist - 1e-6f || (Dist < BestDist + 1e-6f && Height < BestHeight))
				{
					Best = Mesh[i];
					BestPos = P;
					BestDist = Dist;
					BestHeight = Height;
				}
			}
			Pos = BestPos;
			return Best;
		}

		/// <summary>
		/// Walks from Start in Cell straight toward End over the linked cells. True when End is
		/// reached; otherwise the line leaves the mesh and Stop is where. Cell ends as the cell of Stop.
		/// </summary>
		static bool Walk(ref CNaviCell Cell, Vector3 Start, Vector3 End, out Vector3 Stop)
		{
			for (int n = 0; n < MAX_WALK; ++n)
			{
				int Edge = Cell.ExitEdge(Start, End, out Stop);
				if (Edge < 0)
				{
					Stop.y = Cell.Height(Stop.x, Stop.z);
					return true;
				}
				if (Cell.m_Link[Edge] == null)
					return false;
				Cell = Cell.m_Link[Edge];
			}
			Stop = Start;
			return false;
		}

		CNaviCell Locate(ref Vector3 Pos, CNaviCell Cell)
		{
			if (Cell != null && Cell.IsPointIn(Pos.x, Pos.z))
			{
				Pos.y = Cell.Height(Pos.x, Pos.z);
				return Cell;
			}
			return SnapPointToCell(ref m_NaviMesh, ref Pos);
		}

		/// <summary>
		/// The cells from Start to End over the links (A*), null when End can't be reached.
		/// </summary>
		static List<CNaviCell> FindCells(CNaviCell Start, CNaviCell End)
		{
			Dictionary<CNaviCell, CNaviCell> From = new Dictionary<CNaviCell, CNaviCell>();
			Dictionary<CNaviCell, float> Cost = new Dictionary<CNaviCell, float>();
			PriorityQueue<CNaviCell, float> Open = new PriorityQueue<CNaviCell, float>();
			From[Start] = null;
			Cost[Start] = 0f;
			Open.Enqueue(Start, 0f);

			CNaviCell Cell;
			float Priority;
			while (Open.TryDequeue(out Cell, out Priority))
			{
				if (Cell == End)
				{
					List<CNaviCell> Cells = new List<CNaviCell>();
					for (; Cell != null; Cell = From[Cell])
						Cells.Insert(0, Cell);
					return Cells;
				}

				for (int i = 0; i < 3; ++i)
				{
					CNaviCell Next = Cell.m_Link[i];
					if (Next == null)
						continue;

					float NextCost = Cost[Cell] + Vector3.Distance(Cell.m_Center, Next.m_Center);
					float OldCost;
					if (Cost.TryGetValue(Next, out OldCost) && OldCost <= NextCost)
						continue;

					Cost[Next] = NextCost;
					From[Next] = Cell;
					Open.Enqueue(Next, NextCost + Vector3.Distance(Next.m_Center, End.m_Center));
				}
			}
			return null;
		}

		/// <summary>
		/// The way points from the current position to End: the middles of the edges the cells
		/// share, of which only those that the previous point can't see past are kept, then End.
		/// </summary>
		List<_Position> FindPath(Vector3 End, CNaviCell EndCell)
		{
			if (m_Cell == null)
				return null;
			EndCell = Locate(ref End, EndCell);
			if (EndCell == null)
				return null;
			List<CNaviCell> Cells = FindCells(m_Cell, EndCell);
			if (Cells == null)
				return null;

			List<_Position> Points = new List<_Position>();
			for (int c = 1; c < Cells.Count; ++c)
			{
				int e = Array.IndexOf(Cells[c - 1].m_Link, Cells[c]);
				Vector3 Mid = (Cells[c - 1].m_Vertex[e] + Cells[c - 1].m_Vertex[(e + 1) % 3]) * 0.5f;
				Points.Add(new _Position() { Position = Mid, pCell = Cells[c] });
			}
			Points.Add(new _Position() { Position = End, pCell = EndCell });

			List<_Position> Path = new List<_Position>();
			_Position From = new _Position() { Position = m_Position, pCell = m_Cell };
			for (int i = 0; i < Points.Count; )
			{
				int j = Points.Count - 1;
				CNaviCell Cell = From.pCell;
				Vector3 Stop;
				for (; j > i; --j, Cell = From.pCell)
				{
					if (Walk(ref Cell, From.Position, Points[j].Position, out Stop))
						break;
				}
				if (j == i)
					Cell = Points[i].pCell;
				From = new _Position() { Position = Points[j].Position, pCell = Cell };
				Path.Add(From);
				i = j + 1;
			}
			return Path;
		}

		List<_Position> Begin(List<_Position> Path, Action<bool> MoveToPositionCallBack)
		{
			if (Path == null)
			{
				if (MoveToPositionCallBack != null)
					MoveToPositionCallBack(false);
				return null;
			}

			Action<bool> Replaced = DetachMovePositionCallBack();
			if (Replaced != null)
				Replaced(false);

			m_MovePositionCallBack = MoveToPositionCallBack;
			m_Path = Path;
			if (!m_bMovement)
			{
				m_bMovement = true;
				m_MoveStart();
			}
			return Path;
		}

		void End(bool bArrive)
		{
			m_Path = new List<_Position>();
			if (!m_bMovement)
				return;

			m_bMovement = false;
			Action<bool> CallBack = DetachMovePositionCallBack();
			m_MoveEnd();
			if (CallBack != null)
				CallBack(bArrive);
		}

		public void Set(List<CNaviCell> NaviMesh, Vector3 Position, CNaviCell Cell)
		{
			m_NaviMesh = NaviMesh;
			End(false);
			m_Cell = Locate(ref Position, Cell);
			m_Position = Position;
		}

		/// <summary>
		/// Puts the object at Position on the mesh; a move under way ends there.
		/// </summary>
		public void SetPosition(Vector3 Position)
		{
			End(false);
			m_Cell = Locate(ref Position, m_Cell);
			m_Position = Position;
		}

		public List<_Position> MoveToPosition(Vector3 Position, CNaviCell Cell, Action<bool> MoveToPositionCallBack)
		{
			return Begin(FindPath(Position, Cell), MoveToPositionCallBack);
		}

		/// <summary>
		/// Moves from ViaPosition, where the object is said to stand now, to Position.
		/// </summary>
		public List<_Position> MoveToPosition(Vector3 ViaPosition, CNaviCell ViaCell, Vector3 Position, CNaviCell Cell, Action<bool> MoveToPositionCallBack)
		{
			m_Cell = Locate(ref ViaPosition, ViaCell);
			m_Position = ViaPosition;
			return MoveToPosition(Position, Cell, MoveToPositionCallBack);
		}

		/// <summary>
		/// Moves straight toward Position, as far as the mesh reaches that way.
		/// </summary>
		public List<_Position> MoveToLineofSightPosition(Vector3 Position, CNaviCell Cell, Action<bool> MoveToPositionCallBack)
		{
			List<_Position> Path = null;
			if (m_Cell != null)
			{
				CNaviCell StopCell = m_Cell;
				Vector3 Stop;
				Walk(ref StopCell, m_Position, Position, out Stop);
				if (new Vector2(Stop.x - m_Position.x, Stop.z - m_Position.z).magnitude > _MOVEMENT_THRESHOLD)
					Path = new List<_Position>() { new _Position() { Position = Stop, pCell = StopCell } };
			}
			return Begin(Path, MoveToPositionCallBack);
		}

		public bool IsLineOfSight(Vector3 Position, CNaviCell Cell)
		{
			if (m_Cell == null)
				return false;

			CNaviCell StopCell = m_Cell;
			Vector3 Stop;
			return Walk(ref StopCell, m_Position, Position, out Stop) && (Cell == null || Cell == StopCell);
		}

		/// <summary>
		/// Puts Pos on the mesh and tells whether the object can get there.
		/// </summary>
		public bool IsMoveToPosition(ref Vector3 Pos)
		{
			CNaviCell EndCell = Locate(ref Pos, null);
			return m_Cell != null && EndCell != null && FindCells(m_Cell, EndCell) != null;
		}

		public void MoveStop()
		{
			End(false);
		}

		public void Update(float DeltaTime)
		{
			if (m_bPause || !m_bMovement)
				return;

			float Step = m_Speed * DeltaTime;
			while (m_Path.Count > 0)
			{
				_Position Next = m_Path[0];
				float dx = Next.Position.x - m_Position.x, dz = Next.Position.z - m_Position.z;
				float Dist = Mathf.Sqrt(dx * dx + dz * dz);
				if (Dist > Step)
				{
					Vector3 To = new Vector3(m_Position.x + dx / Dist * Step, 0f, m_Position.z + dz / Dist * Step);
					if (!Walk(ref m_Cell, m_Position, To, out m_Position))
					{
						m_MoveUpdate();		// stopped at the border of the mesh
						End(false);
						return;
					}
					break;
				}

				Step -= Dist;
				m_Position = Next.Position;
				m_Cell = Next.pCell;
				m_Path.RemoveAt(0);
			}

			m_MoveUpdate();
			if (m_Path.Count == 0)
				End(true);
		}

		public void UpdatePause(bool bPause)
		{
			m_bPause = bPause;
		}

		public bool IsMovement()
		{
			return m_bMovement;
		}

		public float GetSpeed()
		{
			return m_Speed;
		}

		public void SetSpeed(float Speed)
		{
			m_Speed = Speed;
		}

		public Vector3 Position()
		{
			return m_Position;
		}

		public CNaviCell Cell()
		{
			return m_Cell;
		}

		public CNaviCell GetCell()
		{
			return m_Cell;
		}

		public CNaviCell GetCell(int Index)
		{
			if (Index < 0 || Index >= m_NaviMesh.Count)
				return null;
			return m_NaviMesh[Index];
		}

		/// <summary>
		/// Where the current move ends; where the object stands when it isn't moving.
		/// </summary>
		public Vector3 MovePosition()
		{
			return (m_Path.Count > 0) ? m_Path[m_Path.Count - 1].Position : m_Position;
		}

		public CNaviCell MovePositionCell()
		{
			return (m_Path.Count > 0) ? m_Path[m_Path.Count - 1].pCell : m_Cell;
		}

		public void AttachMovePositionCallBack(Action<bool> MoveToPositionCallBack)
		{
			m_MovePositionCallBack = MoveToPositionCallBack;
		}

		public Action<bool> DetachMovePositionCallBack()
		{
			Action<bool> CallBack = m_MovePositionCallBack;
			m_MovePositionCallBack = null;
			return CallBack;
		}
	}
}
