/*
 * Drives the page through Harness.Page and checks the rendered HTML for the result grid, its
 * paging, the quick-search box, the tab link that restores the last search, and the datalist for
 * the program code. Post adds the live block, the postback flag and the VIEW status to every
 * query. Picks counts grid rows by the pickup event text each row carries. Values stored with
 * SetSession stay in one session across all Page calls of a test, so a later request sees what an
 * earlier one saved.
 */
using System.Text.RegularExpressions;
using Ixlelin.Framework.Util;
using Xunit;

namespace Tests
{
    /// <summary>The grid, the search box, the tabs and the program-code list of the page.</summary>
    public class GridTests : Harness
    {
        /// <summary>
        /// Session key the page reads the logon from; setting it to u1 makes the grid list rows for
        /// u1.
        /// </summary>
        private const string XLOGON_ID = "ZZPanels:UID02210A:XLOGON_ID";

        private string Post(string query)
        {
            return Page("ZZLiveBlock=B1&IsPostBack=1&ZZVIEW_STATUS_CODE=VIEW&" + query);
        }

        private static int Picks(string html)
        {
            // Each occurrence of the pickup event text is one grid row, so the count is the number
            // of rows shown.
            return Regex.Matches(html, "RETRIEVE:PICKUP;VIEW;").Count;
        }

        [Fact]
        public void List_shows_the_published_logons_rows_a_page_at_a_time()
        {
            // Before any logon is in the session, the first load lists no rows.
            Assert.Equal(0, Picks(Page("ZZLiveBlock=B1")));
            SetSession(XLOGON_ID, "u1");
            // Twenty more rows, coded R00 to R19, are added for u1, which is more than one page
            // holds: page one shows 15 rows and page two the 10 after them.
            for (int i = 0; i < 20; i++) Exec("INSERT INTO ZNUSRDFM (LOGON_ID, UID_CODE, USRDF_CODE) VALUES ('u1', 'UID02210C', @p0)", "R" + i.ToString("00"));
            string html = Post("ZZEventBtn=RETRIEVE:FIRST%3bVIEW");
            Assert.Equal(15, Picks(html));
            Assert.Contains("<th>Entry code</th>", html);
            // The regex skips the first cell's content, then expects the logon, program code and
            // entry code cells of the COLOR row marked current.
            Assert.Matches("<tr class=\"current\"><td>[^\n]*?</td><td>u1</td><td>UID02210C</td><td>COLOR</td>", html);
            // The hidden page field carries the number of the next page to request.
            Assert.Contains("name=\"Wxf_PAGE\" value=\"2\"", html);
            Assert.Equal(10, Picks(Post("Wxf_PAGE=2")));
        }

        [Fact]
        public void Pickup_opens_the_rows_record()
        {
            // The pickup key is three Base64-encoded column=value pairs joined by bars, in the
            // order LOGON_ID, UID_CODE, USRDF_CODE.
            string pk = ZZGeneral.Base64Encoder("LOGON_ID=u1") + "|" + ZZGeneral.Base64Encoder("UID_CODE=UID01000A") + "|" + ZZGeneral.Base64Encoder("USRDF_CODE=LANG");
            // The whole event value is URL-encoded because it holds semicolons and bars, and may
            // hold Base64 characters such as plus, slash and equals.
            string html = Post("ZZEventBtn=" + System.Web.HttpUtility.UrlEncode("RETRIEVE:PICKUP;VIEW;" + pk));
            Assert.Contains("name=\"Txt_ZNUSRDFM_USRDF_DATA\" id=\"Txt_ZNUSRDFM_USRDF_DATA\" value=\"en\"", html);
        }

        [Fact]
        public void Search_shows_the_first_match_and_filters_the_grid()
        {
            SetSession(XLOGON_ID, "u1");
            // With no setting row, the quick field is a hidden input fixed to the any-column
            // marker.
            Assert.Contains("type=\"hidden\" name=\"Txt_Quick_Field\" value=\"ZZLOOKUP_ANY_COLUMN\"", Page("ZZLiveBlock=B1"));
            // %27 is an apostrophe and + is a space, so the search text is 's dark. Only THEME's
            // row matches, so it is both the record shown and the single grid row.
            string html = Post("ZZEventBtn=RETRIEVE:LOOKUP%3bVIEW&Txt_Quick_Search=%27s+dark&Txt_Quick_Field=ZZLOOKUP_ANY_COLUMN");
            Assert.Contains("value=\"THEME\"", html);
            Assert.Equal(1, Picks(html));
            // This ZZSETTING row, with an empty second column and the value NO, turns the quick
            // field into a select, and the search then runs on one column.
            Exec("INSERT INTO ZZSETTING VALUES ('ZZLOOKUP_ANY_COLUMN', '', 'NO')");
            // The letter o inside USRDF_CODE matches COLOR and FONT, so the form shows COLOR and
            // the grid has two rows.
            html = Post("ZZEventBtn=RETRIEVE:LOOKUP%3bVIEW&Txt_Quick_Search=o&Txt_Quick_Field=ZNUSRDFM.USRDF_CODE");
            Assert.Contains("<select name=\"Txt_Quick_Field\">", html);
            Assert.Contains("value=\"COLOR\"", html);
            Assert.Equal(2, Picks(html));
        }

        [Fact]
        public void ActiveTab_restores_the_last_search_and_stage()
        {
            SetSession(XLOGON_ID, "u1");
            string html = Post("ZZEventBtn=RETRIEVE:LOOKUP%3bVIEW&Txt_Quick_Search=rows&Txt_Quick_Field=ZZLOOKUP_ANY_COLUMN");
            // The tab link returns with the ACTIVETAB event: the ampersand is HTML-encoded, and
            // the colon and semicolon are URL-encoded.
            Assert.Contains("href=\"UID02210A.aspx?ZZLiveBlock=B1&amp;ZZEventBtn=RETRIEVE%3aACTIVETAB%3bVIEW\">Logon</a>", html);
            SetSession("ZZPanels:UID02210C:stage", "S2");
            // A plain load with ACTIVETAB, not a postback, restores the last search text and the
            // stage stored under this page's key, and the grid again shows its single match.
            html = Page("ZZLiveBlock=B1&ZZEventBtn=RETRIEVE:ACTIVETAB%3bVIEW");
            Assert.Contains("name=\"Txt_Quick_Search\" value=\"rows\"", html);
            Assert.Contains("name=\"ZZVIEW_STAGEU_CODE\" value=\"S2\"", html);
            Assert.Equal(1, Picks(html));
            // After a search posted with an empty field, the restored field is USRDF_CODE.
            Post("ZZEventBtn=RETRIEVE:LOOKUP%3bVIEW&Txt_Quick_Search=PAGE&Txt_Quick_Field=");
            Assert.Contains("name=\"Txt_Quick_Field\" value=\"USRDF_CODE\"", Page("ZZLiveBlock=B1&ZZEventBtn=RETRIEVE:ACTIVETAB%3bVIEW"));
        }

        [Fact]
        public void Program_code_box_offers_the_stored_codes()
        {
            string html = Page("ZZLiveBlock=B1");
            // The datalist options are the stored program codes, running from UID01000A to
            // UID02210C.
            Assert.Matches("list=\"Txt_ZNUSRDFM_UID_CODE_list\"><datalist id=\"Txt_ZNUSRDFM_UID_CODE_list\"><option value=\"UID01000A\">.*<option value=\"UID02210C\">", html);
            // &#39; is an HTML-encoded apostrophe, so leaving the box calls RefreshData with these
            // three string arguments.
            Assert.Contains("onblur=\"RefreshData(&#39;UGET0194A&#39;,&#39;XREF&#39;,&#39;Txt_ZNUSRDFM_UID_CODE&#39;);\"", html);
        }
    }
}
