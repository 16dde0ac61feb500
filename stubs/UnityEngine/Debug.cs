// Engine stand-in: Unity's Debug: messages are kept (Engine.Logs) and echoed to the console.
using System;

namespace UnityEngine {
	public enum LogType { Error, Warning, Log, Exception }

	public static class Debug {
		public static void Log(object message) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		/// <summary>
		/// The context argument is dropped here; Unity uses it to link the message to that object
		/// in the editor.
		/// </summary>
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception); }

		static void Write(LogType type, object message) {
			string text = message == null ? "Null" : message.ToString();
			Engine.Logs.Add(new Engine.LogEntry(type, text));
			if (Engine.EchoLogs) Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
		}
	}
}
