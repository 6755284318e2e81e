// Stand-in for the Ixlelin.Framework, .Util and .Business assemblies, which can't be had: the
// helpers that read the framework tables (ZZ*) through Dot.StreamObject.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Text;
using System.Web;
using Dot.StreamObject;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.UI;
using Ixlelin.Framework.Util;

namespace Ixlelin.Framework.Business
{
    public class BLogic
    {
        public StreamContext Trans { get; set; }
        public string ZZLiveBlock { get; set; } = "";
        public string ZZLOGON_ID { get; set; } = "";
    }

    public class XEventArgs
    {
        public int Top { get; set; }
        public VContexts Data { get; set; } = new VContexts();
        public string UDEF_CODE { get; set; } = "";
        public string Events { get; set; } = "";
        public string STATUS_CODE { get; set; } = "";
        public string Sender { get; set; } = "";
    }
}

namespace Ixlelin.Framework.Util
{
    public class XConvert : BLogic
    {
        private static readonly string[] TRUE_TEXTS = { "true", "1", "yes", "y", "on" };

        public string ToString(object value)
        {
            return value == null ? "" : Convert.ToString(value);
        }

        public bool ToBoolean(string text)
        {
            return TRUE_TEXTS.Contains((text ?? "").Trim().ToLowerInvariant());
        }

        public string ToDateTimeString(DateTime value)
        {
            return value == DateTime.MinValue ? "" : value.ToString("yyyy/MM/dd HH:mm:ss");
        }
    }

    public static class ZZGeneral
    {
        public static string Base64Encoder(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        /// <summary>The current request's value of a form or query field, or "".</summary>
        public static string XRequest(string name)
        {
            HttpContext context = HttpContext.Current;
            if (context == null) return "";
            return context.Request.Form[name] ?? context.Request.QueryString[name] ?? "";
        }

        public static string DbName()
        {
            return ConfigurationManager.AppSettings["DbName"] ?? "";
        }
    }

    /// <summary>Splits "b64(A=1)|b64(B=2)" into named values.</summary>
    public class Spliter
    {
        private readonly string _Text;
        private readonly VContexts _Values = new VContexts();

        public Spliter(string text)
        {
            _Text = text ?? "";
        }

        public char Separator { get; set; } = '|';
        public char Separatorb { get; set; } = '=';
        public bool DecodeBase64 { get; set; }

        public void Split()
        {
            foreach (string part in _Text.Split(Separator)) {
                string pair = part;
                if (DecodeBase64) {
                    try { pair = Encoding.UTF8.GetString(Convert.FromBase64String(part)); } catch (FormatException) { continue; }
                }
                int at = pair.IndexOf(Separatorb);
                if (at > 0) _Values[pair.Substring(0, at)] = pair.Substring(at + 1);
            }
        }

        public string this[string name]
        {
            get { return _Values[name]; }
        }
    }
}

namespace Ixlelin.Framework
{
    public class ZZDefault : BLogic
    {
        public string UID_CODE { get; set; } = "";

        /// <summary>The ZZDEFAULT value of the column for UID_CODE, else the value given.</summary>
        public string getDefault(string column, string value)
        {
            List<VContexts> rows = Trans.Rows("SELECT DEFAULT_DATA FROM ZZDEFAULT WHERE UID_CODE = @p0 AND COLUMN_NAME = @p1", UID_CODE, column);
            return rows.Count > 0 ? rows[0]["DEFAULT_DATA"] : value;
        }

        public bool getDefault(string column, bool value)
        {
            return new XConvert().ToBoolean(getDefault(column, value.ToString()));
        }
    }

    public class ZZSetting : BLogic
    {
        /// <summary>The logon's setting, else the one for every logon (empty LOGON_ID), else the default.</summary>
        public bool getBoolean(string code, string value)
        {
            List<VContexts> rows = Trans.Rows("SELECT SETTING_DATA FROM ZZSETTING WHERE SETTING_CODE = @p0 AND LOGON_ID IN (@p1, '') ORDER BY LOGON_ID DESC",
                code, ZZLOGON_ID ?? "");
            return new XConvert().ToBoolean(rows.Count > 0 ? rows[0]["SETTING_DATA"] : value);
        }
    }

    public class ZZDocsPermission : BLogic
    {
        public bool AccessRight(string uid, string logon, string right)
        {
            return Trans.Rows("SELECT 1 FROM ZZDOCSAUTH WHERE LOGON_ID = @p0 AND UID_CODE = @p1 AND RIGHT_CODE = @p2", logon ?? "", uid, right).Count > 0;
        }
    }

    /// <summary>
    /// Stand-in for data-level security: a ZZDATAAUTH row of (logon, table) grants its security
    /// codes, and hides the rows whose ZSECURITY_RIGHT is above its SECURITY_RIGHT.
    /// </summary>
    public class ZZDataPermission : BLogic
    {
        public string TABLE_NAME { get; set; } = "";
        public VContexts ACCESS_AUTH { get; private set; } = new VContexts();

        public void DataAccessRight()
        {
            ACCESS_AUTH = Right() ?? new VContexts();
        }

        public void AccessCondition(Condition condition) { Limit(condition); }
        public void UpdateCondition(Condition condition) { Limit(condition); }
        public void DeleteCondition(Condition condition) { Limit(condition); }

        private VContexts Right()
        {
            return Trans.Rows("SELECT * FROM ZZDATAAUTH WHERE LOGON_ID = @p0 AND TABLE_NAME = @p1", ZZLOGON_ID ?? "", TABLE_NAME).FirstOrDefault();
        }

        private void Limit(Condition condition)
        {
            VContexts right = Right();
            if (right != null) condition.LessThan("ZSECURITY_RIGHT", right.getInteger("SECURITY_RIGHT") + 1);
        }
    }

    public class ZZCOLUMN : BLogic
    {
        private readonly Dictionary<string, List<string>> _Keys = new Dictionary<string, List<string>>();

        public bool PK_COLUMN_BIT { get; private set; }

        public void getDefault(string table, string column)
        {
            if (!_Keys.ContainsKey(table)) _Keys[table] = Trans.KeyColumns(table);
            PK_COLUMN_BIT = _Keys[table].Contains(column);
        }
    }

    public class ZZHDKeyLib : BLogic
    {
    }

    public class ZZSQLStatement : BLogic
    {
        public string UID_CODE { get; set; } = "";
        public int Restrict { get; set; }
        public ZZQLite oZZQLite { get; private set; }

        /// <summary>Makes oZZQLite from the ZZUSQL row of the code.</summary>
        public void Process(string code)
        {
            VContexts row = Trans.Rows("SELECT * FROM ZZUSQL WHERE USQL_CODE = @p0", code).FirstOrDefault() ?? new VContexts();
            oZZQLite = new ZZQLite(Trans, row["TABLE_NAME"], row["ORDER_LIST"], Restrict);
            foreach (string column in row["COLUMN_LIST"].Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)) {
                string[] parts = column.Trim().Split('.');
                oZZQLite.AttributeMappings.Add(new AttributeMapping {
                    TableName = parts.Length > 1 ? parts[0] : row["TABLE_NAME"],
                    ColumnName = parts[parts.Length - 1],
                    Name = parts[parts.Length - 1]
                });
            }
        }
    }

    /// <summary>A query of ZZUSQL: its columns, where clauses with parameters on the StreamContext, its text.</summary>
    public class ZZQLite
    {
        private readonly StreamContext _Trans;
        private readonly string _Table;
        private readonly string _Order;
        private readonly List<string> _Where = new List<string>();

        public ZZQLite(StreamContext trans, string table, string order, int restrict)
        {
            _Trans = trans;
            _Table = table;
            _Order = order;
            Restrict = restrict;
        }

        public List<AttributeMapping> AttributeMappings = new List<AttributeMapping>();
        public int Restrict { get; set; }
        public string SQLStatement { get; private set; } = "";

        /// <summary>
        /// kind "": the one column LIKE %text%; kind ZZLOOKUP_ANY_COLUMN: any column of the ";" list.
        /// Only the query's own columns count; nothing is added without text or columns.
        /// </summary>
        public void AddXWhereClause(string kind, string columns, string text)
        {
            if (string.IsNullOrEmpty(text)) return;
            IEnumerable<string> names = kind == "ZZLOOKUP_ANY_COLUMN" ? (columns ?? "").Split(';') : new[] { columns ?? "" };
            List<string> own = names.Select(Own).Where(c => c != null).ToList();
            if (own.Count == 0) return;
            string parameter = Parameter("%" + text + "%");
            _Where.Add("(" + string.Join(" OR ", own.Select(c => c + " LIKE " + parameter)) + ")");
        }

        public void AddSimpleWhereClause(string table, string column, string value)
        {
            string own = Own(table + "." + column);
            if (own != null) _Where.Add(own + " = " + Parameter(value ?? ""));
        }

        public void Make()
        {
            SQLStatement = "SELECT " + string.Join(", ", AttributeMappings.Select(m => m.TableName + "." + m.ColumnName))
                + " FROM " + _Table
                + (_Where.Count == 0 ? "" : " WHERE " + string.Join(" AND ", _Where))
                + (string.IsNullOrEmpty(_Order) ? "" : " ORDER BY " + _Order.Replace(';', ','))
                + (Restrict > 0 ? " LIMIT " + Restrict : "");
        }

        private string Own(string name)
        {
            string column = name.Trim();
            AttributeMapping m = AttributeMappings.FirstOrDefault(a => column != "" &&
                (string.Equals(a.ColumnName, column, StringComparison.OrdinalIgnoreCase)
                 || string.Equals(a.TableName + "." + a.ColumnName, column, StringComparison.OrdinalIgnoreCase)));
            return m == null ? null : m.TableName + "." + m.ColumnName;
        }

        private string Parameter(object value)
        {
            string name = "@q" + _Trans.Parameters.Count;
            _Trans.Parameters[name] = value;
            return name;
        }
    }

    public class ZZCaptions
    {
        private readonly Dictionary<string, string> _Captions = new Dictionary<string, string>();

        public string DbName { get; set; } = "";

        public void LoadCaption()
        {
            StreamContext trans = new StreamContext(DbName);
            try {
                foreach (VContexts row in trans.Rows("SELECT UID_CODE, LABEL_ID, CAPTION FROM ZZCAPTION"))
                    _Captions[row["UID_CODE"] + "\n" + row["LABEL_ID"]] = row["CAPTION"];
            } finally {
                trans.Close();
            }
        }

        public string Caption(string uid, string label)
        {
            string caption;
            return _Captions.TryGetValue(uid + "\n" + label, out caption) ? caption : label;
        }
    }

    /// <summary>
    /// Stand-in for the sign-in service: a live block names its logon in table ZZLIVE. Nothing
    /// signs in here; an unknown block has no logon, so the page's permission checks refuse it.
    /// </summary>
    public class XLiveManagement
    {
        private static readonly XLiveManagement _Instance = new XLiveManagement();

        public static XLiveManagement getInstance()
        {
            return _Instance;
        }

        public string DbName { get; set; } = "";

        public VContexts this[string block]
        {
            get
            {
                StreamContext trans = new StreamContext(DbName);
                try {
                    return trans.Rows("SELECT * FROM ZZLIVE WHERE LIVE_BLOCK = @p0", block ?? "").FirstOrDefault() ?? new VContexts();
                } finally {
                    trans.Close();
                }
            }
        }
    }

    public class ZZCDF : BLogic
    {
        public string UID_CODE { get; set; } = "";
        public List<VContexts> ZZCDFS { get; private set; } = new List<VContexts>();

        public void Process()
        {
            ZZCDFS = Trans.Rows("SELECT * FROM ZZCDF WHERE UID_CODE = @p0 ORDER BY ORDINAL", UID_CODE);
        }
    }

    public class XDepend : BLogic
    {
        public string UID_CODE { get; set; } = "";
        public List<VContexts> Depends { get; private set; } = new List<VContexts>();

        public void Process()
        {
            Depends = Trans.Rows("SELECT * FROM ZZDEPEND WHERE UID_CODE = @p0", UID_CODE);
        }
    }

    public class XOption : BLogic
    {
        public string UID_CODE { get; set; } = "";
    }

    /// <summary>The buttons of the sets in BTNS_CODE (";" list) and of BTN_CLASS_CODE, by ORDINAL.</summary>
    public class ZZBTNS : BLogic
    {
        public string BTNS_CODE { get; set; } = "";
        public string UID_CODE { get; set; } = "";
        public string BTN_CLASS_CODE { get; set; } = "";
        public string DATA_STATUS_CODE { get; set; } = "";
        public string VIEW_STAGEU_CODE { get; set; } = "";
        public WebBTNS BTNS { get; private set; } = new WebBTNS();

        public void Process()
        {
            string[] sets = BTNS_CODE.Split(';');
            BTNS = new WebBTNS();
            foreach (VContexts button in Trans.Rows("SELECT * FROM ZZBTNS WHERE BTN_CLASS_CODE = @p0 ORDER BY ORDINAL", BTN_CLASS_CODE)) {
                if (!sets.Contains(button["BTNS_CODE"])) continue;
                // A button that needs a data status (say Verified) is disabled without it.
                if (button["DATA_STATUS_CODE"] != "" && button["DATA_STATUS_CODE"] != DATA_STATUS_CODE) button["DISABLED"] = "1";
                BTNS.Add(button);
            }
        }
    }

    public class dbToolbar : ZZBTNS
    {
        public dbToolbar()
        {
            BTN_CLASS_CODE = "TOOLBAR";
        }

        public WebBTNS XWebBTNS { get { return BTNS; } }
    }

    /// <summary>The panels of the ZZTAB group that UID_CODE belongs to.</summary>
    public class dbTab : BLogic
    {
        public string UID_CODE { get; set; } = "";
        public WebPanels Panels { get; private set; } = new WebPanels();

        public void Create()
        {
            Panels = new WebPanels();
            Panels.Tabs = Trans.Rows("SELECT * FROM ZZTAB WHERE TAB_CODE IN (SELECT TAB_CODE FROM ZZTAB WHERE UID_CODE = @p0) ORDER BY ORDINAL", UID_CODE);
        }
    }
}
