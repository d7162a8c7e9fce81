<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="Base_PbLodopDesign" %>
<!DOCTYPE html>
<html>
<head>
    <title>Lodop report</title>
    <script src="LodopFuncs.js"></script>
</head>
<body>
    <form id="form1" runat="server">
        <textarea id="code" rows="20" cols="100"></textarea>
        <button type="button" onclick="Save()">Save</button>
        <table id="sources"></table>
    </form>
    <script>
        var LODOP;
        var code = document.getElementById("code");
        function savedCode() {
            return pbDefined[0].sLodopCode.replace(/&apos;/g, "'");
        }
        function Save() {
            var x = new XMLHttpRequest();
            x.open("POST", "Default.aspx");
            x.setRequestHeader("Content-Type", "application/x-www-form-urlencoded");
            x.onload = function () { alert(x.responseText.charAt(0) == "1" ? "Saved" : "Not saved: " + x.responseText); };
            x.send("backType=saveLodopReport&iRecNo=" + pbDefined[0].iRecNo + "&str=" + encodeURIComponent(encodeURIComponent(code.value)));
        }
        function runCode() {
            LODOP = getLodop();
            eval(savedCode());
            return LODOP;
        }
        function PrintPreview() { runCode().PREVIEW(); }
        function Print() { runCode().PRINT(); }
        function PrintSetup() { runCode().PRINT_SETUP(); }
        dataSourceDefined.forEach(function (s) {
            var row = document.getElementById("sources").insertRow();
            row.insertCell().textContent = s.sName;
            row.insertCell().textContent = s.sSql;
        });
        code.value = savedCode();
    </script>
</body>
</html>
