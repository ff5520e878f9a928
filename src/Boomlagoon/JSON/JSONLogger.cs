using UnityEngine;

namespace Boomlagoon.JSON
{
	/// <summary>
	/// Simple class wrapping Debug.Log() and Debug.LogError()
	/// </summary>
	internal static class JSONLogger
	{
		/// <summary>
		/// Sends all JSON parser messages to the Unity console through one place.
		/// </summary>
		public static void Log(string str)
		{
			Debug.Log(str);
		}

		public static void Error(string str)
		{
			Debug.LogError(str);
		}
	}
}
