/*
 * Builds and renders a single web window that pairs an edit form with a paged data grid for
 * ZNUSRDFM rows. OnInit does the set-up: it reads status values from the request through
 * _STATUS_DATA, opens a StreamContext that every helper shares, builds the panels, the lookup
 * column list, the fixed form fields, one field per row returned by ZZCDF, and the
 * permission-gated captions, then hands the form and grid to oWindow. Render adds the toolbar,
 * filters the grid by a value held under panel UID02210A and by any lookup text, and writes the
 * window HTML. setValue and getValue copy data between the form controls and the UID02210CE
 * entity. OnInit must run first, because it creates Trans, fills _STATUS_DATA and replaces
 * objWebPanels, all of which the other three methods read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Ixlelin.Entity;
using Ixlelin.Framework;
using Ixlelin.Framework.UI;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.Util;
using Dot.StreamObject;

namespace Ixlelin.UserPanel
{
	/// <summary>
	/// Holds its controls and helpers as fields, so one instance serves one request and cannot be
	/// shared across requests.
	/// </summary>
	public class UID02210CV
	{
		/// <summary>
		/// Used only as the source tag passed to ZZTrace.Debug and ZZTrace.Error.
		/// </summary>
		private const string ZFILE_NAME = "UID02210CV";
		/// <summary>
		/// Passed to the grid as ZZMUKI_EDITION in OnInit.
		/// </summary>
		private const string IXLELIN_EDITION = "MIN";
		/// <summary>
		/// Stays null until OnInit creates it, so no field can be added to the form before then.
		/// </summary>
		private XForm oXForm;

		/// <summary>
		/// A data tier of the Panel view.
		/// </summary>
		private WebPanels objWebPanels = new WebPanels();

		private XEventArgs objXEventArgs = new XEventArgs();
		/// <summary>
		/// Created in OnInit from DbName and then handed to the converter, permission check, tab
		/// builder, window, settings, lookup, option, dependency and field-definition helpers,
		/// toolbar and grid. All of them therefore use the same database context, which is null
		/// before OnInit.
		/// </summary>
		private StreamContext Trans;
		/// <summary>
		/// Its AccessRight answer in OnInit decides whether the security and audit captions are
		/// added to the form.
		/// </summary>
		private ZZDocsPermission _DocsPermission = new ZZDocsPermission();
		/// <summary>
		/// Status bag for the request, filled from the HttpContext in OnInit. setValue reads its
		/// IsPostBack entry. Render writes the view codes back into it and hands the whole bag to
		/// the window.
		/// </summary>
		private XStatus _STATUS_DATA = new XStatus();
		/// <summary>
		/// Its Text is the search value; Render filters the grid with it only when an option is
		/// also chosen.
		/// </summary>
		private WebLookup _WebLookup = new WebLookup();
		/// <summary>
		/// Lists the columns offered for lookup; its Text is the chosen column key.
		/// </summary>
		private WebOption _WebOption = new WebOption();

		/// <summary>
		/// The entire window, each Panel view will be collected and wrapped inside the window box.
		/// </summary>
		private Window oWindow = new Window();

		/// <summary>
		/// Replaced in Render by the buttons that dbToolbar builds.
		/// </summary>
		private WebBTNS objWebBTNS = new WebBTNS();
		/// <summary>
		/// The grid added to the window; it is set up in OnInit and filtered and processed in
		/// Render.
		/// </summary>
		private WebCellsPanel _WebCellsPanel = new WebCellsPanel();
		private string _ATVT_CODE = "";

		/// <summary>
		/// The actual database table code of the Component. The value should not be changed after the class has been instantiated.
		/// </summary>
		private string UID_CODE = "UID02210C";

		/// <summary>
		/// Overwritten in OnInit by ZZGeneral.DbName(), so any value set before then is lost.
		/// </summary>
		private string _DbName = "";
		/// <summary>
		/// Render passes the entity's DATA_STATUS_CODE to the button builders, not this field.
		/// </summary>
		private string _DATA_STATUS_CODE = "NONE";
		private string _LOGON_LANG = "";

		/// <summary>
		/// This and the five security-code captions that follow are attached only when the
		/// permission check in OnInit passes. getValue still sets their Text in either case.
		/// </summary>
		private WebCaption objZNUSRDFM_USECURITY_CODE1 = new WebCaption();

		private WebCaption objZNUSRDFM_USECURITY_CODE2 = new WebCaption();

		private WebCaption objZNUSRDFM_USECURITY_CODE3 = new WebCaption();

		private WebCaption objZNUSRDFM_USECURITY_CODE4 = new WebCaption();

		private WebCaption objZNUSRDFM_USECURITY_CODE5 = new WebCaption();

		private WebCaption objZNUSRDFM_USECURITY_CODE6 = new WebCaption();

		private WebCaption objZNUSRDFM_UZADD_DATE = new WebCaption();

		private WebCaption objZNUSRDFM_UZADD_USER = new WebCaption();

		private WebCaption objZNUSRDFM_UZCHG_DATE = new WebCaption();

		private WebCaption objZNUSRDFM_UZCHG_USER = new WebCaption();

		private WebCaption objZNUSRDFM_USECURITY_RIGHT = new WebCaption();

		private WebCaption objZNUSRDFM_USTAGE_CODE = new WebCaption();

		/// <summary>
		/// Hidden field added to the form in every case, with Index 102002.
		/// </summary>
		private WebHideBox objDATA_VFS_UXDIR_CODE = new WebHideBox();

		/// <summary>
		/// Its Text is always the fixed code UID02210C, and it is added regardless of permission.
		/// </summary>
		private WebCaption objZNUSRDFM_XUID_CODE = new WebCaption();

		/// <summary>
		/// Keeps each component built from a ZZCDF row, in addition to adding it to the form.
		/// </summary>
		private List<AComponent> _ZZCDFElect = new List<AComponent>();


		/// <summary>
		/// For holding error exception message of declared namespace class.
		/// </summary>
		public System.Collections.Generic.List<LogisticException> Exceptions = new System.Collections.Generic.List<LogisticException>();

		/// <summary>
		/// The string fields here and below are copied from _STATUS_DATA in OnInit and reach other
		/// code through the matching properties.
		/// </summary>
		private string _ZZLiveBlock = "";
		private string _ZZEventOpts = "";
		private string _ZZVIEW_STATUS_CODE = "";
		private string _ZZVIEW_STAGEU_CODE = "";
		private string _ZZEventStatus = "";
		private string _ZZEventStage = "";
		private string _ZZEventArgs = "";
		private string _ZZLOGON_ID = "";
		/// <summary>
		/// Given ZZLiveBlock and Trans in OnInit before any conversion needs them.
		/// </summary>
		private XConvert _Convert = new XConvert();
		/// <summary>
		/// Replaced by a fresh instance in OnInit, which then calls LoadCaption on it.
		/// </summary>
		private ZZCaptions _Captions = new ZZCaptions();
 		/// <summary>
 		/// Entity that setValue fills, getValue reads, and Render uses for DATA_STATUS_CODE and
 		/// PK_DATA.
 		/// </summary>
 		private UID02210CE _UID02210CEntity = new UID02210CE();
		private WebTextBox objZNUSRDFM_LOGON_ID = new WebTextBox();

		private WebTextBox objZNUSRDFM_UID_CODE = new WebTextBox();

		/// <summary>
		/// Attached to the UID_CODE box as its browser in OnInit.
		/// </summary>
		private WebBrowser objZNUSRDFM_UID_CODEBrw = new WebBrowser();

		private WebTextBox objZNUSRDFM_USRDF_CODE = new WebTextBox();

		private WebTextBox objZNUSRDFM_USRDF_DATA = new WebTextBox();

		private WebTextBox objZNUSRDFM_STAGEU_STATUS = new WebTextBox();

		private WebTextBox objZNUSRDFM_USRDF_NAME01 = new WebTextBox();

		private WebCheckBox objZNUSRDFM_ACTIVE_BIT = new WebCheckBox();

		///<summary>
		///Set the form values into the Entity.
		///</summary>
		public void setValue()
		{
			// Each key field first takes the text box value. On a first load it is then overridden
			// by the matching lnk_ request value. For example, if IsPostBack is empty and the
			// request carries lnk_ZNUSRDFM_LOGON_ID=abc, LOGON_ID becomes abc whatever the box
			// holds.
			_UID02210CEntity.LOGON_ID = _Convert.ToString(objZNUSRDFM_LOGON_ID.Text);

			// The override applies only when the IsPostBack entry is an empty string, and only
			// when the request value is also non-empty.
			if(_STATUS_DATA["IsPostBack"] == "")
			{
				if(ZZGeneral.XRequest("lnk_ZNUSRDFM_LOGON_ID") != "")
					_UID02210CEntity.LOGON_ID = ZZGeneral.XRequest("lnk_ZNUSRDFM_LOGON_ID");
			}

			_UID02210CEntity.UID_CODE = _Convert.ToString(objZNUSRDFM_UID_CODE.Text);

			if(_STATUS_DATA["IsPostBack"] == "")
			{
				if(ZZGeneral.XRequest("lnk_ZNUSRDFM_UID_CODE") != "")
					_UID02210CEntity.UID_CODE = ZZGeneral.XRequest("lnk_ZNUSRDFM_UID_CODE");
			}

			_UID02210CEntity.USRDF_CODE = _Convert.ToString(objZNUSRDFM_USRDF_CODE.Text);

			if(_STATUS_DATA["IsPostBack"] == "")
			{
				if(ZZGeneral.XRequest("lnk_ZNUSRDFM_USRDF_CODE") != "")
					_UID02210CEntity.USRDF_CODE = ZZGeneral.XRequest("lnk_ZNUSRDFM_USRDF_CODE");
			}

			// These four fields take only the control value; no request value can override them.
			_UID02210CEntity.USRDF_DATA = _Convert.ToString(objZNUSRDFM_USRDF_DATA.Text);
			_UID02210CEntity.STAGEU_STATUS = _Convert.ToString(objZNUSRDFM_STAGEU_STATUS.Text);
			_UID02210CEntity.USRDF_NAME01 = _Convert.ToString(objZNUSRDFM_USRDF_NAME01.Text);
			// The checkbox Text is parsed as a boolean. getValue writes the boolean back as a
			// string, so the value survives a round trip.
			_UID02210CEntity.ACTIVE_BIT = _Convert.ToBoolean(objZNUSRDFM_ACTIVE_BIT.Text);
		}
		
		///<summary>
		///Populate the Entity values into the form.
		///</summary>
		public void getValue()
		{
            // Publishes USRDF_CODE under panel key XUSRDF_CODE. Because OnInit replaces
            // objWebPanels, this reaches the window's panels only when getValue runs after OnInit.
            objWebPanels["UID02210C", "XUSRDF_CODE"] = _Convert.ToString(_UID02210CEntity.USRDF_CODE);

			objZNUSRDFM_LOGON_ID.Text = _Convert.ToString(_UID02210CEntity.LOGON_ID);
			objZNUSRDFM_UID_CODE.Text = _Convert.ToString(_UID02210CEntity.UID_CODE);
			objZNUSRDFM_USRDF_CODE.Text = _Convert.ToString(_UID02210CEntity.USRDF_CODE);
			objZNUSRDFM_USRDF_DATA.Text = _Convert.ToString(_UID02210CEntity.USRDF_DATA);
			objZNUSRDFM_STAGEU_STATUS.Text = _Convert.ToString(_UID02210CEntity.STAGEU_STATUS);
			objZNUSRDFM_USRDF_NAME01.Text = _Convert.ToString(_UID02210CEntity.USRDF_NAME01);
			objZNUSRDFM_ACTIVE_BIT.Text = _Convert.ToString(_UID02210CEntity.ACTIVE_BIT);

			// The captions below are assigned straight from the entity, without going through
			// _Convert.
			objZNUSRDFM_USECURITY_CODE1.Text = _UID02210CEntity.USECURITY_CODE1;

			objZNUSRDFM_USECURITY_CODE2.Text = _UID02210CEntity.USECURITY_CODE2;

			objZNUSRDFM_USECURITY_CODE3.Text = _UID02210CEntity.USECURITY_CODE3;

			objZNUSRDFM_USECURITY_CODE4.Text = _UID02210CEntity.USECURITY_CODE4;

			objZNUSRDFM_USECURITY_CODE5.Text = _UID02210CEntity.USECURITY_CODE5;

			objZNUSRDFM_USECURITY_CODE6.Text = _UID02210CEntity.USECURITY_CODE6;

			objZNUSRDFM_USECURITY_RIGHT.Text = _UID02210CEntity.USECURITY_RIGHT.ToString();

			objZNUSRDFM_UZADD_DATE.Text = _UID02210CEntity.UZADD_DATE;

			objZNUSRDFM_UZADD_USER.Text = _UID02210CEntity.UZADD_USER;

			objZNUSRDFM_UZCHG_DATE.Text = _UID02210CEntity.UZCHG_DATE;

			objZNUSRDFM_UZCHG_USER.Text = _UID02210CEntity.UZCHG_USER;
		}

		///<summary>
		///When the page start, process the System Control here.
		///</summary>
		public void OnInit(HttpContext objHttpContext)
		{
            // Resets the code in case it was changed after construction, since every helper below
            // is keyed by it.
            UID_CODE = "UID02210C";

            // DbName must be set first, because the StreamContext, the live management and the
            // captions all use it.
            DbName = ZZGeneral.DbName();
            // The bag must be initialized from the request before any of the reads that follow.
            _STATUS_DATA.OnInit( objHttpContext );
            // Records this window's code and its query code in the bag that Render later hands to
            // the window.
            _STATUS_DATA["ZZXUID_CODE"] = UID_CODE;
            _STATUS_DATA["ZZUSQL_CODE"] = "QID02210C";
            
			// These copies are what Render and the properties see for the rest of the request.
			ZZEventOpts = _STATUS_DATA["ZZEventOpts"];
			ZZLiveBlock = _STATUS_DATA["ZZLiveBlock"];
			LOGON_LANG = _STATUS_DATA["LOGON_LANG"];
			ZZEventStatus = _STATUS_DATA["ZZEventStatus"];
			ZZEventStage = _STATUS_DATA["ZZEventStage"];
			ZZEventArgs = _STATUS_DATA["ZZEventArgs"];
			ZZVIEW_STATUS_CODE = _STATUS_DATA["ZZVIEW_STATUS_CODE"];
			ZZVIEW_STAGEU_CODE = _STATUS_DATA["ZZVIEW_STAGEU_CODE"];

            // Opened only after DbName is known; every helper created below receives this
            // instance.
            Trans = new StreamContext( DbName );

			ZZTrace.Debug(ZFILE_NAME, "...123456...---");
            // Uses a shared instance. Its ZZLiveBlock index must already be loaded, which is why
            // this comes after the status reads.
            XLiveManagement ctlZZLiveManagement = XLiveManagement.getInstance();
            ctlZZLiveManagement.DbName = DbName;
			ZZLOGON_ID = ctlZZLiveManagement[ZZLiveBlock].getValue("LOGON_ID");

			// The language falls back to the live block only when the request status gave none.
			if(LOGON_LANG == "")
				LOGON_LANG = ctlZZLiveManagement[ZZLiveBlock].getValue("LOGON_LANG");
			
			_Convert.ZZLiveBlock = ZZLiveBlock;
			_Convert.Trans = Trans; 
            _Captions = new ZZCaptions();
            _Captions.DbName = DbName;

            _DocsPermission.Trans = Trans;

			// Builds the panels for this code and replaces objWebPanels, so anything stored
			// through ZZPanels before OnInit is discarded.
			dbTab ctlTab = new dbTab();
			ctlTab.UID_CODE = UID_CODE;
			ctlTab.Trans = Trans;
			ctlTab.Create();
			objWebPanels = ctlTab.Panels;

			oWindow.AddPanels(objWebPanels);
			oWindow.Trans = Trans;
			oWindow.ZZLiveBlock = ZZLiveBlock;
			oWindow.LOGON_LANG = LOGON_LANG;

			ZZSetting objZZSetting = new ZZSetting();
			objZZSetting.Trans = Trans;
			
			// Loads the captions before the first Caption lookup below.
			_Captions.LoadCaption();

			// The option list starts in VIEW status and is hidden when the any-column search is
			// enabled.
			_WebOption.Name = "Txt_Quick_Field";
			_WebOption.STATUS_CODE = "VIEW";
			_WebOption.VIEW_STATUS_CODE = "VIEW";

			// The default "YES" is used when the setting is absent. When the result is true, the
			// any-column entry is added first and the list is hidden.
			bool bool_Quick_Field = objZZSetting.getBoolean("ZZLOOKUP_ANY_COLUMN", "YES");

			if(bool_Quick_Field)
			{
				_WebOption.Add("ZZLOOKUP_ANY_COLUMN", _Captions.Caption(UID_CODE, "lbl_ZZLOOKUP_ANY_COLUMN"));
				_WebOption.STATUS_CODE = "HIDDEN";
				_WebOption.VIEW_STAGEU_CODE = "HIDDEN";
			}

			// These keys are the table-qualified column names that Render passes to
			// AddXWhereClause when one column is chosen.
			_WebOption.Add("ZNUSRDFM.LOGON_ID", _Captions.Caption(UID_CODE, "lbl_LOGON_ID"));

			_WebOption.Add("ZNUSRDFM.UID_CODE", _Captions.Caption(UID_CODE, "lbl_UID_CODE"));

			_WebOption.Add("ZNUSRDFM.USRDF_CODE", _Captions.Caption(UID_CODE, "lbl_USRDF_CODE"));

			_WebOption.Add("ZNUSRDFM.USRDF_DATA", _Captions.Caption(UID_CODE, "lbl_USRDF_DATA"));

			_WebOption.Add("ZNUSRDFM.STAGEU_STATUS", _Captions.Caption(UID_CODE, "lbl_STAGEU_STATUS"));

			_WebOption.Add("ZNUSRDFM.USRDF_NAME01", _Captions.Caption(UID_CODE, "lbl_USRDF_NAME01"));
			// The lookup is wired to the option list so the window can render both together.
			_WebLookup.UGET_CODE = "QDD02210C";

			_WebLookup.Trans = Trans;
			_WebLookup.DbName = DbName;
			_WebLookup.XWebOption = _WebOption;

			oWindow.AddLookUp(_WebLookup);
            
            XOption ctlOption = new XOption();
            ctlOption.UID_CODE = UID_CODE;
            ctlOption.Trans = Trans;

			// Processed only after every field has been added, in the step near the end of OnInit.
			XDepend ctlXDepend = new XDepend();
			ctlXDepend.UID_CODE = UID_CODE;
			ctlXDepend.Trans = Trans;

            ZZCDF ctlZZCDF = new ZZCDF();
            ctlZZCDF.UID_CODE = UID_CODE;
            ctlZZCDF.Trans = Trans;

			oXForm = new XForm();
			oXForm.UID_CODE = UID_CODE;
			oXForm.DbName = DbName;

			// The three key fields carry STATUS_CODE "ADDNEW" and are compulsory. The other fields
			// carry "ADDNEW,UPDATE" and are optional. Index values step by 1000 from 102000 to
			// 109000, skipping 108000.
			objZNUSRDFM_LOGON_ID.Name = "Txt_ZNUSRDFM_LOGON_ID";
			objZNUSRDFM_LOGON_ID.OnBlurEvents = "";
			objZNUSRDFM_LOGON_ID.Length = 20;
			objZNUSRDFM_LOGON_ID.Height = 0;
			objZNUSRDFM_LOGON_ID.Decimal_Point = 0;
			objZNUSRDFM_LOGON_ID.STATUS_CODE = "ADDNEW";
			objZNUSRDFM_LOGON_ID.Compulsory = true;
			objZNUSRDFM_LOGON_ID.Caption = _Captions.Caption(UID_CODE, "lbl_LOGON_ID");
            objZNUSRDFM_LOGON_ID.COLSPAN = 1;
            objZNUSRDFM_LOGON_ID.ROWSPAN = 1;
			objZNUSRDFM_LOGON_ID.Index = 102000;
			objZNUSRDFM_LOGON_ID.NEW_LINE = true;
            objZNUSRDFM_LOGON_ID.NEW_CELL = true;
            objZNUSRDFM_LOGON_ID.LINE_REVEAL = false;

			oXForm.AddObject(objZNUSRDFM_LOGON_ID);

			// The blur script set here is empty but is overwritten a few lines below once the
			// browser is attached.
			objZNUSRDFM_UID_CODE.Name = "Txt_ZNUSRDFM_UID_CODE";
			objZNUSRDFM_UID_CODE.OnBlurEvents = "";
			objZNUSRDFM_UID_CODE.Length = 12;
			objZNUSRDFM_UID_CODE.Height = 0;
			objZNUSRDFM_UID_CODE.Decimal_Point = 0;
			objZNUSRDFM_UID_CODE.STATUS_CODE = "ADDNEW";
			objZNUSRDFM_UID_CODE.Compulsory = true;
			objZNUSRDFM_UID_CODE.Caption = _Captions.Caption(UID_CODE, "lbl_UID_CODE");
            objZNUSRDFM_UID_CODE.COLSPAN = 1;
            objZNUSRDFM_UID_CODE.ROWSPAN = 1;
			objZNUSRDFM_UID_CODE.Index = 103000;
			objZNUSRDFM_UID_CODE.NEW_LINE = true;
            objZNUSRDFM_UID_CODE.NEW_CELL = true;
            objZNUSRDFM_UID_CODE.LINE_REVEAL = false;

			oXForm.AddObject(objZNUSRDFM_UID_CODE);

			// Links the box to a browser over UGET0194A. On blur, RefreshData is called with
			// UGET0194A, XREF and this box's name.
			objZNUSRDFM_UID_CODE.Browser = objZNUSRDFM_UID_CODEBrw;
			objZNUSRDFM_UID_CODEBrw.UGET_CODE = "UGET0194A";			
			objZNUSRDFM_UID_CODEBrw.Data_Viewer = "";
			objZNUSRDFM_UID_CODEBrw.ACTIVE_FIELD = "ZUPRGHDM.UID_CODE";
			objZNUSRDFM_UID_CODE.OnBlurEvents = "RefreshData('UGET0194A','XREF','Txt_ZNUSRDFM_UID_CODE');";
			objZNUSRDFM_UID_CODE.UGET_CODE = "UGET0194A";
			// The third compulsory key field; getValue also publishes its value to the panels.
			objZNUSRDFM_USRDF_CODE.Name = "Txt_ZNUSRDFM_USRDF_CODE";
			objZNUSRDFM_USRDF_CODE.OnBlurEvents = "";
			objZNUSRDFM_USRDF_CODE.Length = 20;
			objZNUSRDFM_USRDF_CODE.Height = 0;
			objZNUSRDFM_USRDF_CODE.Decimal_Point = 0;
			objZNUSRDFM_USRDF_CODE.STATUS_CODE = "ADDNEW";
			objZNUSRDFM_USRDF_CODE.Compulsory = true;
			objZNUSRDFM_USRDF_CODE.Caption = _Captions.Caption(UID_CODE, "lbl_USRDF_CODE");
            objZNUSRDFM_USRDF_CODE.COLSPAN = 1;
            objZNUSRDFM_USRDF_CODE.ROWSPAN = 1;
			objZNUSRDFM_USRDF_CODE.Index = 104000;
			objZNUSRDFM_USRDF_CODE.NEW_LINE = true;
            objZNUSRDFM_USRDF_CODE.NEW_CELL = true;
            objZNUSRDFM_USRDF_CODE.LINE_REVEAL = false;

			oXForm.AddObject(objZNUSRDFM_USRDF_CODE);

			// Free-text field of length 50, editable in both ADDNEW and UPDATE status.
			objZNUSRDFM_USRDF_DATA.Name = "Txt_ZNUSRDFM_USRDF_DATA";
			objZNUSRDFM_USRDF_DATA.OnBlurEvents = "";
			objZNUSRDFM_USRDF_DATA.Length = 50;
			objZNUSRDFM_USRDF_DATA.Height = 0;
			objZNUSRDFM_USRDF_DATA.Decimal_Point = 0;
			objZNUSRDFM_USRDF_DATA.STATUS_CODE = "ADDNEW,UPDATE";
			objZNUSRDFM_USRDF_DATA.Compulsory = false;
			objZNUSRDFM_USRDF_DATA.Caption = _Captions.Caption(UID_CODE, "lbl_USRDF_DATA");
            objZNUSRDFM_USRDF_DATA.COLSPAN = 1;
            objZNUSRDFM_USRDF_DATA.ROWSPAN = 1;
			objZNUSRDFM_USRDF_DATA.Index = 105000;
			objZNUSRDFM_USRDF_DATA.NEW_LINE = true;
            objZNUSRDFM_USRDF_DATA.NEW_CELL = true;
            objZNUSRDFM_USRDF_DATA.LINE_REVEAL = false;

			oXForm.AddObject(objZNUSRDFM_USRDF_DATA);

			objZNUSRDFM_STAGEU_STATUS.Name = "Txt_ZNUSRDFM_STAGEU_STATUS";
			objZNUSRDFM_STAGEU_STATUS.OnBlurEvents = "";
			objZNUSRDFM_STAGEU_STATUS.Length = 15;
			objZNUSRDFM_STAGEU_STATUS.Height = 0;
			objZNUSRDFM_STAGEU_STATUS.Decimal_Point = 0;
			objZNUSRDFM_STAGEU_STATUS.STATUS_CODE = "ADDNEW,UPDATE";
			objZNUSRDFM_STAGEU_STATUS.Compulsory = false;
			objZNUSRDFM_STAGEU_STATUS.Caption = _Captions.Caption(UID_CODE, "lbl_STAGEU_STATUS");
            objZNUSRDFM_STAGEU_STATUS.COLSPAN = 1;
            objZNUSRDFM_STAGEU_STATUS.ROWSPAN = 1;
			objZNUSRDFM_STAGEU_STATUS.Index = 106000;
			objZNUSRDFM_STAGEU_STATUS.NEW_LINE = true;
            objZNUSRDFM_STAGEU_STATUS.NEW_CELL = true;
            objZNUSRDFM_STAGEU_STATUS.LINE_REVEAL = false;

			oXForm.AddObject(objZNUSRDFM_STAGEU_STATUS);

			objZNUSRDFM_USRDF_NAME01.Name = "Txt_ZNUSRDFM_USRDF_NAME01";
			objZNUSRDFM_USRDF_NAME01.OnBlurEvents = "";
			objZNUSRDFM_USRDF_NAME01.Length = 40;
			objZNUSRDFM_USRDF_NAME01.Height = 0;
			objZNUSRDFM_USRDF_NAME01.Decimal_Point = 0;
			objZNUSRDFM_USRDF_NAME01.STATUS_CODE = "ADDNEW,UPDATE";
			objZNUSRDFM_USRDF_NAME01.Compulsory = false;
			objZNUSRDFM_USRDF_NAME01.Caption = _Captions.Caption(UID_CODE, "lbl_USRDF_NAME01");
            objZNUSRDFM_USRDF_NAME01.COLSPAN = 1;
            objZNUSRDFM_USRDF_NAME01.ROWSPAN = 1;
			objZNUSRDFM_USRDF_NAME01.Index = 107000;
			objZNUSRDFM_USRDF_NAME01.NEW_LINE = true;
            objZNUSRDFM_USRDF_NAME01.NEW_CELL = true;
            objZNUSRDFM_USRDF_NAME01.LINE_REVEAL = false;

			oXForm.AddObject(objZNUSRDFM_USRDF_NAME01);

			// A checkbox, so its Length is 0. setValue and getValue convert its Text to and from a
			// boolean.
			objZNUSRDFM_ACTIVE_BIT.Name = "Txt_ZNUSRDFM_ACTIVE_BIT";
			objZNUSRDFM_ACTIVE_BIT.OnBlurEvents = "";
			objZNUSRDFM_ACTIVE_BIT.Length = 0;
			objZNUSRDFM_ACTIVE_BIT.Height = 0;
			objZNUSRDFM_ACTIVE_BIT.Decimal_Point = 0;
			objZNUSRDFM_ACTIVE_BIT.STATUS_CODE = "ADDNEW,UPDATE";
			objZNUSRDFM_ACTIVE_BIT.Compulsory = false;
			objZNUSRDFM_ACTIVE_BIT.Caption = _Captions.Caption(UID_CODE, "lbl_ACTIVE_BIT");
            objZNUSRDFM_ACTIVE_BIT.COLSPAN = 1;
            objZNUSRDFM_ACTIVE_BIT.ROWSPAN = 1;
			objZNUSRDFM_ACTIVE_BIT.Index = 109000;
			objZNUSRDFM_ACTIVE_BIT.NEW_LINE = true;
            objZNUSRDFM_ACTIVE_BIT.NEW_CELL = true;
            objZNUSRDFM_ACTIVE_BIT.LINE_REVEAL = false;

			oXForm.AddObject(objZNUSRDFM_ACTIVE_BIT);


			// Loads the field-definition rows that the loop below turns into components.
			ctlZZCDF.Process();

			foreach(VContexts i in ctlZZCDF.ZZCDFS)
			{
                AComponent objAComponent;
				
				// The component type is chosen from CDF_TP_CODE: "D" gives a date box, "L" a
				// checkbox, "N" a float box, and any other value a text box. For example, a row
				// with CDF_CODE X1 and type N becomes a WebFloatBox named Txt_CDF_X1.
				if(i.getValue("CDF_TP_CODE") == "D")
					objAComponent = new WebDateBox();
				else if(i.getValue("CDF_TP_CODE") == "L")
					objAComponent = new WebCheckBox();
				else if(i.getValue("CDF_TP_CODE") == "N")
					objAComponent = new WebFloatBox();
				else
					objAComponent = new WebTextBox();

				objAComponent.Name = "Txt_CDF_" + i.getValue("CDF_CODE");
				objAComponent.Length = i.getInteger("CDF_LENGTH");
				objAComponent.Height = 1;
				objAComponent.Decimal_Point = i.getInteger("DECIMAL_POINT");
				objAComponent.STATUS_CODE = i.getValue("STATUS_CODE");
				// A nullable column gives an optional field; a non-nullable one gives a compulsory
				// field.
				objAComponent.Compulsory = !i.getBoolean("COLUMN_NULLABLE");
				
				// A non-empty LABEL_ID is resolved through the captions; otherwise the row's
				// CDF_NAME01 is shown as written.
				if(i.getValue("LABEL_ID") != "")
					objAComponent.Caption = _Captions.Caption(UID_CODE, i.getValue("LABEL_ID"));
				else				
					objAComponent.Caption = i.getValue("CDF_NAME01");
				
				objAComponent.COLSPAN = 1;
				objAComponent.ROWSPAN = 1;
				// Index comes from the row's ORDINAL, so where these fields fall among the fixed
				// ones depends on the values stored in the definitions.
				objAComponent.Index = i.getInteger("ORDINAL");
                objAComponent.NEW_LINE = true;
                objAComponent.NEW_CELL = true;
                objAComponent.LINE_REVEAL = false;

				_ZZCDFElect.Add(objAComponent);

				oXForm.AddObject(objAComponent);
			}
			
			// When access is refused, none of the captions in this block are added to the form.
			if(_DocsPermission.AccessRight(UID_CODE, ZZLOGON_ID, "SECURITY_CODE"))
			{
				// NEW_LINE is set to true on codes 1, 3 and 5, on RIGHT, and on the add and change
				// dates, so each of these pairs with the caption that follows it.
				objZNUSRDFM_USECURITY_CODE1.NEW_LINE = true;
				objZNUSRDFM_USECURITY_CODE1.Name = "Txt_ZNUSRDFM_USECURITY_CODE1";
				objZNUSRDFM_USECURITY_CODE1.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE1");
				// Captions are added through AuthObject rather than AddObject, unlike the input
				// fields.
				oXForm.AuthObject(objZNUSRDFM_USECURITY_CODE1);

				objZNUSRDFM_USECURITY_CODE2.Name = "Txt_ZNUSRDFM_USECURITY_CODE2";
				objZNUSRDFM_USECURITY_CODE2.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE2");
				oXForm.AuthObject(objZNUSRDFM_USECURITY_CODE2);

				objZNUSRDFM_USECURITY_CODE3.NEW_LINE = true;
				objZNUSRDFM_USECURITY_CODE3.Name = "Txt_ZNUSRDFM_USECURITY_CODE3";
				objZNUSRDFM_USECURITY_CODE3.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE3");
				oXForm.AuthObject(objZNUSRDFM_USECURITY_CODE3);

				objZNUSRDFM_USECURITY_CODE4.Name = "Txt_ZNUSRDFM_USECURITY_CODE4";
				objZNUSRDFM_USECURITY_CODE4.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE4");
				oXForm.AuthObject(objZNUSRDFM_USECURITY_CODE4);

				objZNUSRDFM_USECURITY_CODE5.NEW_LINE = true;
				objZNUSRDFM_USECURITY_CODE5.Name = "Txt_ZNUSRDFM_USECURITY_CODE5";
				objZNUSRDFM_USECURITY_CODE5.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE5");
				oXForm.AuthObject(objZNUSRDFM_USECURITY_CODE5);

				objZNUSRDFM_USECURITY_CODE6.Name = "Txt_ZNUSRDFM_USECURITY_CODE6";
				objZNUSRDFM_USECURITY_CODE6.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE6");
				oXForm.AuthObject(objZNUSRDFM_USECURITY_CODE6);

				objZNUSRDFM_USECURITY_RIGHT.NEW_LINE = true;
				objZNUSRDFM_USECURITY_RIGHT.Name = "Txt_ZNUSRDFM_USECURITY_RIGHT";
				objZNUSRDFM_USECURITY_RIGHT.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_RIGHT");
				oXForm.AuthObject(objZNUSRDFM_USECURITY_RIGHT);

				// NEW_LINE is set to false here, so this caption stays on the line with
				// USECURITY_RIGHT.
				objZNUSRDFM_USTAGE_CODE.NEW_LINE = false;
				objZNUSRDFM_USTAGE_CODE.Name = "Txt_ZNUSRDFM_USTAGE_CODE";
				objZNUSRDFM_USTAGE_CODE.Caption = _Captions.Caption(UID_CODE, "lbl_USTAGE_CODE");
				oXForm.AuthObject(objZNUSRDFM_USTAGE_CODE);

				objZNUSRDFM_UZADD_DATE.NEW_LINE = true;
				objZNUSRDFM_UZADD_DATE.Name = "Txt_ZNUSRDFM_UZADD_DATE";
				objZNUSRDFM_UZADD_DATE.Caption = _Captions.Caption(UID_CODE, "lbl_UZADD_DATE");
				oXForm.AuthObject(objZNUSRDFM_UZADD_DATE);

				objZNUSRDFM_UZADD_USER.Name = "Txt_ZNUSRDFM_UZADD_USER";
				objZNUSRDFM_UZADD_USER.Caption = _Captions.Caption(UID_CODE, "lbl_UZADD_USER");
				oXForm.AuthObject(objZNUSRDFM_UZADD_USER);

				objZNUSRDFM_UZCHG_DATE.NEW_LINE = true;
				objZNUSRDFM_UZCHG_DATE.Name = "Txt_ZNUSRDFM_UZCHG_DATE";
				objZNUSRDFM_UZCHG_DATE.Caption = _Captions.Caption(UID_CODE, "lbl_UZCHG_DATE");
				oXForm.AuthObject(objZNUSRDFM_UZCHG_DATE);

				objZNUSRDFM_UZCHG_USER.Name = "Txt_ZNUSRDFM_UZCHG_USER";
				objZNUSRDFM_UZCHG_USER.Caption = _Captions.Caption(UID_CODE, "lbl_UZCHG_USER");
				oXForm.AuthObject(objZNUSRDFM_UZCHG_USER);
			}

			// Hidden box whose Index of 102002 places it just after LOGON_ID's 102000.
			objDATA_VFS_UXDIR_CODE.Name = "Txt_DATA_VFS_UXDIR_CODE";
			objDATA_VFS_UXDIR_CODE.Caption = _Captions.Caption(UID_CODE,"lbl_UXDIR_CODE");
			objDATA_VFS_UXDIR_CODE.NEW_CELL = true;
			objDATA_VFS_UXDIR_CODE.NEW_LINE = true;
			objDATA_VFS_UXDIR_CODE.Index = 102002;
			objDATA_VFS_UXDIR_CODE.STATUS_CODE = "HIDDEN";

			oXForm.AddObject(objDATA_VFS_UXDIR_CODE);


			// Added whether or not the permission check passed, with a fixed Text.
			objZNUSRDFM_XUID_CODE.NEW_LINE = true;
			objZNUSRDFM_XUID_CODE.Name = "Txt_ZNUSRDFM_XUID_CODE";
			objZNUSRDFM_XUID_CODE.Caption = _Captions.Caption(UID_CODE, "lbl_XUID_CODE");
			objZNUSRDFM_XUID_CODE.Text = "UID02210C";
			oXForm.AuthObject(objZNUSRDFM_XUID_CODE);

			_Captions.Caption(UID_CODE, "lbl_XUID_CODE");

			// Dependencies are processed and attached only after every form object exists.
			ctlXDepend.Process();
			oXForm.AddXDepend(ctlXDepend.Depends);

			// The form is handed to the window only once all of its fields are in place.
			oWindow.AddWebForm(oXForm);

			_WebCellsPanel.ZZMUKI_EDITION = IXLELIN_EDITION;

			// The grid is bound to query QID02210C and starts in VIEW status with a page size of
			// 15.
			_WebCellsPanel.Name = "Wxf";
			_WebCellsPanel.UID_CODE = UID_CODE;
			_WebCellsPanel.USQL_CODE = "QID02210C";
			_WebCellsPanel.STATUS_CODE = "VIEW";
			_WebCellsPanel.IsRender = true;
            _WebCellsPanel.DbName = DbName;
            _WebCellsPanel.PageSize = 15;
			_WebCellsPanel.OnInit(objHttpContext);
			_WebCellsPanel.WxfLook_Up = true;

			// USQL_CODE was set to a non-empty value just above, so the grid is added here.
			if(_WebCellsPanel.USQL_CODE != "")
				oWindow.AddWxfPanel(_WebCellsPanel);

            // The window is initialized last, after the panels, lookup, form and grid have all
            // been added to it.
            oWindow.DbName = DbName;
            oWindow.OnInit(objHttpContext);
		}

		///<summary>
		///Generate the HTML tags and put inside the HtmlTextWriter. 
		///</summary>
		///<param name='objTextWriter'>
		///a stream control for writing text of declared namespace class.
		///</param>
		public void Render(HtmlTextWriter objTextWriter)
		{
			// Copies the grid's view status and the stage code into the panels before anything is
			// rendered.
			objWebPanels.setValue("UID02210C", "view_status", _WebCellsPanel.VIEW_STATUS);
			objWebPanels["UID02210C", "stage"] = ZZVIEW_STAGEU_CODE;

			// The toolbar is built from the UPDATE button code using the entity's data status.
			// Only these buttons are added to the window.
			dbToolbar Toolbar = new dbToolbar();
			Toolbar.BTNS_CODE = "UPDATE;";
			Toolbar.UID_CODE = UID_CODE;
			Toolbar.Trans = Trans;
			Toolbar.DATA_STATUS_CODE = _UID02210CEntity.DATA_STATUS_CODE;
			Toolbar.Process();
			objWebBTNS = Toolbar.XWebBTNS;

			ZZBTNS objZZBTNS = new ZZBTNS();
			objZZBTNS.BTNS_CODE = "UID02210C_FUNS;Basic_VFS";
			objZZBTNS.UID_CODE = UID_CODE;
			objZZBTNS.BTN_CLASS_CODE = "FUNS";
			objZZBTNS.Trans = Trans;
			objZZBTNS.DATA_STATUS_CODE = _UID02210CEntity.DATA_STATUS_CODE;
			objZZBTNS.Process();
            
			if(objZZBTNS.BTNS != null)
			{
			}

			ZZBTNS objZZPRINT = new ZZBTNS();
			objZZPRINT.BTNS_CODE = "ADVANCE;UID02210C";
			objZZPRINT.UID_CODE = UID_CODE;
			objZZPRINT.BTN_CLASS_CODE = "PRINT";
			objZZPRINT.VIEW_STAGEU_CODE = ZZVIEW_STAGEU_CODE;
			objZZPRINT.Trans = Trans;
			objZZPRINT.DATA_STATUS_CODE = _UID02210CEntity.DATA_STATUS_CODE;
			objZZPRINT.Process();
            
			if(objZZPRINT.BTNS != null)
			{
			}

			oWindow.AddToolBar(objWebBTNS);

			// Shows the current stage code in the stage caption; that caption is on the form only
			// when permission was granted.
			objZNUSRDFM_USTAGE_CODE.Text = ZZVIEW_STAGEU_CODE;

			// Writes the view codes back to the status bag and the window so that the next request
			// reads the same values.
			_STATUS_DATA["ZZVIEW_STATUS_CODE"] = ZZVIEW_STATUS_CODE;
			_STATUS_DATA["ZZVIEW_STAGEU_CODE"] = ZZVIEW_STAGEU_CODE;
			oWindow.VIEW_STATUS_CODE = ZZVIEW_STATUS_CODE;
			oWindow.VIEW_STAGEU_CODE = ZZVIEW_STAGEU_CODE;

			// The grid is pointed at the entity's PK_DATA and given the request's event arguments.
			_WebCellsPanel.Trans = Trans;
			_WebCellsPanel.VIEW_STATUS_CODE = ZZVIEW_STATUS_CODE;
			_WebCellsPanel.VIEW_STAGEU_CODE = ZZVIEW_STAGEU_CODE;
			_WebCellsPanel.ZZEventArgs = ZZEventArgs;
			_WebCellsPanel.Pointer_Value = _UID02210CEntity.PK_DATA;

			if(_WebCellsPanel.USQL_CODE != "")
			{
				// Restricts the grid to rows whose LOGON_ID equals the value held under panel
				// UID02210A, key XLOGON_ID.
				_WebCellsPanel.AddSimpleWhereClause("ZNUSRDFM","LOGON_ID", objWebPanels["UID02210A","XLOGON_ID"]);

				// The lookup filter applies only when both a column choice and a search value are
				// present.
				if(_WebOption.Text != "" && _WebLookup.Text != "")
				{
					// Builds a semicolon-prefixed list of the six searchable columns, in the form
					// ";ZNUSRDFM.LOGON_ID;ZNUSRDFM.UID_CODE;...".
					string XWXF_COLUMN = "";

					XWXF_COLUMN += ";ZNUSRDFM.LOGON_ID";
					XWXF_COLUMN += ";ZNUSRDFM.UID_CODE";
					XWXF_COLUMN += ";ZNUSRDFM.USRDF_CODE";
					XWXF_COLUMN += ";ZNUSRDFM.USRDF_DATA";
					XWXF_COLUMN += ";ZNUSRDFM.STAGEU_STATUS";
					XWXF_COLUMN += ";ZNUSRDFM.USRDF_NAME01";
					
					ZZTrace.Error(ZFILE_NAME, "lookup_xxxxxx" + _WebOption.Text);

					// There are three cases. Option text containing ";" is passed as a column list
					// under the any-column tag. Text equal to ZZLOOKUP_ANY_COLUMN uses the
					// six-column list. Any other text is a single column: for example, option
					// ZNUSRDFM.UID_CODE with lookup A1 gives AddXWhereClause("",
					// "ZNUSRDFM.UID_CODE", "A1").
					if(_WebOption.Text.IndexOf(";") >= 0)
						_WebCellsPanel.AddXWhereClause("ZZLOOKUP_ANY_COLUMN", _WebOption.Text, _WebLookup.Text);
					else if(_WebOption.Text == "ZZLOOKUP_ANY_COLUMN")
						_WebCellsPanel.AddXWhereClause("ZZLOOKUP_ANY_COLUMN", XWXF_COLUMN, _WebLookup.Text);
					else
						_WebCellsPanel.AddXWhereClause("", _WebOption.Text, _WebLookup.Text);
				}
			}


			// Runs only after every where clause has been added, so that the filters take effect.
			_WebCellsPanel.Process();

			// The window receives the updated status bag and the same Exceptions list instance, so
			// errors it records appear in this class's list.
			oWindow.WindowsStatus = _STATUS_DATA;
			oWindow.UID_CODE = "UID02210C";
			oWindow.Template = "";
			oWindow.Trans = Trans;

			oWindow.Exceptions = Exceptions;
			oWindow.Render(objTextWriter);
            
		}

        ///<summary>
        ///Declare the component properties.
        ///</summary>
        public UID02210CE Entity
        {
            // Replacing the entity changes what setValue fills, what getValue shows and what
            // Render passes to the toolbar and grid.
            get
            {
                return _UID02210CEntity;
            }
            set
            {
                _UID02210CEntity = value;
            }
        }
    
        /// <summary>
        /// Sets the grid search value; it must be set before Render to affect the filter.
        /// </summary>
        public string ZZLookup
        {
            get
            {
                return _WebLookup.Text;
            }
            set
            {
                _WebLookup.Text = value;
            }
        }
        /// <summary>
        /// Sets the chosen lookup column key, which Render matches against the three filter cases.
        /// </summary>
        public string ZZWebOption
        {
            get
            {
                return _WebOption.Text;
            }
            set
            {
                _WebOption.Text = value;
            }
        }

        /// <summary>
        /// A value set here before OnInit is replaced by the panels that dbTab builds.
        /// </summary>
        public WebPanels ZZPanels
        {
            get
            {
                return objWebPanels;
            }
            set
            {
                objWebPanels = value;
            }
        }

        /// <summary>
        /// Overwritten in OnInit, so setting it beforehand has no lasting effect.
        /// </summary>
        public string DbName
        {
            get
            {
                return _DbName;
            }
            set
            {
                _DbName = value;
            }
        }

        /// <summary>
        /// Filled from the status bag in OnInit and used to index the live management block.
        /// </summary>
        public string ZZLiveBlock
        {
            get
            {
                return _ZZLiveBlock;
            }
            set
            {
                _ZZLiveBlock = value;
            }
        }
        /// <summary>
        /// Loaded from the live block in OnInit and used for the permission check.
        /// </summary>
        public string ZZLOGON_ID
        {
            get
            {
                return _ZZLOGON_ID;
            }
            set
            {
                _ZZLOGON_ID = value;
            }
        }
        /// <summary>
        /// Copied from the status bag in OnInit.
        /// </summary>
        public string ZZEventOpts
        {
            get
            {
                return _ZZEventOpts;
            }
            set
            {
                _ZZEventOpts = value;
            }
        }
        /// <summary>
        /// Render writes this back into the status bag and passes it to the window and the grid.
        /// </summary>
        public string ZZVIEW_STATUS_CODE
        {
            get
            {
                return _ZZVIEW_STATUS_CODE;
            }
            set
            {
                _ZZVIEW_STATUS_CODE = value;
            }
        }
        /// <summary>
        /// Render uses it for the panels, the stage caption, the print buttons, the window and the
        /// grid.
        /// </summary>
        public string ZZVIEW_STAGEU_CODE
        {
            get
            {
                return _ZZVIEW_STAGEU_CODE;
            }
            set
            {
                _ZZVIEW_STAGEU_CODE = value;
            }
        }
        public string ZZEventStatus
        {
            get
            {
                return _ZZEventStatus;
            }
            set
            {
                _ZZEventStatus = value;
            }
        }
        public string ZZEventStage
        {
            get
            {
                return _ZZEventStage;
            }
            set
            {
                _ZZEventStage = value;
            }
        }
        /// <summary>
        /// Passed to the grid in Render.
        /// </summary>
        public string ZZEventArgs
        {
            get
            {
                return _ZZEventArgs;
            }
            set
            {
                _ZZEventArgs = value;
            }
        }

        /// <summary>
        /// Taken from the status bag, or from the live block when the bag has none, and then given
        /// to the window.
        /// </summary>
        public string LOGON_LANG
        {
            get
            {
                return _LOGON_LANG;
            }
            set
            {
                _LOGON_LANG = value;
            }
        }

        public string ATVT_CODE
        {
            get
            {
                return _ATVT_CODE;
            }
            set
            {
                _ATVT_CODE = value;
            }
        }

        public string DATA_STATUS_CODE
        {
            get
            {
                return _DATA_STATUS_CODE;
            }
            set
            {
                _DATA_STATUS_CODE = value;
            }
        }
    }
}
