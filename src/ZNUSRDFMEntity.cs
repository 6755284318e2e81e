/*
 * Holds one ZNUSRDFM record in memory as eighteen typed properties. Each property carries an
 * AttributeMapping that pairs table ZNUSRDFM with the column of the same name, so the table and
 * column of every value travel with the type. Every property is a plain get and set over a private
 * backing field declared at the end of the class. Nothing is validated, converted or derived, so
 * any value is stored as given, including null for the string ones. The fields start from fixed
 * defaults rather than null, so a fresh instance reads as empty strings, false, zero and
 * DateTime.MinValue until something assigns it.
 */
using Dot.StreamObject;
using System;

namespace Ixlelin.Entity
{
    /// <summary>
    /// ZNUSRDFMEntity: one row of table ZNUSRDFM.
    /// </summary>
    public class ZNUSRDFMEntity : EntityObject
    {
        #region ZNUSRDFM
        /// <summary>
        /// The attribute records the ColumnName string, not the property name. Renaming a property
        /// therefore leaves its mapping unchanged, while editing this string points the property at
        /// another column.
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
        /// Boolean is the System alias of bool, so this value can never be null and reads false
        /// until it is set.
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
        /// ZADD_DATE and ZCHG_DATE are DateTime values rather than strings, so they cannot be null.
        /// A date that was never assigned reads DateTime.MinValue, the smallest DateTime.
        /// </summary>
        [AttributeMapping(TableName = "ZNUSRDFM", ColumnName = "ZADD_DATE")]
        public DateTime ZADD_DATE
        {
            set
            {
                _ZADD_DATE = value;
            }
            get
            {
                return _ZADD_DATE;
            }
        }

        [AttributeMapping(TableName = "ZNUSRDFM", ColumnName = "ZADD_USER")]
        public string ZADD_USER
        {
            set
            {
                _ZADD_USER = value;
            }
            get
            {
                return _ZADD_USER;
            }
        }

        [AttributeMapping(TableName = "ZNUSRDFM", ColumnName = "ZCHG_DATE")]
        public DateTime ZCHG_DATE
        {
            set
            {
                _ZCHG_DATE = value;
            }
            get
            {
                return _ZCHG_DATE;
            }
        }

        [AttributeMapping(TableName = "ZNUSRDFM", ColumnName = "ZCHG_USER")]
        public string ZCHG_USER
        {
            set
            {
                _ZCHG_USER = value;
            }
            get
            {
                return _ZCHG_USER;
            }
        }

        /// <summary>
        /// The six ZSECURITY_CODE columns are separate string properties of identical shape. There
        /// is no indexer or collection over them, so code that works across all six has to name
        /// each one.
        /// </summary>
        [AttributeMapping(TableName = "ZNUSRDFM", ColumnName = "ZSECURITY_CODE1")]
        public string ZSECURITY_CODE1
        {
            set
            {
                _ZSECURITY_CODE1 = value;
            }
            get
            {
                return _ZSECURITY_CODE1;
            }
        }

        [AttributeMapping(TableName = "ZNUSRDFM", ColumnName = "ZSECURITY_CODE2")]
        public string ZSECURITY_CODE2
        {
            set
            {
                _ZSECURITY_CODE2 = value;
            }
            get
            {
                return _ZSECURITY_CODE2;
            }
        }

        [AttributeMapping(TableName = "ZNUSRDFM", ColumnName = "ZSECURITY_CODE3")]
        public string ZSECURITY_CODE3
        {
            set
            {
                _ZSECURITY_CODE3 = value;
            }
            get
            {
                return _ZSECURITY_CODE3;
            }
        }

        [AttributeMapping(TableName = "ZNUSRDFM", ColumnName = "ZSECURITY_CODE4")]
        public string ZSECURITY_CODE4
        {
            set
            {
                _ZSECURITY_CODE4 = value;
            }
            get
            {
                return _ZSECURITY_CODE4;
            }
        }

        [AttributeMapping(TableName = "ZNUSRDFM", ColumnName = "ZSECURITY_CODE5")]
        public string ZSECURITY_CODE5
        {
            set
            {
                _ZSECURITY_CODE5 = value;
            }
            get
            {
                return _ZSECURITY_CODE5;
            }
        }

        [AttributeMapping(TableName = "ZNUSRDFM", ColumnName = "ZSECURITY_CODE6")]
        public string ZSECURITY_CODE6
        {
            set
            {
                _ZSECURITY_CODE6 = value;
            }
            get
            {
                return _ZSECURITY_CODE6;
            }
        }

        /// <summary>
        /// Unlike the six ZSECURITY_CODE properties this one is an int, so it defaults to 0 and can
        /// never hold null.
        /// </summary>
        [AttributeMapping(TableName = "ZNUSRDFM", ColumnName = "ZSECURITY_RIGHT")]
        public int ZSECURITY_RIGHT
        {
            set
            {
                _ZSECURITY_RIGHT = value;
            }
            get
            {
                return _ZSECURITY_RIGHT;
            }
        }
        #endregion

        #region Private Class Level Variables
        /// <summary>
        /// Strings start as "" rather than null, so the getters of a new entity return empty text.
        /// A setter given null still stores null, so callers cannot count on non-null text after an
        /// assignment.
        /// </summary>
        private string _LOGON_ID = "";
        private string _UID_CODE = "";
        private string _USRDF_CODE = "";
        private string _USRDF_DATA = "";
        private string _STAGEU_STATUS = "";
        private string _USRDF_NAME01 = "";
        private Boolean _ACTIVE_BIT = false;
        /// <summary>
        /// Both dates default to DateTime.MinValue, the same value default(DateTime) gives. An
        /// entity whose date was never assigned cannot be told apart from one explicitly set to
        /// that value.
        /// </summary>
        private DateTime _ZADD_DATE = DateTime.MinValue;
        private string _ZADD_USER = "";
        private DateTime _ZCHG_DATE = DateTime.MinValue;
        private string _ZCHG_USER = "";
        private string _ZSECURITY_CODE1 = "";
        private string _ZSECURITY_CODE2 = "";
        private string _ZSECURITY_CODE3 = "";
        private string _ZSECURITY_CODE4 = "";
        private string _ZSECURITY_CODE5 = "";
        private string _ZSECURITY_CODE6 = "";
        /// <summary>
        /// 0 is also the int default, so this initializer only states it explicitly.
        /// </summary>
        private int _ZSECURITY_RIGHT = 0;
        #endregion
    }
}
