/*
 * Holds a success flag, message text and a list of DataTables that starts empty, not null.
 */
using System.Collections.Generic;
using System.Data;

namespace sysBaseRequestResult
{
    public class requestTablesResult
    {
        public bool success;
        public string message;
        public List<DataTable> tables = new List<DataTable>();
    }
}
