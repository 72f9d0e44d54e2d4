using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RENVATEC.Aurora.Core;
using RENVATEC.Aurora.DAL;
using RENVATEC.Aurora.DAL.DataModel;
using Xunit;

namespace RENVATEC.Aurora.Tests
{
    /// <summary>
    /// The program's database as the login window creates it (its SQL as given), then the statements of
    /// login, remember-password, change password, UI language and the alarm log, as the program runs them.
    /// </summary>
    public class SQLiteDBHelperTests
    {
        /// <summary>
        /// Every test deletes and recreates the one SysDB file. The lock keeps two tests from doing
        /// so at once.
        /// </summary>
        private static readonly object DbLock = new object();

        private static void NewDatabase()
        {
            string dbPath = StaticFileConfig.SystemBasePath + @"SysDB";
            // Deleting first means no rows survive from an earlier test or run.
            if (File.Exists(dbPath)) File.Delete(dbPath);
            Assert.True(SQLiteDBHelper.NewDbFile(dbPath));
            SQLiteDBHelper.NewTable(@"CREATE TABLE UserInfo (id integer PRIMARY KEY autoincrement not null,UserName varchar(50),UserPwd varchar(50))");
            SQLiteDBHelper.NewTable(@"CREATE TABLE AlarmInfo (id integer PRIMARY KEY autoincrement not null,ISID  integer,AlarmTime datetime ,AlarmContent varchar(5000) ,DevIp  varchar(100),AlarmState integer,AlarmType integer)");
            SQLiteDBHelper.NewTable(@"CREATE TABLE RemUserInfo (id integer PRIMARY KEY autoincrement not null,RemUserName varchar(50) ,LoginTime datetime,LoginValidity int,IsRember int)");
            SQLiteDBHelper.NewTable(@"CREATE TABLE Language (id integer PRIMARY KEY autoincrement not null,LangBoxIP varchar(50),LangName varchar(50),LangKind int)");
            var users = new List<UserInfo>
            {
                new UserInfo { UserName = "admin", UserPwd = "pwd-a" },
                new UserInfo { UserName = "renvatec", UserPwd = "pwd-r" },
            };
            // With a list, the statement runs once per item and the row counts add up: 2 here.
            Assert.Equal(2, SQLiteDBHelper.Execute("insert into UserInfo (UserName,UserPwd) values (?,?)", users));
            // On a fresh table this single row gets id 1. The "where id=1" updates below rely on
            // that.
            SQLiteDBHelper.Execute("insert into RemUserInfo (LoginValidity,IsRember) values (@LoginValidity,@IsRember)", new { LoginValidity = 30, IsRember = 0 });
            Assert.Equal(1, SQLiteDBHelper.Execute("insert into Language (LangKind) values (1)"));
        }

        [Fact]
        public void NewDatabase_ServesLoginRememberPasswordAndChangePassword()
        {
            lock (DbLock)
            {
                NewDatabase();
                const string login = "select id,UserName,UserPwd from UserInfo WHERE UserName=@UserName and UserPwd=@UserPwd";
                UserInfo user = SQLiteDBHelper.QuerySingle<UserInfo>(login, new { UserName = "renvatec", UserPwd = "pwd-r" });
                Assert.Equal("renvatec", user.UserName);
                // A wrong password gives null rather than an exception.
                Assert.Null(SQLiteDBHelper.QuerySingle<UserInfo>(login, new { UserName = "renvatec", UserPwd = "pwd-a" }));

                Assert.Equal(1, SQLiteDBHelper.Execute("update RemUserInfo set RemUserName=@RemUserName,LoginTime=@LoginTime,IsRember=1 where id=1", new { RemUserName = user.UserName, LoginTime = DateTime.Now }));
                RemUserInfo rem = SQLiteDBHelper.QuerySingle<RemUserInfo>("select * from RemUserInfo");
                Assert.Equal(1, rem.IsRember);
                // Remember-password reads the stored password by user name alone.
                Assert.Equal("pwd-r", SQLiteDBHelper.QuerySingle<UserInfo>("select id,UserName,UserPwd from UserInfo WHERE UserName=@UserName", new { UserName = rem.RemUserName }).UserPwd);

                Assert.Equal(1, SQLiteDBHelper.Execute("update UserInfo set UserPwd=@UserPwd where id=@id", new { UserPwd = "pwd-new", id = user.id }));
                // A null parameter object is accepted for a statement without parameters.
                Assert.Equal(1, SQLiteDBHelper.Execute("update RemUserInfo set IsRember=0 where id=1", null));
                Assert.NotNull(SQLiteDBHelper.QuerySingle<UserInfo>(login, new { UserName = "renvatec", UserPwd = "pwd-new" }));
                Assert.Equal(0, SQLiteDBHelper.QuerySingle<RemUserInfo>("select * from RemUserInfo").IsRember);
            }
        }

        [Fact]
        public void UiLanguage_IsStoredForTheNextStart()
        {
            lock (DbLock)
            {
                NewDatabase();
                Assert.Equal(1, SQLiteDBHelper.QuerySingle<Language>("select * from Language").LangKind);
                var lang = new Language { LangKind = 2, LangBoxIP = "127.0.0.9", LangName = "Deutsch" };
                // The entity's properties bind to the @ names of the same spelling.
                Assert.Equal(1, SQLiteDBHelper.Execute("update Language set LangKind =@LangKind,LangBoxIP=@LangBoxIP,LangName=@LangName where id=1", lang));
                Language read = SQLiteDBHelper.QuerySingle<Language>("select * from Language");
                Assert.Equal((2, "127.0.0.9", "Deutsch"), (read.LangKind, read.LangBoxIP, read.LangName));
            }
        }

        [Fact]
        public void AlarmLog_FindsTheDaysAlarmsByTimeAndForgetsARemovedDevice()
        {
            lock (DbLock)
            {
                NewDatabase();
                const string insert = "insert into AlarmInfo (ISID,DevIp,AlarmTime,AlarmContent,AlarmType,AlarmState) values (@ISID,@DevIp,@AlarmTime,@AlarmContent,@AlarmType,@AlarmState)";
                SQLiteDBHelper.Execute(insert, new { ISID = 3, DevIp = "127.0.0.9", AlarmTime = DateTime.Now, AlarmContent = "video lost", AlarmType = 0, AlarmState = 1 });
                SQLiteDBHelper.Execute(insert, new { ISID = 4, DevIp = "127.0.0.9", AlarmTime = DateTime.Now.AddDays(-3), AlarmContent = "old", AlarmType = 0, AlarmState = 0 });

                string f = "yyyy-MM-dd HH:mm:ss";
                // The window runs from a day ago to a minute ahead. The row written just now is
                // inside it; the 3-day-old one is not.
                string sql = "select * from AlarmInfo where 1=1" + " and AlarmTime between '" + DateTime.Now.AddDays(-1).ToString(f) + "' and '" + DateTime.Now.AddMinutes(1).ToString(f) + "'";
                List<AlarmInfo> day = SQLiteDBHelper.Query<AlarmInfo>(sql);
                Assert.Equal(3, Assert.Single(day).ISID);
                Assert.Equal("video lost", day[0].AlarmContent);

                // Both rows of the address go, the one outside the day window too.
                Assert.Equal(2, SQLiteDBHelper.Execute("delete from AlarmInfo where DevIp=@DevIp", new { DevIp = "127.0.0.9" }));
                Assert.Empty(SQLiteDBHelper.Query<AlarmInfo>("select * from AlarmInfo"));
            }
        }
    }
}
