<%@ Page Language="C#" AutoEventWireup="true" CodeFile="frmChallanMaster.aspx.cs" Inherits="MasterForms_frmChallanMaster" %>
<!DOCTYPE html>
<html>
<head>
    <title>Challan</title>
</head>
<body>
    <form id="form1" runat="server">
        Challan Date: <asp:TextBox ID="txtChallanDate" runat="server" /> (yyyy-mm-dd)<br />
        Customer: <asp:TextBox ID="txtCustID" runat="server" /><br />
        Customer Challan No: <asp:TextBox ID="txtCustChallanno" runat="server" /><br />
        Customer Challan Date: <asp:TextBox ID="txtCustChallanDate" runat="server" /> (yyyy-mm-dd)<br />
        Description: <asp:TextBox ID="txtChallanDescription" runat="server" /><br />
        Report Delivery Date: <asp:TextBox ID="txtReportDeliveryDate" runat="server" /> (yyyy-mm-dd)<br />
        Priority: <asp:TextBox ID="txtPriority" runat="server" /><br />
        <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
    </form>
</body>
</html>
