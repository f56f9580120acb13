using UnityEngine;
using Caravan.GameTime;

namespace Caravan.Graphics
{
	public class Sky : MonoBehaviourSingleton<Sky>
	{
		[SerializeField]
		Camera skyCamera = null;

		[SerializeField]
		Gradient skyColorGradient;

		[SerializeField]
		Gradient fogColorGradient;

		Material skyMaterial;

		protected override void OnAwake ()
		{
			base.OnAwake ();
			// With no camera assigned, this falls back to the main camera.
			if (!skyCamera) {
				skyCamera = Camera.main;
			}

			// Get reference to sky material
			MeshRenderer mr = Camera.main.GetComponentInChildren<BackgroundSprite> ().GetComponent<MeshRenderer> ();
			skyMaterial = mr.material;
		}

		protected override void OnDestroy ()
		{
			// The parallax manager is only touched outside application shutdown. The fog is reset
			// to the gradient's midpoint, which is the noon colour under Update's mapping.
			if( !IsApplicationShuttingDown )
			{
                // Set fog color of parallax to a neutral color
                ParallaxLayerManager.Instance.ParallaxFogColor = skyColorGradient.Evaluate (0.5f);				
			}

			base.OnDestroy ();
		}

		void Update ()
		{
            CaravanTime time = GameTimeManager.Instance.Time.GetTimeOfDay();
            // 1440 is the number of minutes in a day, so 06:00 (360 minutes) maps to 0.25 and noon
            // maps to 0.5.
            float percentage = time.TotalMinutes / 1440f;
            SetTime (percentage);
		}

		// Sets the sky to a specific time between 0 and 1
		public void SetTime (float v)
		{
			// Evaluate colors according to time of day
			Color skyColor = skyColorGradient.Evaluate (v);
			Color fogColor = fogColorGradient.Evaluate (v);

			// Set the sky color
			if (skyMaterial) {
				skyMaterial.SetColor ("_Tint", skyColor);
			}

            // Set the parallax color values
			ParallaxLayerManager.Instance.ParallaxLightColor = skyColor;
			ParallaxLayerManager.Instance.ParallaxFogColor = fogColor;
		}
	}
}
