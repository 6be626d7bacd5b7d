/*
 * Tests ClsUser's add, read and update calls against a live database, and Postgres's checks of its
 * connection settings. Each test makes a fresh user name with NewName, adds that row, then reads
 * it back through GetUser or GetUserPassword. The update test shows a concurrency count: a
 * successful update raises UserConcur by one, and a record still holding the old count is refused
 * and leaves the row unchanged.
 */
using System;
using System.IO;
using Xunit;

namespace WFrmAppIOC.Tests
{
    // Runs on database CONNC at localhost:5432, started by db/start.sh. Each test uses names of
    // its own, since the database keeps its rows between runs.
    public class ClsUserTests
    {
        ClsUser user = new ClsUser();

        static string NewName()
        {
            // The "N" format gives 32 hex digits without hyphens, so each name is a "T" and 32 hex
            // digits, 33 characters in all.
            return "T" + Guid.NewGuid().ToString("N");
        }

        [Fact]
        public void AddUserThenGetUserPassword()
        {
            string name = NewName();
            Assert.Equal(0, user.AddUser(name, "pw1", "tester"));
            Assert.Equal("pw1", user.GetUserPassword(name));
            // An unknown user yields an empty string rather than null.
            Assert.Equal("", user.GetUserPassword(NewName()));
        }

        [Fact]
        public void GetUserReadsTheRecordOrAnEmptyOne()
        {
            string name = NewName();
            user.AddUser(name, "pw2", "tester");
            UserData ud = user.GetUser(name);
            Assert.Equal(name, ud.UserName);
            Assert.Equal("pw2", ud.UserPassword);
            Assert.Equal("tester", ud.ModUser);
            Assert.NotEqual(Guid.Empty, ud.UserId);
            Assert.Equal(0, ud.UserConcur);

            // A missing user still returns a UserData, with every field at its default.
            UserData none = user.GetUser(NewName());
            Assert.Null(none.UserName);
            Assert.Null(none.UserPassword);
            Assert.Null(none.ModUser);
            Assert.Equal(Guid.Empty, none.UserId);
            Assert.Equal(0, none.UserConcur);
        }

        [Fact]
        public void UpdateUserCountsChangesAndRefusesAStaleRecord()
        {
            string name = NewName();
            user.AddUser(name, "pw3", "tester");
            UserData ud = user.GetUser(name);
            ud.UserPassword = "new1";
            // ud carries UserConcur 0, matching the stored row, so the update succeeds and the
            // stored count becomes 1.
            Assert.Equal(0, user.UpdateUser(ud));
            UserData after = user.GetUser(name);
            Assert.Equal("new1", after.UserPassword);
            Assert.Equal(1, after.UserConcur);

            // ud still holds count 0 while the row now holds 1, so this update must be refused.
            ud.UserPassword = "new2";
            Assert.NotEqual(0, user.UpdateUser(ud));
            after = user.GetUser(name);
            Assert.Equal("new1", after.UserPassword);
            Assert.Equal(1, after.UserConcur);
        }

        [Fact]
        public void CheckDBConnectionInfoReportsTheFirstMissingSetting()
        {
            Postgres db = new Postgres();
            // The settings are checked in a fixed order (server, database, SA name, SA password),
            // so filling each one exposes the next message.
            Assert.Equal("Invalid Server Name", Assert.Throws<Exception>(() => db.CheckDBConnectionInfo()).Message);
            db.Server = "localhost";
            Assert.Equal("Invalid Database Name", Assert.Throws<Exception>(() => db.CheckDBConnectionInfo()).Message);
            db.DBName = "CONNC";
            Assert.Equal("Invalid SA Name", Assert.Throws<Exception>(() => db.CheckDBConnectionInfo()).Message);
            db.SAUserName = "postgres";
            Assert.Equal("Invalid SA Password", Assert.Throws<Exception>(() => db.CheckDBConnectionInfo()).Message);
            db.SAPassword = "pw";
            db.CheckDBConnectionInfo();
            // Port 5432 appears although the test never sets a port.
            Assert.Equal("Server=localhost;Port=5432;User Id=postgres;Password=pw;Database=CONNC;", db.GetConnectionString());
        }

        [Fact]
        public void DataLayerErrorsAreLoggedOrRethrownPlain()
        {
            string name = NewName();
            user.AddUser(name, "pw4", "tester");
            UserData ud = user.GetUser(name);
            ud.UserName = null;
            // Deleting the log first makes its first line this test's entry.
            File.Delete("DBErrorLog.txt");
            Assert.ThrowsAny<Exception>(() => user.UpdateUser(ud));
            Assert.StartsWith("Error from WFrmAppIOC.ClsUserUpdateUser, Message = ", File.ReadAllLines("DBErrorLog.txt")[0]);

            // With a null first argument, the error message names Arg2.
            Exception err = Assert.Throws<Exception>(() => user.AddUser(null, "pw", "tester"));
            Assert.Equal("Parameter Arg2 must be set", err.Message);
        }
    }
}
