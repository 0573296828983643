/*
 * Loads one named row from the Settings table of a SQL Server Compact database and lets only its
 * Value be changed and written back, as a CSLA business object. GetSetting wraps the name in a
 * Criteria and calls DataPortal.Fetch, which runs DataPortal_Fetch to read the row into the fields
 * through InitializeFrom. Save rejects deleted or new objects and non-administrator console users
 * before handing off to base.Save, which reaches DataPortal_Update for an existing object.
 * DataPortal_Update writes Value back and raises the static OnServerSettingChanged event. The
 * typed getters parse the stored string with the invariant culture.
 */
using System;
using System.Data;
using System.Data.SqlServerCe;
using System.Globalization;
using System.Security;
using Csla;
using Csla.Data;
using TelneLor.MobileGateway.Common;
using ValteMex.Logging;

namespace TelneLor.MobileGateway.BusinessObjects
{
	[Serializable]
	public sealed class Setting : BusinessBase<Setting>
	{
		/// <summary>
		/// One static logger is shared by every Setting instance.
		/// </summary>
		private static readonly Log _log = new Log();

		public class ServerSettingChangedEventArgs : EventArgs
		{
			public readonly string SettingName;

			public ServerSettingChangedEventArgs( string settingName )
			{
				SettingName = settingName;
			}
		};

		private string _name = string.Empty;
		private string _displayName = string.Empty;
		private string _value = string.Empty;
		private string _valueTypeClassName = string.Empty;
		private string _valueDefaultHint = string.Empty;

		/// <summary>
		/// Because the event is static, one handler hears about saves of every Setting in the
		/// process; the empty delegate lets DataPortal_Update raise it without a null check.
		/// </summary>
		public static event EventHandler< ServerSettingChangedEventArgs > OnServerSettingChanged = delegate { };

		public string Name
		{
			 get
			 {
				  // CanReadProperty(true) checks CSLA's authorization rules for this property and
				  // throws rather than returning false when reading is denied.
				  CanReadProperty( true );
				  return _name;
			 }
		}
		public string DisplayName
		{
			 get
			 {
				  CanReadProperty( true );
				  return _displayName;
			 }
		}
		public string Value
		{
			 get
			 {
				  CanReadProperty( true );
				  return _value;
			 }
			 set
			 {
					CanWriteProperty( true );
					// Null is stored as an empty string, so _value is never null after a set.
					if (value == null)
					{
						value = string.Empty;
					}
					// The ordinal comparison means assigning "10" over "10" leaves the object
					// clean, so DataPortal_Update later skips the write.
					if (!string.Equals(_value, value, StringComparison.Ordinal))
					{
						_value = value;
						PropertyHasChanged();
					}
			 }
		}
		public string ValueTypeClassname
		{
			 get
			 {
				  CanReadProperty( true );
				  return _valueTypeClassName;
			 }
		}
		public string ValueDefaultHint
		{
			 get
			 {
				  CanReadProperty( true );
				  return _valueDefaultHint;
			 }
		}

	    /// <summary>
	    /// The invariant culture fixes the format whatever the thread culture is: " -42 " gives
	    /// -42, while "1e3" and "4.0" fail for Int32.
	    /// </summary>
	    public bool TryGetInt32Value( out int value )
	    {
		    return int.TryParse( _value, NumberStyles.Integer, CultureInfo.InvariantCulture.NumberFormat, out value );
	    }

		/// <summary>
		/// NumberStyles.Float takes "1.5" and "1e3" but rejects "1,5", because it allows no group
		/// separators.
		/// </summary>
		public bool TryGetDoubleValue( out double value )
		{
			return double.TryParse( _value, NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat, out value );
		}

		/// <summary>
		/// Accepts "True" or "false" in any letter case, with surrounding whitespace, but not "1"
		/// or "0".
		/// </summary>
		public bool TryGetBooleanValue( out bool value )
		{
			return bool.TryParse( _value, out value );
		}

	    /// <summary>
	    /// Any parse failure, an empty value included, is logged with the raw text and rethrown as
	    /// ApplicationException without the original exception attached.
	    /// </summary>
	    public int GetInt32Value()
		{
			try
			{
				return int.Parse( _value, NumberStyles.Integer, CultureInfo.InvariantCulture.NumberFormat );
			}
			catch( Exception e )
			{
				_log.Error( "Unable to parse Int32 setting from '" + _value + "': " + e.Message );
				throw new ApplicationException( "Unable to parse Int32 setting value." );
			}
		}

		public double GetDoubleValue()
		{
			try
			{
				return double.Parse( _value, NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat );
			}
			catch( Exception e )
			{
				_log.Error( "Unable to parse Double setting from '" + _value + "': " + e.Message );
				throw new ApplicationException( "Unable to parse Double setting value." );
			}
		}

		public bool GetBooleanValue()
		{
			try
			{
				return bool.Parse( _value );
			}
			catch( Exception e )
			{
				_log.Error( "Unable to parse Boolean setting from '" + _value + "': " + e.Message );
				throw new ApplicationException( "Unable to parse Boolean setting value." );
			}
		}

		/// <summary>
		/// The setting's Name serves as its CSLA identity.
		/// </summary>
		protected override object GetIdValue()
		{
			return _name;
		}

		/// <summary>
		/// Checks the console user's administrator flag; Save calls it before any database work.
		/// </summary>
		public static bool CanEditObject()
		{
			return AuthenticatedConsoleUser.Instance.IsAdministrator;
		}

		/// <summary>
		/// Thrown by DataPortal_Fetch with the setting name as its message, so callers can tell a
		/// missing row apart from the ApplicationException that wraps other read errors.
		/// </summary>
		[Serializable]
		public class SettingNotFoundException : Exception
		{
			public SettingNotFoundException() { }
			public SettingNotFoundException( string message ) : base( message ) { }
			protected SettingNotFoundException(
				System.Runtime.Serialization.SerializationInfo info,
				System.Runtime.Serialization.StreamingContext context )
				: base( info, context ) { }
		}

        /// <summary>
        /// A null or empty name throws ArgumentNullException from Criteria before the data portal
        /// is called.
        /// </summary>
        public static Setting GetSetting( string name )
		{
			var criteria = new Criteria( name );
			return DataPortal.Fetch< Setting >( criteria );
		}

		[Serializable]
        private class Criteria
		{
		     private readonly string _name;

		     public string Name
		     {
			      get { return _name; }
             }

             public Criteria( string name )
            {
	            if( string.IsNullOrEmpty( name ) )
	            {
		            throw new ArgumentNullException( "name" );
	            }
                _name = name;
            }
        }

		/// <summary>
		/// The data portal creates an instance through this constructor and then fills it in
		/// DataPortal_Fetch.
		/// </summary>
		private Setting()
		{
		}

        /// <summary>
        /// Fills the fields from an already positioned reader without touching the database.
        /// </summary>
        public Setting(SafeDataReader dataReader)
        {
            InitializeFrom(dataReader);
        }

	    private void InitializeFrom( SafeDataReader dataReader )
		{
			// The reader must expose exactly these column names; values are taken from the current
			// row only.
			_name = dataReader.GetString( "Name" );
			_displayName = dataReader.GetString( "DisplayName" );
			_value = dataReader.GetString( "Value" );
			_valueTypeClassName = dataReader.GetString( "ValueTypeClass" );
			_valueDefaultHint = dataReader.GetString( "ValueDefaultHint" );

			_log.DebugFormat(
				"InitializeFrom() Name: [{0}] DisplayName: [{1}] Value: [{2}] ValueTypeClass: [{3}] ValueDefaultHint: [{4}]",
				_name, _displayName, _value, _valueTypeClassName, _valueDefaultHint );
		}

		/// <summary>
		/// The delete and add checks come before the rights check, so those attempts fail with
		/// NotSupportedException even for an administrator.
		/// </summary>
		public override Setting Save()
		{
			_log.Debug( "Save() called" );
			if( IsDeleted )
			{
				throw new NotSupportedException( "Delete a setting not allowed" );
			}
			if( IsNew )
			{
				throw new NotSupportedException( "Add a setting not allowed" );
			}
		    if( !CanEditObject() )
		    {
			    throw new SecurityException( "Insufficient rights for updating a setting" );
		    }
		    return base.Save();
		}

	    private void DataPortal_Fetch( Criteria criteria )
		{
			try
			{
				_log.InfoFormat( "Fetching setting [{0}] from the database.", criteria.Name );
                using (SqlCeConnection connection = new SqlCeConnection(Database.DMGConnectionString))
                {
                    connection.Open();
		            const string query = "SELECT * FROM Settings WHERE Name = @Name";
		            _log.DebugFormat( "SQL query: {0}", query );
					using( SqlCeCommand command = new SqlCeCommand( query, connection ) )
					{
						// The name is bound as an NVarChar(128) parameter rather than concatenated
						// into the SQL.
						var nameParameter = new SqlCeParameter( "Name", SqlDbType.NVarChar, 128 );
						nameParameter.Value = criteria.Name;
						command.Parameters.Add( nameParameter );
				        _log.DebugFormat( "SQL parameters: {0}", Database.FormatParameters( command.Parameters ) );
						var dataReader = command.ExecuteReader();
						var found = false;
						using ( var safeReader = new SafeDataReader( dataReader ) )
						{
							// Only the first matching row is read; any further rows are ignored.
							if( safeReader.Read() )
							{
								InitializeFrom( safeReader );
								found = true;
							}
						}
						// The found flag lets the not-found exception be thrown after the reader
						// has been disposed.
						if( found )
						{
							_log.InfoFormat( "Setting [{0}] fetched from the database.", criteria.Name );
						}
						else
						{
							_log.ErrorFormat( "Setting [{0}] not found.", criteria.Name );
							throw new SettingNotFoundException( criteria.Name );
						}
					}
				}
			}
            catch (SettingNotFoundException)
            {
				// Rethrown as is, so the general handler below does not wrap it in an
				// ApplicationException.
				throw;
			}
			catch( Exception e )
			{
				var error = string.Format( "Error reading setting [{0}] from database.", criteria.Name );
		        string details = error + " Exception: " + e.Message;
		        if( e.InnerException != null )
		        {
			        details += " Inner Exception: " + e.InnerException;
		        }
		        _log.Error( details );
		        EventLogger.Instance.LogWarning( details, EventLogger.EventId.ConsoleError );
				// The replacement keeps only the message, so the inner exception of the thrown
				// ApplicationException no longer carries the SqlCeException type or its error
				// details.
				if( e is SqlCeException )
				{
					e = new Exception( e.Message );
				}
		        throw new ApplicationException( error, e );
			}
		}

		protected override void DataPortal_Update()
		{
			_log.DebugFormat( "DataPortal_Update executed.");
			// A clean object, for example one whose Value was set to its current text, produces no
			// query, log entry or event.
			if( IsDirty )
			{
				_log.InfoFormat( "Saving modified setting [{0}] to the database with value [{1}]", Name, Value );
				// The license check sits outside the try, so its exception reaches the caller
				// unwrapped.
				LicenseHelper.ThrowOnLicenseNotFound();
				try
				{
					// This checks the current Windows account, which is separate from the
					// console-user check in Save; both must pass.
					if( !SecurityHelpers.IsCurrentWindowsUserAdministrator() )
					{
						throw new SecurityException( "Insufficient rights for updating a setting." );
					}
					using( var connection = new SqlCeConnection( Database.DMGConnectionString ) )
					{
						connection.Open();
						const string sql = "UPDATE Settings SET Value = @Value WHERE Name = @Name";
						_log.DebugFormat( "SQL query: {0}", sql );
						using( var command = new SqlCeCommand( sql, connection ) )
						{
							var paramName = new SqlCeParameter( "Name", SqlDbType.NVarChar, 128 );
							paramName.Value = Name;
							command.Parameters.Add( paramName );

							var paramValue = new SqlCeParameter( "Value", SqlDbType.NVarChar, 4000 );
							paramValue.Value = Value;
							command.Parameters.Add( paramValue );

							_log.DebugFormat( "SQL parameters: {0}", Database.FormatParameters( command.Parameters ) );

							var result = command.ExecuteNonQuery();
							_log.DebugFormat( "SQL result: {0}", result );

							// ExecuteNonQuery returns the affected row count; 0 means no row has
							// this name, which is logged as a warning but not thrown.
							if( result != 0 )
							{
								var message = string.Format( "The setting [{0}] has been updated with new value [{1}] to the database.", Name, Value );
								_log.Info( message );
								EventLogger.Instance.LogInfo( message,  EventLogger.EventId.ConsoleError );
							}
							else
							{
								var message = string.Format( "Update setting [{0}] with new value [{1}] failed - setting not found.", Name, Value );
								_log.Error( message );
								EventLogger.Instance.LogWarning( message, EventLogger.EventId.ConsoleError );
							}
						}
					}
					// Raised even when no row was updated; an exception from a handler falls into
					// the catch below and is reported as a failed save.
					OnServerSettingChanged( this, new ServerSettingChangedEventArgs( Name ) );
				}
				catch( Exception e )
				{
					var error = string.Format( "Error saving setting [{0}] with value [{1}] to the database.", Name, Value );
					string details = error + " Exception: " + e.Message;
					if( e.InnerException != null )
					{
						details += " Inner Exception: " + e.InnerException;
					}
					_log.Error( details );
					EventLogger.Instance.LogWarning( details, EventLogger.EventId.ConsoleError );
					if( e is SqlCeException )
					{
						e = new Exception( e.Message );
					}
					throw new ApplicationException( error, e );
				}
			}
		}
	}
}
