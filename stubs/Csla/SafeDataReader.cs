// Stand-in for CSLA .NET's SafeDataReader (not served): getters by column name that turn a null
// into the type's empty value.
using System;
using System.Data;

namespace Csla.Data
{
	public class SafeDataReader : IDisposable
	{
		private readonly IDataReader _reader;

		public SafeDataReader(IDataReader dataReader)
		{
			_reader = dataReader;
		}

		public bool Read() { return _reader.Read(); }

		/// <summary>
		/// Any column type becomes text through Convert, where CSLA calls the reader's GetString,
		/// which can throw for other types.
		/// </summary>
		public string GetString(string name) { return IsNull(name) ? string.Empty : Convert.ToString(Value(name)); }

		public bool GetBoolean(string name) { return !IsNull(name) && Convert.ToBoolean(Value(name)); }

		public DateTime GetDateTime(string name) { return IsNull(name) ? DateTime.MinValue : Convert.ToDateTime(Value(name)); }

		public Guid GetGuid(string name)
		{
			if (IsNull(name))
				return Guid.Empty;
			object value = Value(name);
			if (value is Guid)
				return (Guid)value;
			var bytes = value as byte[];
			return bytes != null ? new Guid(bytes) : new Guid(Convert.ToString(value));
		}

		public void Dispose() { _reader.Dispose(); }

		private object Value(string name) { return _reader.GetValue(_reader.GetOrdinal(name)); }

		private bool IsNull(string name) { return _reader.IsDBNull(_reader.GetOrdinal(name)); }
	}
}
