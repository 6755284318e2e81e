/*
 * Reads and maintains user-defined records in the ZNUSRDFM table, keyed by logon id, UID code and
 * USRDF code, and reports results and errors on the passed entity's Exceptions list rather than by
 * throwing. Initialize copies the inherited transaction, context block and logon id into the
 * helper objects, so it has to run before any other method. Each public operation first asks
 * _DocsPermission for the matching right on "UID02210C". Write paths then run Verify and build a
 * key condition narrowed to the current logon and by _DataPermission. Calls on one instance share
 * objCondition, objRetrieveEntity and _DataPermission.TABLE_NAME, so each method rebuilds or
 * resets them before use.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixlelin.UserPanel
{
    /// <summary>
    /// Trans, ZZLiveBlock and ZZLOGON_ID come from BLogic; this class only reads them, and only
    /// Initialize passes them on to the helpers.
    /// </summary>
    public class UID02210CM : Ixlelin.Framework.Business.BLogic
    {
        /// <summary>
        /// Tag passed to ZZTrace.Debug so that trace lines from this class can be told apart.
        /// </summary>
        private const string ZFILE_NAME = "UID02210CM";
        private const string IXLELIN_EDITION = "MIN";
        /// <summary>
        /// Shared query and result holders. Verify, Update and Delete each replace them with new
        /// objects before use, so no value carries over between calls.
        /// </summary>
        private Dot.StreamObject.CriteriaRetrieve objRetrieveEntity;
        private List<Dot.StreamObject.EntityObject> objEntityContainer;
        private Dot.StreamObject.Condition objCondition;
        /// <summary>
        /// Default-value helper. The constructor sets its UID_CODE, and Initialize gives it the
        /// context; Default depends on both.
        /// </summary>
        private Ixlelin.Framework.ZZDefault objDefault = new Ixlelin.Framework.ZZDefault();
        /// <summary>
        /// Row-level permission helper whose TABLE_NAME is changed by several methods; Verify sets
        /// it to ZUPRGHDM, and AddNew and Update set it back to ZNUSRDFM.
        /// </summary>
        private Ixlelin.Framework.ZZDataPermission _DataPermission = new Ixlelin.Framework.ZZDataPermission();
        private Ixlelin.Framework.ZZDocsPermission _DocsPermission = new Ixlelin.Framework.ZZDocsPermission();
        private Ixlelin.Framework.ZZSetting _Setting = new Ixlelin.Framework.ZZSetting();
        private Ixlelin.Framework.Util.XConvert _Convert = new Ixlelin.Framework.Util.XConvert();

        public UID02210CM()
        {
            // Same program code that every permission check and the search agent pass as a
            // literal.
            objDefault.UID_CODE = "UID02210C";
        }

        /// <summary>
        /// Must run after the base class has Trans, ZZLiveBlock and ZZLOGON_ID set. Each helper
        /// keeps the values it held at this moment, so a later change to those properties does not
        /// reach the helpers.
        /// </summary>
        public void Initialize()
        {
            objDefault.ZZLiveBlock = ZZLiveBlock;
            objDefault.Trans = Trans;
            objDefault.ZZLOGON_ID = ZZLOGON_ID;
            _Convert.ZZLiveBlock = ZZLiveBlock;
            _Convert.Trans = Trans;
            _DataPermission.ZZLiveBlock = ZZLiveBlock;
            _DataPermission.Trans = Trans;
            _DataPermission.TABLE_NAME = "ZNUSRDFM";
            _DataPermission.ZZLOGON_ID = ZZLOGON_ID;
            // Loads data access rights for ZNUSRDFM up front; AddNew repeats this call before
            // reading ACCESS_AUTH.
            _DataPermission.DataAccessRight();
            _DocsPermission.ZZLiveBlock = ZZLiveBlock;
            _DocsPermission.Trans = Trans;
            _Setting.ZZLOGON_ID = ZZLOGON_ID;
            _Setting.Trans = Trans;
        }

        /// <summary>
        /// 交易檢核
        /// </summary>
        public UID02210CE Verify(UID02210CE _Entity)
        {
            // All three fields must be non-null, or Trim throws. After trimming, a value made only
            // of spaces becomes empty and is reported as DataMiss below.
            _Entity.LOGON_ID = _Entity.LOGON_ID.Trim();
            _Entity.UID_CODE = _Entity.UID_CODE.Trim();
            _Entity.USRDF_CODE = _Entity.USRDF_CODE.Trim();

            // The three missing-field checks do not return early, so one call can report all three
            // fields together.
            if (Dot.StreamObject.Util.IsNullOrEmpty(_Entity.LOGON_ID)) {
                _Entity.Exceptions.Add(new Dot.StreamObject.LogisticException("LOGON_ID", "DataMiss"));
            }

            if (Dot.StreamObject.Util.IsNullOrEmpty(_Entity.UID_CODE)) {
                _Entity.Exceptions.Add(new Dot.StreamObject.LogisticException("UID_CODE", "DataMiss"));
            }

            if (Dot.StreamObject.Util.IsNullOrEmpty(_Entity.USRDF_CODE)) {
                _Entity.Exceptions.Add(new Dot.StreamObject.LogisticException("USRDF_CODE", "DataMiss"));
            }

            // 使用過濾點 [ZUPRGHDM]功能屬性管理
            if (!Dot.StreamObject.Util.IsNullOrEmpty(_Entity.UID_CODE)) {
                objRetrieveEntity = new Dot.StreamObject.CriteriaRetrieve(typeof(Ixlelin.Entity.ZUPRGHDMEntity));
                objRetrieveEntity.Top = 1;
                objCondition = objRetrieveEntity.NewCondition();
                objCondition.Equals("UID_CODE", _Entity.UID_CODE);

                // Narrows the lookup by the caller's data permissions on ZUPRGHDM. A program row
                // the caller may not see is therefore reported as DataNotFd, the same as one that
                // does not exist.
                _DataPermission.TABLE_NAME = "ZUPRGHDM";
                _DataPermission.AccessCondition(objCondition);
                
                objEntityContainer = Trans.RetrieveEntitys(objRetrieveEntity);
                if (objEntityContainer.Count == 0) {
                    _Entity.Exceptions.Add(new Dot.StreamObject.LogisticException("UID_CODE", "DataNotFd", _Entity.UID_CODE));
                } else {
                    Ixlelin.Entity.ZUPRGHDMEntity data = (Ixlelin.Entity.ZUPRGHDMEntity)objEntityContainer[0];
                    // On a match, the stored UID_CODE replaces the entered one, so later writes
                    // use the value as the table holds it.
                    if (data.Verified) {
                        _Entity.UID_CODE = data.UID_CODE;
                    } else {
                        _Entity.Exceptions.Add(new Dot.StreamObject.LogisticException("UID_CODE", "DataNotFd", _Entity.UID_CODE));
                    }
                }
            }

            return _Entity;
        }
        /// <summary>
        /// Verifies each entity in order and returns a new list. The entities are changed in place
        /// as well, so the input list ends up holding the same, updated objects.
        /// </summary>
        public List<UID02210CE> Verify(List <UID02210CE> _Entitys){
            List<UID02210CE> _ReturnEntitys = new List<UID02210CE>();
            foreach (UID02210CE _oEntity in _Entitys) {
                _ReturnEntitys.Add(Verify(_oEntity));
            }
            return _ReturnEntitys;
        }
        /// <summary>
        /// 資料預設值
        /// </summary>
        public UID02210CE Default(UID02210CE _Entity)
        {
            // Each field is passed with its current value and replaced by whatever getDefault
            // returns for that field name under the program code set in the constructor.
            _Entity.UID_CODE = objDefault.getDefault("UID_CODE", _Entity.UID_CODE);
            _Entity.USRDF_CODE = objDefault.getDefault("USRDF_CODE", _Entity.USRDF_CODE);
            _Entity.USRDF_DATA = objDefault.getDefault("USRDF_DATA", _Entity.USRDF_DATA);
            _Entity.STAGEU_STATUS = objDefault.getDefault("STAGEU_STATUS", _Entity.STAGEU_STATUS);
            _Entity.USRDF_NAME01 = objDefault.getDefault("USRDF_NAME01", _Entity.USRDF_NAME01);
            _Entity.ACTIVE_BIT = objDefault.getDefault("ACTIVE_BIT", _Entity.ACTIVE_BIT);
            return _Entity;
        }
        /// <summary>
        /// 資料預設值
        /// </summary>
        public List<UID02210CE> Default(List<UID02210CE> _Entitys){
            // Applies the single-entity Default to each item in order; an empty input gives an
            // empty list.
            List<UID02210CE> _ReturnEntitys = new List<UID02210CE>();
            foreach (UID02210CE _oEntity in _Entitys) {
                _ReturnEntitys.Add(Default(_oEntity));
            }
            return _ReturnEntitys;
        }
        public UID02210CE Search(Ixlelin.Framework.Business.XEventArgs objEventArgs, UID02210CE _Entity) {
            // Without ACCESS right the method returns at once with NotAccessRight and leaves Wxf
            // unset.
            if (!_DocsPermission.AccessRight("UID02210C", ZZLOGON_ID, "ACCESS")) {
                _Entity.Exceptions.Add(new Dot.StreamObject.LogisticException("UID02210C", "NotAccessRight"));
                return _Entity;
            }
            Ixlelin.Framework.ZZSQLStatement oAgent = new Ixlelin.Framework.ZZSQLStatement();
            oAgent.Trans = Trans;
            oAgent.UID_CODE = "UID02210C";
            oAgent.ZZLiveBlock = ZZLiveBlock;
            // Asks for one row more than objEventArgs.Top; the same limit is passed to the reader
            // below. For example, Top 50 reads up to 51 rows.
            oAgent.Restrict = objEventArgs.Top + 1;
            oAgent.Process("QID02210C");
            Ixlelin.Framework.ZZQLite oZZQLite = oAgent.oZZQLite;
            
            // Three filter slots come from the event data pairs T1/V1 to T3/V3. The Data lookups
            // assume all six keys are present, and Make must run after the clauses are added so
            // SQLStatement includes them.
            oZZQLite.AddXWhereClause("",objEventArgs.Data["T1"],objEventArgs.Data["V1"]);
            oZZQLite.AddXWhereClause("",objEventArgs.Data["T2"],objEventArgs.Data["V2"]);
            oZZQLite.AddXWhereClause("",objEventArgs.Data["T3"],objEventArgs.Data["V3"]);
            oZZQLite.Make();

            Dot.StreamObject.QueryRows dataReader = new Dot.StreamObject.QueryRows(Trans);
            dataReader.CommandText = oZZQLite.SQLStatement;
            dataReader.Top = oAgent.Restrict;
            dataReader.Open();

            Dot.StreamObject.Wxf objTable = new Dot.StreamObject.Wxf();
            // Grid columns are declared in the order of AttributeMappings. The row loop below
            // relies on that order matching the query's column positions.
            objTable.XDeclareStart();
            foreach (Dot.StreamObject.AttributeMapping objZULCDDA in oZZQLite.AttributeMappings) {
                objTable.XDeclare(objZULCDDA);
            }
            objTable.XDeclareFinal();

            Ixlelin.Framework.ZZCOLUMN objZZCOLUMN = new Ixlelin.Framework.ZZCOLUMN();
            objZZCOLUMN.Trans = Trans;
            string PK_DATA;
            while (!dataReader.EOF) {
                PK_DATA = "";
                objTable.AddNew();
                int i = 0;
                // Reader column i is paired with mapping i, so the SQL from QID02210C must return
                // its columns in the same order as AttributeMappings.
                foreach (Dot.StreamObject.AttributeMapping objZULCDDA in oZZQLite.AttributeMappings) {
                    Object value = dataReader[i];
                    objTable[objZULCDDA.Name] = value;
                    // Looks up each column's metadata so that only primary key columns contribute
                    // to PK_DATA.
                    objZZCOLUMN.getDefault(objZULCDDA.TableName, objZULCDDA.ColumnName);
                    if (objZZCOLUMN.PK_COLUMN_BIT) {
                        if (PK_DATA != ""){
                            PK_DATA = PK_DATA + "|";
                        }
                        // Each key column is encoded as Base64 of "name=value", and the parts are
                        // joined with "|". With key columns LOGON_ID=A and USRDF_CODE=X, PK_DATA
                        // is Base64("LOGON_ID=A") + "|" + Base64("USRDF_CODE=X").
                        PK_DATA = PK_DATA + Ixlelin.Framework.Util.ZZGeneral.Base64Encoder(objZULCDDA.ColumnName +"="+ value);
                    }
                    i++;
                }
                objTable.PK_DATA = PK_DATA;
                objTable.Update();
                dataReader.MoveNext();
            }
            // The reader is closed only on this normal path; the finished grid is returned on the
            // entity's Wxf.
            dataReader.Close();
            _Entity.Wxf = objTable;
            return _Entity;
        }
        public UID02210CE Retrieves(Ixlelin.Framework.Business.XEventArgs objEventArgs, UID02210CE _Entity)
        {
            if (!_DocsPermission.AccessRight("UID02210C", ZZLOGON_ID, "ACCESS")) {
                _Entity.Exceptions.Add(new Dot.StreamObject.LogisticException("UID02210C", "NotAccessRight"));
                return _Entity;
            }

            // This local hides the shared field, but objCondition on the next line is the shared
            // field and is overwritten.
            Dot.StreamObject.CriteriaRetrieve objRetrieveEntity;
            objRetrieveEntity = new Dot.StreamObject.CriteriaRetrieve(typeof (Ixlelin.Entity.ZNUSRDFMEntity));
            objRetrieveEntity.Top = objEventArgs.Top;
			objCondition = objRetrieveEntity.NewCondition();
			
            // Sort direction comes from the ZZOrderByAsc setting read with "YES" as its second
            // argument. FIRST, NEXT, CANCEL, LOOKUP, ACTIVETAB and the default case use this
            // direction; LAST and PREV reverse it.
            bool bOrderByAsc = _Setting.getBoolean("ZZOrderByAsc", "YES");

            switch(objEventArgs.UDEF_CODE){
                // FIRST and LAST differ only in sort direction; only the first row returned is
                // copied back to the entity.
                case "FIRST" : 
                    objRetrieveEntity.OrderBy("USRDF_CODE", bOrderByAsc);
                    break;
                case "LAST" : 
                    objRetrieveEntity.OrderBy("USRDF_CODE", !bOrderByAsc);
                    break;
                case "NEXT" :
                    //檢索條件
                    if(_Entity.P_DATA == ""){
                        if (bOrderByAsc) {
                            objCondition.GreaterThan("USRDF_CODE", _Entity.USRDF_CODE);
                        } else {
                            objCondition.LessThan("USRDF_CODE", _Entity.USRDF_CODE);
                        }
                    } else {
                        if (bOrderByAsc) {
                            objCondition.GreaterThan("USRDF_CODE", _Entity.P_DATA);
                        } else {
                            objCondition.LessThan("USRDF_CODE", _Entity.P_DATA);
                        }
                    }
                    //顯示次序
                    objRetrieveEntity.OrderBy("USRDF_CODE", bOrderByAsc);
                    break;
                case "PREV":
                    //檢索條件
                    if(bOrderByAsc){
                        objCondition.LessThan("USRDF_CODE", _Entity.USRDF_CODE);
                    } else {
                        objCondition.GreaterThan("USRDF_CODE", _Entity.USRDF_CODE);
                    }
                    //顯示次序
                    objRetrieveEntity.OrderBy("USRDF_CODE", !bOrderByAsc);
                    break;
                case "CANCEL":
                    objRetrieveEntity.OrderBy("USRDF_CODE", bOrderByAsc);
                    break;
                case "LOOKUP":
                    Dot.StreamObject.ZZTrace.Debug(ZFILE_NAME,"...LOOKUP_COLUMN_NAME...["+objEventArgs.Data["LOOKUP_COLUMN_NAME"]);
                    Dot.StreamObject.ZZTrace.Debug(ZFILE_NAME,"...LOOKUP_DATA...["+objEventArgs.Data["LOOKUP_DATA"]);
                    
                    // LOOKUP_COLUMN_NAME may hold several column names separated by ';'. Each name
                    // gets an Expression built from the same LOOKUP_DATA.
                    string lookup_columns = objEventArgs.Data["LOOKUP_COLUMN_NAME"];
                    string lookup_data = objEventArgs.Data["LOOKUP_DATA"];

                    lookup_columns = lookup_columns +";";
                    string[] lookup_column_name = lookup_columns.Split(';');
                    for (int i = 0; i < lookup_column_name.Length; i++) {
                        string col_name = lookup_column_name[i];
                        
                        // Once the event data holds more than one entry, each column's expression
                        // is placed in its own sub-condition created from objCondition instead of
                        // directly on it.
                        if(objEventArgs.Data.Count>1){
                            Dot.StreamObject.Condition objMultipleCondition =objCondition.NewCondition();
                            objMultipleCondition.Expression(col_name,lookup_data);
                        
                        } else {
                            objCondition.Expression(col_name,lookup_data);
                        }
                    }
                    objRetrieveEntity.OrderBy("USRDF_CODE", bOrderByAsc);
                    break;
                case "ACTIVETAB":
                    //檢索條件
                    if (_Entity.UID_CODE !=""){
                        objCondition.Equals("UID_CODE",_Entity.UID_CODE);
                    }
                    if (_Entity.USRDF_CODE !=""){
                        objCondition.Equals("USRDF_CODE",_Entity.USRDF_CODE);
                    }
                    objRetrieveEntity.OrderBy("USRDF_CODE", bOrderByAsc);
                    break;
                default :
                    // Default case: each non-empty key field becomes an equality filter; if all
                    // are empty, only the conditions added after the switch remain.
                    if (_Entity.LOGON_ID !=""){
                        objCondition.Equals("LOGON_ID",_Entity.LOGON_ID);
                    }
                    if (_Entity.UID_CODE !=""){
                        objCondition.Equals("UID_CODE",_Entity.UID_CODE);
                    }
                    
                    if (_Entity.USRDF_CODE !=""){
                        objCondition.Equals("USRDF_CODE",_Entity.USRDF_CODE);
                    }
                    objRetrieveEntity.OrderBy("USRDF_CODE", bOrderByAsc);
                    break;
            }

            // These conditions apply in every case. The current logon id limits results to that
            // user's rows, and data permissions may narrow them further, so navigation never moves
            // outside what the caller may see.
            if (!string.IsNullOrEmpty(ZZLOGON_ID)) objCondition.Equals("LOGON_ID",ZZLOGON_ID);
            _DataPermission.AccessCondition(objCondition);
            
            if (!Dot.StreamObject.Util.IsNullOrEmpty(_Entity.LOGON_ID)){
                objCondition.Equals("LOGON_ID",_Entity.LOGON_ID);
            }
            
            System.Collections.Generic.List<Ixlelin.Entity.ZNUSRDFMEntity> collRetrieveEntity;
            collRetrieveEntity = Trans.RetrieveEntitys<Ixlelin.Entity.ZNUSRDFMEntity>(objRetrieveEntity);

            Dot.StreamObject.ZZTrace.Debug(ZFILE_NAME,"...123456..."+"["+collRetrieveEntity.Count);

            // An empty result becomes a navigation message only for NEXT (DataEOF), PREV
            // (DataBOF), FIRST and LAST (DataBlank); the method returns without touching the
            // entity's other fields.
            if(collRetrieveEntity.Count == 0 && objEventArgs.UDEF_CODE == "NEXT"){
                _Entity.Exceptions.Add(new Dot.StreamObject.LogisticException("USRDF_CODE", "DataEOF","DataEOF"));
                return _Entity;
            } else if(collRetrieveEntity.Count == 0 && objEventArgs.UDEF_CODE == "PREV"){
                _Entity.Exceptions.Add(new Dot.StreamObject.LogisticException("USRDF_CODE", "DataBOF","DataBOF"));
                return _Entity;
            } else if(collRetrieveEntity.Count == 0 && (objEventArgs.UDEF_CODE == "FIRST" || objEventArgs.UDEF_CODE == "LAST")){
                _Entity.Exceptions.Add(new Dot.StreamObject.LogisticException("USRDF_CODE", "DataBlank","DataBlank"));
                return _Entity;
            }

            // 無資料，不回應任何訊息
            if(collRetrieveEntity.Count == 0 && objEventArgs.UDEF_CODE == "LOOKUP"){
                
            // 無資料，不回應任何訊息
            } else if(collRetrieveEntity.Count == 0 && objEventArgs.UDEF_CODE == "ACTIVETAB"){
                
            // 無資料，不回應任何訊息
            } else if(collRetrieveEntity.Count == 0){
                // For CANCEL with nothing found, the entity is still marked Verified; its fields
                // keep what the caller sent.
                if(objEventArgs.UDEF_CODE == "CANCEL"){
                    _Entity.DATA_STATUS_CODE = "Verified";
                }

            // 有資料，回應查詢到的明細
            } else {
                // Only the first row is used, which, given the ordering above, is the nearest
                // match in the requested direction.
                Ixlelin.Entity.ZNUSRDFMEntity objZNUSRDFMEntity = collRetrieveEntity[0];
                Dot.StreamObject.ZZTrace.IXLELIN_DEBUG_LOG = true;
                _Entity.LOGON_ID = objZNUSRDFMEntity.LOGON_ID;
                _Entity.UID_CODE = objZNUSRDFMEntity.UID_CODE;
                _Entity.USRDF_CODE = objZNUSRDFMEntity.USRDF_CODE;
                _Entity.USRDF_DATA = objZNUSRDFMEntity.USRDF_DATA;
                _Entity.STAGEU_STATUS = objZNUSRDFMEntity.STAGEU_STATUS;
                _Entity.USRDF_NAME01 = objZNUSRDFMEntity.USRDF_NAME01;
                _Entity.ACTIVE_BIT = objZNUSRDFMEntity.ACTIVE_BIT;
                // Audit dates are returned as strings through _Convert; the security codes come
                // back under U-prefixed names.
                _Entity.UZADD_DATE = _Convert.ToDateTimeString(objZNUSRDFMEntity.ZADD_DATE);
                _Entity.UZADD_USER = objZNUSRDFMEntity.ZADD_USER;
                _Entity.UZCHG_DATE = _Convert.ToDateTimeString(objZNUSRDFMEntity.ZCHG_DATE);
                _Entity.UZCHG_USER = objZNUSRDFMEntity.ZCHG_USER;
                _Entity.USECURITY_CODE1 = objZNUSRDFMEntity.ZSECURITY_CODE1;
                _Entity.USECURITY_CODE2 = objZNUSRDFMEntity.ZSECURITY_CODE2;
                _Entity.USECURITY_CODE3 = objZNUSRDFMEntity.ZSECURITY_CODE3;
                _Entity.USECURITY_CODE4 = objZNUSRDFMEntity.ZSECURITY_CODE4;
                _Entity.USECURITY_CODE5 = objZNUSRDFMEntity.ZSECURITY_CODE5;
                _Entity.USECURITY_CODE6 = objZNUSRDFMEntity.ZSECURITY_CODE6;
                _Entity.DATA_STATUS_CODE = "Verified";
            }
            return _Entity;
        }
        public UID02210CE AddNew(UID02210CE _Entity)
        {
            // Needs ADDNEW right; the check runs before any validation, so a caller without the
            // right gets only NotAddnewRight.
            if (!_DocsPermission.AccessRight("UID02210C", ZZLOGON_ID, "ADDNEW")) {
                _Entity.Exceptions.Add(new Dot.StreamObject.LogisticException("UID02210C", "NotAddnewRight"));
                return _Entity;
            }
            
            _Entity.ATVT_CODE = "ADDNEW";
            // Verify trims the key fields and may replace UID_CODE with the stored value, so the
            // duplicate check and the insert below use the cleaned keys.
            _Entity = Verify(_Entity);
            if (_Entity.Exceptions.Count > 0){
                return _Entity;
            }

            // When a logon is present, a user can add rows only under their own LOGON_ID.
            if (!string.IsNullOrEmpty(ZZLOGON_ID) && _Entity.LOGON_ID != ZZLOGON_ID) {
                _Entity.Exceptions.Add(new Dot.StreamObject.LogisticException("LOGON_ID", "NotAddnewRight"));
                return _Entity;
            }

            Ixlelin.Entity.ZNUSRDFMEntity objZNUSRDFMEntity = new Ixlelin.Entity.ZNUSRDFMEntity();

            // 取得最新的DataKey
            Ixlelin.Framework.ZZHDKeyLib objZZHDKeyLib = new Ixlelin.Framework.ZZHDKeyLib();
            objZZHDKeyLib.Trans = Trans;
            
            objZNUSRDFMEntity.LOGON_ID = _Entity.LOGON_ID;
            objZNUSRDFMEntity.UID_CODE = _Entity.UID_CODE;
            objZNUSRDFMEntity.USRDF_CODE = _Entity.USRDF_CODE;
            // Fills the new entity by its key. Verified being true means a row with this key
            // already exists, so a duplicate is reported as DataExist and nothing is written.
            Trans.RetrieveEntity(objZNUSRDFMEntity);
            if (objZNUSRDFMEntity.Verified) {
                _Entity.Exceptions.Add(new Dot.StreamObject.LogisticException("USRDF_CODE", "DataExist",_Entity.USRDF_CODE));
                return _Entity;
            }

            // The add date and user are stamped here. ZCHG_DATE and ZCHG_USER are not set by this
            // method, so the values returned for them are whatever the new entity holds.
            objZNUSRDFMEntity.ZADD_DATE = System.DateTime.Now;
            objZNUSRDFMEntity.ZADD_USER = ZZLOGON_ID;
            // 寫入權限
            _DataPermission.TABLE_NAME= "ZNUSRDFM";
            // Reloads access rights for ZNUSRDFM, because Verify left TABLE_NAME at ZUPRGHDM. The
            // security codes and right stored with the row come from this result.
            _DataPermission.DataAccessRight();
            objZNUSRDFMEntity.ZSECURITY_CODE1 =_DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE1");
            objZNUSRDFMEntity.ZSECURITY_CODE2 =_DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE2");
            objZNUSRDFMEntity.ZSECURITY_CODE3 =_DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE3");
            objZNUSRDFMEntity.ZSECURITY_CODE4 =_DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE4");
            objZNUSRDFMEntity.ZSECURITY_CODE5 =_DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE5");
            objZNUSRDFMEntity.ZSECURITY_CODE6 =_DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE6");
            objZNUSRDFMEntity.ZSECURITY_RIGHT =_DataPermission.ACCESS_AUTH.getInteger("SECURITY_RIGHT");
            _Entity.UZADD_DATE = _Convert.ToDateTimeString(objZNUSRDFMEntity.ZADD_DATE);
            _Entity.UZADD_USER = objZNUSRDFMEntity.ZADD_USER;
            _Entity.UZCHG_DATE = _Convert.ToDateTimeString(objZNUSRDFMEntity.ZCHG_DATE);
            _Entity.UZCHG_USER = objZNUSRDFMEntity.ZCHG_USER;
            _Entity.USECURITY_CODE1 = objZNUSRDFMEntity.ZSECURITY_CODE1;
            _Entity.USECURITY_CODE2 = objZNUSRDFMEntity.ZSECURITY_CODE2;
            _Entity.USECURITY_CODE3 = objZNUSRDFMEntity.ZSECURITY_CODE3;
            _Entity.USECURITY_CODE4 = objZNUSRDFMEntity.ZSECURITY_CODE4;
            _Entity.USECURITY_CODE5 = objZNUSRDFMEntity.ZSECURITY_CODE5;
            _Entity.USECURITY_CODE6 = objZNUSRDFMEntity.ZSECURITY_CODE6;

            objZNUSRDFMEntity.LOGON_ID = _Entity.LOGON_ID;
            objZNUSRDFMEntity.UID_CODE = _Entity.UID_CODE;
            objZNUSRDFMEntity.USRDF_CODE = _Entity.USRDF_CODE;
            objZNUSRDFMEntity.USRDF_DATA = _Entity.USRDF_DATA;
            objZNUSRDFMEntity.STAGEU_STATUS = _Entity.STAGEU_STATUS;
            objZNUSRDFMEntity.USRDF_NAME01 = _Entity.USRDF_NAME01;
            objZNUSRDFMEntity.ACTIVE_BIT = _Entity.ACTIVE_BIT;
            // The row is saved only after every check has passed, and only then is the entity
            // marked Verified.
            Trans.SaveChanges(objZNUSRDFMEntity);
            _Entity.DATA_STATUS_CODE = "Verified";
            return _Entity;
        }
        public UID02210CE Update(UID02210CE _Entity)
        {
            // Needs UPDATE right; without it the method returns before any checks.
            if (!_DocsPermission.AccessRight("UID02210C", ZZLOGON_ID, "UPDATE")) {
                _Entity.Exceptions.Add(new Dot.StreamObject.LogisticException("UID02210C", "NotUpdateRight"));
                return _Entity;
            }
            
            _Entity.ATVT_CODE = "UPDATE";
            
            // These checks compare against "" before any trimming. Verify then trims and checks
            // again, so a value made only of spaces is still caught there.
            if (_Entity.LOGON_ID == "") {
                _Entity.Exceptions.Add(new Dot.StreamObject.LogisticException("LOGON_ID", "DataMiss"));
            }
            
            if (_Entity.UID_CODE == "") {
                _Entity.Exceptions.Add(new Dot.StreamObject.LogisticException("UID_CODE", "DataMiss"));
            }
            
            if (_Entity.USRDF_CODE == "") {
                _Entity.Exceptions.Add(new Dot.StreamObject.LogisticException("USRDF_CODE", "DataMiss"));
            }
            
            _Entity = Verify(_Entity);
            if (_Entity.Exceptions.Count > 0){
                return _Entity;
            }
            
            objRetrieveEntity = new Dot.StreamObject.CriteriaRetrieve(typeof (Ixlelin.Entity.ZNUSRDFMEntity));
            objCondition = objRetrieveEntity.NewCondition();
			
			// The record is found by its full key. Together with the logon filter below, a user
			// can only update their own rows.
			objCondition.Equals("LOGON_ID",_Entity.LOGON_ID);
			objCondition.Equals("UID_CODE",_Entity.UID_CODE);
			objCondition.Equals("USRDF_CODE",_Entity.USRDF_CODE);
			
            if (!string.IsNullOrEmpty(ZZLOGON_ID)) objCondition.Equals("LOGON_ID",ZZLOGON_ID);
            // Update permission conditions can hide a record that exists, and the result is then
            // reported as DataNotFd. Verify left the table name at ZUPRGHDM.
            _DataPermission.TABLE_NAME = "ZNUSRDFM";
            // Update-specific permission conditions are added last, after the key and logon
            // filters.
            _DataPermission.UpdateCondition(objCondition);

            Dot.StreamObject.EntityObject _ReturnEntity = Trans.RetrieveEntity(objRetrieveEntity);
            if (_ReturnEntity != null) {
                Ixlelin.Entity.ZNUSRDFMEntity objZNUSRDFMEntity = (Ixlelin.Entity.ZNUSRDFMEntity) _ReturnEntity;
                if (objZNUSRDFMEntity.Verified) {
                    // Only the change stamp and the editable fields are overwritten. The add date,
                    // add user and security codes keep their stored values and are echoed back
                    // after the save.
                    objZNUSRDFMEntity.ZCHG_DATE = System.DateTime.Now;
                    objZNUSRDFMEntity.ZCHG_USER = ZZLOGON_ID;
                    objZNUSRDFMEntity.LOGON_ID = _Entity.LOGON_ID;
                    objZNUSRDFMEntity.UID_CODE = _Entity.UID_CODE;
                    objZNUSRDFMEntity.USRDF_CODE = _Entity.USRDF_CODE;
                    objZNUSRDFMEntity.USRDF_DATA = _Entity.USRDF_DATA;
                    objZNUSRDFMEntity.STAGEU_STATUS = _Entity.STAGEU_STATUS;
                    objZNUSRDFMEntity.USRDF_NAME01 = _Entity.USRDF_NAME01;
                    objZNUSRDFMEntity.ACTIVE_BIT = _Entity.ACTIVE_BIT;

                    Trans.SaveChanges(objZNUSRDFMEntity);
                    // The returned audit and security fields reflect the row as just saved, not
                    // what the caller sent.
                    _Entity.UZADD_DATE = _Convert.ToDateTimeString(objZNUSRDFMEntity.ZADD_DATE);
                    _Entity.UZADD_USER = objZNUSRDFMEntity.ZADD_USER;
                    _Entity.UZCHG_DATE = _Convert.ToDateTimeString(objZNUSRDFMEntity.ZCHG_DATE);
                    _Entity.UZCHG_USER = objZNUSRDFMEntity.ZCHG_USER;
                    _Entity.USECURITY_CODE1 = objZNUSRDFMEntity.ZSECURITY_CODE1;
                    _Entity.USECURITY_CODE2 = objZNUSRDFMEntity.ZSECURITY_CODE2;
                    _Entity.USECURITY_CODE3 = objZNUSRDFMEntity.ZSECURITY_CODE3;
                    _Entity.USECURITY_CODE4 = objZNUSRDFMEntity.ZSECURITY_CODE4;
                    _Entity.USECURITY_CODE5 = objZNUSRDFMEntity.ZSECURITY_CODE5;
                    _Entity.USECURITY_CODE6 = objZNUSRDFMEntity.ZSECURITY_CODE6;
                    _Entity.DATA_STATUS_CODE = "Verified";
                } else {
                    // A null result and a row that is not Verified are both reported as DataNotFd
                    // on USRDF_CODE.
                    _Entity.Exceptions.Add(new Dot.StreamObject.LogisticException("USRDF_CODE", "DataNotFd"));
                }
            } else {
                _Entity.Exceptions.Add(new Dot.StreamObject.LogisticException("USRDF_CODE", "DataNotFd"));
            }
            return _Entity;
        }
       
        public UID02210CE Delete(UID02210CE _Entity)
        {
            // Needs DELETE right; this method does not call Verify, so key values are used exactly
            // as passed, without trimming.
            if (!_DocsPermission.AccessRight("UID02210C", ZZLOGON_ID, "DELETE")) {
                _Entity.Exceptions.Add(new Dot.StreamObject.LogisticException("UID02210C", "NotDeleteRight"));
                return _Entity;
            }
            
            _Entity.ATVT_CODE = "DELETE";

            // Each missing key returns at once, so only the first missing field is reported.
            if (_Entity.LOGON_ID == "") {
                _Entity.Exceptions.Add(new Dot.StreamObject.LogisticException("LOGON_ID", "DataMiss"));
                return _Entity;
            }

            if (_Entity.UID_CODE == "") {
                _Entity.Exceptions.Add(new Dot.StreamObject.LogisticException("UID_CODE", "DataMiss"));
                return _Entity;
            }

            if (_Entity.USRDF_CODE == "") {
                _Entity.Exceptions.Add(new Dot.StreamObject.LogisticException("USRDF_CODE", "DataMiss"));
                return _Entity;
            }

            objRetrieveEntity = new Dot.StreamObject.CriteriaRetrieve(typeof (Ixlelin.Entity.ZNUSRDFMEntity));
            objCondition = objRetrieveEntity.NewCondition();
			
			objCondition.Equals("LOGON_ID",_Entity.LOGON_ID);
			objCondition.Equals("UID_CODE",_Entity.UID_CODE);
			objCondition.Equals("USRDF_CODE",_Entity.USRDF_CODE);
			
            // The logon filter and delete permission conditions mean a user can only delete rows
            // they can see and own; anything else is reported as DataNotFd.
            if (!string.IsNullOrEmpty(ZZLOGON_ID)) objCondition.Equals("LOGON_ID",ZZLOGON_ID);
            _DataPermission.DeleteCondition(objCondition);
            
            Dot.StreamObject.EntityObject _ReturnEntity = Trans.RetrieveEntity(objRetrieveEntity);
            if (_ReturnEntity != null) {
                // On a successful delete, nothing is added to Exceptions and DATA_STATUS_CODE is
                // left as passed, so an empty Exceptions list is the only sign of success.
                if (_ReturnEntity.Verified) {
                    Trans.DeleteEntity(_ReturnEntity);
                } else {
                    _Entity.Exceptions.Add(new Dot.StreamObject.LogisticException("USRDF_CODE", "DataNotFd"));
                    return _Entity;
                }
            } else {
                _Entity.Exceptions.Add(new Dot.StreamObject.LogisticException("USRDF_CODE", "DataNotFd"));
            }
            return _Entity;
        }
        
        /// <summary>
        /// Returns the entity unchanged whatever cMethod holds.
        /// </summary>
        public UID02210CE UserDefine(Ixlelin.Framework.Business.XEventArgs cMethod,UID02210CE _Entity)
        {
            return _Entity;
        }
    }
}
