<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Modify.aspx.cs" Inherits="actReceiptAudit.Web.FrmactReceiptAudit_actPay.Modify" %>

<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>審定減列</title>
    <script>
        function selectRow(link) {
            document.getElementById('txtKeyArray').value = link.getAttribute('data-key');
            document.getElementById('txtReceiptAuditMoney').value = link.getAttribute('data-money');
            return false;
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="HidacmKidNumOption" runat="server" />
        <asp:FormView ID="FormView1" runat="server">
            <ItemTemplate>
                申請年度 <asp:Label ID="lblacmYear" runat="server" Text='<%# Eval("acmYear") %>' />
                申請編號 <asp:Label ID="lblacmNo" runat="server" Text='<%# Eval("acmNo") %>' />
                支付年度 <asp:Label ID="lblacpPayYear" runat="server" Text='<%# Eval("acpPayYear") %>' />
                支付編號 <asp:Label ID="lblacpPayNo" runat="server" Text='<%# Eval("acpPayNo") %>' />
                審定減列金額 <asp:Label ID="lblAcpMoneyALL" runat="server" Text='<%# Eval("AcpMoneyALL") %>' /><br />
                核銷日期 <asp:TextBox ID="txtAcpMarkDate" runat="server" Text='<%# Eval("AcpMarkDate") %>' />
                受款人 <asp:TextBox ID="txtPayName" runat="server" Text='<%# Eval("PayName") %>' />
                核銷事由 <asp:TextBox ID="txtMemo" runat="server" Text='<%# Eval("Memo") %>' />
                控帳事由 <asp:TextBox ID="txtSubMemo" runat="server" Text='<%# Eval("SubMemo") %>' />
            </ItemTemplate>
        </asp:FormView>
        <div id="editDiv" runat="server">
            審定金額 <asp:TextBox ID="txtReceiptAuditMoney" runat="server" />
            <asp:TextBox ID="txtKeyArray" runat="server" />
            <asp:Button ID="btnAddDtl" runat="server" Text="新增" OnClick="btnAddDtl_Click" Visible="false" />
            <asp:Button ID="btnModifyDtl" runat="server" Text="修改" OnClick="btnModifyDtl_Click" />
            <asp:Button ID="btnDeleteDtl" runat="server" Text="刪除" OnClick="btnDeleteDtl_Click" Visible="false" />
        </div>
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:TemplateField>
                    <ItemTemplate><a href="#" data-key='<%# Eval("KeyArray") %>' data-money='<%# Eval("ReceiptAuditMoney") %>' onclick="return selectRow(this);">選擇</a></ItemTemplate>
                </asp:TemplateField>
                <asp:BoundField DataField="acvNo" HeaderText="動支序號" />
                <asp:BoundField DataField="acvPrePayFlag" HeaderText="預先支付" />
                <asp:BoundField DataField="acvMoney" HeaderText="動支金額" />
                <asp:BoundField DataField="ReceiptAuditMoney" HeaderText="審定金額" />
            </Columns>
        </asp:GridView>
        <asp:Panel ID="divPagination" runat="server" />
        <asp:Panel ID="Panel1" runat="server">
            <asp:Button ID="btnDelete" runat="server" Text="刪除" OnClick="btnDel_Click" />
            <asp:Button ID="btnSave" runat="server" Text="儲存" OnClick="btnSave_Click" />
            <asp:Button ID="btnClose" runat="server" Text="關閉" OnClientClick="parent.closeDlgAndRefresh('', 'btnPage'); return false;" />
        </asp:Panel>
    </form>
</body>
</html>
