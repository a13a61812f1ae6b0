/*
 * Runs one SQL statement against PostgreSQL and reports the result as a log line instead of
 * throwing.
 */
using System;
using Npgsql;

namespace AlbeTro.PostGIS
{
    /// <summary>
    /// 在PostGIS数据库中执行SQL语句。
    /// </summary>
    public static class PgForm
    {
        /// <summary>
        /// 执行一条不返回结果集的SQL语句，返回用于日志的文本（成功或失败原因）。
        /// </summary>
        public static string RunPostGisSql(string connectionString, string sql)
        {
            try
            {
                // Each call opens its own connection, and the using blocks close it even when the
                // statement fails.
                using (NpgsqlConnection conn = new NpgsqlConnection(connectionString))
                using (NpgsqlCommand command = new NpgsqlCommand(sql, conn))
                {
                    conn.Open();
                    command.ExecuteNonQuery();
                }
                return "执行成功：" + sql;
            }
            catch (Exception ex)
            {
                // Any exception becomes text here, including a bad connection string, so callers
                // can tell failure from success only by the message prefix.
                return "执行失败：" + sql + Environment.NewLine + ex.Message;
            }
        }
    }
}
