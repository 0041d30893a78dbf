/*
 * Static helpers that write audit and business-log rows, copy a user record into the ASP.NET
 * session, load Module records, and walk parent/child dictionary tables (field enums and explain
 * types) to build comma lists, TreeView nodes and indented drop-down items. Each database call
 * goes through a framework business object built on the Transaction the caller passes in. Text
 * values in the log statements pass through ToSqlLiteral, which doubles single quotes, and status
 * lists pass through ToSqlValueList. The recursive tree and list builders load their source table
 * once at the top call. Every nested call then filters that same in-memory DataTable by parent id.
 */
using SuperMap.RealEstate;
using SuperMap.RealEstate.FrameWork.Interface;
using SuperMap.RealEstate.Identity;
using SuperMap.RealEstate.ServiceModel;
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;

namespace GARNETO.Common.Common
{
    /// <summary>
    /// Has only static methods and no fields, so it keeps no state between calls.
    /// </summary>
    public class BusinessHelper
    {
        /// <summary>
        /// 录数据修改日志
        /// </summary>
        /// <param name="_Transaction"></param>
        /// <param name="TableID"></param>
        /// <param name="TableName"></param>
        /// <param name="OwnerName"></param>
        /// <param name="_PassportInfo"></param>
        /// <param name="OperateDesc"></param>
        public static void RecordDataChangeLog(Transaction _Transaction, int TableID,
            string TableName, string OwnerName, PassportInfo _PassportInfo, string OperateDesc)
        {
            // The row id comes from the sequence and OPERATE_DATE from the database clock
            // (SYSDATE). TableID and the passport ID go in as bare numbers, and the text values
            // are quote-escaped. A null text value becomes an empty quoted literal, because
            // string.Format writes null arguments as empty strings.
            string SqlSentence = string.Format(@"INSERT INTO PLATFORM_FRAMEWORK.T_DATACHANGE (
                    DATACHANGE_ID,TABLE_ID,TABLE_NAME,OWNER_NAME,
                    STAFF_ID,STAFF_NAME,OPERATE_DATE,OPERATE_DESC) 
                VALUES (
                    PLATFORM_FRAMEWORK.SEQ_DATACHANGE.NEXTVAL,
                    {0},'{1}','{2}',{3},'{4}',SYSDATE,'{5}')",
                TableID, ToSqlLiteral(TableName), ToSqlLiteral(OwnerName), _PassportInfo.ID,
                ToSqlLiteral(_PassportInfo.Name), ToSqlLiteral(OperateDesc));
            // There is no try/catch here, so a failing insert throws to the caller. The base
            // RecordBusinessLog overload, by contrast, logs the failure and carries on.
            new SuperMap.RealEstate.FrameWork.Business.User(_Transaction).ExecuteNonQuery(SqlSentence);
        }

        /// <summary>
        /// 记录业务办理日志
        /// </summary>
        /// <param name="_Transaction">数据库连接对象</param>
        /// <param name="BusinessLogType">业务类型</param>
        /// <param name="BusinessID">业务ID</param>
        /// <param name="TableName">表名</param>
        /// <param name="OwnerName">用户名</param>
        /// <param name="BusinessLogContent">业务日志内容</param>
        /// <param name="PassportInfoID">操作用户ID</param>
        /// <param name="PassportInfoName">操作用户姓名</param>
        public static void RecordBusinessLog(Transaction _Transaction,
            int BusinessLogType, int BusinessID, string TableName, string OwnerName,
            string BusinessLogContent, int? PassportInfoID, string PassportInfoName)
        {
            // The check is repeated in the next overload because callers can enter there directly.
            // The nine-argument overload and the model overload have no such check and will write
            // a 209000 row.
            if (BusinessLogType == 209000) //查询业务类型 暂时屏蔽
            {
                return;
            }

            // This call binds to the overload taking two ints, with DATA_CONSISTENCY = 1 and
            // CHECK_STATE = 1.
            RecordBusinessLog(_Transaction, BusinessLogType, BusinessID, TableName, OwnerName, BusinessLogContent, 1, 1);
        }
        public static void RecordBusinessLog(Transaction _Transaction,
            int BusinessLogType, int BusinessID, string TableName, string OwnerName,
            string BusinessLogContent, int Data_Consistency, int Check_State)
        {
            if (BusinessLogType == 209000)  //查询业务类型 暂时屏蔽
            {
                return;
            }

            // Passes an empty UniqueCode, which is stored as the literal ''.
            RecordBusinessLog(_Transaction, BusinessLogType, BusinessID, TableName,
                OwnerName, BusinessLogContent, Data_Consistency, Check_State, "");
        }
        public static void RecordBusinessLog(Transaction _Transaction,
            int BusinessLogType, int BusinessID, string TableName, string OwnerName,
            string BusinessLogContent, int Data_Consistency, int Check_State, string UniqueCode)
        {
            // The variable is declared outside the try so the catch can put the attempted
            // statement text into the log message.
            string SqlSentence = "";

            // A failure never reaches the caller. The exception and the SQL are written by LogUtil
            // to a log named after the current day plus "_BusinessLog", and the method returns
            // normally.
            try
            {
                // OPERATE_DATE is the application server's local time formatted as a 14-digit
                // yyyyMMddHHmmss number and inserted unquoted. This differs from
                // RecordDataChangeLog, which uses the database's SYSDATE.
                SqlSentence = string.Format(@"INSERT INTO PLATFORM_FRAMEWORK.T_BUSINESSLOG (
                        BUSINESSLOG_ID,BUSINESSLOG_TYPE,BUSINESS_ID,TABLE_NAME,OWNER_NAME,
                        BUSINESSLOG_CONTENT,OPERATE_DATE,DATA_CONSISTENCY,CHECK_STATE,UNIQUECODE) 
                    VALUES (
                        PLATFORM_FRAMEWORK.SEQ_BUSINESSLOG.NEXTVAL,
                        {0},{1},'{2}','{3}','{4}',{5},{6},{7},'{8}')",
                    BusinessLogType, BusinessID, ToSqlLiteral(TableName), ToSqlLiteral(OwnerName), ToSqlLiteral(BusinessLogContent),
                    DateTime.Now.ToString("yyyyMMddHHmmss"), Data_Consistency, Check_State, ToSqlLiteral(UniqueCode));
                new SuperMap.RealEstate.FrameWork.Business.User(_Transaction).ExecuteNonQuery(SqlSentence);
            }
            catch (Exception exception)
            {
                //记录到日志中
                LogUtil.WriteLog(exception, "记录业务办理日志失败！执行语句：" + SqlSentence, DateTime.Now.ToString("yyyyMMdd") + "_BusinessLog");
            }
        }

        /// <summary>
        /// Writes the extended log row, including the store, machine and amount columns, from a
        /// model. It has no try/catch, so insert errors propagate. It also has no 209000 check.
        /// </summary>
        public static void RecordBusinessLog(Transaction _Transaction, Models.BusinessLogModel businessLogModel)
        {
            // Each nullable model field is written as the bare keyword NULL when empty and as its
            // ToString() text otherwise. Null string fields become '' after escaping and
            // formatting.
            string SqlSentence = string.Format(@"INSERT INTO PLATFORM_FRAMEWORK.T_BUSINESSLOG (
                    BUSINESSLOG_ID,BUSINESSLOG_TYPE,BUSINESS_ID,TABLE_NAME,OWNER_NAME,
                    BUSINESSLOG_CONTENT,OPERATE_DATE,DATA_CONSISTENCY,CHECK_STATE,UNIQUECODE,
                    SERVERPARTCODE,SHOPCODE,MACHINECODE,BUSINESSTYPE,
                    SALE_AMOUNT,CASHPAY_AMOUNT,DAILY_AMOUNT,CHANNEL_AMOUNT,
                    ENDACCOUNT_ID,STATISTICS_DATE)
                VALUES (
                    PLATFORM_FRAMEWORK.SEQ_BUSINESSLOG.NEXTVAL,
                    {0},{1},'{2}','{3}','{4}',{5},{6},{7},'{8}',
                    '{9}','{10}','{11}',{12},{13},{14},{15},{16},{17},{18})",
                businessLogModel.BUSINESSLOG_TYPE == null ? "NULL" : businessLogModel.BUSINESSLOG_TYPE.ToString(),
                businessLogModel.BUSINESS_ID == null ? "NULL" : businessLogModel.BUSINESS_ID.ToString(),
                ToSqlLiteral(businessLogModel.TABLE_NAME),
                ToSqlLiteral(businessLogModel.OWNER_NAME),
                ToSqlLiteral(businessLogModel.BUSINESSLOG_CONTENT),
                DateTime.Now.ToString("yyyyMMddHHmmss"),
                businessLogModel.DATA_CONSISTENCY == null ? "NULL" : businessLogModel.DATA_CONSISTENCY.ToString(),
                businessLogModel.CHECK_STATE == null ? "NULL" : businessLogModel.CHECK_STATE.ToString(),
                ToSqlLiteral(businessLogModel.UNIQUECODE),
                ToSqlLiteral(businessLogModel.SERVERPARTCODE),
                ToSqlLiteral(businessLogModel.SHOPCODE),
                ToSqlLiteral(businessLogModel.MACHINECODE),
                businessLogModel.BUSINESSTYPE == null ? "NULL" : businessLogModel.BUSINESSTYPE.ToString(),
                businessLogModel.SALE_AMOUNT == null ? "NULL" : businessLogModel.SALE_AMOUNT.ToString(),
                businessLogModel.CASHPAY_AMOUNT == null ? "NULL" : businessLogModel.CASHPAY_AMOUNT.ToString(),
                businessLogModel.DAILY_AMOUNT == null ? "NULL" : businessLogModel.DAILY_AMOUNT.ToString(),
                businessLogModel.CHANNEL_AMOUNT == null ? "NULL" : businessLogModel.CHANNEL_AMOUNT.ToString(),
                businessLogModel.ENDACCOUNT_ID == null ? "NULL" : businessLogModel.ENDACCOUNT_ID.ToString(),
                businessLogModel.STATISTICS_DATE == null ? "NULL" : businessLogModel.STATISTICS_DATE.ToString());
            new SuperMap.RealEstate.FrameWork.Business.User(_Transaction).ExecuteNonQuery(SqlSentence);
        }

        /// <summary>
        /// Updates every log row that matches all four keys (type, business id, table and owner),
        /// so several rows can change at once. Errors are caught and logged the same way as in
        /// RecordBusinessLog.
        /// </summary>
        public static void UpdateBusinessLogCheckState(Transaction _Transaction,
            int BusinessLogType, int BusinessID, string TableName, string OwnerName,
            string BusinessLogContent, int? Data_Consistency, int? Check_State)
        {
            // Declared before the try so the catch can log the statement even when building it
            // failed.
            string SqlSentence = "";
            string UpdateString = "";

            try
            {
                // Only non-null arguments become SET assignments, joined by commas. For example,
                // content null, Data_Consistency 1 and Check_State 2 give "DATA_CONSISTENCY =
                // 1,CHECK_STATE = 2". An empty string is not null, so it clears the content to ''.
                if (BusinessLogContent != null)
                {
                    UpdateString += (UpdateString == "" ? "" : ",") + "BUSINESSLOG_CONTENT = '" + ToSqlLiteral(BusinessLogContent) + "'";
                }

                if (Data_Consistency != null)
                {
                    UpdateString += (UpdateString == "" ? "" : ",") + "DATA_CONSISTENCY = " + Data_Consistency.ToString();
                }

                if (Check_State != null)
                {
                    UpdateString += (UpdateString == "" ? "" : ",") + "CHECK_STATE = " + Check_State.ToString();
                }

                // When all three values are null the SET list is empty. Callers should pass at
                // least one, because whatever exception the execution raises is caught and only
                // logged.
                SqlSentence = string.Format(@"UPDATE PLATFORM_FRAMEWORK.T_BUSINESSLOG SET {0} 
                    WHERE BUSINESSLOG_TYPE = {1} AND BUSINESS_ID = {2} AND 
                        TABLE_NAME = '{3}' AND OWNER_NAME = '{4}'",
                    UpdateString, BusinessLogType, BusinessID, ToSqlLiteral(TableName), ToSqlLiteral(OwnerName));
                new SuperMap.RealEstate.FrameWork.Business.User(_Transaction).ExecuteNonQuery(SqlSentence);
            }
            catch (Exception exception)
            {
                //记录到日志中
                LogUtil.WriteLog(exception, "记录业务办理日志失败！执行语句：" + SqlSentence, DateTime.Now.ToString("yyyyMMdd") + "_BusinessLog");
            }
        }
        /// <summary>
        /// Targets a single row by BUSINESSLOG_ID and leaves DAILY_AMOUNT and ENDACCOUNT_ID
        /// untouched.
        /// </summary>
        public static void UpdateBusinessLogCheckState(Transaction _Transaction, int BusinessLogID, string BusinessLogContent, int? Data_Consistency, int? Check_State)
        {
            // The trailing null binds to Daily_Amount, and Endaccount_Id takes its default of
            // null.
            UpdateBusinessLogCheckState(_Transaction, BusinessLogID, BusinessLogContent, Data_Consistency, Check_State, null);
        }
        /// <summary>
        /// Uses the same null-means-unchanged SET building as the key-based update, extended with
        /// the daily amount and end-account id. It matches on the primary key BUSINESSLOG_ID only.
        /// </summary>
        public static void UpdateBusinessLogCheckState(Transaction _Transaction, int BusinessLogID, string BusinessLogContent, int? Data_Consistency, int? Check_State, decimal? Daily_Amount, int? Endaccount_Id = null)
        {
            string SqlSentence = "";
            string UpdateString = "";

            try
            {
                if (BusinessLogContent != null)
                {
                    UpdateString += (UpdateString == "" ? "" : ",") + "BUSINESSLOG_CONTENT = '" + ToSqlLiteral(BusinessLogContent) + "'";
                }

                if (Data_Consistency != null)
                {
                    UpdateString += (UpdateString == "" ? "" : ",") + "DATA_CONSISTENCY = " + Data_Consistency.ToString();
                }

                if (Check_State != null)
                {
                    UpdateString += (UpdateString == "" ? "" : ",") + "CHECK_STATE = " + Check_State.ToString();
                }
                // The amount is written with decimal.ToString() as an unquoted numeric literal.
                if (Daily_Amount != null)
                {
                    UpdateString += (UpdateString == "" ? "" : ",") + "DAILY_AMOUNT = " + Daily_Amount.ToString();
                }
                if (Endaccount_Id != null)
                {
                    UpdateString += (UpdateString == "" ? "" : ",") + "ENDACCOUNT_ID = " + Endaccount_Id.ToString();
                }
                // The statement is built only after all optional columns have been appended. An
                // all-null call reaches the catch and is logged rather than thrown.
                SqlSentence = string.Format(@"UPDATE PLATFORM_FRAMEWORK.T_BUSINESSLOG 
                    SET {0} WHERE BUSINESSLOG_ID = {1}", UpdateString, BusinessLogID);
                new SuperMap.RealEstate.FrameWork.Business.User(_Transaction).ExecuteNonQuery(SqlSentence);
            }
            catch (Exception exception)
            {
                //记录到日志中
                LogUtil.WriteLog(exception, "记录业务办理日志失败！执行语句：" + SqlSentence, DateTime.Now.ToString("yyyyMMdd") + "_BusinessLog");
            }
        }

        /// <summary>
        /// Copies one T_USER row into session keys for the current request. A blank or non-numeric
        /// id, or an id with no matching row, returns without touching the session. It needs a
        /// context with session state enabled.
        /// </summary>
        public static void GetPassportInfoSession(Transaction _Transaction, HttpContext context, string UserID)
        {
            if (string.IsNullOrWhiteSpace(UserID))
            {
                return;
            }

            long userId;
            // The id is trimmed and parsed to long, so only a number is concatenated into the
            // query below. For example, " 42 " becomes 42, and "42a" causes a silent return.
            if (!long.TryParse(UserID.Trim(), out userId))
            {
                return;
            }

            DataTable dtUserInfo = new SuperMap.RealEstate.FrameWork.Business.User(_Transaction).ExecuteDataTable("SELECT * FROM PLATFORM_FRAMEWORK.T_USER WHERE USER_ID = " + userId);

            // Only the first row is read. With zero rows none of the session keys are set or
            // cleared, so values from an earlier sign-in stay in place.
            if (dtUserInfo.Rows.Count > 0)
            {
                context.Session["Passport_UserName"] = dtUserInfo.Rows[0]["USER_PASSPORT"];
                context.Session["User_ID"] = dtUserInfo.Rows[0]["USER_ID"];
                context.Session["User_Name"] = dtUserInfo.Rows[0]["USER_NAME"];
                context.Session["User_Authenticated"] = true;
                // A fresh GUID is stored on every call, so calling this again for the same user
                // replaces Passport_Guid.
                context.Session["Passport_Guid"] = Guid.NewGuid().ToString();
                context.Session["User_EnabledCityAuthority"] = dtUserInfo.Rows[0]["USER_ENABLEDCITYAUTHORITY"];
                context.Session["User_CityAuthority"] = dtUserInfo.Rows[0]["USER_CITYAUTHORITY"];
                context.Session["User_EnabledLicense"] = dtUserInfo.Rows[0]["USER_ENABLEDLICENSE"];
                context.Session["User_License"] = dtUserInfo.Rows[0]["USER_LICENSE"];
                context.Session["User_UserMobilephone"] = dtUserInfo.Rows[0]["USER_MOBILEPHONE"];
                context.Session["User_ProvinceCode"] = dtUserInfo.Rows[0]["USER_PROVINCE"];
                context.Session["User_ProvinceUnit"] = dtUserInfo.Rows[0]["PROVINCE_UNIT"];
            }
        }

        /// <summary>
        /// Returns a Module business object. When ModuleId is blank the object is returned as
        /// constructed, without a Select. Otherwise the id is passed through the ToEncrypt
        /// extension into Module_ID_Encrypt and looked up with Select.
        /// </summary>
        public static SuperMap.RealEstate.FrameWork.Business.Module GetModuleByModuleId(Transaction transaction, string ModuleId)
        {
            var moduleInfo = new SuperMap.RealEstate.FrameWork.Business.Module(transaction);
            if (!string.IsNullOrWhiteSpace(ModuleId))
            {
                moduleInfo.Module_ID_Encrypt = ModuleId.ToEncrypt();
                moduleInfo.Select();
            }
            return moduleInfo;
        }

        /// <summary>
        /// Looks up by the MODULE_GUID search parameter through Search instead of Select. As above,
        /// a blank guid returns the unloaded object.
        /// </summary>
        public static SuperMap.RealEstate.FrameWork.Business.Module GetModuleByModuleGuid(Transaction transaction, string ModuleGuid)
        {
            var moduleInfo = new SuperMap.RealEstate.FrameWork.Business.Module(transaction);
            if (!string.IsNullOrWhiteSpace(ModuleGuid))
            {
                moduleInfo.AddSearchParameter(TableSchema_Module.Fields.MODULE_GUID, ModuleGuid);
                moduleInfo.Search();
            }
            return moduleInfo;
        }

        /// <summary>
        /// Appends the FIELDENUM_VALUE of every descendant of Pid to RetString in depth-first
        /// pre-order, comma-separated. For example, rows a(id 1, pid 0), b(id 2, pid 1) and c(id 3,
        /// pid 0) with Pid "0" and an empty RetString give "a,b,c". obscureName must be "" rather
        /// than null to mean no filter.
        /// </summary>
        public static void GetSubFieldEnum(Transaction transaction, string FieldExplain_Field, ref string RetString, string Pid, string obscureName, DataTable _SearchDataTable = null)
        {
            // Only the outermost call queries the database. The loaded table is passed down, so
            // every recursive level filters the same in-memory rows.
            if (_SearchDataTable == null)
            {
                _SearchDataTable = GetFieldEnumDataSource(transaction, FieldExplain_Field);
            }

            // The LIKE condition is applied at every level. A child is reached only if each of its
            // ancestors also matched, and obscureName is used as the whole pattern, with no
            // wildcards added.
            string queryExpression = "FIELDENUM_PID = '" + Pid + "'" + (obscureName == "" ? "" : " AND FIELDENUM_NAME LIKE '" + obscureName.Replace("'", "''") + "'");
            // The index and value sort is passed here because Select on a filter does not promise
            // the table's stored order.
            DataRow[] drs = _SearchDataTable.Select(queryExpression, "FIELDENUM_INDEX,FIELDENUM_VALUE");
            if (drs.Length == 0)
            {
                return;
            }

            foreach (DataRow dr in drs)
            {
                // The separator is added only when RetString already holds text, so a caller that
                // passes in existing text gets the new values appended after a comma.
                RetString += (RetString == "" ? "" : ",") + dr["FIELDENUM_VALUE"].ToString();

                // Recursing right after each append places every child's values immediately after
                // its parent's value.
                GetSubFieldEnum(transaction, FieldExplain_Field, ref RetString, dr["FIELDENUM_ID"].ToString(), obscureName, _SearchDataTable);
            }
        }
        /// <summary>
        /// 获取字段枚举数据源
        /// </summary>
        /// <param name="transaction"></param>
        /// <param name="FieldExplain_Field"></param>
        /// <returns></returns>
        private static DataTable GetFieldEnumDataSource(Transaction transaction, string FieldExplain_Field)
        {
            // Reads the enum rows of one field code from the V_FIELDENUM view, with the code
            // quote-escaped.
            string SqlSentence = "SELECT * FROM V_FIELDENUM WHERE FIELDEXPLAIN_FIELD = '" + ToSqlLiteral(FieldExplain_Field) + "'";
            DataTable _SearchDataTable = new SuperMap.RealEstate.CoreFrameWork.Dictionary.Business.FieldEnum(transaction).ExecuteDataTable(SqlSentence);
            // Sorting by parent, index and value, and then copying with ToTable, gives a table
            // whose rows are stored in that order. A filtered Select need not keep that order, so
            // GetSubFieldEnum passes the index sort to its Select.
            _SearchDataTable.DefaultView.Sort = "FIELDENUM_PID,FIELDENUM_INDEX,FIELDENUM_VALUE";
            return _SearchDataTable.DefaultView.ToTable();
        }
        /// <summary>
        /// Convenience overload that forwards all arguments and sets ShowIndex to false.
        /// </summary>
        public static void BindingEnumTreeView(Transaction transaction, TreeNodeCollection treeNodeCollection, string FieldExplain_Field, string pid, string dataStatus = "", int showType = 0, DataTable dtEnum = null, bool ShowTarget = false, string NavigateUrl = "javascript:void(0);")
        {
            BindingEnumTreeView(transaction, treeNodeCollection, FieldExplain_Field, pid, dataStatus, showType, dtEnum, ShowTarget, NavigateUrl, false);
        }
        /// <summary>
        /// Adds a TreeNode for each enum row under pid to treeNodeCollection and recurses into rows
        /// that have children. Each node is added only after its own subtree is built.
        /// </summary>
        public static void BindingEnumTreeView(Transaction transaction, TreeNodeCollection treeNodeCollection, string FieldExplain_Field, string pid, string dataStatus, int showType, DataTable dtEnum, bool ShowTarget, string NavigateUrl, bool ShowIndex)
        {
            // Loads the enum table once, for the field explain resolved from FieldExplain_Field,
            // when the caller has not supplied one. Recursive calls pass this table back in and
            // skip the query.
            if (dtEnum == null)
            {
                string dataStatusStr = "";
                if (!string.IsNullOrEmpty(dataStatus))
                {
                    // dataStatus is a comma list such as "1,2" or "'A','B'". ToSqlValueList
                    // normalises it and throws ArgumentException for any entry that is neither a
                    // number nor quoted.
                    dataStatusStr = " AND FIELDENUM_STATUS IN (" + ToSqlValueList(dataStatus) + ")";
                }
                var objFieldExplain = SuperMap.RealEstate.CoreFrameWork.DictionaryHelper.GetFieldExplain(FieldExplain_Field, transaction);
                dtEnum = new SuperMap.RealEstate.CoreFrameWork.Dictionary.Business.FieldEnum(transaction).FillDataTable("WHERE " + SuperMap.RealEstate.CoreFrameWork.Dictionary.Interface.TableSchema_FieldEnum.Fields.FIELDEXPLAIN_ID + " = " + objFieldExplain.KeyID + dataStatusStr);
            }
            // pid is placed unquoted, so it must be a numeric expression that DataTable.Select can
            // compare with FIELDENUM_PID.
            foreach (DataRow drc in dtEnum.Select("FIELDENUM_PID = " + pid, "FIELDENUM_INDEX,FIELDENUM_VALUE"))
            {
                TreeNode node = new TreeNode();
                // When ShowIndex is true the index is prefixed in 【】 brackets, giving for example
                // 【3】Name.
                node.Text = (ShowIndex ? "【" + drc["FIELDENUM_INDEX"]?.ToString() + "】" : "") + drc["FIELDENUM_NAME"].ToString();
                // showType 0 puts the value, and any other showType the id, through the ToEncrypt
                // extension into the node value.
                node.Value = showType == 0 ? drc["FIELDENUM_VALUE"].ToEncrypt() : drc["FIELDENUM_ID"].ToEncrypt();
                if (ShowTarget)
                {
                    // A blank URL, or the placeholder URL, gives an inert link even when
                    // ShowTarget is set.
                    if (string.IsNullOrWhiteSpace(NavigateUrl) || NavigateUrl == "javascript:void(0);")
                    {
                        node.NavigateUrl = "javascript:void(0);";
                    }
                    else
                    {
                        // The query string is appended with "&" when the URL already has "?" and
                        // with "?" otherwise. For example, "Edit.aspx?a=1" becomes
                        // "Edit.aspx?a=1&FIELDENUMID=…&FIELDENUMVALUE=…".
                        node.NavigateUrl = NavigateUrl + (NavigateUrl.Contains("?") ? "&" : "?") + "FIELDENUMID=" + drc["FIELDENUM_ID"].ToEncrypt()
                            + "&FIELDENUMVALUE=" + drc["FIELDENUM_VALUE"].ToEncrypt();
                    }
                }
                else
                {
                    node.NavigateUrl = "javascript:void(0);";
                }
                // Recursion happens only when some row names this row as its parent, so leaf nodes
                // get no empty child collection work.
                if (dtEnum.Select("FIELDENUM_PID = " + drc["FIELDENUM_ID"]?.ToString()).Length > 0)
                {
                    BindingEnumTreeView(transaction, node.ChildNodes, FieldExplain_Field, drc["FIELDENUM_ID"].ToString(), dataStatus, showType, dtEnum, ShowTarget, NavigateUrl, ShowIndex);
                }
                // Adding after recursion means the node joins the tree already holding all its
                // descendants.
                treeNodeCollection.Add(node);
            }
        }

        /// <summary>
        /// Builds the full explain-type list from the rows whose ExplainType_PID is -1. It keeps
        /// items enabled, lists no field explains, and leaves out the disabledValue item together
        /// with its subtree.
        /// </summary>
        public static void BindingFieldExplainDDL(Transaction transaction, System.Collections.Generic.List<SuperMap.RealEstate.Web.UI.WebControls.ListItemEx> items, string disabledValue)
        {
            DataTable dtExplainType = GetFieldExplainTypeDataSource(transaction, string.Empty, string.Empty);
            BindingFieldExplainDDL(transaction, dtExplainType, "-1", items, disabledValue, 0, true, false, null, 0);
        }

        /// <summary>
        /// Forwards all arguments with showDataTableEnum false.
        /// </summary>
        public static void BindingFieldExplainDDL(Transaction transaction, DataTable dtFieldExplainType, string pid, System.Collections.Generic.List<SuperMap.RealEstate.Web.UI.WebControls.ListItemEx> items, string disabledValue, int level, bool disabled, bool ShowFieldExplain = false, DataTable dtFieldExplain = null, int valueType = 0)
        {
            BindingFieldExplainDDL(transaction, dtFieldExplainType, pid, items, disabledValue, level, disabled, ShowFieldExplain, dtFieldExplain, valueType, false);
        }

        /// <summary>
        /// 绑定数据源
        /// </summary>
        /// <param name="dtFieldExplainType">数据源</param>
        /// <param name="pid">父节点</param>
        /// <param name="items">返回数据集</param>
        /// <param name="disabledValue">不存在的项</param>
        /// <param name="level">等级</param>
        /// <param name="disabled">非指定项是否可选</param>
        public static void BindingFieldExplainDDL(Transaction transaction, DataTable dtFieldExplainType, string pid, System.Collections.Generic.List<SuperMap.RealEstate.Web.UI.WebControls.ListItemEx> items, string disabledValue, int level, bool disabled, bool ShowFieldExplain, DataTable dtFieldExplain, int valueType, bool showDataTableEnum)
        {
            // Each missing source table is loaded here. Recursive calls pass the tables back in,
            // so the queries run only at the top level.
            if (dtFieldExplainType == null)
            {
                dtFieldExplainType = GetFieldExplainTypeDataSource(transaction, string.Empty, string.Empty);
            }
            // The field explain table is needed only when field explains are listed, so it is not
            // loaded otherwise.
            if (ShowFieldExplain && dtFieldExplain == null)
            {
                dtFieldExplain = new SuperMap.RealEstate.CoreFrameWork.Dictionary.Business.FieldExplain(transaction).FillDataTable();
            }
            // The fixed "0" header and its DATATABLE_ENUM enum items are added only when
            // showDataTableEnum is true. The recursive call below uses the forwarding overload,
            // which passes false, so they appear once, at the top of the list.
            if (showDataTableEnum)
            {
                var FieldExplain_DataTable = SuperMap.RealEstate.CoreFrameWork.DictionaryHelper.GetFieldExplain("DATATABLE_ENUM", transaction);

                SuperMap.RealEstate.Web.UI.WebControls.ListItemEx item = new SuperMap.RealEstate.Web.UI.WebControls.ListItemEx();
                item.Value = "0";
                item.Text = "常用数据库表枚举";
                item.Level = level;
                // The disabled flag is inverted. When disabled is false, the header and the type
                // items are marked Enabled = false. Field-explain and enum sub-items are never
                // disabled.
                if (!disabled)
                {
                    item.Enabled = false;
                }
                items.Add(item);
                // The enum sub-items are value-sorted children at level + 1. valueType 0 uses
                // FIELDENUM_ID as the item value, and any other valueType uses FIELDENUM_VALUE.
                if (ShowFieldExplain)
                {
                    DataTable dt = new SuperMap.RealEstate.CoreFrameWork.Dictionary.Business.FieldEnum(transaction).FillDataTable("WHERE " + SuperMap.RealEstate.CoreFrameWork.Dictionary.Interface.TableSchema_FieldEnum.Fields.FIELDEXPLAIN_ID + " = " + FieldExplain_DataTable.FieldExplain_ID);
                    foreach (DataRow drc in dt.Select("", "FIELDENUM_INDEX,FIELDENUM_VALUE"))
                    {
                        SuperMap.RealEstate.Web.UI.WebControls.ListItemEx subitem = new SuperMap.RealEstate.Web.UI.WebControls.ListItemEx();
                        subitem.Value = valueType == 0 ? drc["FIELDENUM_ID"].ToString() : drc["FIELDENUM_VALUE"].ToString();
                        subitem.Text = drc["FIELDENUM_NAME"].ToString() + "[" + drc["FIELDENUM_VALUE"]?.ToString() + "]";
                        subitem.Level = level + 1;
                        items.Add(subitem);
                    }
                }
            }
            // pid is quoted here, unlike the numeric pid filter in BindingEnumTreeView. Siblings
            // are ordered by index, then name, then id.
            foreach (DataRow dr in dtFieldExplainType.Select("ExplainType_PID = '" + pid + "'", "EXPLAINTYPE_INDEX,EXPLAINTYPE_NAME,EXPLAINTYPE_ID"))
            {
                SuperMap.RealEstate.Web.UI.WebControls.ListItemEx item = new SuperMap.RealEstate.Web.UI.WebControls.ListItemEx();
                item.Value = dr["ExplainType_ID"].ToString();
                item.Text = dr["ExplainType_Name"].ToString();
                item.Level = level;
                // An item whose value equals disabledValue is skipped with its whole subtree. Its
                // child types and field explains are never visited.
                if (item.Value != disabledValue)
                {
                    if (!disabled)
                    {
                        item.Enabled = false;
                    }
                    items.Add(item);
                    // Child types are added before this type's own field explains. For example,
                    // type 5 at level 0 with subtype 7 and field F gives 5(0), 7(1), then any
                    // items under 7, then F(1).
                    BindingFieldExplainDDL(transaction, dtFieldExplainType, dr["ExplainType_ID"].ToString(), items, disabledValue, level + 1, disabled, ShowFieldExplain, dtFieldExplain, valueType);
                    // Field explains of this type are listed at level + 1, the same indentation as
                    // its child types. valueType chooses between the id and the field code as the
                    // item value.
                    if (ShowFieldExplain)
                    {
                        foreach (DataRow drc in dtFieldExplain.Select("EXPLAINTYPE_ID = " + dr["ExplainType_ID"].ToString(), "FIELDEXPLAIN_INDEX,FIELDEXPLAIN_FIELD"))
                        {
                            SuperMap.RealEstate.Web.UI.WebControls.ListItemEx subitem = new SuperMap.RealEstate.Web.UI.WebControls.ListItemEx();
                            subitem.Value = valueType == 0 ? drc["FIELDEXPLAIN_ID"].ToString() : drc["FIELDEXPLAIN_FIELD"].ToString();
                            subitem.Text = drc["FIELDEXPLAIN_NAME"].ToString() + "[" + drc["FIELDEXPLAIN_FIELD"]?.ToString() + "]";
                            subitem.Level = level + 1;
                            items.Add(subitem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 获取字段类型，单层级
        /// </summary>
        /// <param name="transaction"></param>
        /// <param name="pid"></param>
        /// <returns></returns>
        public static DataTable GetFieldExplainTypeDataSource(Transaction transaction, string pid)
        {
            // Same as the three-argument form with no name filter.
            return GetFieldExplainTypeDataSource(transaction, pid, string.Empty);
        }
        /// <summary>
        /// 获取字段类型，单层级
        /// </summary>
        /// <param name="transaction"></param>
        /// <param name="pid"></param>
        /// <returns></returns>
        public static DataTable GetFieldExplainTypeDataSource(Transaction transaction, string pid, string obscureName)
        {
            // An empty pid loads every explain type. A non-empty pid is trimmed and parsed with
            // long.Parse, so non-numeric text throws FormatException before any query runs.
            string sqlcmd = string.IsNullOrEmpty(pid) ? "" : "WHERE " + SuperMap.RealEstate.CoreFrameWork.Dictionary.Interface.TableSchema_ExplainType.Fields.EXPLAINTYPE_PID + " = " + long.Parse(pid.Trim()).ToString();
            DataTable dt = new SuperMap.RealEstate.CoreFrameWork.Dictionary.Business.ExplainType(transaction).FillDataTable(sqlcmd);
            // The name filter wraps the text in % wildcards after doubling quotes. For example,
            // "road" matches any name containing road.
            if (!string.IsNullOrWhiteSpace(obscureName))
            {
                dt.DefaultView.RowFilter = SuperMap.RealEstate.CoreFrameWork.Dictionary.Interface.TableSchema_ExplainType.Fields.EXPLAINTYPE_NAME + " like '%" + obscureName.Replace("'", "''") + "%'";
            }
            // Sorting together with ToTable returns a new table that holds only the filtered rows,
            // stored in index, name and id order.
            dt.DefaultView.Sort = "EXPLAINTYPE_INDEX,EXPLAINTYPE_NAME,EXPLAINTYPE_ID";
            return dt.DefaultView.ToTable();
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string ToSqlLiteral(string value)
        {
            // Doubles each single quote so the text can sit inside a '...' SQL literal. For
            // example, it's becomes it''s. Null stays null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 将逗号分隔的值列表转换为SQL IN列表（数字或带单引号的字符串）
        /// </summary>
        private static string ToSqlValueList(string value)
        {
            // Each comma-separated entry is trimmed and checked on its own. An empty entry throws,
            // so an empty input string is rejected.
            string[] parts = value.Split(',');
            for (int i = 0; i < parts.Length; i++)
            {
                string part = parts[i].Trim();
                long number;
                // Numbers are re-emitted from the parsed long, so " 007" becomes 7.
                if (long.TryParse(part, out number))
                {
                    parts[i] = number.ToString();
                }
                else if (part.Length >= 2 && part.StartsWith("'") && part.EndsWith("'"))
                {
                    // A quoted entry is unescaped and then escaped again. For example, 'a''b'
                    // yields a'b inside and comes back as 'a''b', while a lone inner quote is
                    // doubled.
                    parts[i] = "'" + ToSqlLiteral(part.Substring(1, part.Length - 2).Replace("''", "'")) + "'";
                }
                else
                {
                    // Anything that is neither a number nor fully quoted stops the whole list, so
                    // no partial IN clause is returned.
                    throw new ArgumentException("Invalid value list.", "value");
                }
            }
            // The rewritten entries are rejoined without spaces. For example, "1, 'x'" gives
            // 1,'x'.
            return string.Join(",", parts);
        }
    }
}
