// Replacement for Curvy (FluffyUnderware.Curvy): splines with a length set by the scene, controllers
// that move along them on the Unity stand-in's frames, and the road mesh's material. No geometry.
using System;
using FluffyUnderware.Curvy;
using UnityEngine;

namespace FluffyUnderware.Curvy
{
    public class CurvySpline : MonoBehaviour
    {
        /// <summary>
        /// Set by the host's scene, in world units.
        /// </summary>
        public float Length;
    }
}

namespace FluffyUnderware.Curvy.Controllers
{
    public class SplineController : MonoBehaviour
    {
        public CurvySpline Spline;
        /// <summary>
        /// Units a second.
        /// </summary>
        public float Speed;
        /// <summary>
        /// Taken as RelativePosition on Start.
        /// </summary>
        public float InitialPosition;
        private float relativePosition;

        /// <summary>
        /// From 0 to 1 along the spline; a value past either end wraps round, as on a closed track.
        /// </summary>
        public float RelativePosition
        {
            get { return relativePosition; }
            set { relativePosition = value - (float)Math.Floor(value); }
        }

        /// <summary>
        /// The length of the spline followed.
        /// </summary>
        public float Length { get { return Spline.Length; } }

        void Start()
        {
            RelativePosition = InitialPosition;
        }

        void Update()
        {
            if (Spline != null)
            {
                RelativePosition += Speed * Time.deltaTime / Spline.Length;
            }
        }
    }
}

namespace FluffyUnderware.Curvy.Generator.Modules
{
    public class BuildVolumeMesh : MonoBehaviour
    {
        /// <summary>
        /// The built road's MeshRenderer takes the material; the road here has one material slot.
        /// </summary>
        public void SetMaterial(int index, Material material)
        {
            GetComponentInChildren<MeshRenderer>().material = material;
        }
    }
}
