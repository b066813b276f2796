<%@ Page Language="C#" AutoEventWireup="true" CodeFile="CreateProfile.aspx.cs" Inherits="CreateProfile" %>
<%@ Reference VirtualPath="~/Trading/ProfileMain.aspx" %>
<%@ Register TagPrefix="uc" TagName="Profile" Src="~/ProfileUC.ascx" %>
<%@ Register TagPrefix="uc" TagName="PageMenu" Src="~/PageMenuUC.ascx" %>
<!DOCTYPE html>
<html>
<head>
    <title>Create Profile</title>
    <%= strCSS %>
</head>
<body>
    <form id="form1" runat="server">
        <uc:PageMenu ID="PMUC1" runat="server" />
        <asp:ValidationSummary ID="vsProfile" runat="server" />
        <asp:CustomValidator ID="cvScripProfile" runat="server" OnServerValidate="cvScripProfile_ServerValidate" />
        <asp:Label ID="lblStatus" runat="server" />
        <asp:Label ID="lblRemoveMsg" runat="server" />
        <uc:Profile ID="ProfileUC" runat="server" />
        <asp:HiddenField ID="hidMaxScrips" runat="server" />
        <asp:HyperLink ID="hlkAddEQ" runat="server" Text="Add EQ" />
        <asp:HyperLink ID="hlkAddFAO" runat="server" Text="Add FAO" />
        <asp:HyperLink ID="hlkAddCurr" runat="server" Text="Add Currency" />
        <asp:HyperLink ID="hlkAddCom" runat="server" Text="Add Commodity" />
        <asp:HyperLink ID="hlkAddDebt" runat="server" Text="Add Debt" />
        <br />
        <asp:Button ID="btnPreview" runat="server" Text="Preview" />
        <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
        <asp:Button ID="btnBack" runat="server" Text="Back" OnClick="btnBack_Click1" />
    </form>
</body>
</html>
