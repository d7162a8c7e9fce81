/*
 * Reads a print template row from pbLodop by the request's iRecNo, writes edited template code
 * back to it, and runs its child queries from pbLodopSource. GetSources lists the children of the
 * template table's first row in iRecNo order. GetAllDataSource runs each child's sSql with request
 * values bound to its @names and returns the results as named tables. GetPbDataSourceDefined
 * returns the child definitions as JSON.
 */
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using MySqlConnector;
using Newtonsoft.Json;
using sysBaseDAL.common;

namespace sysBaseBll
{
    public class PbLodop
    {
        private sqlHelper myHelper;

        public PbLodop(string connStr)
        {
            myHelper = new sqlHelper(connStr);
        }

        public DataTable GetPbDefined(HttpContext context)
        {
            return myHelper.getTableData("select * from pbLodop where iRecNo=@iRecNo", new MySqlParameter("@iRecNo", context.Request.Params["iRecNo"]));
        }

        public void SaveReport(string iRecNo, string str)
        {
            // The affected-row count is dropped, so an unknown iRecNo changes nothing and raises
            // no error.
            myHelper.execSql("update pbLodop set sLodopCode=@str where iRecNo=@iRecNo", new MySqlParameter("@str", str), new MySqlParameter("@iRecNo", iRecNo));
        }

        public DataSet GetAllDataSource(HttpContext context, DataTable pbDefined)
        {
            DataSet dataset = new DataSet();
            foreach (DataRow source in GetSources(pbDefined).Rows)
            {
                // The lookbehind skips @@ server variables, and Distinct binds a repeated name
                // once, so "a=@id or b=@id" gives one @id.
                string sql = source["sSql"].ToString();
                //@name in a data source's query is the request's value of name
                MySqlParameter[] parameters = Regex.Matches(sql, @"(?<!@)@(\w+)").Cast<Match>().Select(m => m.Groups[1].Value).Distinct()
                    .Select(name => new MySqlParameter("@" + name, context.Request.Params[name])).ToArray();
                DataTable table = myHelper.getTableData(sql, parameters);
                // A second source with the same sName makes Tables.Add throw.
                table.TableName = source["sName"].ToString();
                dataset.Tables.Add(table);
            }
            return dataset;
        }

        public string GetPbDataSourceDefined(HttpContext context, DataTable pbDefined)
        {
            return JsonConvert.SerializeObject(GetSources(pbDefined), new JsonSerializerSettings { StringEscapeHandling = StringEscapeHandling.EscapeHtml });
        }

        private DataTable GetSources(DataTable pbDefined)
        {
            // Rows[0] throws on an empty template table, so pbDefined must hold at least one row.
            return myHelper.getTableData("select sName,sSql from pbLodopSource where iMainRecNo=@iMainRecNo order by iRecNo", new MySqlParameter("@iMainRecNo", pbDefined.Rows[0]["iRecNo"]));
        }
    }
}
