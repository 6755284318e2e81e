/*
 * Calls UID02210CM directly, on a model from Harness.Model that is bound to a writeable context
 * and a logon. Checks cover the returned entity's fields, its DATA_STATUS_CODE and its exceptions,
 * each given as Name:Logistic. Retrieve wraps an event code and any data pairs into an XEventArgs
 * and calls Retrieves, which covers browsing, lookup, tab restore, cancel and reading by key. The
 * other tests use Default, AddNew, Update, Delete, Search, UserDefine and the list overloads of
 * Verify and Default. Written rows are read back through the model's own context. Rows added with
 * Exec before Model is called change what that model sees.
 */
using System.Collections.Generic;
using System.Linq;
using Ixlelin.Framework.Business;
using Ixlelin.UserPanel;
using Xunit;

namespace Tests
{
    /// <summary>The jobs of UID02210CM on the sample data (u1's codes: COLOR, FONT, LANG, PAGESIZE, THEME).</summary>
    public class ModelTests : Harness
    {
        private static UID02210CE Retrieve(UID02210CM model, string code, UID02210CE entity = null, VContextsInit data = null)
        {
            // With no entity, a blank one is passed. The data pairs are copied into args.Data,
            // which is where the lookup terms and column list are carried.
            XEventArgs args = new XEventArgs { UDEF_CODE = code };
            if (data != null) foreach (var pair in data) args.Data[pair.Key] = pair.Value;
            return model.Retrieves(args, entity ?? new UID02210CE());
        }

        private static UID02210CE Entity(string logon, string uid, string code)
        {
            return new UID02210CE { LOGON_ID = logon, UID_CODE = uid, USRDF_CODE = code, USRDF_DATA = "d" };
        }

        private static string Logistic(UID02210CE entity)
        {
            // Joins each exception as Name:Logistic with commas: no exceptions give an empty
            // string, and two give, for example, USRDF_CODE:DataMiss,USRDF_CODE:DataMiss.
            return string.Join(",", entity.Exceptions.Select(e => e.Name + ":" + e.Logistic));
        }

        [Fact]
        public void Browse_follows_the_codes_and_reports_the_ends()
        {
            UID02210CM model = Model();
            // In ascending order, u1's codes run COLOR, FONT, LANG, PAGESIZE, THEME, so FIRST and
            // LAST are the two ends.
            Assert.Equal("COLOR", Retrieve(model, "FIRST").USRDF_CODE);
            Assert.Equal("THEME", Retrieve(model, "LAST").USRDF_CODE);
            Assert.Equal("FONT", Retrieve(model, "NEXT", new UID02210CE { USRDF_CODE = "COLOR" }).USRDF_CODE);
            // With P_DATA set to LANG, NEXT from COLOR returns PAGESIZE, the code after LANG, so
            // P_DATA rather than USRDF_CODE sets the starting point.
            Assert.Equal("PAGESIZE", Retrieve(model, "NEXT", new UID02210CE { USRDF_CODE = "COLOR", P_DATA = "LANG" }).USRDF_CODE);
            UID02210CE prev = Retrieve(model, "PREV", new UID02210CE { USRDF_CODE = "LANG" });
            Assert.Equal("FONT", prev.USRDF_CODE);
            Assert.Equal("Verified", prev.DATA_STATUS_CODE);
            // NEXT from the last code reports DataEOF on USRDF_CODE, and PREV from the first code
            // reports DataBOF.
            Assert.Equal("USRDF_CODE:DataEOF", Logistic(Retrieve(model, "NEXT", new UID02210CE { USRDF_CODE = "THEME" })));
            Assert.Equal("USRDF_CODE:DataBOF", Logistic(Retrieve(model, "PREV", new UID02210CE { USRDF_CODE = "COLOR" })));
        }

        [Fact]
        public void Browse_order_setting_NO_reverses_every_direction()
        {
            // Setting ZZOrderByAsc to NO for u1 flips every direction: FIRST gives THEME, and from
            // PAGESIZE, NEXT gives LANG and PREV gives THEME.
            Exec("INSERT INTO ZZSETTING VALUES ('ZZOrderByAsc', 'u1', 'NO')");
            UID02210CM model = Model();
            Assert.Equal("THEME", Retrieve(model, "FIRST").USRDF_CODE);
            Assert.Equal("COLOR", Retrieve(model, "LAST").USRDF_CODE);
            Assert.Equal("LANG", Retrieve(model, "NEXT", new UID02210CE { USRDF_CODE = "PAGESIZE" }).USRDF_CODE);
            Assert.Equal("THEME", Retrieve(model, "PREV", new UID02210CE { USRDF_CODE = "PAGESIZE" }).USRDF_CODE);
        }

        [Fact]
        public void Browse_of_a_logon_without_rows_is_blank()
        {
            // u3 gets access to the program but owns no rows, so both ends report DataBlank
            // instead of returning a row.
            Exec("INSERT INTO ZZDOCSAUTH VALUES ('u3', 'UID02210C', 'ACCESS')");
            UID02210CM model = Model("u3");
            Assert.Equal("USRDF_CODE:DataBlank", Logistic(Retrieve(model, "FIRST")));
            Assert.Equal("USRDF_CODE:DataBlank", Logistic(Retrieve(model, "LAST")));
        }

        [Fact]
        public void Lookup_matches_part_of_one_column_or_of_any_listed_column()
        {
            UID02210CM model = Model();
            // On one column, agesi appears only inside PAGESIZE.
            var one = new VContextsInit { { "LOOKUP_DATA", "agesi" }, { "LOOKUP_COLUMN_NAME", "USRDF_CODE" } };
            Assert.Equal("PAGESIZE", Retrieve(model, "LOOKUP", null, one).USRDF_CODE);
            // The any-column list starts with a semicolon and names each searched column with its
            // table prefix.
            string any = ";ZNUSRDFM.LOGON_ID;ZNUSRDFM.UID_CODE;ZNUSRDFM.USRDF_CODE;ZNUSRDFM.USRDF_DATA;ZNUSRDFM.STAGEU_STATUS;ZNUSRDFM.USRDF_NAME01";
            // A search text that contains an apostrophe still finds THEME's row.
            Assert.Equal("THEME", Retrieve(model, "LOOKUP", null, new VContextsInit { { "LOOKUP_DATA", "'s dark" }, { "LOOKUP_COLUMN_NAME", any } }).USRDF_CODE);
            // The text rows a matches PAGESIZE, through a column other than its code.
            Assert.Equal("PAGESIZE", Retrieve(model, "LOOKUP", null, new VContextsInit { { "LOOKUP_DATA", "rows a" }, { "LOOKUP_COLUMN_NAME", any } }).USRDF_CODE);
            // When nothing matches, the entity is Unproven with no exceptions, unlike browsing
            // past an end.
            UID02210CE none = Retrieve(model, "LOOKUP", null, new VContextsInit { { "LOOKUP_DATA", "zzz" }, { "LOOKUP_COLUMN_NAME", any } });
            Assert.Equal("Unproven", none.DATA_STATUS_CODE);
            Assert.Empty(none.Exceptions);
        }

        [Fact]
        public void ActiveTab_cancel_and_the_default_retrieve_by_key()
        {
            UID02210CM model = Model();
            // ACTIVETAB with program code UID03000B returns PAGESIZE, the row stored under that
            // program.
            Assert.Equal("PAGESIZE", Retrieve(model, "ACTIVETAB", new UID02210CE { UID_CODE = "UID03000B" }).USRDF_CODE);
            // An empty event code reads the row by its three key columns and fills in the data and
            // the add date.
            UID02210CE byKey = Retrieve(model, "", Entity("u1", "UID01000A", "LANG"));
            Assert.Equal("en", byKey.USRDF_DATA);
            Assert.Equal("2026/01/06 10:00:00", byKey.UZADD_DATE);
            Assert.Equal("Verified", byKey.DATA_STATUS_CODE);
            // CANCEL with a logon that owns no rows still returns Verified and no exceptions.
            UID02210CE cancel = Retrieve(model, "CANCEL", new UID02210CE { LOGON_ID = "nobody" });
            Assert.Equal("Verified", cancel.DATA_STATUS_CODE);
            Assert.Empty(cancel.Exceptions);
        }

        [Fact]
        public void Browse_returns_only_own_rows_within_the_data_right()
        {
            // AAA sorts before COLOR but carries a right of 90, and u1 still gets COLOR from FIRST
            // and Unproven when reading AAA by its full key.
            Exec("INSERT INTO ZNUSRDFM (LOGON_ID, UID_CODE, USRDF_CODE, ZSECURITY_RIGHT) VALUES ('u1', 'UID02210C', 'AAA', 90)");
            UID02210CM model = Model();
            Assert.Equal("COLOR", Retrieve(model, "FIRST").USRDF_CODE);
            Assert.Equal("Unproven", Retrieve(model, "", Entity("u1", "UID02210C", "AAA")).DATA_STATUS_CODE);
            // A row of another logon is Unproven for u1, even when read by its full key.
            UID02210CE other = Retrieve(model, "", Entity("u2", "UID02210C", "COLOR"));
            Assert.Equal("Unproven", other.DATA_STATUS_CODE);
            // u2 reaches only its own row, so LAST gives COLOR.
            Assert.Equal("COLOR", Retrieve(Model("u2"), "LAST").USRDF_CODE);
            // An empty logon has no access to the program, and the refusal is reported under the
            // program code.
            Assert.Equal("UID02210C:NotAccessRight", Logistic(Retrieve(Model(""), "FIRST")));
        }

        [Fact]
        public void Default_takes_the_configured_values()
        {
            // Default sets STAGEU_STATUS to NEW and ACTIVE_BIT to true, and keeps a USRDF_DATA
            // that was already set.
            UID02210CE entity = Model().Default(new UID02210CE { USRDF_DATA = "kept" });
            Assert.Equal("NEW", entity.STAGEU_STATUS);
            Assert.True(entity.ACTIVE_BIT);
            Assert.Equal("kept", entity.USRDF_DATA);
        }

        [Fact]
        public void AddNew_saves_the_row_with_add_stamps_and_the_data_right()
        {
            UID02210CM model = Model();
            // The logon is padded with spaces and the program code is lower case; the saved row
            // holds u1 and UID02210C.
            UID02210CE entity = model.AddNew(Entity(" u1 ", "uid02210c", "NEWCODE"));
            Assert.Empty(entity.Exceptions);
            Assert.Equal("u1", entity.UZADD_USER);
            Assert.NotEqual("", entity.UZADD_DATE);
            // The entity gets S1 as USECURITY_CODE1, and the row stores S1, a ZSECURITY_RIGHT of
            // 50, and an empty ZCHG_DATE.
            Assert.Equal("S1", entity.USECURITY_CODE1);
            // Read through model.Trans, so the check sees what that context wrote.
            var row = model.Trans.Rows("SELECT * FROM ZNUSRDFM WHERE USRDF_CODE = 'NEWCODE'").Single();
            Assert.Equal("UID02210C", row["UID_CODE"]);
            Assert.Equal("u1", row["ZADD_USER"]);
            Assert.Equal("50", row["ZSECURITY_RIGHT"]);
            Assert.Equal("S1", row["ZSECURITY_CODE1"]);
            Assert.Equal("", row["ZCHG_DATE"]);
        }

        [Fact]
        public void AddNew_refusals()
        {
            UID02210CM model = Model();
            // Blank and whitespace-only keys each give DataMiss, listed in key-column order.
            Assert.Equal("LOGON_ID:DataMiss,UID_CODE:DataMiss,USRDF_CODE:DataMiss", Logistic(model.AddNew(Entity(" ", "", ""))));
            // An unknown program code is refused with DataNotFd.
            Assert.Equal("UID_CODE:DataNotFd", Logistic(model.AddNew(Entity("u1", "NOPROG", "X"))));
            // u1 may not add a row for u2, so the refusal is on LOGON_ID; for u2 itself, the add
            // right on the program is missing and the refusal names the program.
            Assert.Equal("LOGON_ID:NotAddnewRight", Logistic(model.AddNew(Entity("u2", "UID02210C", "X"))));
            // A key that already exists gives DataExist on the entry code.
            Assert.Equal("USRDF_CODE:DataExist", Logistic(model.AddNew(Entity("u1", "UID02210C", "COLOR"))));
            Assert.Equal("UID02210C:NotAddnewRight", Logistic(Model("u2").AddNew(Entity("u2", "UID02210C", "X"))));
            // None of the refused adds wrote a row coded X.
            Assert.Empty(model.Trans.Rows("SELECT 1 FROM ZNUSRDFM WHERE USRDF_CODE = 'X'"));
        }

        [Fact]
        public void Update_saves_with_change_stamps_and_keeps_the_add_stamps()
        {
            UID02210CM model = Model();
            UID02210CE entity = Entity("u1", "UID02210C", "FONT");
            entity.USRDF_DATA = "Sans";
            entity = model.Update(entity);
            Assert.Empty(entity.Exceptions);
            // The add date keeps its stored value and UZCHG_USER becomes u1.
            Assert.Equal("2026/01/05 09:01:00", entity.UZADD_DATE);
            Assert.Equal("u1", entity.UZCHG_USER);
            var row = model.Trans.Rows("SELECT * FROM ZNUSRDFM WHERE USRDF_CODE = 'FONT'").Single();
            Assert.Equal("Sans", row["USRDF_DATA"]);
            // The entity shows the add date with slashes, while the table keeps it with dashes.
            Assert.Equal("2026-01-05 09:01:00", row["ZADD_DATE"]);
            Assert.NotEqual("", row["ZCHG_DATE"]);
        }

        [Fact]
        public void Update_refusals_and_rows_above_the_data_right()
        {
            Exec("INSERT INTO ZNUSRDFM (LOGON_ID, UID_CODE, USRDF_CODE, USRDF_DATA, ZSECURITY_RIGHT) VALUES ('u1', 'UID02210C', 'AAA', 'secret', 90)");
            UID02210CM model = Model();
            // The row with right 90 counts as not found for an update, and its stored data stays
            // secret.
            Assert.Equal("USRDF_CODE:DataNotFd", Logistic(model.Update(Entity("u1", "UID02210C", "AAA"))));
            Assert.Equal("secret", model.Trans.Rows("SELECT USRDF_DATA FROM ZNUSRDFM WHERE USRDF_CODE = 'AAA'").Single()["USRDF_DATA"]);
            Assert.Equal("USRDF_CODE:DataNotFd", Logistic(model.Update(Entity("u1", "UID02210C", "MISSING"))));
            // An empty entry code yields DataMiss twice, both on USRDF_CODE.
            Assert.Equal("USRDF_CODE:DataMiss,USRDF_CODE:DataMiss", Logistic(model.Update(Entity("u1", "UID02210C", ""))));
            Assert.Equal("UID02210C:NotUpdateRight", Logistic(Model("u2").Update(Entity("u2", "UID02210C", "COLOR"))));
        }

        [Fact]
        public void Delete_removes_the_row_or_refuses()
        {
            UID02210CM model = Model();
            Assert.Empty(model.Delete(Entity("u1", "UID02210C", "FONT")).Exceptions);
            Assert.Empty(model.Trans.Rows("SELECT 1 FROM ZNUSRDFM WHERE USRDF_CODE = 'FONT'"));
            // An empty program code is reported on UID_CODE only, although the entry code is empty
            // too.
            Assert.Equal("UID_CODE:DataMiss", Logistic(model.Delete(Entity("u1", "", ""))));
            // Deleting the same row a second time finds nothing.
            Assert.Equal("USRDF_CODE:DataNotFd", Logistic(model.Delete(Entity("u1", "UID02210C", "FONT"))));
            Assert.Equal("UID02210C:NotDeleteRight", Logistic(Model("u2").Delete(Entity("u2", "UID02210C", "COLOR"))));
        }

        [Fact]
        public void Search_lists_the_query_rows_with_their_keys_and_filters()
        {
            UID02210CM model = Model();
            UID02210CE result = model.Search(new XEventArgs { Top = 10 }, new UID02210CE());
            // Top 10 returns six rows here, and the columns come back in this order.
            Assert.Equal(6, result.Wxf.Rows.Count);
            Assert.Equal(new[] { "LOGON_ID", "UID_CODE", "USRDF_CODE", "USRDF_DATA", "STAGEU_STATUS", "USRDF_NAME01" }, result.Wxf.Columns.Select(c => c.Name));
            // Each row carries PK_DATA, equal to the key string an entity with the same three keys
            // builds.
            Assert.Equal(Entity("u1", "UID02210C", "COLOR").PK_DATA, result.Wxf.Rows[0]["PK_DATA"]);
            XEventArgs filter = new XEventArgs { Top = 10 };
            // Filters come as numbered T and V pairs from 1, a column name with or without its
            // table prefix and a value. Here the letter o in USRDF_CODE and the logon u1 leave
            // COLOR and FONT.
            filter.Data["T1"] = "USRDF_CODE";
            filter.Data["V1"] = "o";
            filter.Data["T2"] = "ZNUSRDFM.LOGON_ID";
            filter.Data["V2"] = "u1";
            Assert.Equal(new[] { "COLOR", "FONT" }, model.Search(filter, new UID02210CE()).Wxf.Rows.Select(r => r["USRDF_CODE"]));
            // u3, with no access right to the program, is refused with NotAccessRight.
            Assert.Equal("UID02210C:NotAccessRight", Logistic(Model("u3").Search(new XEventArgs(), new UID02210CE())));
        }

        [Fact]
        public void Search_returns_one_row_more_than_Top()
        {
            // Twenty more rows, for u3, make the table bigger than either Top value used below.
            for (int i = 0; i < 20; i++) Exec("INSERT INTO ZNUSRDFM (LOGON_ID, UID_CODE, USRDF_CODE) VALUES ('u3', 'UID02210C', @p0)", "C" + i);
            UID02210CM model = Model();
            // Search returns Top plus one rows: 10 gives 11 and 15 gives 16.
            Assert.Equal(11, model.Search(new XEventArgs { Top = 10 }, new UID02210CE()).Wxf.Rows.Count);
            Assert.Equal(16, model.Search(new XEventArgs { Top = 15 }, new UID02210CE()).Wxf.Rows.Count);
        }

        [Fact]
        public void UserDefine_and_the_list_overloads()
        {
            UID02210CM model = Model();
            UID02210CE entity = Entity("u1", "UID02210C", "COLOR");
            // UserDefine returns the same instance it was given.
            Assert.Same(entity, model.UserDefine(new XEventArgs(), entity));
            // The list Verify checks each entity on its own: the first gets an upper-cased program
            // code and the second gets DataNotFd.
            List<UID02210CE> verified = model.Verify(new List<UID02210CE> { Entity("u1", "uid02210c", "A"), Entity("u1", "NOPROG", "B") });
            Assert.Equal("UID02210C", verified[0].UID_CODE);
            Assert.Equal("UID_CODE:DataNotFd", Logistic(verified[1]));
            Assert.All(model.Default(new List<UID02210CE> { new UID02210CE(), new UID02210CE() }), e => Assert.Equal("NEW", e.STAGEU_STATUS));
        }
    }

    /// <summary>
    /// String pairs for Retrieve's data argument, written with collection-initializer syntax.
    /// </summary>
    public class VContextsInit : Dictionary<string, string> { }
}
