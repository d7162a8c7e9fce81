/*
 * Holds a success flag, message text and a returned DataSet.
 */
using System.Data;

namespace sysBaseRequestResult
{
    public class requestDataSetResult
    {
        public bool success;
        public string message;
        public DataSet dataset;
    }
}
