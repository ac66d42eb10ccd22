// Stand-in for Unity's UnityEngine.UI.BaseMeshEffect and VertexHelper: a mesh modifier's hook and the vertex list it edits; no mesh is built, so nothing calls the hook.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class BaseMeshEffect : UIBehaviour
	{
		public abstract void ModifyMesh(VertexHelper vh);
	}

	public class VertexHelper : System.IDisposable
	{
		// Triangle list: three vertices per triangle.
		readonly List<UIVertex> stream = new List<UIVertex>();

		public void GetUIVertexStream(List<UIVertex> output)
		{
			output.Clear();
			output.AddRange(stream);
		}

		public void Clear()
		{
			stream.Clear();
		}

		public void AddUIVertexTriangleStream(List<UIVertex> verts)
		{
			stream.AddRange(verts);
		}

		public void Dispose()
		{
		}
	}
}
