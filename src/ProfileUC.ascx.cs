/*
 * Shows one profile's scrips in a grid and saves them. SetProfileDetails keeps the profile id and
 * template name in ViewState on the first request; SetUserObject must supply the user on each
 * request before InitialiseProfilePage or SaveProfile, since objUser is not persisted.
 * RegisterRowEvent has to run before binding for mobile Delete links to appear.
 * InitialiseProfilePage records whose scrips it showed as SourceId, and SaveProfile writes those
 * scrips under the edited id and name.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using FT.GenericBL;
using FT.TradingBL;

public partial class ProfileUC : UserControl
{
    public bool IsMobileDevice = false, IsTabletDevice = false;
    private User objUser;

    public void SetProfileDetails(string strProfileId, string strProfileName, string strTempName)
    {
        if (!IsPostBack)
        {
            // An empty id means a new profile and becomes "-1", the value Profile.Save treats as
            // an insert.
            ViewState["ProfileId"] = strProfileId.Length == 0 ? "-1" : strProfileId;
            ViewState["TempName"] = strTempName;
            txtProfileName.Text = strProfileName;
        }
    }

    public void SetUserObject(User obj)
    {
        objUser = obj;
    }

    public void RegisterRowEvent()
    {
        profGrid.RowDataBound += profGrid_RowDataBound;
    }

    private void profGrid_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // Both flags default to false, so the Delete column appears only when a caller sets one.
        if (e.Row.RowType == DataControlRowType.DataRow && (IsMobileDevice || IsTabletDevice))
        {
            DataRowView drv = (DataRowView)e.Row.DataItem;
            HyperLink hlkDelete = new HyperLink();
            hlkDelete.Text = "Delete";
            // drv["7"] is the token number: InitialiseProfilePage adds it as the second value and
            // CreateTable names the second column "7". Only the profile name is URL-encoded.
            hlkDelete.NavigateUrl = "~/CreateProfile.aspx?Type=Delete&tkn=" + drv["7"] + "&sId=" + drv["SegId"]
                + "&PId=" + ViewState["ProfileId"] + "&PName=" + Server.UrlEncode(txtProfileName.Text);
            TableCell cell = new TableCell();
            cell.Controls.Add(hlkDelete);
            e.Row.Cells.Add(cell);
        }
    }

    /// <summary>
    /// Rows are filled by position in InitialiseProfilePage, so any change to these names or their
    /// order must be matched there.
    /// </summary>
    public DataTable CreateTable()
    {
        DataTable dt = new DataTable();
        foreach (string strColumn in new string[] { "1", "7", "31", "32", "33", "34", "35", "43", "47", "48", "399", "SegId" })
        {
            dt.Columns.Add(strColumn);
        }
        return dt;
    }

    public void InitialiseProfilePage(DataTable dt)
    {
        try
        {
            string strProfileId = ViewState["ProfileId"].ToString();
            // For a new profile the first profile named TempName becomes the source, prefilling
            // the grid with its scrips; with no match the id stays -1 and the grid is empty.
            foreach (DataRow dr in objUser.ProfileList.Rows)
            {
                if (strProfileId == "-1" && dr["ProfileName"].ToString() == ViewState["TempName"].ToString())
                {
                    strProfileId = dr["ProfileId"].ToString();
                }
            }
            ViewState["SourceId"] = strProfileId;

            Profile prof = new Profile(objUser.UserInfo.OCProfileDBConString, strProfileId, txtProfileName.Text, objUser.UserCode);
            foreach (Scrip scrip in prof.ScripList)
            {
                dt.Rows.Add(scrip.ExchangeName, scrip.TokenNo, scrip.Symbol, scrip.Series, scrip.ExpiryDate, scrip.StrikePrice,
                    scrip.OptionType, scrip.InstrumentName, scrip.MarketLot, scrip.PriceTick, scrip.DecimalLocator, scrip.MarketSegmentId);
            }
            profGrid.DataSource = dt;
            profGrid.DataBind();
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("ProfileUC.ascx", "InitialiseProfilePage", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    public string SaveProfile()
    {
        // Scrips are reloaded from SourceId in the database, not read from the grid, so a profile
        // created from a template receives the template's scrips.
        return SaveProfile(new Profile(objUser.UserInfo.OCProfileDBConString, ViewState["SourceId"].ToString(), "", objUser.UserCode).ScripList);
    }

    public string SaveProfile(Collection<Scrip> scripList)
    {
        Profile prof = new Profile { ProfileId = Convert.ToInt32(ViewState["ProfileId"]), ProfileName = txtProfileName.Text.Trim(), UserCode = objUser.UserCode, ScripList = scripList };
        // Returns "0" on success or the message code "PR1" on failure.
        return prof.Save(objUser.UserInfo.OCProfileDBConString) == 0 ? "0" : "PR1";
    }

    public string ValidateSubmit()
    {
        return txtProfileName.Text.Trim().Length == 0 ? MsgManager.GetMsgCodeValue("PR2") : "";
    }

    protected void btnSaveProfile_Click(object sender, EventArgs e)
    {
        lblMessage.Text = ValidateSubmit();
        if (lblMessage.Text.Length == 0)
        {
            // Only keeps the trimmed name in session; nothing is written to the database here.
            Session["ProfileName"] = txtProfileName.Text.Trim();
        }
    }
}
