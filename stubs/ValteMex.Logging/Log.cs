// Stand-in for the maker's ValteMex.Logging facade (not served): hands every call on to log4net.
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using log4net;
using log4net.Config;

namespace ValteMex.Logging
{
	public sealed class Log
	{
		private readonly ILog _log;

		/// <summary>
		/// A logger named after the class whose code creates it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Log()
		{
			var method = new StackFrame(1, false).GetMethod();
			var type = method != null ? method.DeclaringType : null;
			_log = type != null ? LogManager.GetLogger(type) : LogManager.GetLogger(typeof(Log));
		}

		/// <summary>
		/// Null or empty: the log4net section of the program's own .config file.
		/// </summary>
		public static void Configure(string configFile)
		{
			if (string.IsNullOrEmpty(configFile))
				XmlConfigurator.Configure();
			else
				XmlConfigurator.Configure(new FileInfo(configFile));
		}

		public void Debug(object message) { _log.Debug(message); }
		public void Debug(object message, Exception exception) { _log.Debug(message, exception); }
		public void Info(object message) { _log.Info(message); }
		public void Info(object message, Exception exception) { _log.Info(message, exception); }
		public void Warn(object message) { _log.Warn(message); }
		public void Warn(object message, Exception exception) { _log.Warn(message, exception); }
		public void Error(object message) { _log.Error(message); }
		public void Error(object message, Exception exception) { _log.Error(message, exception); }

		public void DebugFormat(string format, params object[] args) { _log.DebugFormat(format, args); }
		public void InfoFormat(string format, params object[] args) { _log.InfoFormat(format, args); }
		public void WarnFormat(string format, params object[] args) { _log.WarnFormat(format, args); }
		public void ErrorFormat(string format, params object[] args) { _log.ErrorFormat(format, args); }
	}
}
