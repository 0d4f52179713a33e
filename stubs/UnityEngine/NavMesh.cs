// Stand-in for the Unity engine: the navigation mesh. Scenes hold no baked mesh; the blank scene's mesh is its flat terrain.
namespace UnityEngine
{
	public struct NavMeshTriangulation
	{
		public Vector3[] vertices;
		public int[] indices;
		public int[] layers;
	}

	public static class NavMesh
	{
		// The blank scene's navigation mesh is its flat terrain, two triangles; with no terrain it is empty.
		public static NavMeshTriangulation CalculateTriangulation()
		{
			Terrain t = Terrain.activeTerrain;
			if (t == null) return new NavMeshTriangulation { vertices = new Vector3[0], indices = new int[0], layers = new int[0] };
			Vector3 p = t.transform.position, s = t.terrainData.size;
			return new NavMeshTriangulation { vertices = new[] { p, p + new Vector3(s.x, 0f, 0f), p + new Vector3(s.x, 0f, s.z), p + new Vector3(0f, 0f, s.z) }, indices = new[] { 0, 3, 2, 0, 2, 1 }, layers = new int[2] };
		}
	}
}
