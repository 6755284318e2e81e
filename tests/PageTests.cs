/*
 * Runs each page job as a request through Harness.Page and reads the result from the rendered HTML
 * or back from the database. Post builds a postback query from a button event, a view status, a
 * live block and form fields, URL-encoding the event and each field value. Record supplies the
 * four key and data fields of the entry form. Value pulls an input's value by name and
 * HTML-decodes it, and ReadOnly looks for a readonly attribute on that input's tag. Most tests use
 * block B1; the rights test uses B2, and one request uses an unknown block.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace Tests
{
    /// <summary>The page's jobs through UID02210CUI, one request at a time as the host runs it.</summary>
    public class PageTests : Harness
    {
        /// <summary>A postback of the form: a button's ZZEventBtn, the view status and field=value pairs.</summary>
        private string Post(string button, string view, string block, params string[] fields)
        {
            // Each field splits at its first '=', so a value may itself contain '='.
            return Page("ZZLiveBlock=" + block + "&IsPostBack=1&ZZVIEW_STATUS_CODE=" + view + "&ZZEventBtn=" + HttpUtility.UrlEncode(button)
                + string.Concat(fields.Select(f => "&" + f.Split('=')[0] + "=" + HttpUtility.UrlEncode(f.Substring(f.IndexOf('=') + 1)))));
        }

        private static string[] Record(string logon, string uid, string code, string data = "")
        {
            // USRDF_DATA is always posted, as an empty value when no data is given.
            return new[] { "Txt_ZNUSRDFM_LOGON_ID=" + logon, "Txt_ZNUSRDFM_UID_CODE=" + uid, "Txt_ZNUSRDFM_USRDF_CODE=" + code, "Txt_ZNUSRDFM_USRDF_DATA=" + data };
        }

        private static string Value(string html, string name)
        {
            // [^>]*? keeps the match inside one tag; null comes back when no input of that name
            // carries a value attribute.
            Match m = Regex.Match(html, "name=\"" + name + "\"[^>]*?value=\"([^\"]*)\"");
            return m.Success ? HttpUtility.HtmlDecode(m.Groups[1].Value) : null;
        }

        private static bool ReadOnly(string html, string name)
        {
            // True only when readonly appears before the end of that input's tag.
            return Regex.IsMatch(html, "name=\"" + name + "\"[^>]*readonly");
        }

        [Fact]
        public void Open_shows_the_form_toolbar_and_lookup_and_refuses_an_unknown_block()
        {
            string html = Page("ZZLiveBlock=B1");
            Assert.Contains("Entry code *</label>", html);
            Assert.Contains("value=\"RETRIEVE:FIRST;VIEW\">First</button>", html);
            // A first load offers no save button.
            Assert.DoesNotContain("SAVE;VIEW", html);
            Assert.Contains("value=\"RETRIEVE:LOOKUP;VIEW\"", html);
            // An unknown live block shows the no-access message, even for a browse event.
            Assert.Contains("You have no access to this screen", Page("ZZLiveBlock=NONE&ZZEventBtn=RETRIEVE:FIRST;VIEW"));
        }

        [Fact]
        public void Browse_shows_the_records_in_turn_and_the_ends()
        {
            Assert.Equal("COLOR", Value(Post("RETRIEVE:FIRST;VIEW", "VIEW", "B1"), "Txt_ZNUSRDFM_USRDF_CODE"));
            Assert.Equal("FONT", Value(Post("RETRIEVE:NEXT;VIEW", "VIEW", "B1", Record("u1", "UID02210C", "COLOR")), "Txt_ZNUSRDFM_USRDF_CODE"));
            // PREV from PAGESIZE gives LANG even though the posted program code is UID03000B.
            Assert.Equal("LANG", Value(Post("RETRIEVE:PREV;VIEW", "VIEW", "B1", Record("u1", "UID03000B", "PAGESIZE")), "Txt_ZNUSRDFM_USRDF_CODE"));
            Assert.Equal("THEME", Value(Post("RETRIEVE:LAST;VIEW", "VIEW", "B1"), "Txt_ZNUSRDFM_USRDF_CODE"));
            // Browsing past either end shows a message instead of another record.
            Assert.Contains("no further entry", Post("RETRIEVE:NEXT;VIEW", "VIEW", "B1", Record("u1", "UID02210A", "THEME")));
            Assert.Contains("no earlier entry", Post("RETRIEVE:PREV;VIEW", "VIEW", "B1", Record("u1", "UID02210C", "COLOR")));
        }

        [Fact]
        public void Add_opens_the_fields_with_defaults_then_saves()
        {
            // DEFAULT;ADDNEW switches the status to ADDNEW, fills in the default stage and opens
            // the entry code for input.
            string html = Post("DEFAULT;ADDNEW", "VIEW", "B1", Record("u1", "UID02210C", "COLOR"));
            Assert.Equal("ADDNEW", Value(html, "ZZVIEW_STATUS_CODE"));
            Assert.Equal("NEW", Value(html, "Txt_ZNUSRDFM_STAGEU_STATUS"));
            Assert.False(ReadOnly(html, "Txt_ZNUSRDFM_USRDF_CODE"));
            Assert.Contains("value=\"SAVE;VIEW\"", html);
            // Saving from ADDNEW upper-cases the program code, returns to VIEW and shows the add
            // user as text.
            html = Post("SAVE;VIEW", "ADDNEW", "B1", Record("u1", "uid02210c", "ADDED", "new data"));
            Assert.Equal("VIEW", Value(html, "ZZVIEW_STATUS_CODE"));
            Assert.Equal("UID02210C", Value(html, "Txt_ZNUSRDFM_UID_CODE"));
            Assert.Matches("Txt_ZNUSRDFM_UZADD_USER\">u1<", html);
            Assert.Equal("new data", Rows("SELECT USRDF_DATA FROM ZNUSRDFM WHERE USRDF_CODE = 'ADDED'").Single()["USRDF_DATA"]);
        }

        [Fact]
        public void Add_with_empty_keys_keeps_the_input_and_ADDNEW()
        {
            string html = Post("SAVE;VIEW", "ADDNEW", "B1", Record("", "", "", "keep me"));
            // Each of the three blank keys gets its own message, while the typed data and the
            // ADDNEW status stay.
            Assert.Equal(3, Regex.Matches(html, "must be filled in").Count);
            Assert.Equal("keep me", Value(html, "Txt_ZNUSRDFM_USRDF_DATA"));
            Assert.Equal("ADDNEW", Value(html, "ZZVIEW_STATUS_CODE"));
        }

        [Fact]
        public void Edit_opens_the_non_key_fields_saves_with_change_stamps_and_cancels()
        {
            // RETRIEVE;UPDATE loads the stored data, Serif, and opens the data field while the
            // entry code stays read-only.
            string html = Post("RETRIEVE;UPDATE", "VIEW", "B1", Record("u1", "UID02210C", "FONT"));
            Assert.Equal("UPDATE", Value(html, "ZZVIEW_STATUS_CODE"));
            Assert.Equal("Serif", Value(html, "Txt_ZNUSRDFM_USRDF_DATA"));
            Assert.False(ReadOnly(html, "Txt_ZNUSRDFM_USRDF_DATA"));
            Assert.True(ReadOnly(html, "Txt_ZNUSRDFM_USRDF_CODE"));
            html = Post("SAVE;VIEW", "UPDATE", "B1", Record("u1", "UID02210C", "FONT", "Sans"));
            Assert.Equal("VIEW", Value(html, "ZZVIEW_STATUS_CODE"));
            Assert.Matches("Txt_ZNUSRDFM_UZCHG_USER\">u1<", html);
            Assert.Equal("Sans", Rows("SELECT USRDF_DATA FROM ZNUSRDFM WHERE USRDF_CODE = 'FONT'").Single()["USRDF_DATA"]);
            // Cancel from UPDATE returns to VIEW.
            Assert.Equal("VIEW", Value(Post("RETRIEVE:CANCEL;VIEW", "UPDATE", "B1", Record("u1", "UID02210C", "FONT", "x")), "ZZVIEW_STATUS_CODE"));
        }

        [Fact]
        public void Delete_removes_the_record_and_shows_the_next()
        {
            string html = Post("DELETE;VIEW", "VIEW", "B1", Record("u1", "UID02210C", "FONT"));
            // After the delete the form shows LANG, the entry after FONT.
            Assert.Equal("LANG", Value(html, "Txt_ZNUSRDFM_USRDF_CODE"));
            Assert.Empty(Rows("SELECT 1 FROM ZNUSRDFM WHERE USRDF_CODE = 'FONT'"));
        }

        [Fact]
        public void Deep_link_prefills_the_keys_on_the_first_load()
        {
            // The lnk_ parameters fill the key fields on a load that is not a postback, and the
            // RETRIEVE event then reads that row.
            string html = Page("ZZLiveBlock=B1&lnk_ZNUSRDFM_LOGON_ID=u1&lnk_ZNUSRDFM_UID_CODE=UID01000A&lnk_ZNUSRDFM_USRDF_CODE=LANG&ZZEventBtn=RETRIEVE%3bVIEW");
            Assert.Equal("en", Value(html, "Txt_ZNUSRDFM_USRDF_DATA"));
        }

        [Fact]
        public void Rights_show_security_captions_and_refuse_writes()
        {
            Assert.Contains("Security code 1", Page("ZZLiveBlock=B1"));
            // B1 shows the security captions and B2 does not.
            Assert.DoesNotContain("Security code 1", Page("ZZLiveBlock=B2"));
            Assert.Contains("You may not add entries", Post("SAVE;VIEW", "ADDNEW", "B2", Record("u2", "UID02210C", "NEW")));
            Assert.Contains("You may not change entries", Post("SAVE;VIEW", "UPDATE", "B2", Record("u2", "UID02210C", "COLOR")));
            Assert.Contains("You may not delete entries", Post("DELETE;VIEW", "VIEW", "B2", Record("u2", "UID02210C", "COLOR")));
            // After three refused writes, u2 still has exactly one row.
            Assert.Single(Rows("SELECT 1 FROM ZNUSRDFM WHERE LOGON_ID = 'u2'"));
        }

        [Fact]
        public void Custom_fields_take_their_type_place_and_dependency()
        {
            // Four custom fields of types D, L, N and T for this program.
            Exec("INSERT INTO ZZCDF VALUES ('UID02210C', 'BIRTH', 'D', 'Birthday', '', 10, 0, 'ADDNEW', 1, 102500),"
                + " ('UID02210C', 'FLAG', 'L', 'Flag', '', 1, 0, 'ADDNEW', 0, 109500), ('UID02210C', 'AMOUNT', 'N', 'Amount', '', 8, 2, 'ADDNEW', 1, 110000),"
                + " ('UID02210C', 'NOTE', 'T', 'Note', '', 30, 0, 'ADDNEW', 1, 111000)");
            // With NOTE depending on AMOUNT, NOTE is read-only until a value for AMOUNT is posted.
            Exec("INSERT INTO ZZDEPEND VALUES ('UID02210C', 'Txt_CDF_NOTE', 'Txt_CDF_AMOUNT')");
            string html = Post("DEFAULT;ADDNEW", "VIEW", "B1");
            // BIRTH renders as a date input placed between the logon field and the program code
            // field.
            Assert.Matches("LOGON_ID\".*type=\"date\" name=\"Txt_CDF_BIRTH\".*Txt_ZNUSRDFM_UID_CODE", html);
            Assert.Contains("type=\"checkbox\" name=\"Txt_CDF_FLAG\"", html);
            Assert.Contains("Flag *</label>", html);
            Assert.Contains("type=\"number\" name=\"Txt_CDF_AMOUNT\"", html);
            Assert.True(ReadOnly(html, "Txt_CDF_NOTE"));
            Assert.False(ReadOnly(Post("DEFAULT;ADDNEW", "VIEW", "B1", "Txt_CDF_AMOUNT=5"), "Txt_CDF_NOTE"));
        }

        [Fact]
        public void Another_event_reaches_OnUserDef_and_keeps_the_record()
        {
            // The event is not one of the page's own; the posted record comes back unchanged, with
            // an empty error list.
            string html = Post("PRINT:LABEL;VIEW", "VIEW", "B1", Record("u1", "UID02210C", "FONT", "Serif"));
            Assert.Equal("FONT", Value(html, "Txt_ZNUSRDFM_USRDF_CODE"));
            Assert.Equal("Serif", Value(html, "Txt_ZNUSRDFM_USRDF_DATA"));
            Assert.Contains("<ul class=\"errors\"></ul>", html);
        }
    }
}
