<%@ Page Language="C#" Inherits="BasePage" %>
<%@ Import Namespace="System.Data" %>
<!DOCTYPE html>
<html>
<head>
    <title>Profiles</title>
</head>
<body>
<%  foreach (DataRow dr in FT.TradingBL.SessionManager.GetLoggedinUser.ProfileList.Rows)
    { %>
    <a href="<%= ResolveUrl("~/CreateProfile.aspx?PId=" + dr["ProfileId"] + "&PName=" + Server.UrlEncode(dr["ProfileName"].ToString())) %>"><%: dr["ProfileName"] %></a><br />
<%  } %>
    <a href="<%= ResolveUrl("~/CreateProfile.aspx?Mode=N") %>">New profile</a>
</body>
</html>
