<%@ Page Language="C#" %>
<%-- Stand-in for the outside sign-in service: puts the user named by ?UserCode= into the session, with no password and no check. --%>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        Session["LoggedinUser"] = new FT.TradingBL.User(Request.QueryString["UserCode"]);
        Response.Redirect(FT.Utility.IsMobileDevice() || FT.Utility.IsTabletDevice() ? "~/LBS/ProfileMainM.aspx" : "~/Trading/ProfileMain.aspx");
    }
</script>
