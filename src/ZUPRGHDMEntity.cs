/*
 * Holds one ZUPRGHDM record as three properties, UID_CODE, UID_NAME01 and ZSECURITY_RIGHT, each
 * tagged with an AttributeMapping to the column of the same name. Each is a plain get and set over
 * a private field with no validation. The fields start as "", "" and 0, so a new instance returns
 * no null until a string is set to null.
 */
using Dot.StreamObject;
using System;

namespace Ixlelin.Entity
{
    /// <summary>
    /// ZUPRGHDMEntity: one row of table ZUPRGHDM.
    /// </summary>
    public class ZUPRGHDMEntity : EntityObject
    {
        #region ZUPRGHDM
        [AttributeMapping(TableName = "ZUPRGHDM", ColumnName = "UID_CODE")]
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

        [AttributeMapping(TableName = "ZUPRGHDM", ColumnName = "UID_NAME01")]
        public string UID_NAME01
        {
            set
            {
                _UID_NAME01 = value;
            }
            get
            {
                return _UID_NAME01;
            }
        }

        [AttributeMapping(TableName = "ZUPRGHDM", ColumnName = "ZSECURITY_RIGHT")]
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
        private string _UID_CODE = "";
        private string _UID_NAME01 = "";
        private int _ZSECURITY_RIGHT = 0;
        #endregion
    }
}
