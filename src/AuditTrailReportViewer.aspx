<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AuditTrailReportViewer.aspx.cs" Inherits="AuditTrailWebReportViewer.AuditTrailReportViewer" %>
<%@ Register Assembly="Microsoft.ReportViewer.WebForms" Namespace="Microsoft.Reporting.WebForms" TagPrefix="rsweb" %>
<!DOCTYPE html>
<html>
<head>
    <title>Audit Trail</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ReportScriptManager" runat="server" />
        <asp:DropDownList ID="ddlExport" runat="server" />
        <asp:Button ID="btnExport" runat="server" OnClick="btnExport_Click" />
        <asp:Label ID="lblInfo" runat="server" />
        <asp:HiddenField ID="hdnReportStatus" runat="server" />
        <asp:HiddenField ID="hdnFilter" runat="server" />
        <asp:HiddenField ID="hdnSubFilter" runat="server" />
        <asp:HiddenField ID="hdnDateTimeFormat" runat="server" />
        <rsweb:ReportViewer ID="ReportViewer" runat="server" OnReportError="OnReportError" />
    </form>
</body>
</html>
