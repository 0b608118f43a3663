using System;

namespace galvaTia
{
	/// <summary>
	/// static class used for debug and logging
	/// </summary>
	internal static class Log
	{
		/// <summary>
		/// Debug Log
		/// </summary>
		/// <param name="console">Output to write the message to</param>
		/// <param name="sender">Name of the Sender</param>
		/// <param name="method">Name of the method</param>
		/// <param name="format">Message format string</param>
		/// <param name="args">revelant parameters for the message</param>
		internal static void LogDebugTo(Action<string> console, string sender, string method, string format, params object[] args)
		{
            // Formatting happens before the output call, so a bad format string throws
            // FormatException here and nothing is written.
            string message = string.Format(format, args);

            // The "Zenvatix Debug:" prefix separates these lines from the error, warning and
            // notice lines, which use "Zenvatix:".
            console(string.Format("Zenvatix Debug:{0} - {1}: {2}",
				sender,
				method,
				message));
		}

		/// <summary>
		/// Debug Log
		/// </summary>
		/// <param name="debugEnabled">true if debug logging is enabled</param>
		/// <param name="sender">Name of the Sender</param>
		/// <param name="method">Name of the method</param>
		/// <param name="format">Message format string</param>
		/// <param name="args">revelant parameters for the message</param>
		internal static void LogDebugIf(bool debugEnabled, string sender, string method, string format, params object[] args)
		{
			// Formatting is skipped when debug is off, so a disabled call costs only the flag
			// check.
			if (debugEnabled)
			{
				string message = string.Format(format, args);

				// Debug output is written at Notice level, since the error log has no debug level.
				Crestron.SimplSharp.ErrorLog.Notice(string.Format("Zenvatix Debug:{0} - {1}: {2}",
					sender,
					method,
					message));
			}
		}

		/// <summary>
		/// Error log
		/// </summary>
		/// <param name="sender">Name of the Sender</param>
		/// <param name="method">Name of the method</param>
		/// <param name="format">Message format string</param>
		/// <param name="args">revelant parameters for the message</param>
		internal static void LogError(string sender, string method, string format, params object[] args)
		{
			// A format string whose placeholders exceed args throws here, before anything is
			// logged.
			string message = string.Format(format, args);

			Crestron.SimplSharp.ErrorLog.Error(string.Format("Zenvatix:{0} - {1}: {2}",
				sender,
				method,
				message));
		}

		/// <summary>
		/// Warn log
		/// </summary>
		/// <param name="sender">Name of the Sender</param>
		/// <param name="method">Name of the method</param>
		/// <param name="format">Message format string</param>
		/// <param name="args">revelant parameters for the message</param>
		internal static void LogWarning(string sender, string method, string format, params object[] args)
		{
			string message = string.Format(format, args);

			Crestron.SimplSharp.ErrorLog.Warn(string.Format("Zenvatix:{0} - {1}: {2}",
				sender,
				method,
				message));
		}

		/// <summary>
		/// Notice log
		/// </summary>
		/// <param name="sender">Name of the Sender</param>
		/// <param name="method">Name of the method</param>
		/// <param name="format">Message format string</param>
		/// <param name="args">revelant parameters for the message</param>
		internal static void LogNotice(string sender, string method, string format, params object[] args)
		{
			string message = string.Format(format, args);

			Crestron.SimplSharp.ErrorLog.Notice(string.Format("Zenvatix:{0} - {1}: {2}",
				sender,
				method,
				message));
		}
	}

}
