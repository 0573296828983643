/*
 * Exercises the business objects against a freshly built test database: reading the shipped
 * settings, how a missing setting's exception reaches the caller, user authentication and
 * counting, and the login name and password rules. The constructor calls TestDatabase.Create, and
 * xUnit builds a new instance of the class for each fact, so every test starts from that database.
 * The user counts below depend on it holding no users beyond the ones the test adds.
 */
using System;
using Csla;
using Csla.Validation;
using TelneLor.MobileGateway.BusinessObjects;
using Xunit;

namespace TelneLor.MobileGateway.Tests
{
    public class BusinessObjectsTests
    {
        public BusinessObjectsTests()
        {
            TestDatabase.Create();
        }

        [Fact]
        public void SettingsAreFetchedFromTheInstalledSchema()
        {
            var settings = SettingList.GetSettingsList();
            // The installed schema ships four settings, and the list refuses additions through
            // ICollection<Setting> with NotSupportedException.
            Assert.Equal(4, settings.Count);
            Assert.Throws<NotSupportedException>(() => ((System.Collections.Generic.ICollection<Setting>)settings).Add(settings[0]));

            var timeout = Setting.GetSetting("IdleSessionTimeout");
            Assert.Equal(15, timeout.GetInt32Value());
            // A fetched setting is neither new nor dirty. Assigning Value marks it dirty; Value
            // takes text even for the setting read as the integer 15 above.
            Assert.False(timeout.IsNew);
            Assert.False(timeout.IsDirty);
            timeout.Value = "20";
            Assert.True(timeout.IsDirty);
        }

        [Fact]
        public void MissingSettingReachesTheCallerWrappedTwice()
        {
            // Assert.Throws matches the exact type. So the missing setting reaches the caller as a
            // DataPortalException, whose inner CallMethodException wraps the
            // SettingNotFoundException.
            var e = Assert.Throws<DataPortalException>(() => Setting.GetSetting("NoSuchSetting"));
            Assert.IsType<Csla.Server.CallMethodException>(e.InnerException);
            Assert.IsType<Setting.SettingNotFoundException>(e.InnerException.InnerException);
        }

        [Fact]
        public void AuthenticateChecksPasswordThenAccountState()
        {
            TestDatabase.AddUser("anna@example.com", "correct horse", true);
            TestDatabase.AddUser("bob@example.com", "battery staple", false);

            // Login names match without regard to case, and the password is checked before the
            // account state. Disabled bob with a wrong password gets InvalidCredentials, like an
            // unknown name, and only his right password gives AccountDisabled.
            Assert.Equal(LicensedUser.AuthenticationResult.Succeeded, LicensedUser.Authenticate("ANNA@example.com", "correct horse"));
            Assert.Equal(LicensedUser.AuthenticationResult.InvalidCredentials, LicensedUser.Authenticate("anna@example.com", "wrong password"));
            Assert.Equal(LicensedUser.AuthenticationResult.InvalidCredentials, LicensedUser.Authenticate("nobody@example.com", "correct horse"));
            Assert.Equal(LicensedUser.AuthenticationResult.InvalidCredentials, LicensedUser.Authenticate("bob@example.com", "wrong password"));
            Assert.Equal(LicensedUser.AuthenticationResult.AccountDisabled, LicensedUser.Authenticate("bob@example.com", "battery staple"));

            // With anna enabled and bob disabled, All counts 2 and CountEnabled counts 1. The
            // taken-name check also ignores case.
            Assert.Equal(2, LicensedUser.GetUsersCount(LicensedUser.CountRestriction.All));
            Assert.Equal(1, LicensedUser.GetUsersCount(LicensedUser.CountRestriction.CountEnabled));
            Assert.True(LicensedUser.IsLoginNameTaken("Bob@Example.com", Guid.Empty));
            Assert.Equal(2, LicensedUserList.GetLicensedUsers().Count);
        }

        [Fact]
        public void LoginNameMustBeAnEmailAndPasswordEightCharacters()
        {
            // One RuleArgs is shared, and each failing rule writes its message into Description,
            // so the last check reads the password message. Eight characters pass and seven fail.
            var args = new RuleArgs("LoginName");
            Assert.True(LicensedUser.CheckLoginNameRule("user@example.com", args));
            Assert.False(LicensedUser.CheckLoginNameRule("user.example.com", args));
            Assert.Equal("Login name has to be a valid E-mail address.", args.Description);
            Assert.True(LicensedUser.CheckPasswordRule("12345678", args));
            Assert.False(LicensedUser.CheckPasswordRule("1234567", args));
            Assert.Contains("8 characters", args.Description);
        }
    }
}
