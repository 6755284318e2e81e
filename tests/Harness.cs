/*
 * Gives each test instance a fresh SQLite database and session, and runs page requests in-process
 * the way the host does. The schema script runs only once, into a template file. The constructor
 * copies that template into a new temporary directory and points DataDirectory there, so Exec,
 * Rows, Model and Page all work on that copy. Page builds an HttpContext over the test's session
 * collection, puts back the App.config configuration system, then calls OnInit, Process and Render
 * in that order. Parallel runs are off because DataDirectory, HttpContext.Current and the
 * configuration field are shared by the whole process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.SessionState;
using Dot.StreamObject;
using Ixlelin.UserPanel;
using Mono.Data.Sqlite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Each test gets its own database made from web/App_Data/schema.sql, as DataDirectory.</summary>
    public class Harness : IDisposable
    {
        /// <summary>
        /// Built by a static initializer, so the schema script runs once per process and each test
        /// only copies the file.
        /// </summary>
        private static readonly string Template = MakeTemplate();
        // Mono's System.Web swaps in its web.config reader once it starts; the tests keep App.config's.
        private static readonly System.Reflection.FieldInfo ConfigSystem = typeof(System.Configuration.ConfigurationManager)
            .GetField("configSystem", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
        /// <summary>
        /// Captured only when App.config settings were loaded (Count &gt; 0); otherwise null is
        /// kept, and Page writes that null back.
        /// </summary>
        private static readonly object AppConfig = System.Configuration.ConfigurationManager.AppSettings.Count > 0 ? ConfigSystem.GetValue(null) : null;
        /// <summary>
        /// A GUID makes the directory unique, and xUnit creates a new instance for every test, so
        /// no two tests share a database.
        /// </summary>
        private readonly string _Dir = Path.Combine(Path.GetTempPath(), "uid02210c-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Writeable contexts opened by Model, kept here so Dispose can close them before the
        /// directory is deleted.
        /// </summary>
        private readonly List<StreamContext> _Contexts = new List<StreamContext>();
        /// <summary>
        /// One collection per test, handed to every Page call, so session values carry from one
        /// request to the next.
        /// </summary>
        private readonly SessionStateItemCollection _Session = new SessionStateItemCollection();

        public Harness()
        {
            Directory.CreateDirectory(_Dir);
            File.Copy(Template, Path.Combine(_Dir, "app.db"));
            AppDomain.CurrentDomain.SetData("DataDirectory", _Dir);
            // Clears any request context a previous test left on the thread.
            HttpContext.Current = null;
        }

        private static string MakeTemplate()
        {
            // Walks up from the output directory until a folder contains web/App_Data/schema.sql.
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "web/App_Data/schema.sql"))) dir = Path.GetDirectoryName(dir);
            string file = Path.Combine(Path.GetTempPath(), "uid02210c-template-" + Guid.NewGuid().ToString("N") + ".db");
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + file)) {
                connection.Open();
                using (SqliteCommand command = connection.CreateCommand()) {
                    // The whole script is sent as one command text.
                    command.CommandText = File.ReadAllText(Path.Combine(dir, "web/App_Data/schema.sql"));
                    command.ExecuteNonQuery();
                }
            }
            return file;
        }

        public void Dispose()
        {
            // Contexts close before the delete so no open connection holds the database file.
            _Contexts.ForEach(c => c.Close());
            HttpContext.Current = null;
            Directory.Delete(_Dir, true);
        }

        /// <summary>Runs SQL on the test database, committed.</summary>
        public void Exec(string sql, params object[] values)
        {
            // Opens a new connection on each call, so every statement is committed on its own and
            // later connections see it.
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + Path.Combine(_Dir, "app.db"))) {
                connection.Open();
                using (SqliteCommand command = connection.CreateCommand()) {
                    command.CommandText = sql;
                    // Values bind in order as @p0, @p1 and so on.
                    for (int i = 0; i < values.Length; i++) command.Parameters.AddWithValue("@p" + i, values[i]);
                    command.ExecuteNonQuery();
                }
            }
        }

        public List<VContexts> Rows(string sql, params object[] values)
        {
            StreamContext trans = new StreamContext("app");
            // The context is closed in finally, even when the query throws.
            try { return trans.Rows(sql, values); } finally { trans.Close(); }
        }

        /// <summary>The model on a writeable StreamContext, for a logon, initialized.</summary>
        public UID02210CM Model(string logon = "u1")
        {
            // Left open because the returned model keeps using it; Dispose closes it.
            StreamContext trans = new StreamContext("app") { Writeable = true };
            _Contexts.Add(trans);
            UID02210CM model = new UID02210CM { Trans = trans, ZZLOGON_ID = logon, ZZLiveBlock = "B1" };
            model.Initialize();
            return model;
        }

        /// <summary>One request to the page as the host runs it (OnInit, Process, Render), within this test's session.</summary>
        public string Page(string query, string page = "UID02210C.aspx")
        {
            // The query string goes into the request. The response writes to a throwaway writer,
            // because Render's output is captured separately below.
            HttpContext context = new HttpContext(new HttpRequest(page, "http://127.0.0.1/" + page, query), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("s1", _Session,
                new HttpStaticObjectsCollection(), 20, false, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            HttpContext.Current = context;
            // Set again before every request, because an earlier request may have left the
            // web.config reader in place.
            ConfigSystem.SetValue(null, AppConfig);
            UID02210CUI ui = new UID02210CUI();
            ui.OnInit(context);
            ui.Process();
            StringWriter html = new StringWriter();
            ui.Render(new System.Web.UI.HtmlTextWriter(html));
            return html.ToString();
        }

        /// <summary>
        /// Writes into the shared collection, so the next Page call sees the value.
        /// </summary>
        public void SetSession(string key, object value) { _Session[key] = value; }
    }
}
