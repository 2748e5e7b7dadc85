using UnityEngine;

namespace Spine.Unity {
	public struct MeshGeneratorBuffers {
		public int vertexCount;
		public Vector3[] vertexBuffer;
		public Vector2[] uvBuffer;
		public Color32[] colorBuffer;
		public MeshGenerator meshGenerator;
	};

	/// <summary>
	/// This is a callback used to let users customize the MeshGenerator after
	/// attachment processing is complete but before Mesh Normals or Tangent Solving.
	/// </summary>
	public delegate void MeshGeneratorDelegate (MeshGeneratorBuffers buffers);
}
