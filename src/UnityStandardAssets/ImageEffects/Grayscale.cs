using UnityEngine;
namespace UnityStandardAssets.ImageEffects
{
	/// <summary>
	/// The grayscale effect with the ramp offset that the cameras fade from -1 to 0.
	/// </summary>
	[ExecuteInEditMode, AddComponentMenu("Image Effects/Color Adjustments/Grayscale")]
	public class Grayscale : GrayscaleLerp
	{
		[Range(-1f, 1f)]
		public float rampOffset;
	}
}
