/*
 * Wraps access to one SQLite database file, whose connection string is built once from the system
 * base path. Each method opens a new connection for its own call, runs raw SQL through ADO.NET or
 * Dapper, and returns a DataTable, entities, a count or a scalar. Most methods catch errors, log
 * them through MyLog and return a neutral value such as an empty list, default(T), 0 or null, so
 * callers can't tell failure from an empty result. ExecutePro lets errors reach the caller.
 * ExecuteScalarForT uses an entity's id to choose between updating and reloading the row or
 * inserting it and reading back its rowid. The two ExecuteTransaction overloads run several
 * statements atomically.
 */
using Dapper;
using RENVATEC.Aurora.Core;
using RENVATEC.Aurora.DAL.DataModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;

namespace RENVATEC.Aurora.DAL
{
    /// <summary>
    /// SQLite帮助类
    /// </summary>
    public class SQLiteDBHelper
    {
        /// <summary>
        /// Built by plain concatenation the first time the class is used, so SystemBasePath must
        /// end with a path separator; every method below except NewDbFile connects to this SysDB
        /// file.
        /// </summary>
        private static readonly string SQLiteConnStr = "data source=" + StaticFileConfig.SystemBasePath + "SysDB";

        /// <summary>
        /// 新建sqlite数据库文件
        /// </summary>
        /// <param name="dbPath">数据库存放路径</param>
        /// <returns></returns>
        public static bool NewDbFile(string dbPath)
        {
            // Creates the file at dbPath, not at the path in SQLiteConnStr; on failure it logs
            // only a fixed message, not the exception, and returns false.
            try
            {
                SQLiteConnection.CreateFile(dbPath);
                return true;
            }
            catch (Exception exception)
            {
                MyLog.Logger_Error("创建sqlite数据库失败");
                return false;
            }
        }
        /// <summary>
        /// 执行Sqlite数据库的语句，如创建表、增加修改删除数据等SQL语句
        /// </summary>
        /// <param name="StrSql"></param>
        public static void NewTable(string StrSql)
        {
            // Runs any non-query statement despite the name; errors are logged and swallowed, so
            // the caller gets no sign of failure.
            try
            {
                SQLiteConnection conn = new SQLiteConnection(SQLiteConnStr);
                if (conn.State != ConnectionState.Open)
                {
                    conn.Open();
                    SQLiteCommand cmd = new SQLiteCommand();
                    cmd.Connection = conn;
                    cmd.CommandText = StrSql;
                    cmd.ExecuteNonQuery();
                }
                conn.Close();
            }
            catch (Exception exception)
            {
                MyLog.Logger_Error(exception);
            }
        }

        public static DataTable Query(string StrSql)
        {
            using (SQLiteConnection conn = new SQLiteConnection(SQLiteConnStr))
            {
                DataTable dt = new DataTable();
                // Fill opens and closes the connection itself. Only SQLiteException is caught, so
                // other errors reach the caller; after a caught error the returned table holds
                // whatever was filled, often nothing.
                try
                {
                    SQLiteDataAdapter sqliteData = new SQLiteDataAdapter(StrSql, conn);
                    sqliteData.Fill(dt);
                }
                catch (SQLiteException exception)
                {
                    MyLog.Logger_Error(exception);
                }
                return dt;
            }
        }

        public static List<T> Query<T>(string sql, object param = null)
        {
            using (IDbConnection conn = new SQLiteConnection(SQLiteConnStr))
            {
                // Dapper opens the closed connection for the call and maps columns to T by name;
                // on failure an empty list is returned, the same as when no rows match.
                try
                {
                    // 映射实体对象
                    return conn.Query<T>(sql, param).ToList();
                }
                catch (Exception exception)
                {
                    MyLog.Logger_Error(exception);
                    return new List<T>();
                }
            }
        }

        public static T QueryFirst<T>(string sql, object param = null)
        {
            using (IDbConnection conn = new SQLiteConnection(SQLiteConnStr))
            {
                try
                {
                    // First throws when no row matches, so an empty result is logged as an error
                    // and gives default(T), which is null for classes and 0 for int.
                    return conn.Query<T>(sql, param).ToList().First();
                }
                catch (Exception exception)
                {
                    MyLog.Logger_Error(exception);
                    return default(T);
                }
            }
        }

        /// <summary>
        /// 查询表下主键或某字段的最大值
        /// </summary>
        /// <param name="FieldName">字段名称</param>
        /// <param name="TableName">表名称</param>
        /// <returns></returns>
        public static int QueryMax(string FieldName, string TableName)
        {
            // Adds one to the current maximum, so a maximum of 7 yields 8; on an empty table max()
            // is NULL and NULL+1 stays NULL, which is turned into 0 below.
            string Sql = "select max(" + QuoteIdentifier(FieldName) + ")+1 from " + QuoteIdentifier(TableName);

            using (SQLiteConnection conn = new SQLiteConnection(SQLiteConnStr))
            {
                try
                {
                    if (conn.State != ConnectionState.Open)
                    {
                        conn.Open();
                    }
                    var obj = conn.ExecuteScalar(Sql);
                    // An SQL NULL arrives as DBNull.Value; the null check covers a missing result.
                    if (Object.Equals(obj, null) || Object.Equals(obj, DBNull.Value))
                    {
                        return 0;
                    }
                    else
                    {
                        return Convert.ToInt32(obj);
                    }
                }
                catch (Exception exception)
                {
                    MyLog.Logger_Error(exception);
                    // Errors also yield 0, the same value an empty table gives.
                    return 0;
                }
            }
        }

        /// <summary>
        /// 将字段名或表名作为SQL标识符引用
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            // Wraps the name in double quotes and doubles any inner quote, so the name a"b becomes
            // "a""b" and cannot end the identifier early.
            return "\"" + (name ?? string.Empty).Replace("\"", "\"\"") + "\"";
        }

        public static T QueryFirstOrDefault<T>(string sql, object param = null)
        {
            using (IDbConnection conn = new SQLiteConnection(SQLiteConnStr))
            {
                try
                {
                    // When there are no rows this returns default(T) without logging, unlike
                    // QueryFirst.
                    return conn.Query<T>(sql, param).ToList().FirstOrDefault();
                }
                catch (Exception exception)
                {
                    MyLog.Logger_Error(exception);
                    return default(T);
                }
            }
        }

        public static T QuerySingle<T>(string sql, object param = null)
        {
            using (IDbConnection conn = new SQLiteConnection(SQLiteConnStr))
            {
                try
                {
                    // Single throws on zero rows and on several rows; both cases are logged and
                    // give default(T).
                    return conn.Query<T>(sql, param).ToList().Single();
                }
                catch (Exception exception)
                {
                    MyLog.Logger_Error(exception);
                    return default(T);
                }
            }
        }

        public static T QuerySingleOrDefault<T>(string sql, object param = null)
        {
            using (IDbConnection conn = new SQLiteConnection(SQLiteConnStr))
            {
                try
                {
                    // Zero rows gives default(T) without logging; several rows throw, are logged,
                    // and also give default(T).
                    return conn.Query<T>(sql, param).ToList().SingleOrDefault();
                }
                catch (Exception exception)
                {
                    MyLog.Logger_Error(exception);
                    return default(T);
                }
            }
        }
        /// <summary>
        /// 执行SQL
        /// </summary>
        /// <param name="sql">SQL命令</param>
        /// <param name="param">参数值</param>
        /// <returns>受影响的行数</returns>
        public static int Execute(string sql, object param = null)
        {
            using (IDbConnection conn = new SQLiteConnection(SQLiteConnStr))
            {
                try
                {
                    // Returns the number of rows affected. Errors also return 0, so failure looks
                    // the same as a statement that changed nothing.
                    return conn.Execute(sql, param);
                }
                catch (Exception e)
                {
                    MyLog.Logger_Error(e);
                    return 0;
                }
            }
        }

        /// <summary>
        /// 执行SQL
        /// </summary>
        /// <param name="sql">SQL命令</param>
        /// <param name="param">参数值</param>
        /// <returns>结果集（关闭读取器时连接随之关闭）</returns>
        public static IDataReader ExecuteReader(string sql, object param)
        {
            // This connection is not in a using block because the returned reader needs it after
            // this method returns, so callers must dispose the reader. The connection is disposed
            // here only when the call throws, and then null is returned.
            IDbConnection conn = new SQLiteConnection(SQLiteConnStr);
            try
            {
                return conn.ExecuteReader(sql, param);
            }
            catch (Exception e)
            {
                conn.Dispose();
                MyLog.Logger_Error(e);
                return null;
            }
        }

        /// <summary>
        /// 执行SQL
        /// </summary>
        /// <param name="sql">SQL命令</param>
        /// <param name="param">参数值</param>
        /// <returns>第一行第一列</returns>
        public static object ExecuteScalar(string sql, object param)
        {
            using (IDbConnection conn = new SQLiteConnection(SQLiteConnStr))
            {
                try
                {
                    // Errors return null, which callers cannot tell apart from a query that yields
                    // no value.
                    return conn.ExecuteScalar(sql, param);
                }
                catch (Exception e)
                {
                    MyLog.Logger_Error(e);
                    return null;
                }
            }
        }

        /// <summary>
        /// 泛型（SQL + SQL：返回对象属性）
        /// </summary>
        /// <typeparam name="T">模型</typeparam>
        /// <param name="sql">SQL命令</param>
        /// <param name="t">对象</param>
        /// <returns>实体</returns>
        public static T ExecuteScalarForT<T>(string sql, T t) where T : SQLiteEntityBase, new()
        {
            using (IDbConnection conn = new SQLiteConnection(SQLiteConnStr))
            {
                try
                {
                    // A positive id means the row already exists: sql runs with t's properties as
                    // parameters, and then the row is read back by id.
                    if (t.id > 0)
                    {
                        conn.ExecuteScalar(sql, t);
                        // The table name is taken from the type name, so T must be named exactly
                        // as its table; if the read does not return exactly one row, Single throws
                        // and default(T) is returned.
                        var sql2 = "select * from " + typeof(T).Name + " where id=@id";

                        return conn.Query<T>(sql2, new { id = t.id }).ToList().Single();
                    }
                    else
                    {
                        // The query is appended with no separator, so the caller's SQL must end
                        // with a semicolon; the scalar result is then the rowid just inserted on
                        // this connection. For example, a result of 12 sets t.id to 12.
                        sql += "select last_insert_rowid();";
                        var res = conn.ExecuteScalar(sql, t);
                        if (res != null)
                        {
                            int id = int.Parse(res.ToString());
                            t.id = id;
                        }
                        return t;
                    }

                }
                catch (Exception e)
                {
                    MyLog.Logger_Error(e);
                    return default(T);
                }
            }
        }

        public static List<T> ExecutePro<T>(string proc, object param)
        {
            using (IDbConnection conn = new SQLiteConnection(SQLiteConnStr))
            {
                // There is no catch here, so errors reach the caller; the command is sent with
                // CommandType.StoredProcedure.
                return conn.Query<T>(proc, param, null, true, null, CommandType.StoredProcedure).ToList();
            }
        }

        /// <summary>
        /// 执行事务
        /// </summary>
        /// <param name="sqlarr">sql数组</param>
        /// <returns>0 失败，大于0成功</returns>
        public static int ExecuteTransaction(string[] sqlarr)
        {
            using (IDbConnection conn = new SQLiteConnection(SQLiteConnStr))
            {
                if (conn.State != ConnectionState.Open)
                {
                    // BeginTransaction needs an open connection, so it is opened here explicitly
                    // rather than left to Dapper.
                    conn.Open();
                }
                {
                    using (IDbTransaction trans = conn.BeginTransaction())
                    {
                        try
                        {
                            // Sums the rows affected across statements; for example, 1, 2 and 0
                            // give 3. Any exception rolls back all earlier statements and returns
                            // 0, which is also what a committed batch that touched no rows
                            // returns.
                            int res = 0;
                            foreach (var item in sqlarr)
                            {
                                res += conn.Execute(item, transaction: trans);
                            }
                            trans.Commit();
                            return res;
                        }
                        catch (Exception e)
                        {
                            trans.Rollback();
                            MyLog.Logger_Error(e);
                            return 0;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 事务
        /// </summary>
        /// <param name="dic">键=>sql命令 值=>对应参数</param>
        /// <returns>0=》失败，大于就是成功。</returns>
        public static int ExecuteTransaction(Dictionary<string, object> dic)
        {
            using (IDbConnection conn = new SQLiteConnection(SQLiteConnStr))
            {
                if (conn.State != ConnectionState.Open)
                {
                    conn.Open();
                }
                {
                    using (IDbTransaction trans = conn.BeginTransaction())
                    {
                        try
                        {
                            int res = 0;
                            // Runs each key as SQL with its value as Dapper parameters, in the
                            // dictionary's enumeration order; because keys are unique, the same
                            // SQL text cannot run twice with different parameters.
                            foreach (var item in dic)
                            {
                                res += conn.Execute(item.Key, item.Value, trans);
                            }
                            trans.Commit();
                            return res;
                        }
                        catch (Exception e)
                        {
                            // This overload logs before rolling back, the reverse of the array
                            // overload; in both, nothing is committed and 0 is returned.
                            MyLog.Logger_Error(e);
                            trans.Rollback();
                            return 0;
                        }
                    }
                }
            }
        }
    }
}
