/*
 * Runs a page where a user builds or edits a profile, a named list of scrips, through the
 * ProfileUC user control. Page_Load collects the profile id, name and template. On mobile and
 * tablet requests they come from the query string, or from a cross-page post by ProfileMain, and
 * the page passes them with the logged-in user to ProfileUC. On the first load it also builds the
 * grid table dtProfile. On mobile and tablet, query values also drive adding one scrip (AddScrip,
 * which saves to the database) and deleting one (RemoveScrip, then ScripList turns the table back
 * into scrips for ProfileUC to save), while the desktop path saves through btnSave_Click after
 * cvScripProfile_ServerValidate asks ProfileUC to check the entries. Server.Transfer ends a
 * request by aborting the thread, so most catch blocks filter out ThreadAbortException and let it
 * propagate instead of logging it.
 */
using System;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Collections.ObjectModel;
using System.Web.Profile;
using System.Web;
using System.Threading;
using FT;
using FT.GenericBL;
using FT.TradingBL;

public partial class CreateProfile : BasePage
{
    /// <summary>
    /// Grid column positions. The dtProfile columns are named by these numbers as strings, so each
    /// is read through ToString(); scripTokenNo, for example, reads the column named "7".
    /// </summary>
    private const int scripTokenNo = 7;
    private const int colExchange = 1;
    private const int colInstrName = 43;
    private const int colSymbol = 31;
    private const int colSeries = 32;
    private const int colExpiryDate = 33;
    private const int colStrikePrice = 34;
    private const int colOptType = 35;
    private const int markLotCol = 47;
    private const int colPriceTick = 48;
    private const int colDecLocator = 399;

    private string strProfName = string.Empty;
    private string strTempName = string.Empty;
    private string strProfileId = string.Empty;
    private string strTokenId = string.Empty;
    private string strSegId = string.Empty;

    /// <summary>
    /// Name of the dtProfile column holding the market segment id, matched in RemoveScrip and read
    /// in ScripList.
    /// </summary>
    private string strSegmentId = "SegId";
    protected string strCSS = string.Empty;
    private bool IsMobileRequest = false, IsTabletRequest = false;
    /// <summary>
    /// Built only on the first, non-postback load; RemoveScrip and ScripList read it, so it is
    /// still null on postbacks.
    /// </summary>
    private DataTable dtProfile;

    /// <summary>
    /// Casts the page that cross-posted here to ProfileMain; a previous page of any other type
    /// makes the cast throw, and Page_Load's catch logs it.
    /// </summary>
    public ProfileMain PreviousPage
    {
        get
        {
            return (ProfileMain)Page.PreviousPage;
        }
    }

    public string ProfileName
    {
        get
        {
            return strProfName;
        }
        set
        {
            strProfName = value;
        }
    }

    public string TemplateName
    {
        get
        {
            return strTempName;
        }
        set
        {
            strTempName = value;
        }
    }

    public string ProfileId
    {
        get
        {
            return strProfileId;
        }
        set
        {
            strProfileId = value;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            IsMobileRequest = Utility.IsMobileDevice();
            IsTabletRequest = Utility.IsTabletDevice();

            strCSS = Utility.IncludeCSS("Grid");
            ProfileUC.IsMobileDevice = IsMobileRequest;
            ProfileUC.IsTabletDevice = IsTabletRequest;

            // Mobile and tablet use the add links and query-string actions instead of the desktop
            // Preview, Save and Back buttons.
            if (IsMobileRequest || IsTabletRequest)
            {
                PMUC1.CreatePageMenu("Profile");

                btnPreview.Visible = false;
                btnSave.Visible = false;
                btnBack.Visible = false;
                lblRemoveMsg.Text = "";

                // Any query string hides the control's own save button, and Mode=N shows it again
                // while hiding the grid.
                if (Request.QueryString.Count > 0)
                {
                    ProfileUC.FindControl("btnSaveProfile").Visible = false;

                    if (Request.QueryString["PName"] != null)
                    {
                        ProfileName = Request.QueryString["PName"];
                    }

                    if (Request.QueryString["PId"] != null)
                    {
                        ProfileId = Request.QueryString["PId"];
                    }

                    if (Request.QueryString["Mode"] == "N")
                    {
                        ProfileUC.FindControl("profGrid").Visible = false;
                        ProfileUC.FindControl("btnSaveProfile").Visible = true;
                    }

                    // For profile id "100" only message PR9 is shown and every add link is hidden;
                    // the return skips the rest of the load, so ProfileUC gets no details and no
                    // grid is built.
                    if (ProfileId == "100")
                    {
                        lblRemoveMsg.Text = MsgManager.GetMsgCodeValue("PR9");
                        hlkAddCom.Visible = false;
                        hlkAddCurr.Visible = false;
                        hlkAddFAO.Visible = false;
                        hlkAddEQ.Visible = false;
                        hlkAddDebt.Visible = false;

                        return;
                    }
                }

                if (Request.QueryString["Type"] != null)
                {
                    if (Request.QueryString["Type"] == "Delete")
                    {
                        // Delete only records the token and segment here; the row is removed
                        // further down, once dtProfile exists on the first load.
                        strTokenId = Request.QueryString["tkn"].ToString();
                        strSegId = Request.QueryString["sId"].ToString();
                    }

                    if (Request.QueryString["Type"] == "ADD")
                    {
                        strTokenId = Request.QueryString["tkn"].ToString();
                        strSegId = Request.QueryString["sId"].ToString();

                        // With no PName in the query, the name comes from Session["ProfileName"].
                        // "-1" is passed as the id when none was given.
                        if (ProfileName == "")
                        {
                            strProfName = this.Session["ProfileName"].ToString();
                        }

                        if (strProfileId == "" || strProfileId == null)
                        {
                            strProfileId = "-1";
                        }
                        
                        // On a successful save AddScrip transfers to ProfileMainM on mobile and
                        // tablet, which ends this request before the code below runs.
                        AddScrip(strTokenId, strSegId, strProfileId, strProfName);

                    }
                }
                ShowLinks();
            }
            else
            {
                // Desktop requests never show the segment add links or the mobile remove message.
                hlkAddCom.Visible = false;
                hlkAddCurr.Visible = false;
                hlkAddFAO.Visible = false;
                hlkAddEQ.Visible = false;
                hlkAddDebt.Visible = false;
                lblRemoveMsg.Visible = false;
            }

            // Values from a cross-page post replace the current ones only when non-empty.
            if (Page.PreviousPage != null)
            {
                if (PreviousPage.ProfileId.Length != 0)
                {
                    ProfileId = PreviousPage.ProfileId;
                }

                if (PreviousPage.ProfileName.Length != 0)
                {
                    ProfileName = PreviousPage.ProfileName;
                }

                if (PreviousPage.TempName.Length != 0)
                {
                    TemplateName = PreviousPage.TempName;
                }
            }

            hidMaxScrips.Value = ConfigManager.SCRIPS_PERPROFILE_COUNT.ToString();

            // The control receives id, name, template and user before InitialiseProfilePage runs
            // below.
            ProfileUC.SetProfileDetails(ProfileId, ProfileName, strTempName);
            ProfileUC.SetUserObject(SessionManager.GetLoggedinUser);

            if (!IsPostBack)
            {
                ProfileUC.RegisterRowEvent();
                dtProfile = ProfileUC.CreateTable();

                ProfileUC.InitialiseProfilePage(dtProfile);


                if (IsMobileRequest || IsTabletRequest)
                {
                    if (Request.QueryString["Type"] == "Delete")
                    {

                        Collection<Scrip> scripList = new Collection<Scrip>();
                        // A profile with a single scrip is never emptied: message PR4 is shown and
                        // nothing is removed or saved.
                        if (dtProfile.Rows.Count == 1)
                        {
                            lblRemoveMsg.Text = MsgManager.GetMsgCodeValue("PR4");
                            return;
                        }
                        RemoveScrip(strTokenId, strSegId);
                        scripList = ScripList();
                        ProfileUC.SaveProfile(scripList);

                        // After the save the table is emptied and handed back to
                        // InitialiseProfilePage to rebuild the grid.
                        dtProfile.Rows.Clear();
                        ProfileUC.InitialiseProfilePage(dtProfile);
                    }
                }
            }

        }
        catch (Exception ex) when (!(ex is ThreadAbortException))
        {
            ErrorLog.WriteLog("CreateProfile.aspx", "PageLoad", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    /// <summary>
    /// Adds one scrip straight to the stored profile, loaded through the Profile class rather than
    /// from dtProfile, so it works before the grid table exists. Each refusal sets lblRemoveMsg and
    /// returns without saving.
    /// </summary>
    public void AddScrip(string strToken, string strMktSegmentId, string strProfileId, string strProfName)
    {
        try
        {
            User obj = SessionManager.GetLoggedinUser;
            Profile prof = new Profile(obj.UserInfo.OCProfileDBConString, strProfileId, strProfName,obj.UserCode);
                      
            Collection<Scrip> li = prof.ScripList;
            
            // With a limit of 50 and 50 scrips already stored, 51 > 50, so PR7 followed by "50" is
            // shown.
            if ((li.Count + 1) > ConfigManager.SCRIPS_PERPROFILE_COUNT)
            {
                lblRemoveMsg.Text = MsgManager.GetMsgCodeValue("PR7") + ConfigManager.SCRIPS_PERPROFILE_COUNT;
                return;
            }

            Scrip scrPara = new Scrip();
            scrPara.TokenNo = Convert.ToInt32(strToken);
            scrPara.MarketSegmentId = Convert.ToInt32(strMktSegmentId);

            Scrip scrip = null;
            // Looks the scrip up by token and segment and keeps only the first match; an empty
            // result makes the [0] index throw, which the catch logs.
            Collection<Scrip> scripList = Scrip.GetLookupFromDb(obj.UserInfo.OMConString, scrPara);

            if (scripList != null)
            {
                scrip = scripList[0];
            }

            if (scrip != null)
            {
                // The token is compared with the strTokenId field, taken from the "tkn" query
                // value, and the segment with the parameter; a match on both shows PR6.
                for (int i = 0; i < li.Count; i++)
                {
                    if (li[i].TokenNo.ToString() == strTokenId)
                    {
                        if (li[i].MarketSegmentId.ToString() == strMktSegmentId)
                        {
                            lblRemoveMsg.Text = MsgManager.GetMsgCodeValue("PR6");
                            return;
                        }
                    }
                }

                li.Add(scrip);
                prof.ScripList = li;
                // When a new profile's name is held in the session, the save is refused if the
                // user already has a profile by that name.
                if (this.Session["ProfileName"] != null)
                {
                    for (int j = 0; j < SessionManager.GetLoggedinUser.ProfileList.Rows.Count; j++)
                    {
                        if (SessionManager.GetLoggedinUser.ProfileList.Rows[j]["ProfileName"].ToString() == this.Session["ProfileName"].ToString())
                        {
                            lblRemoveMsg.Text = "Profile Name already exisits";
                            return;
                        }
                    }
                }
                
                // Save returns 0 on success; the cached profile list on the logged-in user is then
                // reloaded so it includes this profile.
                if (prof.Save(obj.UserInfo.OCProfileDBConString) == 0)
                {
                    SessionManager.GetLoggedinUser.ProfileList = SessionManager.GetLoggedinUser.GetProfileList();
                    if (IsMobileRequest || IsTabletRequest)
                    {
                        Session.Remove("ProfileName");
                        Server.Transfer("~/LBS/ProfileMainM.aspx");
                    }
                }
                else
                {
                    lblRemoveMsg.Text = MsgManager.GetMsgCodeValue("PR1");
                }
            }
        }
        catch (Exception ex) when (!(ex is ThreadAbortException))
        {
            ErrorLog.WriteLog("CreateProfile.aspx", "AddScrip", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    /// <summary>
    /// Builds the Desc value as ProfileId and ProfileName joined by "|". For id 12 and name "My
    /// List" it is "ProfileId=12|ProfileName=My+List". It then points each segment's lookup link at
    /// it, with ReqMktSeg 1, 2, 4, 3 and 6.
    /// </summary>
    public void ShowLinks()
    {
        try
        {
            string lk = "ProfileId=" + ProfileId + "|";

            lk = lk + "ProfileName=" + Server.UrlEncode(ProfileName);

            hlkAddEQ.NavigateUrl = "~/LBS/LookupM.aspx?ReqPageId=Profile&ReqMktSeg=1&Desc=" + lk;
            hlkAddFAO.NavigateUrl = "~/LBS/LookupM.aspx?ReqPageId=Profile&ReqMktSeg=2&Desc=" + lk;
            hlkAddCom.NavigateUrl = "~/LBS/LookupM.aspx?ReqPageId=Profile&ReqMktSeg=4&Desc=" + lk;
            hlkAddCurr.NavigateUrl = "~/LBS/LookupM.aspx?ReqPageId=Profile&ReqMktSeg=3&Desc=" + lk;
            hlkAddDebt.NavigateUrl = "~/LBS/LookupM.aspx?ReqPageId=Profile&ReqMktSeg=6&Desc=" + lk;
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("Profile.aspx", "ShowLinks", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    /// <summary>
    /// Removes the first dtProfile row whose SegId column equals strSegId and whose token column
    /// equals the strTokenId field. The outer loop runs Rows.Count - 1 times, so a table of one row
    /// is never searched; without a match the same scan simply repeats.
    /// </summary>
    public void RemoveScrip(String strToken, String strSegId)
    {
        try
        {
            for (int i = dtProfile.Rows.Count, j = 1; j < i; j++)
            {
                foreach (DataRow dr in dtProfile.Rows)
                {
                    if (dr[strSegmentId].ToString() == strSegId)
                    {
                        if (dr[scripTokenNo.ToString()].ToString() == strTokenId)
                        {
                            // The return comes right after the removal, so the foreach never
                            // continues over the changed row collection.
                            dtProfile.Rows.Remove(dr);
                            return;
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("Profile.aspx", "RemoveScrip", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    /// <summary>
    /// Turns every dtProfile row into a Scrip in row order, reading each field from its numbered
    /// column.
    /// </summary>
    public Collection<Scrip> ScripList()
    {
        Collection<Scrip> scripList = new Collection<Scrip>();
        Scrip scrip = null;
        try
        {
            for (int i = 0; i < dtProfile.Rows.Count; i++)
            {
                scrip = new Scrip();

                scrip.TokenNo = Convert.ToInt32(dtProfile.Rows[i][scripTokenNo.ToString()]);
                scrip.ExchangeName = dtProfile.Rows[i][colExchange.ToString()].ToString();

                scrip.MarketSegmentId = Convert.ToInt32(dtProfile.Rows[i][strSegmentId].ToString());
                scrip.MapMarketSegmentId = Convert.ToInt32(CommonMethods.ConvertToMappedSegmentId(dtProfile.Rows[i][strSegmentId].ToString()));
                scrip.InstrumentName = dtProfile.Rows[i][colInstrName.ToString()].ToString();
                scrip.Symbol = dtProfile.Rows[i][colSymbol.ToString()].ToString();
                scrip.Series = dtProfile.Rows[i][colSeries.ToString()].ToString();
                scrip.ExpiryDate = dtProfile.Rows[i][colExpiryDate.ToString()].ToString();
                scrip.StrikePrice = dtProfile.Rows[i][colStrikePrice.ToString()].ToString();
                scrip.OptionType = dtProfile.Rows[i][colOptType.ToString()].ToString();
                scrip.MarketLot = dtProfile.Rows[i][markLotCol.ToString()].ToString();
                scrip.PriceTick = dtProfile.Rows[i][colPriceTick.ToString()].ToString();
                scrip.DecimalLocator = dtProfile.Rows[i][colDecLocator.ToString()].ToString();
                // The description is formatted only after the other fields are filled in.
                scrip.SecurityDesc = CommonMethods.FormatScripDesc(scrip);
                // Replaces the exchange read from the column with the name derived from the
                // segment id.
                scrip.ExchangeName = CommonMethods.GetExchangeName(scrip.MarketSegmentId);
                scripList.Add(scrip);
            }
        }
        catch (Exception ex)
        {
            // Any row that fails conversion discards the whole list, so callers get null rather
            // than a partial list.
            scripList = null;
            ErrorLog.WriteLog("CreateProfile", "ScripList", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }

        return scripList;
    }
    /// <summary>
    /// Validate runs cvScripProfile_ServerValidate; ProfileUC.SaveProfile returns "0" on success,
    /// otherwise a message code shown in lblStatus.
    /// </summary>
    protected void btnSave_Click(object sender, EventArgs e)
    {
        try
        {
            cvScripProfile.Validate();

            string strStatus;

            if (cvScripProfile.IsValid)
            {
                strStatus = ProfileUC.SaveProfile();
                if (strStatus == "0")
                {
                    // On success the page moves to ProfileMain with loadMkt=1 and does not carry
                    // this page's form values over.
                    Server.Transfer("~/Trading/ProfileMain.aspx?loadMkt=1", false);
                }
                else
                {
                    lblStatus.Text = MsgManager.GetMsgCodeValue(strStatus);
                }
            }
            else
            {
                // On failed validation the grid is rebuilt with the same first-load steps as
                // Page_Load, because dtProfile is not kept across postbacks.
                ProfileUC.RegisterRowEvent();
                DataTable dtb = ProfileUC.CreateTable();
                ProfileUC.InitialiseProfilePage(dtb);

            }
        }
        catch (Exception ex) when (!(ex is ThreadAbortException))
        {
            ErrorLog.WriteLog("Profile.aspx", "SaveClick", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    protected void btnBack_Click(object sender, EventArgs e)
    {
        try
        {
            // Passes preserveForm true, so ProfileMain still sees this page's form values.
            Server.Transfer("~/Trading/ProfileMain.aspx", true);
        }
        catch (Exception ex) when (!(ex is ThreadAbortException))
        {
            ErrorLog.WriteLog("CreateProfile.aspx", "BackClick", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    /// <summary>
    /// ProfileUC.ValidateSubmit returns an empty string when the entries pass, otherwise the
    /// message to show.
    /// </summary>
    protected void cvScripProfile_ServerValidate(object source, ServerValidateEventArgs args)
    {
        try
        {
            string strValidationMessage = ProfileUC.ValidateSubmit();

            if (strValidationMessage.Length != 0)
            {
                cvScripProfile.ErrorMessage = strValidationMessage;
                vsProfile.DataBind();
                // The message goes to the summary vsProfile; the validator's own text is cleared
                // so it is not shown a second time.
                cvScripProfile.Text = "";
                args.IsValid = false;
                return;
            }

            args.IsValid = true;
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("CreateProfile", "cvScripProfile_ServerValidate", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
    /// <summary>
    /// Same target as btnBack_Click but with preserveForm false and no catch, so the transfer's
    /// thread abort propagates unchanged.
    /// </summary>
    protected void btnBack_Click1(object sender, EventArgs e)
    {
        Server.Transfer("~/Trading/ProfileMain.aspx", false);
    }
}
