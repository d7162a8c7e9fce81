/*
 * Runs MySQL statements on a new connection per call, made from the stored connection string and
 * disposed when the call ends; getTableData fills a DataTable from a query, and execSql runs a
 * statement and returns its affected-row count.
 */
using System.Data;
using MySqlConnector;

namespace sysBaseDAL.common
{
    public class sqlHelper
    {
        private string connStr;

        public sqlHelper(string connStr)
        {
            this.connStr = connStr;
        }

        public DataTable getTableData(string sql, params MySqlParameter[] parameters)
        {
            DataTable table = new DataTable();
            using (MySqlConnection conn = new MySqlConnection(connStr))
            {
                MySqlDataAdapter adapter = new MySqlDataAdapter(sql, conn);
                adapter.SelectCommand.Parameters.AddRange(parameters);
                // Fill opens and closes the connection itself, so no Open call is needed here.
                adapter.Fill(table);
            }
            return table;
        }

        public int execSql(string sql, params MySqlParameter[] parameters)
        {
            using (MySqlConnection conn = new MySqlConnection(connStr))
            {
                MySqlCommand cmd = new MySqlCommand(sql, conn);
                cmd.Parameters.AddRange(parameters);
                conn.Open();
                return cmd.ExecuteNonQuery();
            }
        }
    }
}
