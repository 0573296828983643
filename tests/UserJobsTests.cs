/*
 * Runs the console's user operations through the data portal and the executive's licence checks,
 * against a fresh database for each test. License(n) writes a commercial licence with n seats into
 * the private field of the executive's LicensingManager singleton and re-initialises
 * ExecutiveClient. Dispose clears that licence again, so other test classes still run unlicensed.
 * Users are often seeded straight into the database by TestDatabase.AddUser, so only the operation
 * under test goes through the portal. ChangePassword builds the private password command itself,
 * which lets a test pick administrator mode regardless of the process.
 */
using System;
using System.Linq;
using System.Reflection;
using Csla;
using TelneLor.MobileGateway.BusinessObjects;
using TelneLor.MobileGateway.Common;
using Xunit;

namespace TelneLor.MobileGateway.Tests
{
    /// <summary>
    /// The console's user jobs, begun behind the licence check: each test puts a licence into the
    /// executive's licensing manager itself, as a licensed installation would have loaded it.
    /// </summary>
    public class UserJobsTests : IDisposable
    {
        public UserJobsTests()
        {
            TestDatabase.Create();
        }

        public void Dispose()
        {
            // A null licence leaves the singleton as unlicensed as before, which ExecutiveTests
            // counts on for its refusals.
            License(null);
        }

        /// <summary>
        /// The licence expires 30 days from now; only the seat count varies between tests.
        /// </summary>
        private static void License(int seats)
        {
            License(new LicenseInformation("TEST-ONLY-KEY", LicenseInformation.LicenseType.Commercial, seats, DateTime.Now.AddDays(30), 30, DateTime.Now.AddDays(30)));
        }

        private static void License(LicenseInformation licence)
        {
            Type manager = typeof(Executive.Executive).Assembly.GetType("TelneLor.MobileGateway.Executive.LicensingManager");
            object instance = manager.GetProperty("Instance").GetValue(null, null);
            manager.GetField("_licenseInformation", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(instance, licence);
            ExecutiveClient.Instance.Initialize();
        }

        /// <summary>
        /// The portal wraps the server-side exception, and GetBaseException unwraps it; IsType then
        /// demands exactly T, not a subclass of it.
        /// </summary>
        private static void AssertRefused<T>(Action operation) where T : Exception
        {
            Assert.IsType<T>(Assert.Throws<DataPortalException>(operation).GetBaseException());
        }

        [Fact]
        public void UsersAreAddedWhileALicensedSeatIsFree()
        {
            // With two seats, Anna and Bob fill the licence, so saving Carl is refused as full and
            // the list holds only those two, in that order.
            License(2);
            LicensedUser.NewLicensedUser("anna@example.com", "Anna", "password 1", "first").Save();
            LicensedUser.NewLicensedUser("bob@example.com", "Bob", "password 2", "").Save();
            AssertRefused<LicensedUser.UsersCountFullLicenseException>(() => LicensedUser.NewLicensedUser("carl@example.com", "Carl", "password 3", "").Save());

            Assert.Equal(new[] { "anna@example.com", "bob@example.com" }, LicensedUserList.GetLicensedUsers().Select(u => u.LoginName).ToArray());
            Assert.Equal(LicensedUser.AuthenticationResult.Succeeded, LicensedUser.Authenticate("anna@example.com", "password 1"));
        }

        [Fact]
        public void EditedUserIsSavedAndReadBack()
        {
            License(2);
            // Seeded by SQL, so only the edit and the read-back go through the portal.
            Guid id = TestDatabase.AddUser("anna@example.com", "password 1", true).UserId;
            LicensedUser user = LicensedUser.GetLicensedUser(id, "anna@example.com");
            user.LoginName = "anna.lee@example.com";
            user.FullName = "Anna Lee";
            Assert.True(user.IsDirty);
            user.Save();

            LicensedUser saved = LicensedUser.GetLicensedUser(id, "anna.lee@example.com");
            Assert.Equal("anna.lee@example.com", saved.LoginName);
            Assert.Equal("Anna Lee", saved.FullName);
            // Changing the login name keeps the stored hash and salt, so the old password still
            // works under the new name.
            Assert.Equal(LicensedUser.AuthenticationResult.Succeeded, LicensedUser.Authenticate("anna.lee@example.com", "password 1"));
        }

        [Fact]
        public void DisabledUserFreesASeatAndIsEnabledOnlyIntoAFreeOne()
        {
            License(2);
            Guid anna = TestDatabase.AddUser("anna@example.com", "password 1", true).UserId;
            TestDatabase.AddUser("bob@example.com", "password 2", true);

            // Disabling Anna frees her seat, and Carl, seeded disabled, is then enabled into it;
            // with both seats taken again, re-enabling Anna is refused as full.
            Assert.True(LicensedUser.EnableUser(anna, "anna@example.com", false));
            Assert.Equal(LicensedUser.AuthenticationResult.AccountDisabled, LicensedUser.Authenticate("anna@example.com", "password 1"));
            Guid carl = TestDatabase.AddUser("carl@example.com", "password 3", false).UserId;
            Assert.True(LicensedUser.EnableUser(carl, "carl@example.com", true));
            AssertRefused<LicensedUser.UsersCountFullLicenseException>(() => LicensedUser.EnableUser(anna, "anna@example.com", true));

            // Cutting the licence to one seat while two users are enabled gives the separate
            // "exceeded" refusal, and the count shows that no user was disabled by it.
            License(1);
            AssertRefused<LicensedUser.UsersCountExceededLicenseException>(() => LicensedUser.EnableUser(anna, "anna@example.com", true));
            Assert.Equal(2, LicensedUser.GetUsersCount(LicensedUser.CountRestriction.CountEnabled));
        }

        [Fact]
        public void DeletedUserIsGone()
        {
            License(2);
            Guid id = TestDatabase.AddUser("anna@example.com", "password 1", true).UserId;
            // After deletion, the fetch returns null, EnableUser returns false, and a login gets
            // InvalidCredentials rather than a result of its own.
            LicensedUser.DeleteLicensedUser(id, "anna@example.com");

            Assert.Null(LicensedUser.GetLicensedUser(id, "anna@example.com"));
            Assert.False(LicensedUser.EnableUser(id, "anna@example.com", true));
            Assert.Equal(LicensedUser.AuthenticationResult.InvalidCredentials, LicensedUser.Authenticate("anna@example.com", "password 1"));
        }

        /// <summary>
        /// The command LicensedUser.ChangePassword sends, from a console in the given mode.
        /// </summary>
        private static LicensedUser.ChangePasswordResult ChangePassword(bool administrator, Guid userId, string currentPassword, string newPassword)
        {
            // Builds the private nested UserCommand with the ChangePassword operation and the user
            // id, then sets its fields. The result is read from the object that DataPortal.Execute
            // returns.
            Type commandType = typeof(LicensedUser).GetNestedType("UserCommand", BindingFlags.NonPublic);
            object operation = Enum.Parse(typeof(LicensedUser).GetNestedType("UserOperation", BindingFlags.NonPublic), "ChangePassword");
            var command = (CommandBase)Activator.CreateInstance(commandType, operation, userId);
            commandType.GetField("Password").SetValue(command, currentPassword);
            commandType.GetField("NewPassword").SetValue(command, newPassword);
            commandType.GetField("Administrator").SetValue(command, administrator);
            return (LicensedUser.ChangePasswordResult)commandType.GetField("PasswordResult").GetValue(DataPortal.Execute(command));
        }

        [Fact]
        public void AdministratorSetsAPasswordWithoutTheCurrentOneOthersMustGiveIt()
        {
            License(2);
            Guid id = TestDatabase.AddUser("anna@example.com", "old password", true).UserId;
            // Without administrator mode the current password must match. In administrator mode an
            // empty current password is enough, but the new password "short" is still refused, and
            // an unknown id gives UserNotFound.
            Assert.Equal(LicensedUser.ChangePasswordResult.InvalidCredentials, ChangePassword(false, id, "wrong password", "new password"));
            Assert.Equal(LicensedUser.ChangePasswordResult.Success, ChangePassword(false, id, "old password", "new password"));
            Assert.Equal(LicensedUser.ChangePasswordResult.Denied, ChangePassword(true, id, "", "short"));
            Assert.Equal(LicensedUser.ChangePasswordResult.UserNotFound, ChangePassword(true, Guid.NewGuid(), "", "new password"));
            Assert.Equal(LicensedUser.ChangePasswordResult.Success, ChangePassword(true, id, "", "third password"));

            // The console's own call, in the mode this process runs in, with Current Password left
            // empty as ChangePasswordForm leaves it for an administrator.
            bool administrator = AuthenticatedConsoleUser.Instance.IsAdministrator;
            // The result depends on whether the process itself runs as an administrator; if it
            // does not, the empty current password fails and "third password" remains valid.
            LicensedUser.ChangePasswordResult result = LicensedUser.ChangePassword(id, "anna@example.com", "", "fourth password");
            Assert.Equal(administrator ? LicensedUser.ChangePasswordResult.Success : LicensedUser.ChangePasswordResult.InvalidCredentials, result);
            Assert.Equal(LicensedUser.AuthenticationResult.Succeeded, LicensedUser.Authenticate("anna@example.com", administrator ? "fourth password" : "third password"));
            Assert.Equal(LicensedUser.AuthenticationResult.InvalidCredentials, LicensedUser.Authenticate("anna@example.com", "old password"));
        }
    }
}
