// Stand-in for the Ixlelin.Framework.UI assembly, which can't be had: the page action dispatch,
// the request status, the window and the controls it renders as one plain HTML form.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using Dot.StreamObject;
using Ixlelin.Framework.Util;

namespace Ixlelin.Framework.UI
{
    /// <summary>A page handler: ZZEventArgs "ACTION[:CODE]" picks the handler that Process calls.</summary>
    public abstract class BaseAction
    {
        public StreamContext Trans { get; set; }
        public string DbName { get; set; } = "";
        public string ZZEventArgs { get; set; } = "";
        public string ZZVIEW_STATUS_CODE { get; set; } = "";

        public abstract void OnInit(HttpContext objHttpContext);
        public abstract void Render(HtmlTextWriter objTextWriter);
        public abstract void OnRetrieve(string cDefined_Code);
        public abstract void OnDefault();
        public abstract void OnAddNew();
        public abstract void OnUpdate();
        public abstract void OnDelete();
        public abstract void OnUserDef(string cAction_Code, string cDefined_Code);

        public virtual void Process()
        {
            string[] args = (ZZEventArgs ?? "").Split(new[] { ':' }, 2);
            string code = args.Length > 1 ? args[1] : "";
            switch (args[0]) {
                case "": break;
                case "RETRIEVE": OnRetrieve(code); break;
                case "DEFAULT": OnDefault(); break;
                case "SAVE":
                    if (ZZVIEW_STATUS_CODE == "ADDNEW") OnAddNew();
                    else if (ZZVIEW_STATUS_CODE == "UPDATE") OnUpdate();
                    break;
                case "DELETE": OnDelete(); break;
                default: OnUserDef(args[0], code); break;
            }
        }
    }

    /// <summary>The page's status fields, read from the request and written back as hidden inputs.</summary>
    public class XStatus
    {
        internal static readonly string[] EVENT_FIELDS = { "ZZEventArgs", "ZZEventStatus", "ZZEventStage", "ZZEventOpts" };
        internal readonly Dictionary<string, string> Values = new Dictionary<string, string>();

        public string this[string name]
        {
            get { string value; return Values.TryGetValue(name, out value) ? value : ""; }
            set { Values[name] = value ?? ""; }
        }

        public void OnInit(HttpContext objHttpContext)
        {
            foreach (string name in new[] { "IsPostBack", "ZZLiveBlock", "LOGON_LANG", "ZZVIEW_STATUS_CODE", "ZZVIEW_STAGEU_CODE" }.Concat(EVENT_FIELDS))
                this[name] = ZZGeneral.XRequest(name);
            // A toolbar button posts ZZEventBtn = "ARGS;STATUS[;OPTS]".
            string[] button = ZZGeneral.XRequest("ZZEventBtn").Split(new[] { ';' }, 3);
            if (button[0] == "") return;
            this["ZZEventArgs"] = button[0];
            this["ZZEventStatus"] = button.Length > 1 ? button[1] : "";
            this["ZZEventOpts"] = button.Length > 2 ? button[2] : "";
        }
    }

    /// <summary>Page values by panel and name, kept in the session so that they outlive the request.</summary>
    public class WebPanels
    {
        private readonly Dictionary<string, object> _Values = new Dictionary<string, object>();

        public List<VContexts> Tabs = new List<VContexts>();

        private object Get(string panel, string name)
        {
            string key = "ZZPanels:" + panel + ":" + name;
            object value;
            if (HttpContext.Current != null && HttpContext.Current.Session != null) return HttpContext.Current.Session[key];
            return _Values.TryGetValue(key, out value) ? value : null;
        }

        private void Set(string panel, string name, object value)
        {
            string key = "ZZPanels:" + panel + ":" + name;
            if (HttpContext.Current != null && HttpContext.Current.Session != null) HttpContext.Current.Session[key] = value;
            else _Values[key] = value;
        }

        public string this[string panel, string name]
        {
            get { return Get(panel, name) as string ?? ""; }
            set { Set(panel, name, value ?? ""); }
        }

        public void setValue(string panel, string name, VContexts value) { Set(panel, name, value); }
        public VContexts getVContexts(string panel, string name) { return Get(panel, name) as VContexts ?? new VContexts(); }
    }

    public class WebBTNS : List<VContexts>
    {
    }

    public class AComponent
    {
        public string Name { get; set; } = "";
        public string Caption { get; set; } = "";
        public string Text { get; set; } = "";
        public string OnBlurEvents { get; set; } = "";
        public int Length { get; set; }
        public int Height { get; set; }
        public int Decimal_Point { get; set; }
        public string STATUS_CODE { get; set; } = "";
        public bool Compulsory { get; set; }
        public int Index { get; set; }
        public bool NEW_LINE { get; set; }
        public bool NEW_CELL { get; set; }
        public bool LINE_REVEAL { get; set; }
        public int COLSPAN { get; set; } = 1;
        public int ROWSPAN { get; set; } = 1;

        protected virtual string Type { get { return "text"; } }

        internal virtual string Input(bool editable, StreamContext trans)
        {
            return "<input type=\"" + Type + "\"" + Attr("name", Name) + Attr("id", Name) + Attr("value", Text)
                + (Length > 0 ? Attr("maxlength", Length.ToString()) : "")
                + (OnBlurEvents != "" ? Attr("onblur", OnBlurEvents) : "")
                + (editable ? "" : " readonly") + Extra() + ">" + After(trans);
        }

        internal virtual string Extra() { return ""; }
        internal virtual string After(StreamContext trans) { return ""; }

        internal static string Attr(string name, string value)
        {
            return " " + name + "=\"" + HttpUtility.HtmlAttributeEncode(value ?? "") + "\"";
        }
    }

    public class WebTextBox : AComponent
    {
        public WebBrowser Browser { get; set; }
        public string UGET_CODE { get; set; } = "";

        internal override string Extra() { return Browser == null ? "" : Attr("list", Name + "_list"); }
        internal override string After(StreamContext trans) { return Browser == null ? "" : Browser.DataList(Name + "_list", trans); }
    }

    public class WebDateBox : AComponent
    {
        protected override string Type { get { return "date"; } }
    }

    public class WebFloatBox : AComponent
    {
        protected override string Type { get { return "number"; } }

        internal override string Extra()
        {
            return Attr("step", Decimal_Point > 0 ? Math.Pow(10, -Decimal_Point).ToString(System.Globalization.CultureInfo.InvariantCulture) : "1");
        }
    }

    public class WebCheckBox : AComponent
    {
        internal override string Input(bool editable, StreamContext trans)
        {
            // A read-only box still posts its value.
            return "<input type=\"checkbox\"" + Attr("name", Name) + Attr("id", Name) + " value=\"True\""
                + (new XConvert().ToBoolean(Text) ? " checked" : "") + (editable ? "" : " onclick=\"return false\"") + ">";
        }
    }

    public class WebCaption : AComponent
    {
        internal override string Input(bool editable, StreamContext trans)
        {
            return "<span" + Attr("id", Name) + ">" + HttpUtility.HtmlEncode(Text) + "</span>";
        }
    }

    public class WebHideBox : AComponent
    {
    }

    /// <summary>Offers the ACTIVE_FIELD values of query UGET_CODE as a text box's list.</summary>
    public class WebBrowser
    {
        public string UGET_CODE { get; set; } = "";
        public string ACTIVE_FIELD { get; set; } = "";
        public string Data_Viewer { get; set; } = "";

        internal string DataList(string id, StreamContext trans)
        {
            ZZSQLStatement statement = new ZZSQLStatement { Trans = trans };
            statement.Process(UGET_CODE);
            statement.oZZQLite.Make();
            int column = statement.oZZQLite.AttributeMappings.FindIndex(m => m.TableName + "." + m.ColumnName == ACTIVE_FIELD);
            StringBuilder html = new StringBuilder("<datalist" + AComponent.Attr("id", id) + ">");
            if (column < 0) return html + "</datalist>";
            QueryRows rows = new QueryRows(trans) { CommandText = statement.oZZQLite.SQLStatement };
            rows.Open();
            for (; !rows.EOF; rows.MoveNext()) html.Append("<option" + AComponent.Attr("value", Convert.ToString(rows[column])) + ">");
            rows.Close();
            return html + "</datalist>";
        }
    }

    /// <summary>The form's controls, by Index, then the security captions; a field is editable while the view status is in its STATUS_CODE.</summary>
    public class XForm
    {
        private readonly List<AComponent> _Objects = new List<AComponent>();
        private readonly List<AComponent> _AuthObjects = new List<AComponent>();
        private List<VContexts> _Depends = new List<VContexts>();

        public string UID_CODE { get; set; } = "";
        public string DbName { get; set; } = "";

        public void AddObject(AComponent component) { _Objects.Add(component); }
        public void AuthObject(AComponent component) { _AuthObjects.Add(component); }
        public void AddXDepend(List<VContexts> depends) { _Depends = depends; }

        internal IEnumerable<AComponent> Objects { get { return _Objects.Concat(_AuthObjects); } }

        internal string Render(string viewStatus, StreamContext trans)
        {
            StringBuilder html = new StringBuilder("<table class=\"form\">"), hidden = new StringBuilder();
            List<AComponent> fields = _Objects.OrderBy(c => c.Index).Concat(_AuthObjects).ToList();
            bool open = false;
            foreach (AComponent c in fields) {
                if (c.STATUS_CODE == "HIDDEN") {
                    hidden.Append("<input type=\"hidden\"" + AComponent.Attr("name", c.Name) + AComponent.Attr("value", c.Text) + ">");
                    continue;
                }
                if (c.NEW_LINE || !open) {
                    html.Append(open ? "</tr><tr>" : "<tr>");
                    open = true;
                }
                bool editable = c.STATUS_CODE.Split(',').Contains(viewStatus)
                    && !_Depends.Any(d => d["FIELD_NAME"] == c.Name && fields.Any(f => f.Name == d["DEPEND_NAME"] && f.Text == ""));
                html.Append("<th><label" + AComponent.Attr("for", c.Name) + ">" + HttpUtility.HtmlEncode(c.Caption) + (c.Compulsory ? " *" : "") + "</label></th>"
                    + "<td" + (c.COLSPAN > 1 ? AComponent.Attr("colspan", c.COLSPAN.ToString()) : "") + ">" + c.Input(editable, trans) + "</td>");
            }
            return html.Append(open ? "</tr></table>" : "</table>").Append(hidden).ToString();
        }
    }

    public class WebOption
    {
        internal readonly List<KeyValuePair<string, string>> Options = new List<KeyValuePair<string, string>>();

        public string Name { get; set; } = "";
        public string Text { get; set; } = "";
        public string STATUS_CODE { get; set; } = "";
        public string VIEW_STATUS_CODE { get; set; } = "";
        public string VIEW_STAGEU_CODE { get; set; } = "";

        public void Add(string value, string caption) { Options.Add(new KeyValuePair<string, string>(value, caption)); }

        internal string Render(bool shown)
        {
            if (STATUS_CODE == "HIDDEN" || !shown)
                return "<input type=\"hidden\"" + AComponent.Attr("name", Name)
                    + AComponent.Attr("value", Text == "" && Options.Count > 0 ? Options[0].Key : Text) + ">";
            return "<select" + AComponent.Attr("name", Name) + ">" + string.Concat(Options.Select(o => "<option" + AComponent.Attr("value", o.Key)
                + (o.Key == Text ? " selected" : "") + ">" + HttpUtility.HtmlEncode(o.Value) + "</option>")) + "</select>";
        }
    }

    /// <summary>The search box: its text, and the column option that says where to look.</summary>
    public class WebLookup
    {
        public string Name { get; set; } = "Txt_Quick_Search";
        public string Text { get; set; } = "";
        public string UGET_CODE { get; set; } = "";
        public StreamContext Trans { get; set; }
        public string DbName { get; set; } = "";
        public WebOption XWebOption { get; set; } = new WebOption();

        internal string Render(string viewStatus, string button)
        {
            bool shown = viewStatus == "VIEW";
            return "<div class=\"lookup\"><input" + AComponent.Attr("type", shown ? "search" : "hidden") + AComponent.Attr("name", Name) + AComponent.Attr("value", Text) + ">"
                + XWebOption.Render(shown)
                + (shown ? "<button name=\"ZZEventBtn\" value=\"RETRIEVE:LOOKUP;VIEW\">" + HttpUtility.HtmlEncode(button) + "</button>" : "") + "</div>";
        }
    }

    /// <summary>The grid: rows of query USQL_CODE with its where clauses, PageSize a page, a pick button a row.</summary>
    public class WebCellsPanel
    {
        private readonly List<Action<ZZQLite>> _Clauses = new List<Action<ZZQLite>>();
        private Wxf _Wxf = new Wxf();

        public string ZZMUKI_EDITION { get; set; } = "";
        public string Name { get; set; } = "";
        public string UID_CODE { get; set; } = "";
        public string USQL_CODE { get; set; } = "";
        public string STATUS_CODE { get; set; } = "";
        public bool IsRender { get; set; }
        public string DbName { get; set; } = "";
        public int PageSize { get; set; } = 15;
        public bool WxfLook_Up { get; set; }
        public VContexts VIEW_STATUS { get; set; } = new VContexts();
        public StreamContext Trans { get; set; }
        public string VIEW_STATUS_CODE { get; set; } = "";
        public string VIEW_STAGEU_CODE { get; set; } = "";
        public string ZZEventArgs { get; set; } = "";
        public string Pointer_Value { get; set; } = "";

        public void OnInit(HttpContext objHttpContext)
        {
            string page = ZZGeneral.XRequest(Name + "_PAGE");
            if (page != "") VIEW_STATUS["PAGE"] = page;
        }

        public void AddSimpleWhereClause(string table, string column, string value)
        {
            _Clauses.Add(q => q.AddSimpleWhereClause(table, column, value));
        }

        public void AddXWhereClause(string kind, string columns, string text)
        {
            _Clauses.Add(q => q.AddXWhereClause(kind, columns, text));
        }

        public void Process()
        {
            if (ZZEventArgs == "RETRIEVE:LOOKUP") VIEW_STATUS["PAGE"] = "1";
            ZZSQLStatement statement = new ZZSQLStatement { Trans = Trans, UID_CODE = UID_CODE };
            statement.Process(USQL_CODE);
            ZZQLite query = statement.oZZQLite;
            foreach (Action<ZZQLite> clause in _Clauses) clause(query);
            query.Make();

            // Each row carries PK_DATA as the model's Search makes it: Base64 "COLUMN=value" of the key columns joined by "|".
            ZZCOLUMN keys = new ZZCOLUMN { Trans = Trans };
            _Wxf = new Wxf();
            query.AttributeMappings.ForEach(_Wxf.XDeclare);
            QueryRows rows = new QueryRows(Trans) { CommandText = query.SQLStatement };
            for (rows.Open(); !rows.EOF; rows.MoveNext()) {
                _Wxf.AddNew();
                List<string> pk = new List<string>();
                for (int i = 0; i < query.AttributeMappings.Count; i++) {
                    AttributeMapping m = query.AttributeMappings[i];
                    _Wxf[m.Name] = rows[i];
                    keys.getDefault(m.TableName, m.ColumnName);
                    if (keys.PK_COLUMN_BIT) pk.Add(ZZGeneral.Base64Encoder(m.ColumnName + "=" + rows[i]));
                }
                _Wxf.PK_DATA = string.Join("|", pk);
                _Wxf.Update();
            }
            rows.Close();
        }

        internal string Render(string viewStatus, ZZCaptions captions)
        {
            if (!IsRender || !STATUS_CODE.Split(',').Contains(viewStatus)) return "";
            int pages = Math.Max(1, (_Wxf.Rows.Count + PageSize - 1) / PageSize);
            int page = Math.Min(Math.Max(1, VIEW_STATUS.getInteger("PAGE")), pages);
            StringBuilder html = new StringBuilder("<table class=\"grid\"" + AComponent.Attr("id", Name) + "><tr><th></th>");
            foreach (AttributeMapping m in _Wxf.Columns) html.Append("<th>" + HttpUtility.HtmlEncode(captions.Caption(UID_CODE, "lbl_" + m.ColumnName)) + "</th>");
            foreach (VContexts row in _Wxf.Rows.Skip((page - 1) * PageSize).Take(PageSize)) {
                html.Append("<tr" + (row["PK_DATA"] == Pointer_Value ? " class=\"current\"" : "") + "><td>"
                    + (WxfLook_Up ? "<button name=\"ZZEventBtn\"" + AComponent.Attr("value", "RETRIEVE:PICKUP;VIEW;" + row["PK_DATA"]) + ">&#9656;</button>" : "") + "</td>");
                foreach (AttributeMapping m in _Wxf.Columns) html.Append("<td>" + HttpUtility.HtmlEncode(row[m.Name]) + "</td>");
                html.Append("</tr>");
            }
            html.Append("</table>");
            for (int p = 1; pages > 1 && p <= pages; p++)
                html.Append("<button" + AComponent.Attr("name", Name + "_PAGE") + AComponent.Attr("value", p.ToString()) + (p == page ? " disabled" : "") + ">" + p + "</button>");
            return html.ToString();
        }
    }

    /// <summary>The whole page: tabs, toolbar, messages, form, search box, grid and the hidden status.</summary>
    public class Window
    {
        private readonly List<WebPanels> _Panels = new List<WebPanels>();
        private WebLookup _Lookup;
        private XForm _Form;
        private WebCellsPanel _Grid;
        private WebBTNS _Toolbar = new WebBTNS();

        public StreamContext Trans { get; set; }
        public string ZZLiveBlock { get; set; } = "";
        public string LOGON_LANG { get; set; } = "";
        public string DbName { get; set; } = "";
        public string VIEW_STATUS_CODE { get; set; } = "";
        public string VIEW_STAGEU_CODE { get; set; } = "";
        public XStatus WindowsStatus { get; set; } = new XStatus();
        public string UID_CODE { get; set; } = "";
        public string Template { get; set; } = "";
        public List<LogisticException> Exceptions { get; set; } = new List<LogisticException>();

        public void AddPanels(WebPanels panels) { _Panels.Add(panels); }
        public void AddLookUp(WebLookup lookup) { _Lookup = lookup; }
        public void AddWebForm(XForm form) { _Form = form; }
        public void AddWxfPanel(WebCellsPanel grid) { _Grid = grid; }
        public void AddToolBar(WebBTNS toolbar) { _Toolbar = toolbar; }

        /// <summary>Gives the form's controls and the search box the values that the request posts.</summary>
        public void OnInit(HttpContext objHttpContext)
        {
            bool postBack = ZZGeneral.XRequest("IsPostBack") != "";
            foreach (AComponent c in _Form == null ? Enumerable.Empty<AComponent>() : _Form.Objects) {
                if (c is WebCaption) continue;
                c.Text = c is WebCheckBox && postBack ? (ZZGeneral.XRequest(c.Name) != "" ? "True" : "False") : ZZGeneral.XRequest(c.Name);
            }
            if (_Lookup == null) return;
            _Lookup.Text = ZZGeneral.XRequest(_Lookup.Name);
            _Lookup.XWebOption.Text = ZZGeneral.XRequest(_Lookup.XWebOption.Name);
        }

        public void Render(HtmlTextWriter objTextWriter)
        {
            ZZCaptions captions = new ZZCaptions { DbName = DbName };
            captions.LoadCaption();
            string view = VIEW_STATUS_CODE == "" ? "VIEW" : VIEW_STATUS_CODE;
            Func<string, string> caption = label => HttpUtility.HtmlEncode(captions.Caption(UID_CODE, label));
            StringBuilder html = new StringBuilder("<!DOCTYPE html><html" + AComponent.Attr("lang", LOGON_LANG) + "><head><meta charset=\"utf-8\"><title>"
                + UID_CODE + "</title><style>body{font-family:sans-serif}nav a{margin-right:1em}nav a.active{font-weight:bold}"
                + ".errors{color:#b00}tr.current{background:#ffd}th{text-align:left;padding-right:1em}</style>"
                + "<script>function RefreshData(uget, mode, box) { var input = document.getElementsByName(box)[0]; if (!input || !input.list) return;"
                + " var options = input.list.options; for (var i = 0; i < options.length; i++)"
                + " if (options[i].value.toLowerCase() == input.value.toLowerCase()) { input.value = options[i].value; return; } }</script>"
                + "</head><body><form method=\"post\"" + AComponent.Attr("action", HttpContext.Current == null ? "" : HttpContext.Current.Request.Path) + ">");

            html.Append("<nav>");
            foreach (VContexts tab in _Panels.SelectMany(p => p.Tabs))
                html.Append("<a" + AComponent.Attr("href", tab["UID_CODE"] + ".aspx?ZZLiveBlock=" + HttpUtility.UrlEncode(ZZLiveBlock)
                    + "&ZZEventBtn=" + HttpUtility.UrlEncode("RETRIEVE:ACTIVETAB;VIEW")) + (tab["UID_CODE"] == UID_CODE ? " class=\"active\"" : "") + ">"
                    + caption(tab["LABEL_ID"]) + "</a>");
            html.Append("</nav><div class=\"toolbar\">");
            foreach (VContexts button in _Toolbar.Where(b => b["STATUS_CODE"].Split(',').Contains(view)))
                html.Append("<button name=\"ZZEventBtn\"" + AComponent.Attr("value", button["EVENT_ARGS"] + ";" + button["EVENT_STATUS"])
                    + (button["DISABLED"] != "" ? " disabled" : "") + ">" + caption(button["LABEL_ID"]) + "</button>");
            html.Append("</div><ul class=\"errors\">");
            foreach (LogisticException e in Exceptions)
                html.Append("<li>" + caption("lbl_" + e.Name) + ": " + caption(e.Logistic) + (e.Refx != "" ? " (" + HttpUtility.HtmlEncode(e.Refx) + ")" : "") + "</li>");
            html.Append("</ul>");
            if (_Form != null) html.Append(_Form.Render(view, Trans));
            if (_Lookup != null) html.Append(_Lookup.Render(view, captions.Caption(UID_CODE, "lbl_LOOKUP")));
            if (_Grid != null) html.Append(_Grid.Render(view, captions));
            foreach (var entry in WindowsStatus.Values.Where(v => !XStatus.EVENT_FIELDS.Contains(v.Key)))
                html.Append("<input type=\"hidden\"" + AComponent.Attr("name", entry.Key) + AComponent.Attr("value", entry.Key == "IsPostBack" ? "1" : entry.Value) + ">");
            objTextWriter.Write(html.Append("</form></body></html>").ToString());
        }
    }

    /// <summary>
    /// Stand-in for the logon panel UID02210A of the larger program: asks for the logon id whose
    /// data UID02210C shows, publishes it as XLOGON_ID and goes back to UID02210C.
    /// </summary>
    public class UID02210A : IHttpHandler, System.Web.SessionState.IRequiresSessionState
    {
        public bool IsReusable { get { return false; } }

        public void ProcessRequest(HttpContext context)
        {
            string block = ZZGeneral.XRequest("ZZLiveBlock");
            WebPanels panels = new WebPanels();
            if (context.Request.HttpMethod == "POST") {
                panels["UID02210A", "XLOGON_ID"] = ZZGeneral.XRequest("XLOGON_ID").Trim();
                context.Response.Redirect("UID02210C.aspx?ZZLiveBlock=" + HttpUtility.UrlEncode(block)
                    + "&ZZEventBtn=" + HttpUtility.UrlEncode("RETRIEVE:ACTIVETAB;VIEW"), false);
                return;
            }
            context.Response.ContentType = "text/html";
            context.Response.Write("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>UID02210A</title></head><body>"
                + "<form method=\"post\"><input type=\"hidden\"" + AComponent.Attr("name", "ZZLiveBlock") + AComponent.Attr("value", block) + ">"
                + "<label>Logon id <input name=\"XLOGON_ID\"" + AComponent.Attr("value", panels["UID02210A", "XLOGON_ID"]) + "></label>"
                + " <button>OK</button></form></body></html>");
        }
    }
}
