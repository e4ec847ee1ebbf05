// Stand-in for the engine's Debug log: lines to stdout (errors to stderr) and to Host.Log.
using System;

namespace UnityEngine {
	public static class Debug {
		static void Write(string prefix, object message, bool error) {
			// The bracketed prefixes are added only in this stub, while Unity's console shows the
			// message without them.
			var line = prefix + (message == null ? "Null" : message.ToString());
			Host.log.Add(line);
			if (error) Console.Error.WriteLine(line); else Console.WriteLine(line);
		}
		public static void Log(object message) { Write("[Log] ", message, false); }
		public static void LogWarning(object message) { Write("[Warning] ", message, false); }
		public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
		public static void LogError(object message) { Write("[Error] ", message, true); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
		public static void LogException(Exception exception) {
			Write("[Exception] ", exception.GetType().Name + ": " + exception.Message, true);
			Console.Error.WriteLine(exception.StackTrace);
		}
	}
}
