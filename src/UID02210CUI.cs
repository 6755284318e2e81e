/*
 * Handles the UID02210C panel's actions for a single HTTP request by moving a UID02210CE entity
 * between the view (UID02210CV) and the model (UID02210CM). OnInit runs first: it copies the
 * database name, event arguments and logon id out of the view, and the StreamContext opened later
 * depends on that database name. Process opens a writeable StreamContext, gives it to the model,
 * initializes the model, calls base.Process, and always closes the context at the end. Each
 * handler sends the view's entity to the model, commits and shows the result only when no
 * exceptions came back, and always passes the exceptions back to the view. Render then pulls the
 * values into the view and writes it out.
 */
using System;
using System.Web;

using Ixlelin.Framework;
using Ixlelin.Framework.Util;
using Ixlelin.Framework.UI;
using Ixlelin.Framework.Business;

using Dot.StreamObject;

namespace Ixlelin.UserPanel
{
    public class UID02210CUI : BaseAction
    {
        /// <summary>
        /// Used as the trace tag for every Debug and Error call in this class.
        /// </summary>
        private const string ZFILE_NAME = "UID02210CC";
        private const string IXLELIN_EDITION = "MIN";
        /// <summary>
        /// A single instance per action object, shared by OnRetrieve and OnUserDef. Values set by
        /// one call, such as the Data entries, stay in place for any later call on the same object.
        /// </summary>
        private XEventArgs _XEventArgs = new XEventArgs();
        private UID02210CM _UID02210CM = new UID02210CM();

        private Ixlelin.Framework.UI.WebLookup objWebLookup = new Ixlelin.Framework.UI.WebLookup();
        private Ixlelin.Framework.UI.WebOption objWebOption = new Ixlelin.Framework.UI.WebOption();
        /// <summary>
        /// Among the three web helpers, only this panel is used in the shown code: the ACTIVETAB
        /// branch fills its VIEW_STATUS.
        /// </summary>
        private Ixlelin.Framework.UI.WebCellsPanel oWebWxfPanel = new Ixlelin.Framework.UI.WebCellsPanel();

        private ZZCaptions _Captions = new ZZCaptions();

        private UID02210CV _UID02210CV = new UID02210CV();

        public UID02210CUI()
        {
        }

        /// <summary>
        /// Builds the lookup arguments according to cDefined_Code, asks the model for the matching
        /// entity, and shows that entity only if it comes back "Verified". Codes other than LOOKUP,
        /// PICKUP and ACTIVETAB, such as the "NEXT" passed by OnDelete, skip the setup branches and
        /// go straight to the shared retrieve.
        /// </summary>
        public override void OnRetrieve(string cDefined_Code)
        {
            _XEventArgs.UDEF_CODE = cDefined_Code;
            UID02210CE oEntity = _UID02210CV.Entity;

            if (cDefined_Code == "LOOKUP")
            {
                // When no lookup column is chosen, the else branch falls back to USRDF_CODE.
                if (_UID02210CV.ZZWebOption != "")
                {
                    if (_UID02210CV.ZZWebOption != "ZZLOOKUP_ANY_COLUMN")
                    {
                        _XEventArgs.Data["LOOKUP_DATA"] = _UID02210CV.ZZLookup;
                        _XEventArgs.Data["LOOKUP_COLUMN_NAME"] = _UID02210CV.ZZWebOption;
                        // The lookup text and column are saved in panel state under UID02210C, so
                        // that a later ACTIVETAB call can restore them.
                        _UID02210CV.ZZPanels["UID02210C", "lookup"] = _UID02210CV.ZZLookup;
                        _UID02210CV.ZZPanels["UID02210C", "column"] = _UID02210CV.ZZWebOption;
                    }
                    else
                    {
                        // Builds a list of table-qualified column names, each prefixed by ';',
                        // giving ";ZNUSRDFM.LOGON_ID;ZNUSRDFM.UID_CODE;...;ZNUSRDFM.USRDF_NAME01".
                        // The panel state stores the marker "ZZLOOKUP_ANY_COLUMN" rather than this
                        // list, so the list is rebuilt on the next LOOKUP.
                        String cns = "";
                        cns += ";ZNUSRDFM.LOGON_ID";
                        cns += ";ZNUSRDFM.UID_CODE";
                        cns += ";ZNUSRDFM.USRDF_CODE";
                        cns += ";ZNUSRDFM.USRDF_DATA";
                        cns += ";ZNUSRDFM.STAGEU_STATUS";
                        cns += ";ZNUSRDFM.USRDF_NAME01";
                        _XEventArgs.Data["LOOKUP_DATA"] = _UID02210CV.ZZLookup;
                        _XEventArgs.Data["LOOKUP_COLUMN_NAME"] = cns;
                        _UID02210CV.ZZPanels["UID02210C", "lookup"] = _UID02210CV.ZZLookup;
                        _UID02210CV.ZZPanels["UID02210C", "column"] = "ZZLOOKUP_ANY_COLUMN";
                    }
                }
                else
                {
                    _XEventArgs.Data["LOOKUP_DATA"] = _UID02210CV.ZZLookup;
                    _XEventArgs.Data["LOOKUP_COLUMN_NAME"] = "USRDF_CODE";
                    _UID02210CV.ZZPanels["UID02210C", "lookup"] = _UID02210CV.ZZLookup;
                    _UID02210CV.ZZPanels["UID02210C", "column"] = "USRDF_CODE";
                }
            }
            else if (cDefined_Code == "PICKUP")
            {
                // ZZEventOpts is expected in the format that UID02210CE.PK_DATA produces: Base64
                // parts joined by '|', each holding a NAME=value pair. The three key columns are
                // then read from the splitter by name.
                Ixlelin.Framework.Util.Spliter spl = new Spliter(_UID02210CV.ZZEventOpts);
                spl.Separator = '|';
                spl.Separatorb = '=';
                spl.DecodeBase64 = true;
                spl.Split();
                oEntity.LOGON_ID = spl["LOGON_ID"];
                oEntity.UID_CODE = spl["UID_CODE"];
                oEntity.USRDF_CODE = spl["USRDF_CODE"];
            }
            else if (cDefined_Code == "ACTIVETAB")
            {
                // Restores the lookup, column and stage that an earlier LOOKUP saved for this
                // panel, along with the stored view status.
                _UID02210CV.ZZLookup = _UID02210CV.ZZPanels["UID02210C", "lookup"];
                _UID02210CV.ZZWebOption = _UID02210CV.ZZPanels["UID02210C", "column"];
                _UID02210CV.ZZEventStage = _UID02210CV.ZZPanels["UID02210C", "stage"];
                oWebWxfPanel.VIEW_STATUS = _UID02210CV.ZZPanels.getVContexts("UID02210C", "view_status");
                oEntity.LOGON_ID = _UID02210CV.ZZPanels["UID02210A", "XLOGON_ID"];
            }

            // This runs for every cDefined_Code, so LOGON_ID always comes from the UID02210A
            // panel's XLOGON_ID. It replaces the value that the PICKUP or ACTIVETAB branch set
            // above.
            oEntity.LOGON_ID = _UID02210CV.ZZPanels["UID02210A", "XLOGON_ID"];
            Dot.StreamObject.ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE1 ");
            // The model gets both the prepared event arguments and the entity. The result's
            // exceptions are traced before any decision about whether to show it.
            UID02210CE oResult = _UID02210CM.Retrieves(_XEventArgs, oEntity);
            Dot.StreamObject.ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE2 " + oResult.DATA_STATUS_CODE);
            foreach (LogisticException oException in oResult.Exceptions)
            {
                Dot.StreamObject.ZZTrace.Debug(ZFILE_NAME, "...123456...Exceptions " + oException.Name + " - " + oException.Logistic + " - " + oException.Refx);
            }
            Dot.StreamObject.ZZTrace.Debug(ZFILE_NAME, "...123456...Count " + oResult.Exceptions.Count);
            Dot.StreamObject.ZZTrace.Debug(ZFILE_NAME, oResult.LOGON_ID);
            Dot.StreamObject.ZZTrace.Debug(ZFILE_NAME, oResult.UID_CODE);
            Dot.StreamObject.ZZTrace.Debug(ZFILE_NAME, oResult.USRDF_CODE);

            // In both branches, a result replaces the view's entity and status only when
            // DATA_STATUS_CODE is "Verified". Otherwise the view keeps its previous entity.
            if (cDefined_Code == "LOOKUP")
            {
                if (oResult.DATA_STATUS_CODE == "Verified")
                {
                    _UID02210CV.Entity = oResult;
                    _UID02210CV.ZZVIEW_STATUS_CODE = _UID02210CV.ZZEventStatus;
                    _UID02210CV.ZZVIEW_STAGEU_CODE = _UID02210CV.ZZEventStage;
                }
            }
            else
            {
                if (oResult.DATA_STATUS_CODE == "Verified")
                {
                    _UID02210CV.Entity = oResult;
                    _UID02210CV.ZZVIEW_STATUS_CODE = _UID02210CV.ZZEventStatus;
                    _UID02210CV.ZZVIEW_STAGEU_CODE = _UID02210CV.ZZEventStage;
                }
            }
            // Exceptions reach the view whether or not the result was shown.
            _UID02210CV.Exceptions = oResult.Exceptions;
        }

        public override void OnDefault()
        {
            // The view's entity, status and stage change only when Default reports no exceptions.
            // When it does report exceptions, nothing is committed here.
            UID02210CE oEntity = _UID02210CM.Default(_UID02210CV.Entity);
            if (oEntity.Exceptions.Count == 0)
            {
                // The commit comes before the view is updated, so the view shows only data whose
                // transaction was committed in this request.
                Trans.Commit();
                _UID02210CV.Entity = oEntity;
                _UID02210CV.ZZVIEW_STATUS_CODE = _UID02210CV.ZZEventStatus;
                _UID02210CV.ZZVIEW_STAGEU_CODE = _UID02210CV.ZZEventStage;
            }
            _UID02210CV.Exceptions = oEntity.Exceptions;
        }

        public override void OnUpdate()
        {
            // Follows the same pattern as OnDefault, with extra tracing of the status and of each
            // exception returned by Update.
            UID02210CE oEntity = _UID02210CM.Update(_UID02210CV.Entity);
            Dot.StreamObject.ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE2 " + oEntity.DATA_STATUS_CODE);
            foreach (LogisticException oException in oEntity.Exceptions)
            {
                Dot.StreamObject.ZZTrace.Debug(ZFILE_NAME, "...123456...Exceptions " + oException.Name + " - " + oException.Logistic + " - " + oException.Refx);
            }
            Dot.StreamObject.ZZTrace.Debug(ZFILE_NAME, "...123456...Count " + oEntity.Exceptions.Count);
            if (oEntity.Exceptions.Count == 0)
            {
                Trans.Commit();
                _UID02210CV.Entity = oEntity;
                _UID02210CV.ZZVIEW_STATUS_CODE = _UID02210CV.ZZEventStatus;
                _UID02210CV.ZZVIEW_STAGEU_CODE = _UID02210CV.ZZEventStage;
            }
            _UID02210CV.Exceptions = oEntity.Exceptions;
        }

        public override void OnAddNew()
        {
            // The same commit-then-show pattern, applied to the result of AddNew.
            UID02210CE oEntity = _UID02210CM.AddNew(_UID02210CV.Entity);
            Dot.StreamObject.ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE2 " + oEntity.DATA_STATUS_CODE);
            foreach (LogisticException oException in oEntity.Exceptions)
            {
                Dot.StreamObject.ZZTrace.Debug(ZFILE_NAME, "...123456...Exceptions " + oException.Name + " - " + oException.Logistic + " - " + oException.Refx);
            }
            Dot.StreamObject.ZZTrace.Debug(ZFILE_NAME, "...123456...Count " + oEntity.Exceptions.Count);
            if (oEntity.Exceptions.Count == 0)
            {
                Trans.Commit();
                _UID02210CV.Entity = oEntity;
                _UID02210CV.ZZVIEW_STATUS_CODE = _UID02210CV.ZZEventStatus;
                _UID02210CV.ZZVIEW_STAGEU_CODE = _UID02210CV.ZZEventStage;
            }
            _UID02210CV.Exceptions = oEntity.Exceptions;
        }

        public override void OnDelete()
        {
            UID02210CE oEntity = _UID02210CM.Delete(_UID02210CV.Entity);
            if (oEntity.Exceptions.Count == 0)
            {
                Trans.Commit();

                // After a committed delete, the view is refilled by a retrieve with code "NEXT".
                // That retrieve replaces the entity only if its result is "Verified". The status
                // and stage lines below then run regardless of what the retrieve returned.
                this.OnRetrieve("NEXT");

                _UID02210CV.ZZVIEW_STATUS_CODE = _UID02210CV.ZZEventStatus;
                _UID02210CV.ZZVIEW_STAGEU_CODE = _UID02210CV.ZZEventStage;
            }
            // This assignment runs after the retrieve above has set the view's exceptions, so the
            // delete's exceptions are the ones that remain in the view.
            _UID02210CV.Exceptions = oEntity.Exceptions;
        }

        /// <summary>
        /// Passes the action code, user code, current view status and the sender "UID02210C" to the
        /// model. Unlike the other handlers, this one calls no Trans.Commit on success.
        /// </summary>
        public override void OnUserDef(string cAction_Code, string cDefined_Code)
        {
            _XEventArgs.UDEF_CODE = cDefined_Code;
            _XEventArgs.Events = cAction_Code;
            _XEventArgs.STATUS_CODE = _UID02210CV.ZZVIEW_STATUS_CODE;
            _XEventArgs.Sender = "UID02210C";
            UID02210CE oEntity = _UID02210CM.UserDefine(_XEventArgs, _UID02210CV.Entity);
            if (oEntity.Exceptions.Count == 0)
            {
                _UID02210CV.Entity = oEntity;
                _UID02210CV.ZZVIEW_STATUS_CODE = _UID02210CV.ZZEventStatus;
                _UID02210CV.ZZVIEW_STAGEU_CODE = _UID02210CV.ZZEventStage;
                Dot.StreamObject.ZZTrace.Debug(ZFILE_NAME, cAction_Code + "," + cDefined_Code);
            }
            _UID02210CV.Exceptions = oEntity.Exceptions;
        }

        public override void Process()
        {
            try
            {
                // The model works inside the same context as this action, so Commit and RollBack
                // here apply to the model's work.
                Trans = new StreamContext(DbName);
                Trans.Writeable = true;
                _UID02210CM.Trans = Trans;
                _UID02210CM.ZZLiveBlock = _UID02210CV.ZZLiveBlock;
                _UID02210CM.Initialize();
                base.Process();
                Dot.StreamObject.ZZTrace.Debug(ZFILE_NAME, "Process");
            }
            catch (LogisticException exe)
            {
                // A LogisticException is added to the view's exceptions so it can be shown on the
                // page. Other exceptions are only traced.
                _UID02210CV.Exceptions.Add(exe);
                Dot.StreamObject.ZZTrace.Error(ZFILE_NAME, exe);
                try
                {
                    // Rollback is wrapped in its own try, so a failing rollback is traced instead
                    // of replacing the original exception.
                    Trans.RollBack();
                }
                catch (System.Exception ex)
                {
                    Dot.StreamObject.ZZTrace.Error(ZFILE_NAME, ex);
                }
            }
            catch (System.Exception ex)
            {
                Dot.StreamObject.ZZTrace.Error(ZFILE_NAME, ex);
                try
                {
                    Trans.RollBack();
                }
                catch (System.Exception)
                {
                }
            }
            finally
            {
                // Close runs on success and on every caught exception alike.
                Trans.Close();
                Dot.StreamObject.ZZTrace.Debug(ZFILE_NAME, "Finally");
            }
        }

        public override void OnInit(HttpContext objHttpContext)
        {
            // The view must be initialized from the HTTP context before its DbName, event
            // arguments, status and logon id are copied. setValue is called last, after those
            // copies.
            _UID02210CV.OnInit(objHttpContext);
            DbName = _UID02210CV.DbName;
            ZZEventArgs = _UID02210CV.ZZEventArgs;
            ZZVIEW_STATUS_CODE = _UID02210CV.ZZVIEW_STATUS_CODE;
            _UID02210CM.ZZLOGON_ID = _UID02210CV.ZZLOGON_ID;
            _UID02210CV.setValue();
        }

        public override void Render(System.Web.UI.HtmlTextWriter objTextWriter)
        {
            // getValue runs before Render, so the values set during Process are in the view before
            // it is written out.
            _UID02210CV.getValue();
            _UID02210CV.Render(objTextWriter);
        }
    }
}
