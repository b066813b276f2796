<%@ Control Language="C#" AutoEventWireup="true" CodeFile="PageMenuUC.ascx.cs" Inherits="PageMenuUC" %>
<asp:Panel ID="pnlMenu" runat="server" Visible="false">
    <asp:HyperLink ID="hlkProfiles" runat="server" NavigateUrl="~/LBS/ProfileMainM.aspx" Text="Profiles" /> &gt;
    <asp:Label ID="lblPage" runat="server" />
</asp:Panel>
