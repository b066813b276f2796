/*
 * Data access for trading profiles stored in SQLite. A User, kept in session, loads its profile
 * list when constructed; a Profile loads its scrips by joining ProfileScrips to ScripMaster, and
 * Save rewrites the profile row and its whole scrip list in one transaction. Scrip.Read turns
 * reader rows into Scrip objects for both profile and lookup queries, using CommonMethods for the
 * description and exchange name. Connection strings and the scrip limit come from web.config.
 */
using System;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using Mono.Data.Sqlite;
using FT.GenericBL;

namespace FT.TradingBL
{
    public class ConfigManager
    {
        /// <summary>
        /// Convert.ToInt32 returns 0 when the key is missing and throws FormatException on
        /// non-numeric text.
        /// </summary>
        public static int SCRIPS_PERPROFILE_COUNT => Convert.ToInt32(ConfigurationManager.AppSettings["SCRIPS_PERPROFILE_COUNT"]);
    }

    public class SessionManager
    {
        /// <summary>
        /// Gives null when nothing is stored under the key, so a caller reading members of the
        /// result then throws NullReferenceException.
        /// </summary>
        public static User GetLoggedinUser => (User)HttpContext.Current.Session["LoggedinUser"];
    }

    public class UserInfo
    {
        /// <summary>
        /// Both connection strings are read when the object is created; a missing entry throws
        /// NullReferenceException there.
        /// </summary>
        public string OCProfileDBConString = ConfigurationManager.ConnectionStrings["OCProfileDBConString"].ConnectionString;
        public string OMConString = ConfigurationManager.ConnectionStrings["OMConString"].ConnectionString;
    }

    public class User
    {
        public string UserCode;
        /// <summary>
        /// Field initializers run before the constructor body, so this connection string is already
        /// set when GetProfileList runs.
        /// </summary>
        public UserInfo UserInfo = new UserInfo();
        public DataTable ProfileList;

        public User(string strUserCode)
        {
            UserCode = strUserCode;
            ProfileList = GetProfileList();
        }

        /// <summary>
        /// Builds a fresh table on each call, one row per profile owned by UserCode in ProfileId
        /// order; ProfileMain calls it again to refresh the cached list.
        /// </summary>
        public DataTable GetProfileList()
        {
            DataTable dt = new DataTable();
            SqliteDataAdapter da = new SqliteDataAdapter("SELECT ProfileId, ProfileName FROM Profiles WHERE UserCode = @UserCode ORDER BY ProfileId", UserInfo.OCProfileDBConString);
            da.SelectCommand.Parameters.AddWithValue("@UserCode", UserCode);
            da.Fill(dt);
            return dt;
        }
    }

    public class Scrip
    {
        public int TokenNo, MarketSegmentId, MapMarketSegmentId;
        public string ExchangeName, InstrumentName, Symbol, Series, ExpiryDate, StrikePrice, OptionType, MarketLot, PriceTick, DecimalLocator, SecurityDesc;

        /// <summary>
        /// A TokenNo of 0 in scrPara selects every scrip of the segment, any other value only that
        /// token; no rows come back as null, not as an empty collection.
        /// </summary>
        public static Collection<Scrip> GetLookupFromDb(string strConString, Scrip scrPara)
        {
            using (SqliteConnection con = new SqliteConnection(strConString))
            {
                con.Open();
                SqliteCommand cmd = new SqliteCommand("SELECT * FROM ScripMaster WHERE SegId = @SegId AND (@TokenNo = 0 OR TokenNo = @TokenNo) ORDER BY Symbol", con);
                cmd.Parameters.AddWithValue("@SegId", scrPara.MarketSegmentId);
                cmd.Parameters.AddWithValue("@TokenNo", scrPara.TokenNo);
                Collection<Scrip> scripList = Read(cmd);
                return scripList.Count == 0 ? null : scripList;
            }
        }

        /// <summary>
        /// Every query passed in must return ScripMaster's columns. SecurityDesc and ExchangeName
        /// are derived last, since FormatScripDesc reads the fields set before it.
        /// </summary>
        internal static Collection<Scrip> Read(SqliteCommand cmd)
        {
            Collection<Scrip> scripList = new Collection<Scrip>();
            using (SqliteDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    Scrip scrip = new Scrip();
                    scrip.TokenNo = Convert.ToInt32(dr["TokenNo"]);
                    scrip.MarketSegmentId = Convert.ToInt32(dr["SegId"]);
                    // ConvertToMappedSegmentId returns its input unchanged, so this always equals
                    // MarketSegmentId.
                    scrip.MapMarketSegmentId = Convert.ToInt32(CommonMethods.ConvertToMappedSegmentId(dr["SegId"].ToString()));
                    scrip.InstrumentName = dr["InstrumentName"].ToString();
                    scrip.Symbol = dr["Symbol"].ToString();
                    scrip.Series = dr["Series"].ToString();
                    scrip.ExpiryDate = dr["ExpiryDate"].ToString();
                    scrip.StrikePrice = dr["StrikePrice"].ToString();
                    scrip.OptionType = dr["OptionType"].ToString();
                    scrip.MarketLot = dr["MarketLot"].ToString();
                    scrip.PriceTick = dr["PriceTick"].ToString();
                    scrip.DecimalLocator = dr["DecimalLocator"].ToString();
                    scrip.SecurityDesc = CommonMethods.FormatScripDesc(scrip);
                    scrip.ExchangeName = CommonMethods.GetExchangeName(scrip.MarketSegmentId);
                    scripList.Add(scrip);
                }
            }
            return scripList;
        }
    }

    public class Profile
    {
        /// <summary>
        /// -1 marks a profile not yet in the database; Save inserts it and replaces this with the
        /// new row id.
        /// </summary>
        public int ProfileId = -1;
        public string ProfileName, UserCode;
        public Collection<Scrip> ScripList = new Collection<Scrip>();

        public Profile()
        {
        }

        /// <summary>
        /// Scrips come back in the order their ProfileScrips rows were inserted; an id with no
        /// rows, such as -1, gives an empty list, and non-numeric text throws FormatException.
        /// </summary>
        public Profile(string strConString, string strProfileId, string strProfileName, string strUserCode)
        {
            ProfileId = Convert.ToInt32(strProfileId);
            ProfileName = strProfileName;
            UserCode = strUserCode;
            using (SqliteConnection con = new SqliteConnection(strConString))
            {
                con.Open();
                SqliteCommand cmd = new SqliteCommand("SELECT m.* FROM ProfileScrips p JOIN ScripMaster m ON m.TokenNo = p.TokenNo AND m.SegId = p.SegId WHERE p.ProfileId = @ProfileId ORDER BY p.rowid", con);
                cmd.Parameters.AddWithValue("@ProfileId", ProfileId);
                ScripList = Scrip.Read(cmd);
            }
        }

        /// <summary>
        /// Returns 0 on success and 1 on any failure after logging it. Scrip rows are deleted and
        /// reinserted in ScripList order, so a reload keeps that order; an exception skips Commit,
        /// so none of the writes are committed.
        /// </summary>
        public int Save(string strConString)
        {
            try
            {
                using (SqliteConnection con = new SqliteConnection(strConString))
                {
                    con.Open();
                    SqliteTransaction tran = con.BeginTransaction();
                    // On update, "SELECT @ProfileId" echoes the existing id, so ExecuteScalar
                    // yields an id on both paths; the update changes only the name, never
                    // UserCode.
                    SqliteCommand cmd = new SqliteCommand(ProfileId == -1
                        ? "INSERT INTO Profiles (ProfileName, UserCode) VALUES (@ProfileName, @UserCode); SELECT last_insert_rowid()"
                        : "UPDATE Profiles SET ProfileName = @ProfileName WHERE ProfileId = @ProfileId; SELECT @ProfileId", con, tran);
                    cmd.Parameters.AddWithValue("@ProfileName", ProfileName);
                    cmd.Parameters.AddWithValue("@UserCode", UserCode);
                    cmd.Parameters.AddWithValue("@ProfileId", ProfileId);
                    ProfileId = Convert.ToInt32(cmd.ExecuteScalar());
                    // The new id must reach the parameter before the same command is reused for
                    // the delete and the inserts.
                    cmd.Parameters["@ProfileId"].Value = ProfileId;
                    cmd.CommandText = "DELETE FROM ProfileScrips WHERE ProfileId = @ProfileId";
                    cmd.ExecuteNonQuery();
                    cmd.CommandText = "INSERT INTO ProfileScrips (ProfileId, TokenNo, SegId) VALUES (@ProfileId, @TokenNo, @SegId)";
                    // Placeholder values only create the parameters; each loop pass overwrites
                    // them.
                    cmd.Parameters.AddWithValue("@TokenNo", 0);
                    cmd.Parameters.AddWithValue("@SegId", 0);
                    foreach (Scrip scrip in ScripList)
                    {
                        cmd.Parameters["@TokenNo"].Value = scrip.TokenNo;
                        cmd.Parameters["@SegId"].Value = scrip.MarketSegmentId;
                        cmd.ExecuteNonQuery();
                    }
                    tran.Commit();
                }
                return 0;
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Profile", "Save", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return 1;
            }
        }
    }

    public class CommonMethods
    {
        /// <summary>
        /// Indexed by segment id: 1 gives "NSE", 6 gives "WDM"; an id outside 0 to 6 throws
        /// IndexOutOfRangeException.
        /// </summary>
        private static readonly string[] strExchangeNames = { "", "NSE", "NFO", "CDS", "MCX", "", "WDM" };

        public static string ConvertToMappedSegmentId(string strSegmentId)
        {
            return strSegmentId;
        }

        public static string FormatScripDesc(Scrip scrip)
        {
            // Empty parts are dropped before joining: Symbol "EURINR", empty Series, ExpiryDate
            // "29DEC2026" and empty strike and option type give "EURINR 29DEC2026".
            return string.Join(" ", new string[] { scrip.Symbol, scrip.Series, scrip.ExpiryDate, scrip.StrikePrice, scrip.OptionType }.Where(s => s.Length != 0));
        }

        public static string GetExchangeName(int intSegmentId)
        {
            return strExchangeNames[intSegmentId];
        }
    }
}
