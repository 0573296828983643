// Stand-in for CSLA .NET's data portal (not served): runs an object's DataPortal_* methods in this
// process, or over .NET Remoting in the process whose RemotingPortal the config's
// CslaDataPortalUrl names.
using System;
using System.Configuration;
using System.Reflection;
using System.Runtime.Serialization;

namespace Csla
{
	/// <summary>
	/// Proxy choice rests on CslaDataPortalUrl alone, and each call makes a new portal; CSLA takes
	/// the proxy type from CslaDataPortalProxy.
	/// </summary>
	public static class DataPortal
	{
		public static T Fetch<T>()
		{
			return (T)Call(portal => portal.Fetch(typeof(T), null, false), "Fetch");
		}

		public static T Fetch<T>(object criteria)
		{
			return (T)Call(portal => portal.Fetch(typeof(T), criteria, true), "Fetch");
		}

		public static T Execute<T>(T command) where T : CommandBase
		{
			return (T)Call(portal => portal.Execute(command), "Execute");
		}

		public static T Update<T>(T obj)
		{
			return (T)Call(portal => portal.Update(obj), "Update");
		}

		private static object Call(Func<Server.Hosts.RemotingPortal, object> call, string operation)
		{
			string url = ConfigurationManager.AppSettings["CslaDataPortalUrl"];
			var portal = string.IsNullOrEmpty(url)
				? new Server.Hosts.RemotingPortal()
				: (Server.Hosts.RemotingPortal)Activator.GetObject(typeof(Server.Hosts.RemotingPortal), url);
			try
			{
				return call(portal);
			}
			catch (Server.CallMethodException e)
			{
				throw new DataPortalException("DataPortal." + operation + " failed (" + e.Message + ")", e);
			}
			catch (System.Runtime.Remoting.RemotingException) when (!string.IsNullOrEmpty(url))
			{
				// Mono's channel reports an unreachable server as a RemotingException; the
				// connection's own SocketException tells the caller what failed.
				var uri = new Uri(url);
				using (var probe = new System.Net.Sockets.TcpClient())
				{
					probe.Connect(uri.Host, uri.Port);
				}
				throw;
			}
		}
	}

	/// <summary>
	/// A DataPortal_* method failed; InnerException is the CallMethodException that wraps its own
	/// exception.
	/// </summary>
	[Serializable]
	public class DataPortalException : Exception
	{
		public DataPortalException(string message, Exception inner) : base(message, inner) { }
		protected DataPortalException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}

	namespace Server
	{
		/// <summary>
		/// Wraps the exception a DataPortal_* method threw.
		/// </summary>
		[Serializable]
		public class CallMethodException : Exception
		{
			public CallMethodException(string message, Exception inner) : base(message, inner) { }
			protected CallMethodException(SerializationInfo info, StreamingContext context) : base(info, context) { }
		}

		namespace Hosts
		{
			/// <summary>
			/// The server end of the data portal; objects go to and fro by value.
			/// </summary>
			public class RemotingPortal : MarshalByRefObject
			{
				public object Fetch(Type objectType, object criteria, bool withCriteria)
				{
					object obj = Activator.CreateInstance(objectType, true);
					Invoke(obj, "DataPortal_Fetch", withCriteria ? new[] { criteria } : new object[0]);
					MarkOld(obj);
					var list = obj as System.Collections.IEnumerable;
					if (list != null)
					{
						foreach (object item in list)
							MarkOld(item);
					}
					return obj;
				}

				public object Update(object obj)
				{
					var business = (Core.IBusinessObject)obj;
					// A deleted object comes back still marked deleted and dirty; CSLA marks it
					// new after DataPortal_DeleteSelf.
					if (business.IsDeleted)
					{
						Invoke(obj, "DataPortal_DeleteSelf", new object[0]);
						return obj;
					}
					Invoke(obj, business.IsNew ? "DataPortal_Insert" : "DataPortal_Update", new object[0]);
					business.MarkOld();
					return obj;
				}

				public object Execute(object command)
				{
					Invoke(command, "DataPortal_Execute", new object[0]);
					return command;
				}

				public override object InitializeLifetimeService()
				{
					return null;
				}

				private static void MarkOld(object obj)
				{
					var business = obj as Core.IBusinessObject;
					if (business != null)
						business.MarkOld();
				}

				/// <summary>
				/// Picks the first method with this name and argument count, searching from the
				/// object's own type to its bases, whatever the argument types are; CSLA also
				/// matches the criteria's type.
				/// </summary>
				private static void Invoke(object obj, string methodName, object[] args)
				{
					MethodInfo method = null;
					for (Type type = obj.GetType(); type != null && method == null; type = type.BaseType)
					{
						foreach (MethodInfo candidate in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						{
							if (candidate.Name == methodName && candidate.GetParameters().Length == args.Length)
							{
								method = candidate;
								break;
							}
						}
					}
					if (method == null)
						throw new CallMethodException(methodName + " not implemented by " + obj.GetType().Name, new NotSupportedException(methodName));
					try
					{
						method.Invoke(obj, args);
					}
					catch (TargetInvocationException e)
					{
						throw new CallMethodException(methodName + " method call failed", e.InnerException);
					}
				}
			}
		}
	}
}
