<%@ Page Language="C#" AutoEventWireup="true" CodeFile="ProfileMain.aspx.cs" Inherits="ProfileMain" %>
<!DOCTYPE html>
<html>
<head>
    <title>Profiles</title>
</head>
<body>
    <form id="form1" runat="server">
        Profile: <asp:DropDownList ID="ddlProfile" runat="server" DataTextField="ProfileName" DataValueField="ProfileId" />
        <asp:Button ID="btnEdit" runat="server" Text="Edit" PostBackUrl="~/CreateProfile.aspx" />
        <br />
        New profile from the one above: <asp:TextBox ID="txtNewName" runat="server" />
        <asp:Button ID="btnNew" runat="server" Text="New" PostBackUrl="~/CreateProfile.aspx" />
    </form>
</body>
</html>
