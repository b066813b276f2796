<%@ Page Language="C#" Inherits="BasePage" %>
<%@ Import Namespace="FT.TradingBL" %>
<!DOCTYPE html>
<html>
<head>
    <title>Add a scrip</title>
</head>
<body>
<%  // Desc is "ProfileId=<id>|ProfileName=<name>"
    string[] strDesc = Request.QueryString["Desc"].Split('|', '=');
    Scrip scrPara = new Scrip();
    scrPara.MarketSegmentId = Convert.ToInt32(Request.QueryString["ReqMktSeg"]);
    foreach (Scrip scrip in Scrip.GetLookupFromDb(SessionManager.GetLoggedinUser.UserInfo.OMConString, scrPara) ?? new System.Collections.ObjectModel.Collection<Scrip>())
    { %>
    <a href="<%= ResolveUrl("~/CreateProfile.aspx?Type=ADD&tkn=" + scrip.TokenNo + "&sId=" + scrip.MarketSegmentId + "&PId=" + strDesc[1] + "&PName=" + Server.UrlEncode(strDesc[3])) %>"><%: scrip.ExchangeName + " " + scrip.SecurityDesc %></a><br />
<%  } %>
</body>
</html>
