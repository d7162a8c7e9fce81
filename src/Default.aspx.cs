/*
 * Serves a print-design page. On a first request without backType, it loads print definitions,
 * every data source and a company-info view, and writes them into the page as JavaScript globals.
 * With a backType, the same request instead saves a report or returns definitions or data as JSON
 * and ends the response. Postbacks do nothing. Each page-path lookup has its own try, so one
 * failure still lets the later steps register and is reported through a browser alert.
 */
using System;
using System.Data;
using sysBaseBll;
using Newtonsoft.Json;
using System.Web;
using System.Configuration;
using sysBaseRequestResult;
using System.Text;
using sysBaseDAL.common;

public partial class Base_PbLodopDesign : System.Web.UI.Page
{
    private static readonly JsonSerializerSettings scriptJsonSettings = new JsonSerializerSettings { StringEscapeHandling = StringEscapeHandling.EscapeHtml };

    protected void Page_Load(object sender, EventArgs e)
    {
        // Only the first request is handled; a postback renders the page with no scripts
        // registered.
        if (!Page.IsPostBack)
        {
            string connStr = ConfigurationManager.ConnectionStrings["SysBase"].ConnectionString;
            PbLodop lodopDesign = new PbLodop(connStr);
            // A missing backType counts as empty and selects the page-rendering branch.
            string backType = Request.Params["backType"] == null ? "" : Request.Params["backType"].ToString();
            if (backType == "")
            {
                string queryType = Request.Params["otype"] == null ? "" : Request.Params["otype"].ToString();
                // Starts as an empty table so that, if GetPbDefined throws, the two later lookups
                // still receive a non-null table.
                DataTable pbdefined = new DataTable();
                try
                {
                    pbdefined = lodopDesign.GetPbDefined(HttpContext.Current);
                    string jpbdefined = JsonConvert.SerializeObject(pbdefined, scriptJsonSettings);

                    // pbDefined and userid become page globals; userid is assigned without var.
                    ClientScript.RegisterClientScriptBlock(GetType(), "0", "<script>var pbDefined=" + jpbdefined 
                        + ";userid='" + HttpUtility.JavaScriptStringEncode(HttpContext.Current.User.Identity.Name) + "';</script>");
                }
                catch (Exception ex)
                {
                    // Newlines are flattened before encoding so the message fits a double-quoted
                    // alert string. All three catches use the key "error", and a second
                    // registration with the same type and key is ignored, so only the first
                    // failure is alerted.
                    string e_message = HttpUtility.JavaScriptStringEncode(ex.Message.Replace("\r\n", " ").Replace("\n", " "));
                    ClientScript.RegisterStartupScript(this.GetType(), "error", "<script>alert(\"" + e_message + "\")</script>");
                }
                try
                {
                    DataSet dataset = lodopDesign.GetAllDataSource(HttpContext.Current, pbdefined);
                    sqlHelper myHelper = new sqlHelper(connStr);
                    // The company view is added as a table named thisCompany, so it is emitted as
                    // a global with that name alongside the data source tables.
                    DataTable dataThisCompanyInfo = myHelper.getTableData("select * from vwbscDataThisCompanyInfo");
                    dataThisCompanyInfo.TableName = "thisCompany";
                    dataset.Tables.Add(dataThisCompanyInfo);
                    StringBuilder builder = new StringBuilder();
                    for (int i = 0; i < dataset.Tables.Count; i++)
                    {
                        string jsontable = JsonConvert.SerializeObject(dataset.Tables[i], scriptJsonSettings);
                        // Each table becomes a global named after its TableName; a table named
                        // orders yields var orders=[...]; so table names must be valid JavaScript
                        // identifiers.
                        builder.Append("\r\nvar " + dataset.Tables[i].TableName + "=");
                        builder.Append(jsontable + ";\r\n");
                    }
                    ClientScript.RegisterClientScriptBlock(GetType(), "1", "<script>" + builder.ToString() + "</script>");
                }
                catch (Exception ex)
                {
                    string e_message = HttpUtility.JavaScriptStringEncode(ex.Message.Replace("\r\n", " ").Replace("\n", " "));
                    ClientScript.RegisterStartupScript(this.GetType(), "error", "<script>alert(\"" + e_message + "\")</script>");
                }
                try
                {
                    string pbdataSourcedefined = lodopDesign.GetPbDataSourceDefined(HttpContext.Current, pbdefined);

                    // The returned string is inserted as-is, as a JavaScript expression.
                    ClientScript.RegisterClientScriptBlock(GetType(), "2", "<script>dataSourceDefined=" + pbdataSourcedefined + ";</script>");
                }
                catch (Exception ex)
                {
                    string e_message = HttpUtility.JavaScriptStringEncode(ex.Message.Replace("\r\n", " ").Replace("\n", " "));
                    ClientScript.RegisterStartupScript(this.GetType(), "error", "<script>alert(\"" + e_message + "\")</script>");
                }
                
                // otype selects the action run once printing is ready. When needCLodop() is true,
                // the action waits for On_CLodop_Opened and then clears that handler so it runs
                // once; otherwise it runs on window.onload. Any other value only registers the
                // data.
                if (queryType == "show")
                    ClientScript.RegisterStartupScript(this.GetType(), "3", "<script>if (needCLodop()) {window.On_CLodop_Opened = function () {PrintPreview();window.On_CLodop_Opened = null;};} else {window.onload = function () { PrintPreview(); };}</script>");
                else if (queryType == "print")
                    ClientScript.RegisterStartupScript(this.GetType(), "4", "<script>if (needCLodop()) {window.On_CLodop_Opened = function () {Print();window.On_CLodop_Opened = null;};} else {window.onload = function () { Print(); };}</script>");
                else if (queryType == "setup")
                    ClientScript.RegisterStartupScript(this.GetType(), "5", "<script>if (needCLodop()) {window.On_CLodop_Opened = function () {PrintSetup();window.On_CLodop_Opened = null;};} else {window.onload = function () { PrintSetup(); };}</script>");
            }
            else if (backType == "saveLodopReport")
            {
                string iRecNo = Request.Params["iRecNo"] == null ? "" : Request.Params["iRecNo"].ToString();
                string str = Request.Params["str"] == null ? "" : Request.Params["str"].ToString();
                try
                {
                    Response.Clear();
                    Response.ContentType = "text/html";
                    // str is URL-decoded and its single quotes are replaced with &apos; before
                    // saving.
                    lodopDesign.SaveReport(iRecNo, Server.UrlDecode(str).Replace("'", "&apos;"));

                    // A body of "1" signals success; on failure the exception message is written
                    // instead.
                    Response.Write("1");
                    // Response.End stops the request by throwing ThreadAbortException, which the
                    // empty catch absorbs so the general catch does not append it as an error
                    // message.
                    Response.End();
                }
                catch (System.Threading.ThreadAbortException)
                {
                }
                catch (Exception ex)
                {
                    Response.Write(ex.Message);
                    Response.End();
                }
            }
            else if (backType == "getPbDefine")
            {
                // The JSON is written whether or not the lookup succeeded; success and message
                // tell the caller which.
                requestTablesResult result = new requestTablesResult();
                try
                {
                    DataTable pbDefined = lodopDesign.GetPbDefined(HttpContext.Current);
                    result.success = true;
                    result.tables.Add(pbDefined);
                }
                catch (Exception ex)
                {
                    result.success = false;
                    result.message = ex.Message;
                }
                // Ending the response keeps page markup out of the body, leaving only the JSON.
                Response.Clear();
                Response.Write(JsonConvert.SerializeObject(result));
                Response.End();
            }
            else if (backType == "getPbDataSource")
            {
                requestDataSetResult result = new requestDataSetResult();
                try
                {
                    // Definitions are fetched inside this try, so a failure at any step reports
                    // the whole request as failed.
                    DataTable pbDefined = lodopDesign.GetPbDefined(HttpContext.Current);
                    DataSet dataset = lodopDesign.GetAllDataSource(HttpContext.Current, pbDefined);
                    sqlHelper myHelper = new sqlHelper(connStr);
                    DataTable dataThisCompanyInfo = myHelper.getTableData("select * from vwbscDataThisCompanyInfo");
                    dataThisCompanyInfo.TableName = "thisCompany";
                    dataset.Tables.Add(dataThisCompanyInfo);
                    result.success = true;
                    result.dataset = dataset;
                }
                catch (Exception ex)
                {
                    result.success = false;
                    result.message = ex.Message;
                }
                Response.Clear();
                Response.Write(JsonConvert.SerializeObject(result));
                Response.End();
            }
        }
    }
}
