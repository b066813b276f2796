/*
 * End-to-end tests against a locally running site, sharing one cookie-aware HttpClient so the
 * session from the sign-in stub carries across requests. Desktop tests replay postbacks by copying
 * the previous page's hidden fields; mobile tests send a phone User-Agent and drive pages by query
 * string. They rely on fixed seed data, such as profiles 100 to 104.
 */
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

public class SiteTests
{
    readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri("http://127.0.0.1:8080/") };

    string SignIn(bool phone = false)
    {
        // xUnit creates a new instance per test, so the header is added once per client.
        if (phone)
            client.DefaultRequestHeaders.Add("User-Agent", "iPhone Mobile");
        return Get("stubs/Login.aspx?UserCode=U1");
    }

    string Get(string url) => client.GetStringAsync(url).Result;

    string Post(string url, string page, params string[] fields)
    {
        // Only hidden inputs whose attributes come in the order type, name, id, value are
        // collected, with HTML entities decoded; a repeated name makes ToDictionary throw.
        var form = Regex.Matches(page, "type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\"")
            .ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
        // fields are name/value pairs that override scraped values; an odd count throws
        // IndexOutOfRangeException.
        for (int i = 0; i < fields.Length; i += 2)
            form[fields[i]] = fields[i + 1];
        var response = client.PostAsync(url, new FormUrlEncodedContent(form)).Result;
        Assert.True(response.IsSuccessStatusCode);
        return response.Content.ReadAsStringAsync().Result;
    }

    /// <summary>
    /// Posts the Edit button for a profile id, using the hidden fields of the page sign-in returns.
    /// </summary>
    string Edit(string profileId) => Post("CreateProfile.aspx", SignIn(), "ddlProfile", profileId, "btnEdit", "Edit");

    [Fact]
    public void DesktopEditShowsTheProfile()
    {
        string page = Edit("101");
        Assert.Contains("<td>HDFCBANK</td>", page);
        Assert.Contains("value=\"Banks\"", page);
        Assert.Contains("name=\"hidMaxScrips\" value=\"4\"", page);
        Assert.DoesNotContain("Add Debt", page);
    }

    [Fact]
    public void DesktopNewFromTemplateIsSavedAndListed()
    {
        string page = Post("CreateProfile.aspx", SignIn(), "ddlProfile", "100", "txtNewName", "Tech", "btnNew", "New");
        Assert.Contains("<td>NIFTY</td>", page);
        // The save is expected to copy the template's scrips into the new profile.
        page = Post("CreateProfile.aspx", page, "btnSave", "Save");
        string id = Regex.Match(page, "value=\"(\\d+)\">Tech<").Groups[1].Value;
        Assert.Contains("<td>NIFTY</td>", Post("CreateProfile.aspx", page, "ddlProfile", id, "btnEdit", "Edit"));
    }

    [Fact]
    public void DesktopSaveShowsWhatWentWrong()
    {
        string page = Edit("101");
        // A blank name trims to empty, so validation fails and the grid must still show; "Metals"
        // is profile 102's name in the mobile tests, and saving under it is expected to fail.
        string empty = Post("CreateProfile.aspx", page, "ProfileUC$txtProfileName", " ", "btnSave", "Save");
        Assert.Contains("<li>Enter a profile name.</li>", empty);
        Assert.Contains("<td>HDFCBANK</td>", empty);
        Assert.Contains("lblStatus\">The profile could not be saved.", Post("CreateProfile.aspx", page, "ProfileUC$txtProfileName", "Metals", "btnSave", "Save"));
    }

    [Fact]
    public void DesktopBackReturnsToTheList()
    {
        Assert.Contains("id=\"ddlProfile\"", Post("CreateProfile.aspx", Edit("101"), "btnBack", "Back"));
    }

    [Fact]
    public void ErrorsAreLogged()
    {
        SignIn(true);
        Get("CreateProfile.aspx?Type=ADD&tkn=x&sId=1&PId=101&PName=Banks");
        // Walks from the test output folder up to src/App_Data; the stack-trace match needs
        // EXCEPTION_STACKTRACE_STATUS set to "true".
        string log = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "../../../../src/App_Data/Error.log"));
        Assert.Matches("AddScrip: System.FormatException.*\n  at ", log);
    }

    [Fact]
    public void MobileViewShowsMenuAndLinks()
    {
        SignIn(true);
        string page = Get("CreateProfile.aspx?PId=102&PName=Metals");
        Assert.Contains("PMUC1_lblPage\">Profile<", page);
        Assert.Contains("ReqMktSeg=6&amp;Desc=ProfileId=102|ProfileName=Metals", page);
        // Matches the URL profGrid_RowDataBound builds, with & escaped as &amp; in HTML.
        Assert.Contains("Type=Delete&amp;tkn=4&amp;sId=4&amp;PId=102&amp;PName=Metals", page);
        Assert.DoesNotContain("id=\"btnSave\"", page);
        page = Get("CreateProfile.aspx?PId=100&PName=Default");
        Assert.Contains("The default profile cannot be changed.", page);
        Assert.DoesNotContain("LookupM", page);
    }

    [Fact]
    public void MobileLookupLinksTheSegmentsScrips()
    {
        SignIn(true);
        string page = Get("LBS/LookupM.aspx?ReqPageId=Profile&ReqMktSeg=3&Desc=ProfileId=101|ProfileName=Banks");
        // GOLD belongs to segment 4, as the delete test shows, so a segment 3 lookup must not list
        // it.
        Assert.Contains("CreateProfile.aspx?Type=ADD&tkn=2&sId=3&PId=101&PName=Banks\">CDS EURINR 29DEC2026<", page);
        Assert.DoesNotContain("GOLD", page);
    }

    [Fact]
    public void MobileAddSavesTheScrip()
    {
        SignIn(true);
        Assert.Contains("Mode=N\">New profile", Get("CreateProfile.aspx?Type=ADD&tkn=3045&sId=1&PId=101&PName=Banks"));
        Assert.Contains("<td>SBIN</td>", Get("CreateProfile.aspx?PId=101&PName=Banks"));
    }

    [Fact]
    public void MobileNewProfileTakesTheKeptName()
    {
        SignIn(true);
        // A new profile has no grid yet; the valid name is kept in session by btnSaveProfile_Click
        // and used by the add with empty PId and PName.
        string page = Get("CreateProfile.aspx?Mode=N");
        Assert.DoesNotContain("profGrid", page);
        Assert.Contains("Enter a profile name.", Post("CreateProfile.aspx?Mode=N", page, "ProfileUC$txtProfileName", "", "ProfileUC$btnSaveProfile", "OK"));
        Post("CreateProfile.aspx?Mode=N", page, "ProfileUC$txtProfileName", "Mobile", "ProfileUC$btnSaveProfile", "OK");
        Assert.Contains("PName=Mobile\">Mobile<", Get("CreateProfile.aspx?Type=ADD&tkn=12&sId=6&PId=&PName="));
    }

    [Fact]
    public void MobileAddRefusesWhatTheRulesForbid()
    {
        SignIn(true);
        Assert.Contains("The scrip is already in the profile.", Get("CreateProfile.aspx?Type=ADD&tkn=1333&sId=1&PId=101&PName=Banks"));
        Assert.Contains("The most scrips a profile can hold: 4<", Get("CreateProfile.aspx?Type=ADD&tkn=4963&sId=1&PId=104&PName=Full"));
        string page = Get("CreateProfile.aspx?Mode=N");
        Post("CreateProfile.aspx?Mode=N", page, "ProfileUC$txtProfileName", "Default", "ProfileUC$btnSaveProfile", "OK");
        // "Default" is already profile 100's name, so the add must report a duplicate.
        Assert.Contains("Profile Name already exisits", Get("CreateProfile.aspx?Type=ADD&tkn=12&sId=6&PId=&PName="));
    }

    [Fact]
    public void MobileDeleteRemovesTheScrip()
    {
        SignIn(true);
        // Removing token 3 from profile 102 leaves SILVER and persists on reload; profile 103's
        // last scrip is refused.
        string page = Get("CreateProfile.aspx?Type=Delete&tkn=3&sId=4&PId=102&PName=Metals");
        Assert.Contains("<td>SILVER</td>", page);
        Assert.DoesNotContain("GOLD", Get("CreateProfile.aspx?PId=102&PName=Metals"));
        Assert.Contains("The last scrip of a profile cannot be removed.", Get("CreateProfile.aspx?Type=Delete&tkn=11&sId=6&PId=103&PName=Bonds"));
    }
}
