using System;
using System.Collections.Generic;
using System.IO;
using RENVATEC.Aurora.Core;
using RENVATEC.Aurora.DAL;
using RENVATEC.Aurora.DAL.DataModel;
using Xunit;

namespace RENVATEC.Aurora.Tests
{
    /// <summary>
    /// The program's database as the login window creates it (its SQL as given), then the queries of
    /// login and remember-password.
    /// </summary>
    public class SQLiteDBHelperTests
    {
        [Fact]
        public void NewDatabase_SeedsUsersAndServesLoginAndRememberPassword()
        {
            string dbPath = StaticFileConfig.SystemBasePath + @"SysDB";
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
            Assert.Equal(2, SQLiteDBHelper.Execute("insert into UserInfo (UserName,UserPwd) values (?,?)", users));
            SQLiteDBHelper.Execute("insert into RemUserInfo (LoginValidity,IsRember) values (@LoginValidity,@IsRember)", new { LoginValidity = 30, IsRember = 0 });
            Assert.Equal(1, SQLiteDBHelper.Execute("insert into Language (LangKind) values (1)"));
            Assert.Equal(1, SQLiteDBHelper.QuerySingle<Language>("select * from Language").LangKind);

            const string login = "select id,UserName,UserPwd from UserInfo WHERE UserName=@UserName and UserPwd=@UserPwd";
            UserInfo user = SQLiteDBHelper.QuerySingle<UserInfo>(login, new { UserName = "renvatec", UserPwd = "pwd-r" });
            Assert.Equal("renvatec", user.UserName);
            Assert.Null(SQLiteDBHelper.QuerySingle<UserInfo>(login, new { UserName = "renvatec", UserPwd = "pwd-a" }));

            Assert.Equal(1, SQLiteDBHelper.Execute("update RemUserInfo set RemUserName=@RemUserName,LoginTime=@LoginTime,IsRember=1 where id=1", new { RemUserName = user.UserName, LoginTime = DateTime.Now }));
            RemUserInfo rem = SQLiteDBHelper.QuerySingle<RemUserInfo>("select * from RemUserInfo");
            Assert.Equal(1, rem.IsRember);
            Assert.Equal("pwd-r", SQLiteDBHelper.QuerySingle<UserInfo>("select id,UserName,UserPwd from UserInfo WHERE UserName=@UserName", new { UserName = rem.RemUserName }).UserPwd);
            Assert.Equal(1, SQLiteDBHelper.Execute("update RemUserInfo set IsRember=0 where id=1"));
            Assert.Equal(0, SQLiteDBHelper.QuerySingle<RemUserInfo>("select * from RemUserInfo").IsRember);
        }
    }
}
