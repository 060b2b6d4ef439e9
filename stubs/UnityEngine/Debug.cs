// Stand-in for Unity (not the real engine): the console log, kept for the host to read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Debug
	{
		internal static bool echo;
		internal static List<string> logged = new List<string>();

		public static bool isDebugBuild
		{
			get { return true; }
		}

		static void Write(string kind, object message)
		{
			string line = "[" + kind + "] " + message;
			logged.Add(line);
			if (echo)
				Console.WriteLine(line);
		}

		public static void Log(object message)
		{
			Write("Log", message);
		}

		public static void LogWarning(object message)
		{
			Write("Warning", message);
		}

		public static void LogError(object message)
		{
			Write("Error", message);
		}

		internal static void LogException(Exception e)
		{
			Write("Exception", e);
			Console.Error.WriteLine(e);
		}
	}
}
