// Stand-in for the SuperMap.RealEstate framework (not its code): the data access that GARNETO.Common
// calls, running real SQL through MySqlConnector on the MariaDB stand-in for the Oracle database.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MySqlConnector;
using SuperMap.RealEstate.ServiceModel;

namespace SuperMap.RealEstate.ServiceModel
{
    /// <summary>
    /// 数据库连接（一个打开的连接）
    /// </summary>
    public class Transaction : IDisposable
    {
        public Transaction(string connectionString)
        {
            Connection = new MySqlConnection(connectionString);
            Connection.Open();
        }

        internal MySqlConnection Connection { get; private set; }

        public void Dispose()
        {
            Connection.Dispose();
        }
    }
}

namespace SuperMap.RealEstate
{
    /// <summary>
    /// 数据访问基类：一张表，一个主键
    /// </summary>
    public abstract class BusinessObject
    {
        private readonly Transaction _Transaction;
        private readonly string _TableName;
        private readonly string _KeyField;
        private readonly Dictionary<string, object> _SearchParameters = new Dictionary<string, object>();
        private DataRow _Row;

        protected BusinessObject(Transaction transaction, string tableName, string keyField)
        {
            _Transaction = transaction;
            _TableName = tableName;
            _KeyField = keyField;
        }

        public int KeyID { get; set; }

        /// <summary>
        /// 已加载行的字段值（未加载时为null）
        /// </summary>
        public object this[string field]
        {
            get { return _Row == null ? null : _Row[field]; }
        }

        public DataTable ExecuteDataTable(string sql)
        {
            return ExecuteDataTable(sql, new Dictionary<string, object>());
        }

        public int ExecuteNonQuery(string sql)
        {
            using (var command = new MySqlCommand(sql, _Transaction.Connection))
            {
                return command.ExecuteNonQuery();
            }
        }

        public DataTable FillDataTable(string clause = "")
        {
            return ExecuteDataTable("SELECT * FROM " + _TableName + " " + clause);
        }

        public bool Select()
        {
            return Load(new Dictionary<string, object> { { _KeyField, KeyID } });
        }

        public void AddSearchParameter(string field, object value)
        {
            _SearchParameters[field] = value;
        }

        public bool Search()
        {
            return Load(_SearchParameters);
        }

        private bool Load(Dictionary<string, object> parameters)
        {
            var fields = parameters.Keys.ToList();
            string where = string.Join(" AND ", fields.Select((field, i) => field + " = @p" + i));
            DataTable table = ExecuteDataTable("SELECT * FROM " + _TableName + " WHERE " + where, parameters);
            _Row = table.Rows.Count > 0 ? table.Rows[0] : null;
            if (_Row != null)
            {
                KeyID = Convert.ToInt32(_Row[_KeyField]);
            }
            return _Row != null;
        }

        private DataTable ExecuteDataTable(string sql, Dictionary<string, object> parameters)
        {
            using (var command = new MySqlCommand(sql, _Transaction.Connection))
            {
                int i = 0;
                foreach (var value in parameters.Values)
                {
                    command.Parameters.AddWithValue("@p" + i++, value);
                }
                var table = new DataTable();
                new MySqlDataAdapter(command).Fill(table);
                return table;
            }
        }
    }
}

namespace SuperMap.RealEstate.FrameWork.Business
{
    public class User : BusinessObject
    {
        public User(Transaction transaction) : base(transaction, "PLATFORM_FRAMEWORK.T_USER", "USER_ID") { }
    }

    public class Module : BusinessObject
    {
        public Module(Transaction transaction) : base(transaction, "PLATFORM_FRAMEWORK.T_MODULE", "MODULE_ID") { }

        /// <summary>
        /// 加密的模块ID，赋值时解密为主键
        /// </summary>
        public string Module_ID_Encrypt
        {
            set { KeyID = int.Parse(RealEstate_Extend.ToDecrypt(value)); }
        }
    }
}

namespace SuperMap.RealEstate.FrameWork.Interface
{
    public static class TableSchema_Module
    {
        public static class Fields
        {
            public const string MODULE_GUID = "MODULE_GUID";
        }
    }
}

namespace SuperMap.RealEstate.CoreFrameWork.Dictionary.Business
{
    public class FieldEnum : BusinessObject
    {
        public FieldEnum(Transaction transaction) : base(transaction, "T_FIELDENUM", "FIELDENUM_ID") { }
    }

    public class FieldExplain : BusinessObject
    {
        public FieldExplain(Transaction transaction) : base(transaction, "T_FIELDEXPLAIN", "FIELDEXPLAIN_ID") { }

        public int FieldExplain_ID
        {
            get { return KeyID; }
        }
    }

    public class ExplainType : BusinessObject
    {
        public ExplainType(Transaction transaction) : base(transaction, "T_EXPLAINTYPE", "EXPLAINTYPE_ID") { }
    }
}

namespace SuperMap.RealEstate.CoreFrameWork.Dictionary.Interface
{
    public static class TableSchema_FieldEnum
    {
        public static class Fields
        {
            public const string FIELDEXPLAIN_ID = "FIELDEXPLAIN_ID";
        }
    }

    public static class TableSchema_ExplainType
    {
        public static class Fields
        {
            public const string EXPLAINTYPE_PID = "EXPLAINTYPE_PID";
            public const string EXPLAINTYPE_NAME = "EXPLAINTYPE_NAME";
        }
    }
}

namespace SuperMap.RealEstate.CoreFrameWork
{
    public static class DictionaryHelper
    {
        /// <summary>
        /// 按枚举说明字段取数据字典
        /// </summary>
        public static Dictionary.Business.FieldExplain GetFieldExplain(string field, Transaction transaction)
        {
            var fieldExplain = new Dictionary.Business.FieldExplain(transaction);
            fieldExplain.AddSearchParameter("FIELDEXPLAIN_FIELD", field);
            fieldExplain.Search();
            return fieldExplain;
        }
    }
}
