// Stand-in for the Unity engine's Debug log (UnityEngine); not the engine's code.
using System;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
	// One line each on standard output, prefixed by the level.
	public static class Debug
	{
		public static void Log(object message)
		{
			Write("[Log] ", message);
		}

		public static void LogWarning(object message)
		{
			Write("[Warning] ", message);
		}

		public static void LogError(object message)
		{
			Write("[Error] ", message);
		}

		public static void LogException(Exception exception)
		{
			StackFrame frame = new StackTrace(exception).GetFrame(0);
			MethodBase method = frame == null ? null : frame.GetMethod();
			string at = method == null ? "" : " (at " + (method.DeclaringType == null ? "" : method.DeclaringType.Name + ".") + method.Name + ")";
			Write("[Exception] ", exception.GetType().FullName + ": " + exception.Message + at);
		}

		static void Write(string prefix, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.Out.WriteLine(prefix + text.Replace("\r\n", "\n").Replace("\n", " | "));
		}
	}
}
