namespace elbeRo.Rendering
{
	/// <summary>
	/// Quality options chosen at run time (for example in an options menu) and read by the rendering components.
	/// </summary>
	public static class GameQualitySettings
	{
		/// <summary>
		/// Whether reflections are rendered in real time (see GenerateReflectionCubemap).
		/// </summary>
		public static bool realtimeReflection = true;

		/// <summary>
		/// The size in pixels of the real-time reflection cubemap's faces.
		/// </summary>
		public static int realtimeReflectionQuality = 128;
	}
}
