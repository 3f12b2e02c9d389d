// Stand-ins for small plug-ins: RTS_Cam camera, Audience Network NativeAd, Standard Assets ImageEffectBase, PrimitivePlus meshes.
using System;
using UnityEngine;

namespace RTS_Cam
{
    /// <summary>Only keeps the follow target; it does not move the camera.</summary>
    public class RTS_Camera : MonoBehaviour
    {
        public Transform target { get; private set; }

        public void SetTarget(Transform target)
        {
            this.target = target;
        }

        public void ResetTarget()
        {
            target = null;
        }
    }
}

namespace AudienceNetwork
{
    public delegate void FBNativeAdBridgeCallback();

    public class NativeAd
    {
        public FBNativeAdBridgeCallback NativeAdWillLogImpression;

        /// <summary>Runs the action on the next frame of the engine loop.</summary>
        public void executeOnMainThread(Action action)
        {
            Engine.Post(action);
        }
    }
}

namespace UnityStandardAssets.ImageEffects
{
    public class ImageEffectBase : MonoBehaviour
    {
        public Shader shader;
        private Material createdMaterial;

        /// <summary>A material made from `shader` on first use, then reused.</summary>
        protected Material material
        {
            get
            {
                if (createdMaterial == null)
                {
                    createdMaterial = new Material(shader);
                }
                return createdMaterial;
            }
        }
    }
}

namespace PrimitivePlus
{
    public static class PrimitivePlusMeshes
    {
        /// <summary>A new unit cube mesh centred on 0 (8 vertices, 12 outward-facing triangles), named after the type.</summary>
        /// <remarks>Takes System.Enum because PrimitivePlusType is declared in the game assembly, which this one cannot see.</remarks>
        public static Mesh GetMeshType(Enum type)
        {
            Mesh mesh = new Mesh();
            mesh.name = type.ToString();
            mesh.vertices = new Vector3[]
            {
                new Vector3(-0.5f, -0.5f, -0.5f),
                new Vector3(0.5f, -0.5f, -0.5f),
                new Vector3(0.5f, 0.5f, -0.5f),
                new Vector3(-0.5f, 0.5f, -0.5f),
                new Vector3(-0.5f, -0.5f, 0.5f),
                new Vector3(0.5f, -0.5f, 0.5f),
                new Vector3(0.5f, 0.5f, 0.5f),
                new Vector3(-0.5f, 0.5f, 0.5f)
            };
            mesh.triangles = new int[]
            {
                0, 3, 2, 0, 2, 1, // -z
                4, 5, 6, 4, 6, 7, // +z
                0, 4, 7, 0, 7, 3, // -x
                1, 2, 6, 1, 6, 5, // +x
                0, 1, 5, 0, 5, 4, // -y
                3, 7, 6, 3, 6, 2  // +y
            };
            return mesh;
        }
    }
}
