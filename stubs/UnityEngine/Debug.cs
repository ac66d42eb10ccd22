// Stand-in for Unity's UnityEngine.Debug, ILogger, ILogHandler: log lines written to standard output.
using System;

namespace UnityEngine
{
	public interface ILogHandler
	{
	}

	/// <summary>
	/// Only logEnabled here; Unity's ILogger also has logHandler, filterLogType and Log methods,
	/// and its ILogHandler declares LogFormat and LogException.
	/// </summary>
	public interface ILogger : ILogHandler
	{
		bool logEnabled { get; set; }
	}

	public class Debug
	{
		sealed class Logger : ILogger
		{
			public bool logEnabled { get; set; } = true;
		}

		static readonly Logger logger = new Logger();

		public static ILogger unityLogger
		{
			get { return logger; }
		}

		internal static void ResetLogger()
		{
			logger.logEnabled = true;
		}

		static void Write(string kind, object message)
		{
			if (logger.logEnabled)
			{
				StandIn.Engine.WriteLog(kind, message == null ? "Null" : message.ToString());
			}
		}

		public static void Log(object message)
		{
			Write("Log", message);
		}

		public static void LogFormat(string format, params object[] args)
		{
			Write("Log", string.Format(format, args));
		}

		public static void LogWarning(object message)
		{
			Write("Warning", message);
		}

		public static void LogWarningFormat(string format, params object[] args)
		{
			Write("Warning", string.Format(format, args));
		}

		public static void LogError(object message)
		{
			Write("Error", message);
		}

		public static void LogException(Exception exception)
		{
			Write("Exception", exception);
		}
	}
}
