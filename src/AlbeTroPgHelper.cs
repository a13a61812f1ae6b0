/*
 * Checks a PostgreSQL connection string by opening a connection and disposing it at once.
 */
using System;
using Npgsql;

namespace AlbeTro
{
    /// <summary>
    /// PostgreSQL/PostGIS 数据库辅助方法。
    /// </summary>
    public static class AlbeTroPgHelper
    {
        /// <summary>
        /// 试连数据库，成功返回true，失败返回false。
        /// </summary>
        public static bool ConnectToDataBase(string connString)
        {
            try
            {
                using (NpgsqlConnection conn = new NpgsqlConnection(connString))
                {
                    conn.Open();
                    return true;
                }
            }
            catch (Exception)
            {
                // Every exception, including one from a malformed connection string, becomes
                // false, and its detail is discarded.
                return false;
            }
        }
    }
}
