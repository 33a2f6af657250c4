/*
 * Applies a color-correction material to the camera image, copying it unchanged when 3D textures
 * are unsupported, under VR, or with no material.
 */
using UnityEngine;
using UnityEngine.Rendering;

[ExecuteInEditMode]
[DisallowMultipleComponent]
public class ColorCorrectionEffect : MonoBehaviour
{
	public Material material;

	private void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		if (!SystemInfo.supports3DTextures || EffectsPlatform.IsVR() || material == null)
		{
			Debug.Log("ERROR");
			Graphics.Blit(source, destination);
		}
		else
		{
			// Pass 1 is used in linear color space, pass 0 otherwise.
			Graphics.Blit(source, destination, material, (QualitySettings.activeColorSpace == ColorSpace.Linear) ? 1 : 0);
		}
	}
}
