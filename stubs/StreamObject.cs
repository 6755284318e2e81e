// Stand-in for the Dot.StreamObject data layer, which can't be had: entities mapped by attribute
// onto SQLite tables through Mono.Data.Sqlite, criteria, raw queries and an in-memory table.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Mono.Data.Sqlite;

namespace Dot.StreamObject
{
    [AttributeUsage(AttributeTargets.Property)]
    public class AttributeMapping : Attribute
    {
        public string TableName { get; set; } = "";
        public string ColumnName { get; set; } = "";
        public string Name { get; set; } = "";
    }

    public class EntityObject
    {
        public bool Verified { get; set; }

        internal static List<KeyValuePair<PropertyInfo, AttributeMapping>> Mappings(Type type)
        {
            return type.GetProperties()
                .Select(p => new KeyValuePair<PropertyInfo, AttributeMapping>(p, (AttributeMapping)p.GetCustomAttribute(typeof(AttributeMapping))))
                .Where(m => m.Value != null).ToList();
        }

        /// <summary>The mapped property of a column; its Key is null when the name is not one.</summary>
        internal static KeyValuePair<PropertyInfo, AttributeMapping> Column(Type type, string name)
        {
            // "TABLE.COLUMN" and "COLUMN" both name a mapped column; anything else is not one.
            string column = name.Substring(name.LastIndexOf('.') + 1);
            return Mappings(type).FirstOrDefault(m => column != "" && string.Equals(m.Value.ColumnName, column, StringComparison.OrdinalIgnoreCase));
        }
    }

    public class LogisticException : Exception
    {
        public LogisticException(string name, string logistic) : this(name, logistic, "") { }
        public LogisticException(string name, string logistic, string refx) : base(name + ": " + logistic)
        {
            Name = name;
            Logistic = logistic;
            Refx = refx;
        }
        public string Name { get; private set; }
        public string Logistic { get; private set; }
        public string Refx { get; private set; }
    }

    public static class Util
    {
        public static bool IsNullOrEmpty(string value)
        {
            return string.IsNullOrEmpty(value);
        }
    }

    public static class ZZTrace
    {
        public static bool IXLELIN_DEBUG_LOG = false;

        public static void Debug(string file, string text)
        {
            if (IXLELIN_DEBUG_LOG) Console.Error.WriteLine("[DEBUG] " + file + ": " + text);
        }

        public static void Error(string file, Exception ex)
        {
            Error(file, ex.ToString());
        }

        public static void Error(string file, string text)
        {
            Console.Error.WriteLine("[ERROR] " + file + ": " + text);
        }
    }

    /// <summary>Text values by name; a missing name reads as "".</summary>
    public class VContexts
    {
        private readonly Dictionary<string, string> _Values = new Dictionary<string, string>();

        public string this[string name]
        {
            get { return getValue(name); }
            set { setValue(name, value); }
        }

        public int Count { get { return _Values.Count; } }

        public string getValue(string name)
        {
            string value;
            return _Values.TryGetValue(name, out value) ? value : "";
        }

        public int getInteger(string name)
        {
            int value;
            return int.TryParse(getValue(name), out value) ? value : 0;
        }

        public bool getBoolean(string name)
        {
            return new Ixlelin.Framework.Util.XConvert().ToBoolean(getValue(name));
        }

        public void setValue(string name, string value)
        {
            _Values[name] = value ?? "";
        }

        /// <summary>Each row of a reader as VContexts, column name to text.</summary>
        internal static List<VContexts> Read(SqliteDataReader reader)
        {
            List<VContexts> rows = new List<VContexts>();
            while (reader.Read()) {
                VContexts row = new VContexts();
                for (int i = 0; i < reader.FieldCount; i++)
                    row.setValue(reader.GetName(i), Convert.ToString(reader.GetValue(i), CultureInfo.InvariantCulture));
                rows.Add(row);
            }
            return rows;
        }
    }

    public class Condition
    {
        private readonly Type _EntityType;
        private readonly List<KeyValuePair<string, object>> _Terms = new List<KeyValuePair<string, object>>();
        private readonly List<Condition> _Nested = new List<Condition>();

        internal Condition(Type entityType)
        {
            _EntityType = entityType;
        }

        public void Equals(string column, object value) { Add(column, " = ", value); }
        public void GreaterThan(string column, object value) { Add(column, " > ", value); }
        public void LessThan(string column, object value) { Add(column, " < ", value); }
        public void Expression(string column, string text) { Add(column, " LIKE ", "%" + text + "%"); }

        public Condition NewCondition()
        {
            Condition condition = new Condition(_EntityType);
            _Nested.Add(condition);
            return condition;
        }

        private void Add(string column, string op, object value)
        {
            var mapping = EntityObject.Column(_EntityType, column ?? "");
            if (mapping.Key != null) _Terms.Add(new KeyValuePair<string, object>(mapping.Value.ColumnName + op, value));
        }

        /// <summary>Own terms ANDed, with the nested conditions ORed as one group; "" when empty.</summary>
        internal string Sql(SqliteCommand command)
        {
            List<string> parts = new List<string>();
            foreach (var term in _Terms) {
                string parameter = "@c" + command.Parameters.Count;
                command.Parameters.AddWithValue(parameter, StreamContext.ToDb(term.Value));
                parts.Add(term.Key + parameter);
            }
            List<string> group = _Nested.Select(c => c.Sql(command)).Where(s => s != "").ToList();
            if (group.Count > 0) parts.Add("(" + string.Join(" OR ", group) + ")");
            return parts.Count == 0 ? "" : "(" + string.Join(" AND ", parts) + ")";
        }
    }

    public class CriteriaRetrieve
    {
        private Condition _Condition;
        private readonly List<string> _Order = new List<string>();

        public CriteriaRetrieve(Type entityType)
        {
            EntityType = entityType;
        }

        public Type EntityType { get; private set; }
        public int Top { get; set; }

        public Condition NewCondition()
        {
            _Condition = new Condition(EntityType);
            return _Condition;
        }

        public void OrderBy(string column, bool asc)
        {
            var mapping = EntityObject.Column(EntityType, column);
            if (mapping.Key != null) _Order.Add(mapping.Value.ColumnName + (asc ? " ASC" : " DESC"));
        }

        internal void Build(SqliteCommand command)
        {
            string where = _Condition == null ? "" : _Condition.Sql(command);
            command.CommandText = "SELECT * FROM " + StreamContext.TableOf(EntityType)
                + (where == "" ? "" : " WHERE " + where)
                + (_Order.Count == 0 ? "" : " ORDER BY " + string.Join(", ", _Order))
                + (Top > 0 ? " LIMIT " + Top : "");
        }
    }

    public class StreamContext
    {
        private readonly string _ConnectionString;
        private SqliteConnection _Connection;
        private SqliteTransaction _Transaction;

        public StreamContext(string name)
        {
            _ConnectionString = ConfigurationManager.ConnectionStrings[name].ConnectionString;
        }

        public bool Writeable { get; set; }

        /// <summary>Named values that a query text refers to; QueryRows binds them.</summary>
        public Dictionary<string, object> Parameters = new Dictionary<string, object>();

        internal SqliteCommand Command(bool write)
        {
            if (write && !Writeable) throw new InvalidOperationException("The StreamContext is not writeable.");
            if (_Connection == null) {
                _Connection = new SqliteConnection(_ConnectionString);
                _Connection.Open();
            }
            if (write && _Transaction == null) _Transaction = _Connection.BeginTransaction();
            SqliteCommand command = _Connection.CreateCommand();
            command.Transaction = _Transaction;
            return command;
        }

        public void Commit()
        {
            if (_Transaction != null) _Transaction.Commit();
            _Transaction = null;
        }

        public void RollBack()
        {
            if (_Transaction != null) _Transaction.Rollback();
            _Transaction = null;
        }

        public void Close()
        {
            RollBack();
            if (_Connection != null) _Connection.Close();
            _Connection = null;
        }

        public List<EntityObject> RetrieveEntitys(CriteriaRetrieve criteria)
        {
            using (SqliteCommand command = Command(false)) {
                criteria.Build(command);
                using (SqliteDataReader reader = command.ExecuteReader()) {
                    List<EntityObject> list = new List<EntityObject>();
                    while (reader.Read()) {
                        EntityObject entity = (EntityObject)Activator.CreateInstance(criteria.EntityType);
                        Fill(entity, reader);
                        list.Add(entity);
                    }
                    return list;
                }
            }
        }

        public List<T> RetrieveEntitys<T>(CriteriaRetrieve criteria) where T : EntityObject
        {
            return RetrieveEntitys(criteria).Cast<T>().ToList();
        }

        public EntityObject RetrieveEntity(CriteriaRetrieve criteria)
        {
            return RetrieveEntitys(criteria).FirstOrDefault();
        }

        /// <summary>Fills the entity from the row of its key values; Verified tells whether there was one.</summary>
        public void RetrieveEntity(EntityObject entity)
        {
            using (SqliteCommand command = Command(false)) {
                command.CommandText = "SELECT * FROM " + TableOf(entity.GetType()) + " WHERE " + KeyWhere(entity, command);
                using (SqliteDataReader reader = command.ExecuteReader()) {
                    entity.Verified = reader.Read();
                    if (entity.Verified) Fill(entity, reader);
                }
            }
        }

        /// <summary>Inserts an entity that is not Verified, else updates its row by key.</summary>
        public void SaveChanges(EntityObject entity)
        {
            var mappings = EntityObject.Mappings(entity.GetType());
            using (SqliteCommand command = Command(true)) {
                List<string> names = new List<string>();
                foreach (var m in mappings) {
                    names.Add(m.Value.ColumnName);
                    command.Parameters.AddWithValue("@v" + names.Count, ToDb(m.Key.GetValue(entity)));
                }
                if (entity.Verified)
                    command.CommandText = "UPDATE " + TableOf(entity.GetType()) + " SET "
                        + string.Join(", ", names.Select((n, i) => n + " = @v" + (i + 1)))
                        + " WHERE " + KeyWhere(entity, command);
                else
                    command.CommandText = "INSERT INTO " + TableOf(entity.GetType()) + " (" + string.Join(", ", names)
                        + ") VALUES (" + string.Join(", ", names.Select((n, i) => "@v" + (i + 1))) + ")";
                command.ExecuteNonQuery();
            }
            entity.Verified = true;
        }

        public void DeleteEntity(EntityObject entity)
        {
            using (SqliteCommand command = Command(true)) {
                command.CommandText = "DELETE FROM " + TableOf(entity.GetType()) + " WHERE " + KeyWhere(entity, command);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>The primary key columns of a table, in table order.</summary>
        public List<string> KeyColumns(string table)
        {
            using (SqliteCommand command = Command(false)) {
                command.CommandText = "SELECT name FROM pragma_table_info(@t) WHERE pk > 0 ORDER BY pk";
                command.Parameters.AddWithValue("@t", table);
                using (SqliteDataReader reader = command.ExecuteReader())
                    return VContexts.Read(reader).Select(r => r["name"]).ToList();
            }
        }

        /// <summary>The rows of a query, with its values as parameters @p0, @p1, ...</summary>
        public List<VContexts> Rows(string sql, params object[] values)
        {
            using (SqliteCommand command = Command(false)) {
                command.CommandText = sql;
                for (int i = 0; i < values.Length; i++) command.Parameters.AddWithValue("@p" + i, values[i]);
                using (SqliteDataReader reader = command.ExecuteReader())
                    return VContexts.Read(reader);
            }
        }

        private string KeyWhere(EntityObject entity, SqliteCommand command)
        {
            Type type = entity.GetType();
            return string.Join(" AND ", KeyColumns(TableOf(type)).Select(column => {
                string parameter = "@k" + command.Parameters.Count;
                command.Parameters.AddWithValue(parameter, ToDb(EntityObject.Column(type, column).Key.GetValue(entity)));
                return column + " = " + parameter;
            }));
        }

        internal static string TableOf(Type type)
        {
            return EntityObject.Mappings(type).First().Value.TableName;
        }

        internal static object ToDb(object value)
        {
            if (value is bool) return (bool)value ? 1 : 0;
            if (value is DateTime)
                return (DateTime)value == DateTime.MinValue ? (object)DBNull.Value : ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            return value ?? DBNull.Value;
        }

        private static void Fill(EntityObject entity, SqliteDataReader reader)
        {
            foreach (var m in EntityObject.Mappings(entity.GetType())) {
                object value = reader[m.Value.ColumnName];
                Type type = m.Key.PropertyType;
                if (type == typeof(string))
                    m.Key.SetValue(entity, value is DBNull ? "" : Convert.ToString(value, CultureInfo.InvariantCulture));
                else if (type == typeof(bool))
                    m.Key.SetValue(entity, !(value is DBNull) && Convert.ToInt64(value) != 0);
                else if (type == typeof(int))
                    m.Key.SetValue(entity, value is DBNull ? 0 : Convert.ToInt32(value));
                else if (type == typeof(DateTime))
                    m.Key.SetValue(entity, value is DBNull ? DateTime.MinValue
                        : DateTime.ParseExact(Convert.ToString(value), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
            }
            entity.Verified = true;
        }
    }

    /// <summary>A forward-only reader over a query text whose parameters are the StreamContext's.</summary>
    public class QueryRows
    {
        private readonly StreamContext _Trans;
        private SqliteCommand _Command;
        private SqliteDataReader _Reader;
        private int _Read;

        public QueryRows(StreamContext trans)
        {
            _Trans = trans;
        }

        public string CommandText { get; set; } = "";
        public int Top { get; set; }
        public bool EOF { get; private set; } = true;

        public object this[int index]
        {
            get { return _Reader.GetValue(index); }
        }

        public void Open()
        {
            _Command = _Trans.Command(false);
            _Command.CommandText = CommandText;
            foreach (var parameter in _Trans.Parameters)
                if (System.Text.RegularExpressions.Regex.IsMatch(CommandText, parameter.Key + @"\b"))
                    _Command.Parameters.AddWithValue(parameter.Key, parameter.Value);
            _Reader = _Command.ExecuteReader();
            _Read = 0;
            MoveNext();
        }

        public void MoveNext()
        {
            EOF = (Top > 0 && _Read >= Top) || !_Reader.Read();
            _Read++;
        }

        public void Close()
        {
            if (_Reader != null) _Reader.Close();
            if (_Command != null) _Command.Dispose();
            _Reader = null;
            _Command = null;
            EOF = true;
        }
    }

    /// <summary>An in-memory table: declared columns, and rows that carry their PK_DATA.</summary>
    public class Wxf
    {
        private VContexts _Row = new VContexts();

        public List<AttributeMapping> Columns = new List<AttributeMapping>();
        public List<VContexts> Rows = new List<VContexts>();

        public void XDeclareStart() { Columns.Clear(); Rows.Clear(); }
        public void XDeclare(AttributeMapping column) { Columns.Add(column); }
        public void XDeclareFinal() { }
        public void AddNew() { _Row = new VContexts(); }

        public object this[string name]
        {
            get { return _Row[name]; }
            set { _Row[name] = Convert.ToString(value, CultureInfo.InvariantCulture); }
        }

        public string PK_DATA
        {
            get { return _Row["PK_DATA"]; }
            set { _Row["PK_DATA"] = value; }
        }

        public void Update() { Rows.Add(_Row); }
    }
}
