/*
 * Builds prefixed diagnostic lines for always-on logics and actions and passes them to
 * `ElveVo.FireDiagnosticLog`.
 */
using System;
using Zenbeto.HappyHome20.Attributes;

namespace Zenbeto.HappyHome20.ObjModel
{
	[ExcludeFromJson]
	public static class LoggingExtensions
	{
		public static void Log (this IAlwaysOnLogic aol, string msg)
		{
			ElveVo.FireDiagnosticLog("[" + aol.Id + ": " + aol.Name + "] " + aol.GetType().Name + " -> " + msg);
		}

		/// <summary>
		/// The message defaults to empty, so the line ends with "-&gt; ".
		/// </summary>
		public static void Log (this Action act, string msg = "")
		{
			ElveVo.FireDiagnosticLog("*ACTION*: [" + act.Name + "] " + act.GetType().Name + " -> " + msg);
		}
	}
}
