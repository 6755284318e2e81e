/*
 * Holds one ZNUSRDFM row together with screen and processing state for the UID02210C panel. Every
 * property simply reads and writes a private backing field, with no validation and no side
 * effects. Seven properties carry AttributeMapping to ZNUSRDFM columns, and the rest carry no
 * mapping attribute. The action class hands instances to the model and gets instances back, then
 * reads DATA_STATUS_CODE and Exceptions to decide whether the result reaches the view. PK_DATA
 * builds the key string that the action's PICKUP branch splits apart again.
 */
using Dot.StreamObject;
using System;
using System.Collections.Generic;

namespace Ixlelin.UserPanel
{
    /// <summary>
    /// UID02210CE
    /// </summary>
    public class UID02210CE : EntityObject
    {
        #region ZNUSRDFM_offline (auto code gen. 08-22-2014 15:00:44)
        /// <summary>
        /// Each mapped property is paired with the ZNUSRDFM column of the same name. LOGON_ID,
        /// UID_CODE and USRDF_CODE together are the three values that PK_DATA encodes as the key.
        /// </summary>
        [AttributeMapping(TableName = "ZNUSRDFM", ColumnName = "LOGON_ID")]
        public string LOGON_ID
        {
            set
            {
                _LOGON_ID = value;
            }
            get
            {
                return _LOGON_ID;
            }
        }

        [AttributeMapping(TableName = "ZNUSRDFM", ColumnName = "UID_CODE")]
        public string UID_CODE
        {
            set
            {
                _UID_CODE = value;
            }
            get
            {
                return _UID_CODE;
            }
        }

        [AttributeMapping(TableName = "ZNUSRDFM", ColumnName = "USRDF_CODE")]
        public string USRDF_CODE
        {
            set
            {
                _USRDF_CODE = value;
            }
            get
            {
                return _USRDF_CODE;
            }
        }

        [AttributeMapping(TableName = "ZNUSRDFM", ColumnName = "USRDF_DATA")]
        public string USRDF_DATA
        {
            set
            {
                _USRDF_DATA = value;
            }
            get
            {
                return _USRDF_DATA;
            }
        }

        [AttributeMapping(TableName = "ZNUSRDFM", ColumnName = "STAGEU_STATUS")]
        public string STAGEU_STATUS
        {
            set
            {
                _STAGEU_STATUS = value;
            }
            get
            {
                return _STAGEU_STATUS;
            }
        }

        [AttributeMapping(TableName = "ZNUSRDFM", ColumnName = "USRDF_NAME01")]
        public string USRDF_NAME01
        {
            set
            {
                _USRDF_NAME01 = value;
            }
            get
            {
                return _USRDF_NAME01;
            }
        }

        /// <summary>
        /// This is the only Boolean mapped column. Its backing field starts false, so a new entity
        /// reads as inactive until the value is set.
        /// </summary>
        [AttributeMapping(TableName = "ZNUSRDFM", ColumnName = "ACTIVE_BIT")]
        public Boolean ACTIVE_BIT
        {
            set
            {
                _ACTIVE_BIT = value;
            }
            get
            {
                return _ACTIVE_BIT;
            }
        }


        /// <summary>
        /// This property has no mapping attribute and starts as "Unproven". The action class copies
        /// a retrieved entity into the view only when this property reads "Verified".
        /// </summary>
        public string DATA_STATUS_CODE
        {
            set
            {
                _DATA_STATUS_CODE = value;
            }
            get
            {
                return _DATA_STATUS_CODE;
            }
        }


        public string DATA_ATVT_CODE
        {
            set
            {
                _DATA_ATVT_CODE = value;
            }
            get
            {
                return _DATA_ATVT_CODE;
            }
        }

        public string ATVT_CODE
        {
            set
            {
                _ATVT_CODE = value;
            }
            get
            {
                return _ATVT_CODE;
            }
        }

        public String P_DATA
        {
            set
            {
                _P_DATA = value;
            }
            get
            {
                return _P_DATA;
            }
        }

        /// <summary>
        /// Starts as a fresh Wxf instance, so a new entity returns a non-null object here unless
        /// null is assigned later.
        /// </summary>
        public Wxf Wxf
        {
            set
            {
                _Wxf = value;
            }
            get
            {
                return _Wxf;
            }
        }
        #endregion

        #region zproto

        /// <summary>
        /// Primary key encoded string.
        /// </summary>
        public String PK_DATA
        {
            // Each key column is written as NAME=value, encoded on its own with Base64Encoder, and
            // the three parts are joined by '|'. For example, LOGON_ID "A", UID_CODE "B" and
            // USRDF_CODE "C" give Base64Encoder("LOGON_ID=A") + "|" + Base64Encoder("UID_CODE=B")
            // + "|" + Base64Encoder("USRDF_CODE=C"). This matches the '|' and '=' separators and
            // the Base64 flag that the PICKUP branch in UID02210CUI configures.
            get
            {
                return Ixlelin.Framework.Util.ZZGeneral.Base64Encoder("LOGON_ID=" + LOGON_ID) +
                    "|" + Ixlelin.Framework.Util.ZZGeneral.Base64Encoder("UID_CODE=" + UID_CODE) +
                    "|" + Ixlelin.Framework.Util.ZZGeneral.Base64Encoder("USRDF_CODE=" + USRDF_CODE);
            }
        }

        #endregion

        /// <summary>
        /// The six security code strings and USECURITY_RIGHT carry no mapping attribute. The codes
        /// start empty, and the right level starts at 50.
        /// </summary>
        public string USECURITY_CODE1
        {
            set
            {
                _USECURITY_CODE1 = value;
            }
            get
            {
                return _USECURITY_CODE1;
            }
        }

        public string USECURITY_CODE2
        {
            set
            {
                _USECURITY_CODE2 = value;
            }
            get
            {
                return _USECURITY_CODE2;
            }
        }

        public string USECURITY_CODE3
        {
            set
            {
                _USECURITY_CODE3 = value;
            }
            get
            {
                return _USECURITY_CODE3;
            }
        }

        public string USECURITY_CODE4
        {
            set
            {
                _USECURITY_CODE4 = value;
            }
            get
            {
                return _USECURITY_CODE4;
            }
        }

        public string USECURITY_CODE5
        {
            set
            {
                _USECURITY_CODE5 = value;
            }
            get
            {
                return _USECURITY_CODE5;
            }
        }

        public string USECURITY_CODE6
        {
            set
            {
                _USECURITY_CODE6 = value;
            }
            get
            {
                return _USECURITY_CODE6;
            }
        }

        public int USECURITY_RIGHT
        {
            set
            {
                _USECURITY_RIGHT = value;
            }
            get
            {
                return _USECURITY_RIGHT;
            }
        }

        /// <summary>
        /// The add and change date and user values are held as plain strings. They start empty, and
        /// nothing here checks their format.
        /// </summary>
        public string UZADD_DATE
        {
            set
            {
                _UZADD_DATE = value;
            }
            get
            {
                return _UZADD_DATE;
            }
        }
        public string UZADD_USER
        {
            set
            {
                _UZADD_USER = value;
            }
            get
            {
                return _UZADD_USER;
            }
        }
        public string UZCHG_DATE
        {
            set
            {
                _UZCHG_DATE = value;
            }
            get
            {
                return _UZCHG_DATE;
            }
        }
        public string UZCHG_USER
        {
            set
            {
                _UZCHG_USER = value;
            }
            get
            {
                return _UZCHG_USER;
            }
        }

        #region Private Class Level Variables (auto code gen. 08-22-2014 15:00:44)
        /// <summary>
        /// Every string field starts as "", so a new entity's getters return empty strings rather
        /// than null.
        /// </summary>
        private string _LOGON_ID = "";
        private string _UID_CODE = "";
        private string _USRDF_CODE = "";
        private string _USRDF_DATA = "";
        private string _STAGEU_STATUS = "";
        private string _USRDF_NAME01 = "";
        private Boolean _ACTIVE_BIT = false;
        /// <summary>
        /// This is a public field, not a property, and it starts as an empty list. Every handler in
        /// the action class treats a count of zero as success, and all of them except OnUserDef
        /// commit on that condition.
        /// </summary>
        public List<LogisticException> Exceptions = new List<LogisticException>();
        private string _DATA_ATVT_CODE = "";
        private string _DATA_STATUS_CODE = "Unproven";
        private string _ATVT_CODE = "";
        private string _P_DATA = "";
        private Wxf _Wxf = new Wxf();

        private string _USECURITY_CODE1 = "";
        private string _USECURITY_CODE2 = "";
        private string _USECURITY_CODE3 = "";
        private string _USECURITY_CODE4 = "";
        private string _USECURITY_CODE5 = "";
        private string _USECURITY_CODE6 = "";
        private int _USECURITY_RIGHT = 50;
        private string _UZADD_DATE = "";
        private string _UZADD_USER = "";
        private string _UZCHG_DATE = "";
        private string _UZCHG_USER = "";
        #endregion

    }
}
