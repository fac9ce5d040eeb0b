/*
 * Holds ambient lighting settings and copies them to or from Unity's RenderSettings. Start applies
 * them once through UpdateColor, and GetColor reads the current scene ambient back into the
 * fields.
 */
using UnityEngine;

public class LightingParams : MonoBehaviour
{

	public bool useGradient;
	[Range(0.0f, 8.0f)]public float ambientIntensity;
	[Header("Single Ambient Light")]
	public Color ambientColor = Color.grey;
	[Header("Gradient Ambient Light")]
	public Color skyColor = Color.grey;
	public Color equatorColor = Color.grey;
	public Color groundColor = Color.grey;

	void Start ()
	{
		UpdateColor();
	}

	public void UpdateColor ()
	{
		// Trilight mode uses all three gradient colours, while Flat mode uses only
		// ambientSkyColor, so ambientColor is written there.
		if (useGradient)
		{
			RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Trilight;
			RenderSettings.ambientEquatorColor = equatorColor;
			RenderSettings.ambientGroundColor = groundColor;
			RenderSettings.ambientSkyColor = skyColor;
		}else{
			RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Flat;
			RenderSettings.ambientSkyColor = ambientColor;
		}
	}

	public void GetColor ()
	{
		useGradient = RenderSettings.ambientMode == UnityEngine.Rendering.AmbientMode.Trilight;
		equatorColor = RenderSettings.ambientEquatorColor;
		groundColor = RenderSettings.ambientGroundColor;
		skyColor = RenderSettings.ambientSkyColor;
		// In Flat mode the sky colour holds the single ambient colour, so it fills both fields.
		ambientColor = RenderSettings.ambientSkyColor;
	}
}
