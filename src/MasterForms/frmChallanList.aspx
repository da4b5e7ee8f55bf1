<%@ Page Language="C#" AutoEventWireup="true" CodeFile="frmChallanList.aspx.cs" Inherits="MasterForms_frmChallanList" %>
<!DOCTYPE html>
<html>
<head>
    <title>Challan List</title>
    <script type="text/javascript">
        function ChkAllClick(chkAll) {
            document.querySelectorAll("#gdvChallans td input").forEach(function (chk) { chk.checked = chkAll.checked; });
        }
        function ChildClick(chk, headerId) {
            document.getElementById(headerId).checked = !document.querySelector("#gdvChallans td input:not(:checked)");
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="lblMsg" runat="server" Text="No challans found." Visible="false" />
        <asp:GridView ID="gdvChallans" runat="server" AutoGenerateColumns="true" DataKeyNames="ChallanID" AllowPaging="true" AllowSorting="true"
            OnPageIndexChanging="gdvChallans_PageIndexChanging" OnRowCommand="gdvChallans_RowCommand" OnRowCreated="gdvChallans_RowCreated" OnSorting="gdvChallans_Sorting">
            <Columns>
                <asp:TemplateField HeaderText="Challan No" SortExpression="ChallanID">
                    <ItemTemplate><asp:LinkButton ID="lnkbtnChallanName" runat="server" CommandName="Edit" CommandArgument='<%# Eval("ChallanID") %>' Text='<%# Eval("ChallanID") %>' /></ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField>
                    <HeaderTemplate><asp:CheckBox ID="ChkAll" runat="server" onclick="ChkAllClick(this)" /></HeaderTemplate>
                    <ItemTemplate><asp:CheckBox ID="Chk" runat="server" /></ItemTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Button ID="btnAddChallan" runat="server" Text="Add Challan" OnClick="btnAddChallan_Click" />
        <asp:Button ID="btnDeleteChallan" runat="server" Text="Delete" OnClick="btnDeleteChallan_Click" />
    </form>
</body>
</html>
