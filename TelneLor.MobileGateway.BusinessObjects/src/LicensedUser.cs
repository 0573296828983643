/*
 * Loads, saves and checks mobile-client users in the Users table of the gateway's SQL Server
 * Compact database, through the CSLA data portal. Instance members edit one user's names and
 * description, which DataPortal_Insert and DataPortal_Update write. Each static method builds a
 * UserCommand naming one operation; DataPortal_Execute runs it on its own connection, and the
 * command's result fields carry the answer back. Passwords are stored as a random salt and a
 * PBKDF2 hash, both base64. Adding or enabling a user is refused once the licence's enabled-user
 * count is reached.
 */
using System;
using System.Data;
using System.Data.SqlServerCe;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using Csla;
using Csla.Data;
using Csla.Validation;
using TelneLor.MobileGateway.Common;
using ValteMex.Logging;

namespace TelneLor.MobileGateway.BusinessObjects
{
    /// <summary>
    /// A user who may log in from a mobile client. Passwords are kept as salted hashes only.
    /// </summary>
    [Serializable]
    public sealed class LicensedUser : BusinessBase<LicensedUser>
    {
        /// <summary>
        /// InvalidCredentials covers both an unknown login name and a wrong password.
        /// </summary>
        public enum AuthenticationResult { Succeeded, InvalidCredentials, AccountDisabled }

        /// <summary>
        /// The results correspond, in order, to the checks in UserCommand.ChangePassword.
        /// </summary>
        public enum ChangePasswordResult { Success, InvalidCredentials, UserNotFound, Denied }

        /// <summary>
        /// CountEnabled counts every enabled user; BuiltInUsersExcluded leaves out the built-in ones.
        /// </summary>
        public enum CountRestriction { All, CountEnabled, BuiltInUsersExcluded }

        /// <summary>
        /// Applied by CheckPasswordRule, which ChangePassword also uses for a new password.
        /// </summary>
        private const int MinPasswordLength = 8;
        private static readonly Log _log = new Log();
        private static readonly Regex EmailRule = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        #region Private fields

        private Guid _userId = Guid.Empty;
        private string _loginName = string.Empty;
        private string _fullName = string.Empty;
        private string _description = string.Empty;
        /// <summary>
        /// New users start enabled, and DataPortal_Insert writes Enabled = 1 regardless of this
        /// field.
        /// </summary>
        private bool _userEnabled = true;
        /// <summary>
        /// Empty until SetPassword runs. PasswordMatches never succeeds while the salt is empty.
        /// </summary>
        private string _passwordHash = string.Empty;
        private string _passwordSalt = string.Empty;
        private DateTime _createdUtc;
        private DateTime _lastModifiedUtc;
        private DateTime _passwordLastModifiedUtc;

        #endregion

        #region Public properties

        /// <summary>
        /// These properties are read-only. The dates and the enabled state change only through the
        /// commands and the save methods.
        /// </summary>
        public Guid UserId { get { CanReadProperty(true); return _userId; } }
        public bool UserEnabled { get { CanReadProperty(true); return _userEnabled; } }
        public DateTime CreatedUtc { get { CanReadProperty(true); return _createdUtc; } }
        public DateTime LastModifiedUtc { get { CanReadProperty(true); return _lastModifiedUtc; } }
        public DateTime PasswordLastModifiedUtc { get { CanReadProperty(true); return _passwordLastModifiedUtc; } }

        /// <summary>
        /// Setting LoginName does not check uniqueness; IsLoginNameTaken is the separate query for
        /// that.
        /// </summary>
        public string LoginName
        {
            get { CanReadProperty(true); return _loginName; }
            set { SetText(ref _loginName, value); }
        }

        public string FullName
        {
            get { CanReadProperty(true); return _fullName; }
            set { SetText(ref _fullName, value); }
        }

        public string Description
        {
            get { CanReadProperty(true); return _description; }
            set { SetText(ref _description, value); }
        }

        /// <summary>
        /// Null is stored as empty. PropertyHasChanged runs only when the ordinal value differs, so
        /// assigning the same text leaves IsDirty unchanged.
        /// </summary>
        private void SetText(ref string field, string value)
        {
            CanWriteProperty(true);
            value = value ?? string.Empty;
            if (!string.Equals(field, value, StringComparison.Ordinal))
            {
                field = value;
                PropertyHasChanged();
            }
        }

        protected override object GetIdValue()
        {
            return _userId;
        }

        #endregion

        #region Rules

        /// <summary>
        /// Null, or any value that fails EmailRule, sets the description and returns false.
        /// </summary>
        public static bool CheckLoginNameRule(string loginName, RuleArgs e)
        {
            if (loginName != null && EmailRule.IsMatch(loginName))
                return true;
            e.Description = "Login name has to be a valid E-mail address.";
            return false;
        }

        /// <summary>
        /// Null counts as too short; exactly 8 characters passes.
        /// </summary>
        public static bool CheckPasswordRule(string password, RuleArgs e)
        {
            if (password != null && password.Length >= MinPasswordLength)
                return true;
            e.Description = string.Format("Password has to be at least {0} characters long.", MinPasswordLength);
            return false;
        }

        #endregion

        #region Factory methods

        private LicensedUser()
        {
        }

        internal LicensedUser(SafeDataReader reader)
        {
            // Used by Load to build a user directly from a row.
            InitializeFrom(reader);
        }

        private void InitializeFrom(SafeDataReader reader)
        {
            _userId = reader.GetGuid("UserId");
            _loginName = reader.GetString("LoginName");
            _fullName = reader.GetString("FullName");
            _description = reader.GetString("Description");
            _userEnabled = reader.GetBoolean("Enabled");
            _passwordHash = reader.GetString("PasswordHash");
            _passwordSalt = reader.GetString("PasswordSalt");
            // The stored times are written from DateTime.UtcNow, so they are marked as UTC when
            // read back.
            _createdUtc = DateTime.SpecifyKind(reader.GetDateTime("CreatedUtc"), DateTimeKind.Utc);
            _lastModifiedUtc = DateTime.SpecifyKind(reader.GetDateTime("LastModifiedUtc"), DateTimeKind.Utc);
            _passwordLastModifiedUtc = DateTime.SpecifyKind(reader.GetDateTime("PasswordLastModifiedUtc"), DateTimeKind.Utc);
        }

        public static LicensedUser NewLicensedUser(string loginName, string fullName, string password, string description)
        {
            var user = new LicensedUser();
            // The ID is created on the client, and Insert writes it as given.
            user._userId = Guid.NewGuid();
            user.LoginName = loginName;
            user.FullName = fullName;
            user.Description = description;
            // Hashes the password with a fresh salt straight away, so no field ever holds the
            // plain password.
            user.SetPassword(password);
            return user;
        }

        /// <summary>
        /// Returns null when no user has this ID.
        /// </summary>
        public static LicensedUser GetLicensedUser(Guid userId, string loginName)
        {
            try
            {
                // DataPortal_Fetch throws UserNotFoundException for a missing row. The exception
                // arrives wrapped twice: a CallMethodException inside a DataPortalException.
                return DataPortal.Fetch<LicensedUser>(new UserCommand(UserOperation.Fetch, userId));
            }
            catch (DataPortalException e)
            {
                if (e.InnerException is Csla.Server.CallMethodException && e.InnerException.InnerException is UserNotFoundException)
                {
                    // loginName is used only in this log message.
                    _log.ErrorFormat("User [{0}] with ID [{1}] not found.", loginName, userId);
                    return null;
                }
                // Any other failure propagates to the caller.
                throw;
            }
        }

        public static void DeleteLicensedUser(Guid userId, string loginName)
        {
            _log.InfoFormat("Deleting user [{0}] with ID [{1}].", loginName, userId);
            // The command's Found result is ignored here, so deleting a missing ID passes
            // silently.
            DataPortal.Execute(new UserCommand(UserOperation.Delete, userId));
        }

        /// <summary>
        /// Returns false when no user has this ID.
        /// </summary>
        public static bool EnableUser(Guid userId, string loginName, bool enable)
        {
            var command = new UserCommand(UserOperation.Enable, userId) { Enable = enable };
            return DataPortal.Execute(command).Found;
        }

        /// <summary>
        /// The current password is checked only when the console runs in non-administrator mode.
        /// </summary>
        public static ChangePasswordResult ChangePassword(Guid userId, string loginName, string currentPassword, string newPassword)
        {
            // IsAdministrator is read on the calling side, before the command is sent.
            var command = new UserCommand(UserOperation.ChangePassword, userId) { Password = currentPassword, NewPassword = newPassword, Administrator = AuthenticatedConsoleUser.Instance.IsAdministrator };
            return DataPortal.Execute(command).PasswordResult;
        }

        public static bool IsLoginNameTaken(string loginName, Guid exceptUserId)
        {
            var command = new UserCommand(UserOperation.LoginNameTaken, exceptUserId) { LoginName = loginName };
            // Passing the user's own ID excludes that row, so keeping one's own name is not a
            // clash. Guid.Empty checks the name against every user.
            return DataPortal.Execute(command).Found;
        }

        public static int GetUsersCount(CountRestriction restriction)
        {
            var command = new UserCommand(UserOperation.Count, Guid.Empty) { Restriction = restriction };
            return DataPortal.Execute(command).Count;
        }

        /// <summary>
        /// The password is checked before the account's state, so a disabled account is only
        /// reported to whoever knows its password.
        /// </summary>
        public static AuthenticationResult Authenticate(string loginName, string password)
        {
            var command = new UserCommand(UserOperation.Authenticate, Guid.Empty) { LoginName = loginName, Password = password };
            return DataPortal.Execute(command).AuthenticationResult;
        }

        #endregion

        #region Passwords

        private void SetPassword(string password)
        {
            // 16 random bytes from the cryptographic generator, kept as base64 (24 characters).
            var salt = new byte[16];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(salt);
            }
            _passwordSalt = Convert.ToBase64String(salt);
            _passwordHash = Hash(password, _passwordSalt);
            // Recorded for every new password, including the first.
            _passwordLastModifiedUtc = DateTime.UtcNow;
        }

        private bool PasswordMatches(string password)
        {
            // A null password is hashed as if empty, and the comparison is between the two base64
            // strings.
            return !string.IsNullOrEmpty(_passwordSalt) && Hash(password ?? string.Empty, _passwordSalt) == _passwordHash;
        }

        private static string Hash(string password, string salt)
        {
            // PBKDF2 with 10000 iterations, through Rfc2898DeriveBytes with its default HMAC-SHA1.
            // The 32 bytes of output become a 44-character base64 hash.
            using (var pbkdf2 = new Rfc2898DeriveBytes(password, Convert.FromBase64String(salt), 10000))
            {
                return Convert.ToBase64String(pbkdf2.GetBytes(32));
            }
        }

        #endregion

        #region Data access

        private static SqlCeCommand NewCommand(SqlCeConnection cn, string sql, params object[] namesAndValues)
        {
            var command = new SqlCeCommand(sql, cn);
            // Arguments come in pairs, a name at each even index followed by its value. For
            // example, ("UserId", id) adds one parameter named UserId.
            for (int i = 0; i < namesAndValues.Length; i += 2)
            {
                var parameter = new SqlCeParameter((string)namesAndValues[i], SqlDbType.Variant, 0);
                parameter.Value = namesAndValues[i + 1];
                command.Parameters.Add(parameter);
            }
            return command;
        }

        private static LicensedUser Load(SqlCeConnection cn, string where, params object[] namesAndValues)
        {
            // where is appended as written. Every caller in this class passes a fixed fragment and
            // supplies its values as parameters.
            using (var command = NewCommand(cn, "SELECT * FROM Users WHERE " + where, namesAndValues))
            using (var reader = new SafeDataReader(command.ExecuteReader()))
            {
                // Only the first row is used; no row gives null.
                return reader.Read() ? new LicensedUser(reader) : null;
            }
        }

        private static int CountUsers(SqlCeConnection cn, CountRestriction restriction)
        {
            // CountEnabled filters on Enabled = 1 only. BuiltInUsersExcluded also requires BuiltIn
            // = 0, so it too counts only enabled users.
            string where = restriction == CountRestriction.All ? string.Empty
                : restriction == CountRestriction.CountEnabled ? " WHERE Enabled = 1"
                : " WHERE Enabled = 1 AND BuiltIn = 0";
            using (var command = NewCommand(cn, "SELECT COUNT(*) FROM Users" + where))
            {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        /// <summary>
        /// Refuses one more enabled user when the licensed count is already reached or passed;
        /// callers have checked the licence.
        /// </summary>
        private static void ThrowIfNoLicensedSeatLeft(SqlCeConnection cn)
        {
            // Compared with the count of enabled non-built-in users. With 5 licensed, 4 enabled
            // passes, 5 throws UsersCountFullLicenseException and 6 throws
            // UsersCountExceededLicenseException.
            int licensed = new ExecutiveClientProxy().GetLicenseInformation().MaxEnabledUsers;
            int enabled = CountUsers(cn, CountRestriction.BuiltInUsersExcluded);
            if (enabled > licensed)
                throw new UsersCountExceededLicenseException();
            if (enabled == licensed)
                throw new UsersCountFullLicenseException();
        }

        private static SqlCeConnection Open()
        {
            // The caller owns the returned open connection and must dispose it.
            var cn = new SqlCeConnection(Database.DMGConnectionString);
            cn.Open();
            return cn;
        }

        private void DataPortal_Fetch(UserCommand criteria)
        {
            using (var cn = Open())
            using (var command = NewCommand(cn, "SELECT * FROM Users WHERE UserId = @UserId", "UserId", criteria.UserId))
            using (var reader = new SafeDataReader(command.ExecuteReader()))
            {
                // A missing row throws, and GetLicensedUser turns that into null.
                if (!reader.Read())
                    throw new UserNotFoundException();
                InitializeFrom(reader);
            }
        }

        protected override void DataPortal_Insert()
        {
            _log.InfoFormat("Adding user [{0}] with ID [{1}] to the database.", _loginName, _userId);
            // The licence is checked before the connection opens and before the seat check reads
            // MaxEnabledUsers.
            LicenseHelper.ThrowOnLicenseNotFound();
            using (var cn = Open())
            {
                ThrowIfNoLicensedSeatLeft(cn);
                // Creation and modification get the same instant; PasswordLastModifiedUtc was
                // already set by SetPassword.
                _createdUtc = _lastModifiedUtc = DateTime.UtcNow;
                // Every new row is enabled and not built in.
                const string sql = "INSERT INTO Users (UserId, LoginName, FullName, Description, Enabled, BuiltIn, PasswordHash, PasswordSalt, CreatedUtc, LastModifiedUtc, PasswordLastModifiedUtc) " +
                                   "VALUES (@UserId, @LoginName, @FullName, @Description, 1, 0, @PasswordHash, @PasswordSalt, @CreatedUtc, @LastModifiedUtc, @PasswordLastModifiedUtc)";
                using (var command = NewCommand(cn, sql, "UserId", _userId, "LoginName", _loginName, "FullName", _fullName,
                    "Description", _description, "PasswordHash", _passwordHash, "PasswordSalt", _passwordSalt,
                    "CreatedUtc", _createdUtc, "LastModifiedUtc", _lastModifiedUtc, "PasswordLastModifiedUtc", _passwordLastModifiedUtc))
                {
                    command.ExecuteNonQuery();
                }
            }
            // Logged only after the insert succeeds, since an exception skips this line.
            EventLogger.Instance.LogInfo(string.Format("The user [{0}] has been added.", _loginName), EventLogger.EventId.UsersEvent);
        }

        protected override void DataPortal_Update()
        {
            // An unchanged user causes neither a write nor an event log entry.
            if (!IsDirty)
                return;
            LicenseHelper.ThrowOnLicenseNotFound();
            using (var cn = Open())
            {
                _lastModifiedUtc = DateTime.UtcNow;
                // Only the names, the description and the modification time are written; the
                // password and the enabled state change through UserCommand.
                const string sql = "UPDATE Users SET LoginName = @LoginName, FullName = @FullName, Description = @Description, LastModifiedUtc = @LastModifiedUtc WHERE UserId = @UserId";
                using (var command = NewCommand(cn, sql, "LoginName", _loginName, "FullName", _fullName,
                    "Description", _description, "LastModifiedUtc", _lastModifiedUtc, "UserId", _userId))
                {
                    command.ExecuteNonQuery();
                }
            }
            EventLogger.Instance.LogInfo(string.Format("The user [{0}] has been updated.", _loginName), EventLogger.EventId.UsersEvent);
        }

        #endregion

        #region Commands

        private enum UserOperation { Fetch, Delete, Enable, ChangePassword, LoginNameTaken, Count, Authenticate }

        /// <summary>
        /// One operation on the Users table, run where the data portal runs.
        /// </summary>
        [Serializable]
        private class UserCommand : CommandBase
        {
            private readonly UserOperation _operation;
            public readonly Guid UserId;
            public string LoginName;
            public string Password;
            public string NewPassword;
            public bool Administrator;
            public bool Enable;
            public CountRestriction Restriction;
            /// <summary>
            /// Result fields: which one is set depends on the operation, and all of them travel
            /// back to the caller with the command.
            /// </summary>
            public bool Found;
            public int Count;
            public ChangePasswordResult PasswordResult;
            public AuthenticationResult AuthenticationResult;

            public UserCommand(UserOperation operation, Guid userId)
            {
                _operation = operation;
                UserId = userId;
            }

            protected override void DataPortal_Execute()
            {
                // Each command uses one connection, closed at the end whatever the operation.
                using (var cn = Open())
                {
                    switch (_operation)
                    {
                        case UserOperation.Delete:
                            // Delete, Enable and ChangePassword require a licence; fetches,
                            // counts, name checks and logins do not.
                            LicenseHelper.ThrowOnLicenseNotFound();
                            using (var command = NewCommand(cn, "DELETE FROM Users WHERE UserId = @UserId", "UserId", UserId))
                            {
                                // Found reports whether a row was removed.
                                Found = command.ExecuteNonQuery() != 0;
                            }
                            break;
                        case UserOperation.Enable:
                            LicenseHelper.ThrowOnLicenseNotFound();
                            var user = Load(cn, "UserId = @UserId", "UserId", UserId);
                            Found = user != null;
                            // When the user already has the requested state, Found stays true and
                            // nothing is written.
                            if (user == null || user._userEnabled == Enable)
                                break;
                            // Only enabling takes a seat; disabling always goes through.
                            if (Enable)
                                ThrowIfNoLicensedSeatLeft(cn);
                            using (var command = NewCommand(cn, "UPDATE Users SET Enabled = @Enabled, LastModifiedUtc = @LastModifiedUtc WHERE UserId = @UserId",
                                "Enabled", Enable, "LastModifiedUtc", DateTime.UtcNow, "UserId", UserId))
                            {
                                command.ExecuteNonQuery();
                            }
                            break;
                        case UserOperation.ChangePassword:
                            LicenseHelper.ThrowOnLicenseNotFound();
                            PasswordResult = ChangePassword(cn);
                            break;
                        case UserOperation.LoginNameTaken:
                            // The command's UserId is excluded through the <> condition.
                            Found = Load(cn, "LoginName = @LoginName AND UserId <> @UserId", "LoginName", LoginName, "UserId", UserId) != null;
                            break;
                        case UserOperation.Count:
                            Count = CountUsers(cn, Restriction);
                            break;
                        case UserOperation.Authenticate:
                            // A null login name is searched for as an empty string.
                            var account = Load(cn, "LoginName = @LoginName", "LoginName", LoginName ?? string.Empty);
                            // For example, a known name with the right password but Enabled = 0
                            // gives AccountDisabled, while the same name with a wrong password
                            // gives InvalidCredentials.
                            AuthenticationResult = account == null || !account.PasswordMatches(Password) ? AuthenticationResult.InvalidCredentials
                                : account._userEnabled ? AuthenticationResult.Succeeded : AuthenticationResult.AccountDisabled;
                            break;
                    }
                }
            }

            private ChangePasswordResult ChangePassword(SqlCeConnection cn)
            {
                // Checks run in order: the user exists, the current password matches (skipped for
                // administrators), and the new password meets the rule. Only after all three is a
                // new salt made.
                var user = Load(cn, "UserId = @UserId", "UserId", UserId);
                if (user == null)
                    return ChangePasswordResult.UserNotFound;
                if (!Administrator && !user.PasswordMatches(Password))
                    return ChangePasswordResult.InvalidCredentials;
                // The rule's description is discarded; the caller sees only Denied.
                if (!CheckPasswordRule(NewPassword, new RuleArgs("Password")))
                    return ChangePasswordResult.Denied;
                // SetPassword updates the loaded copy, and its new salt, hash and time are then
                // written.
                user.SetPassword(NewPassword);
                using (var command = NewCommand(cn, "UPDATE Users SET PasswordHash = @PasswordHash, PasswordSalt = @PasswordSalt, PasswordLastModifiedUtc = @PasswordLastModifiedUtc WHERE UserId = @UserId",
                    "PasswordHash", user._passwordHash, "PasswordSalt", user._passwordSalt, "PasswordLastModifiedUtc", user._passwordLastModifiedUtc, "UserId", UserId))
                {
                    command.ExecuteNonQuery();
                }
                return ChangePasswordResult.Success;
            }
        }

        #endregion

        #region Exceptions

        /// <summary>
        /// Thrown by DataPortal_Fetch and caught in GetLicensedUser.
        /// </summary>
        [Serializable]
        public class UserNotFoundException : Exception
        {
            public UserNotFoundException() { }
            /// <summary>
            /// The serialization constructors let these exceptions cross the data portal.
            /// </summary>
            protected UserNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) { }
        }

        /// <summary>
        /// More users are enabled than the licence allows.
        /// </summary>
        [Serializable]
        public class UsersCountExceededLicenseException : Exception
        {
            public UsersCountExceededLicenseException() : base("More users are enabled than the license allows.") { }
            protected UsersCountExceededLicenseException(SerializationInfo info, StreamingContext context) : base(info, context) { }
        }

        /// <summary>
        /// As many users are enabled as the licence allows; no more may be added or enabled.
        /// </summary>
        [Serializable]
        public class UsersCountFullLicenseException : Exception
        {
            public UsersCountFullLicenseException() : base("As many users are enabled as the license allows.") { }
            protected UsersCountFullLicenseException(SerializationInfo info, StreamingContext context) : base(info, context) { }
        }

        #endregion
    }
}
