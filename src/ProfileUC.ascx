<%@ Control Language="C#" AutoEventWireup="true" CodeFile="ProfileUC.ascx.cs" Inherits="ProfileUC" %>
Profile name: <asp:TextBox ID="txtProfileName" runat="server" />
<asp:Button ID="btnSaveProfile" runat="server" Text="OK" Visible="false" OnClick="btnSaveProfile_Click" />
<asp:Label ID="lblMessage" runat="server" />
<asp:GridView ID="profGrid" runat="server" AutoGenerateColumns="false">
    <Columns>
        <asp:BoundField DataField="1" HeaderText="Exchange" />
        <asp:BoundField DataField="31" HeaderText="Symbol" />
        <asp:BoundField DataField="32" HeaderText="Series" />
        <asp:BoundField DataField="33" HeaderText="Expiry" />
        <asp:BoundField DataField="34" HeaderText="Strike" />
        <asp:BoundField DataField="35" HeaderText="Option" />
    </Columns>
</asp:GridView>
