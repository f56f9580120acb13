using UnityEngine;

namespace elbeRo.IO
{
	/// <summary>
	/// Relays every message Unity logs (with its stack trace and type) to the subscribers of <see cref="OnLogCallback"/>.
	/// </summary>
	public static class LogCallback
	{
		/// <summary>
		/// Called for every log message.
		/// </summary>
		public static event Application.LogCallback OnLogCallback
		{
			add { Application.logMessageReceived += value; }
			remove { Application.logMessageReceived -= value; }
		}
	}
}
