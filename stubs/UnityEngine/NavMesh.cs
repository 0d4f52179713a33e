// Stand-in for the Unity engine: the navigation mesh. Scenes hold no baked mesh, so the triangulation is empty.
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
		public static NavMeshTriangulation CalculateTriangulation() { return new NavMeshTriangulation { vertices = new Vector3[0], indices = new int[0], layers = new int[0] }; }
	}
}
