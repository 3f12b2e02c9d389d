/*
 * Caches the object's MeshRenderer in Awake, which must run before either setter, and swaps its
 * shared material for a named copy or a supplied material.
 */
namespace PrimitivePlus
{
	using UnityEngine;

	[ExecuteInEditMode]
	[RequireComponent(typeof(MeshRenderer))]
	public class PrimitivePlusMaterial : MonoBehaviour
	{
		private MeshRenderer m_Renderer;
		private Material m_Material;


		private void Awake()
		{
			m_Renderer = GetComponent<MeshRenderer>();
		}

		private void OnDestroy()
		{
			m_Material = null;
			m_Renderer = null;
		}

		public void SetNewMaterial()
		{
			// The copy gives this object its own material, so later edits leave other users of the
			// original untouched.
			m_Material = new Material(m_Renderer.sharedMaterial);
			m_Renderer.sharedMaterial = m_Material;

			m_Material.name = "New Material";
		}

		public void SetSharedMaterial(Material material)
		{
			m_Material = material;
			m_Renderer.sharedMaterial = m_Material;
		}

	}

}
