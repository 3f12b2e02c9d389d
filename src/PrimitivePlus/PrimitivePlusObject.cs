/*
 * Builds a GameObject named after the enum value, giving it a mesh from PrimitivePlusMeshes, a
 * fresh Standard-shader material, a collider chosen by shape, and a PrimitivePlusMaterial
 * component.
 */
namespace PrimitivePlus
{
	using UnityEngine;

	public static class PrimitivePlusObject
	{
		public static GameObject CreatePrimitivePlus(PrimitivePlusType type)
		{
			string primitiveName = type.ToString();
			GameObject gameObject = new GameObject(primitiveName);
			MeshFilter meshFilter = gameObject.AddComponent<MeshFilter>();

			meshFilter.sharedMesh = PrimitivePlusMeshes.GetMeshType(type);
			meshFilter.sharedMesh.name = primitiveName;

			Material material = new Material(Shader.Find("Standard"));

			gameObject.AddComponent<MeshRenderer>().sharedMaterial = material;

			if (primitiveName == "Cube")
			{
				gameObject.AddComponent<BoxCollider>();
			}
			else if (primitiveName == "Sphere" || primitiveName == "Heart")
			{
				gameObject.AddComponent<SphereCollider>();
			}
			else if (meshFilter.sharedMesh.triangles.Length / 3 < 255)
			{
				gameObject.AddComponent<MeshCollider>();
			}

			gameObject.AddComponent<PrimitivePlusMaterial>();

			return gameObject;
		}

	}
}
