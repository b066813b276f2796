/*
 * Shows the menu panel labelled with the given page name.
 */
using System.Web.UI;

public partial class PageMenuUC : UserControl
{
    public void CreatePageMenu(string strPageName)
    {
        lblPage.Text = strPageName;
        pnlMenu.Visible = true;
    }
}
