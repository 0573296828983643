// Stand-in for SQL Server Compact's ADO.NET provider (Windows-only, not served): the members this
// product calls, handing on to Mono.Data.Sqlite. The database file keeps its .sdf name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Runtime.Serialization;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
	public enum RepairOption { DeleteCorruptedRows, RecoverCorruptedRows, RecoverAllPossibleRows, RecoverAllOrFail }

	[Serializable]
	public class SqlCeException : Exception
	{
		public SqlCeException(string message, Exception inner) : base(message, inner) { }
		protected SqlCeException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}

	/// <summary>
	/// Unlike the SQL Server Compact class, this connection does not derive from DbConnection, so
	/// it cannot be passed where a DbConnection or IDbConnection is expected.
	/// </summary>
	public sealed class SqlCeConnection : IDisposable
	{
		private readonly string _dataSource;
		internal readonly SqliteConnection Connection;

		/// <summary>
		/// Takes a SQL Server Compact connection string; only its Data Source is used. A relative
		/// path or |DataDirectory| is taken from the program's folder.
		/// </summary>
		public SqlCeConnection(string connectionString)
		{
			var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
			object value;
			string dataSource = builder.TryGetValue("Data Source", out value) ? (string)value : string.Empty;
			dataSource = dataSource.Replace("|DataDirectory|", AppDomain.CurrentDomain.BaseDirectory + "/").Replace('\\', '/');
			_dataSource = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dataSource));
			Connection = new SqliteConnection("Data Source=" + _dataSource + ";Version=3");
		}

		public string DataSource { get { return _dataSource; } }

		public void Open()
		{
			// SQL Server Compact refuses to open a missing file; SQLite would create an empty one.
			if (!File.Exists(_dataSource))
				throw new SqlCeException("The database file cannot be found: " + _dataSource, null);
			Wrap(() => Connection.Open());
		}

		public void Close() { Connection.Close(); }

		public void Dispose() { Connection.Dispose(); }

		internal static T Wrap<T>(Func<T> action)
		{
			try
			{
				return action();
			}
			catch (SqliteException e)
			{
				throw new SqlCeException(e.Message, null);
			}
		}

		internal static void Wrap(Action action)
		{
			Wrap(() => { action(); return 0; });
		}
	}

	public sealed class SqlCeParameter
	{
		public SqlCeParameter(string parameterName, SqlDbType dbType, int size)
		{
			ParameterName = parameterName;
			SqlDbType = dbType;
			Size = size;
		}

		public string ParameterName { get; set; }
		public SqlDbType SqlDbType { get; set; }
		public int Size { get; set; }
		public object Value { get; set; }
	}

	public sealed class SqlCeParameterCollection : IEnumerable
	{
		private readonly List<SqlCeParameter> _parameters = new List<SqlCeParameter>();

		public SqlCeParameter Add(SqlCeParameter parameter)
		{
			_parameters.Add(parameter);
			return parameter;
		}

		public int Count { get { return _parameters.Count; } }

		public IEnumerator GetEnumerator() { return _parameters.GetEnumerator(); }
	}

	public sealed class SqlCeCommand : IDisposable
	{
		private readonly SqliteCommand _command;
		private readonly SqlCeParameterCollection _parameters = new SqlCeParameterCollection();

		public SqlCeCommand(string commandText, SqlCeConnection connection)
		{
			_command = new SqliteCommand(commandText, connection.Connection);
		}

		public SqlCeParameterCollection Parameters { get { return _parameters; } }

		/// <summary>
		/// Gives a plain IDataReader, not the SqlCeDataReader of SQL Server Compact.
		/// </summary>
		public IDataReader ExecuteReader() { return SqlCeConnection.Wrap(() => (IDataReader)Prepare().ExecuteReader()); }

		public int ExecuteNonQuery() { return SqlCeConnection.Wrap(() => Prepare().ExecuteNonQuery()); }

		public object ExecuteScalar() { return SqlCeConnection.Wrap(() => Prepare().ExecuteScalar()); }

		public void Dispose() { _command.Dispose(); }

		private SqliteCommand Prepare()
		{
			_command.Parameters.Clear();
			foreach (SqlCeParameter parameter in _parameters)
			{
				string name = parameter.ParameterName.StartsWith("@") ? parameter.ParameterName : "@" + parameter.ParameterName;
				// Only the name and value reach SQLite. SqlDbType and Size are kept but ignored,
				// whereas SQL Server Compact types the parameter by them.
				_command.Parameters.Add(new SqliteParameter(name, parameter.Value ?? DBNull.Value));
			}
			return _command;
		}
	}

	public sealed class SqlCeEngine : IDisposable
	{
		private readonly SqlCeConnection _connection;

		public SqlCeEngine(string connectionString)
		{
			_connection = new SqlCeConnection(connectionString);
		}

		/// <summary>
		/// Creates an empty database file.
		/// </summary>
		public void CreateDatabase()
		{
			if (File.Exists(_connection.DataSource))
				throw new SqlCeException("The database file already exists: " + _connection.DataSource, null);
			SqliteConnection.CreateFile(_connection.DataSource);
		}

		/// <summary>
		/// True when SQLite's integrity check finds the file sound.
		/// </summary>
		public bool Verify()
		{
			try
			{
				_connection.Open();
				using (var command = new SqliteCommand("PRAGMA integrity_check", _connection.Connection))
				{
					return "ok".Equals(command.ExecuteScalar() as string, StringComparison.OrdinalIgnoreCase);
				}
			}
			catch (Exception)
			{
				return false;
			}
			finally
			{
				_connection.Close();
			}
		}

		/// <summary>
		/// Rebuilds the file and its indexes from the rows SQLite can still read.
		/// </summary>
		public void Repair(string connectionString, RepairOption options)
		{
			// Both arguments are ignored here; in SQL Server Compact the options choose how
			// corrupted rows are treated.
			_connection.Open();
			try
			{
				using (var command = new SqliteCommand("REINDEX; VACUUM;", _connection.Connection))
				{
					SqlCeConnection.Wrap(() => command.ExecuteNonQuery());
				}
			}
			finally
			{
				_connection.Close();
			}
		}

		public void Dispose() { _connection.Dispose(); }
	}
}
