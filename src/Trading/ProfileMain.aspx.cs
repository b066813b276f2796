/*
 * Profile selection page: on the first request it refreshes the logged-in user's profile list and
 * binds it to the dropdown. Its properties tell whether the New button posted and derive the id,
 * name and template from that.
 */
using System;
using FT.GenericBL;
using FT.TradingBL;

public partial class ProfileMain : BasePage
{
    /// <summary>
    /// True only when the posted form carries the New button's name, that is, when that button was
    /// clicked.
    /// </summary>
    private bool IsNew => Request.Form[btnNew.UniqueID] != null;

    /// <summary>
    /// An empty id is what ProfileUC.SetProfileDetails turns into "-1".
    /// </summary>
    public string ProfileId => IsNew ? "" : ddlProfile.SelectedValue;

    public string ProfileName => IsNew ? txtNewName.Text : ddlProfile.SelectedItem.Text;

    public string TempName => IsNew ? ddlProfile.SelectedItem.Text : "";

    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            if (!IsPostBack)
            {
                User objUser = SessionManager.GetLoggedinUser;
                objUser.ProfileList = objUser.GetProfileList();
                ddlProfile.DataSource = objUser.ProfileList;
                ddlProfile.DataBind();
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("ProfileMain.aspx", "PageLoad", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
}
