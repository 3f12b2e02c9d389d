/*
 * Image effect that, for each rendered frame, passes bwBlend (0 to 1) to the material's _bwBlend
 * and blits the image through that material.
 */
using System;
using UnityEngine;
namespace UnityStandardAssets.ImageEffects
{
	[ExecuteInEditMode, AddComponentMenu("Image Effects/Color Adjustments/Grayscale")]
	public class GrayscaleLerp : ImageEffectBase
	{
		[Range(0f, 1f)]
		public float bwBlend;
		private void OnRenderImage(RenderTexture source, RenderTexture destination)
		{
			base.material.SetFloat("_bwBlend", this.bwBlend);
			Graphics.Blit(source, destination, base.material);
		}
	}
}
