/*
 * Tests BusinessHelper against a real database. It covers data change rows, the several forms that
 * write or update T_BUSINESSLOG, and failing statements that go to the log file instead of
 * throwing. Each test first deletes the rows of its own TABLE_NAME, so rows left by earlier runs
 * don't change the counts.
 */
using System;
using System.Data;
using GARNETO.Common.Common;
using GARNETO.Common.Models;
using SuperMap.RealEstate.FrameWork.Business;
using SuperMap.RealEstate.Identity;
using SuperMap.RealEstate.ServiceModel;
using Xunit;

namespace GARNETO.Common.Tests
{
    public class BusinessLogTests
    {
        /// <summary>
        /// Results are ordered by BUSINESSLOG_ID, and the tests read Rows[n] as the n-th row
        /// written.
        /// </summary>
        private static DataTable Logs(Transaction transaction, string tableName)
        {
            return new User(transaction).ExecuteDataTable("SELECT * FROM PLATFORM_FRAMEWORK.T_BUSINESSLOG WHERE TABLE_NAME = '" + tableName + "' ORDER BY BUSINESSLOG_ID");
        }

        /// <summary>
        /// The connection is returned still open. The caller's using block disposes it.
        /// </summary>
        private static Transaction OpenClean(string tableName)
        {
            Transaction transaction = Database.Open();
            Database.Execute(transaction, "DELETE FROM T_BUSINESSLOG WHERE TABLE_NAME = '" + tableName + "'");
            return transaction;
        }

        [Fact]
        public void DataChangeAndBusinessLogRowsAreWritten()
        {
            using (Transaction transaction = OpenClean("J15_ORDER"))
            {
                Database.Execute(transaction, "DELETE FROM T_DATACHANGE WHERE TABLE_NAME = 'J15_ORDER'");
                // A name with an apostrophe checks that the text reaches the row unchanged.
                BusinessHelper.RecordDataChangeLog(transaction, 1501, "J15_ORDER", "SALES", new PassportInfo { ID = 7, Name = "O'Neil" }, "改价");
                DataRow change = new User(transaction).ExecuteDataTable("SELECT * FROM T_DATACHANGE WHERE TABLE_NAME = 'J15_ORDER'").Rows[0];
                Assert.Equal("1501|SALES|7|O'Neil|改价", string.Join("|", change["TABLE_ID"], change["OWNER_NAME"], change["STAFF_ID"], change["STAFF_NAME"], change["OPERATE_DESC"]));
                Assert.IsType<DateTime>(change["OPERATE_DATE"]);

                BusinessHelper.RecordBusinessLog(transaction, 101, 1501, "J15_ORDER", "SALES", "审核", 7, "admin");
                BusinessHelper.RecordBusinessLog(transaction, 209000, 1501, "J15_ORDER", "SALES", "查询", 7, "admin");
                // Both type 209000 calls, in the int-and-string form and in the two-int form,
                // write no row. So only the 101 and 102 calls are counted at the next check.
                BusinessHelper.RecordBusinessLog(transaction, 209000, 1501, "J15_ORDER", "SALES", "查询", 0, 0);
                BusinessHelper.RecordBusinessLog(transaction, 102, 1502, "J15_ORDER", "SALES", "上传", 2, 3, "U-1");

                DataTable logs = Logs(transaction, "J15_ORDER");
                Assert.Equal(2, logs.Rows.Count);
                // The int-and-string form stores 1 for consistency and 1 for check state and
                // leaves UNIQUECODE empty. The form with two ints and a code stores them as given:
                // 2, 3 and U-1.
                Assert.Equal("101|1501|审核|1|1|", string.Join("|", logs.Rows[0]["BUSINESSLOG_TYPE"], logs.Rows[0]["BUSINESS_ID"], logs.Rows[0]["BUSINESSLOG_CONTENT"], logs.Rows[0]["DATA_CONSISTENCY"], logs.Rows[0]["CHECK_STATE"], logs.Rows[0]["UNIQUECODE"]));
                Assert.Equal("102|2|3|U-1", string.Join("|", logs.Rows[1]["BUSINESSLOG_TYPE"], logs.Rows[1]["DATA_CONSISTENCY"], logs.Rows[1]["CHECK_STATE"], logs.Rows[1]["UNIQUECODE"]));
                Assert.Equal(DateTime.Now.ToString("yyyyMMdd"), logs.Rows[1]["OPERATE_DATE"].ToString().Substring(0, 8));
            }
        }

        [Fact]
        public void ModelFormStoresNullForNullNumbers()
        {
            using (Transaction transaction = OpenClean("J15_MODEL"))
            {
                BusinessHelper.RecordBusinessLog(transaction, new BusinessLogModel
                {
                    BUSINESSLOG_TYPE = 103, TABLE_NAME = "J15_MODEL", OWNER_NAME = "SALES", SERVERPARTCODE = "SP01",
                    SALE_AMOUNT = 12.5m, STATISTICS_DATE = 20240315
                });

                DataRow row = Logs(transaction, "J15_MODEL").Rows[0];
                // 12.5 reads back as 12.50 from the column. The trailing empty field is
                // MACHINECODE, which gives empty text whether it is DBNull or an empty string.
                Assert.Equal("103|SP01|12.50|20240315|", string.Join("|", row["BUSINESSLOG_TYPE"], row["SERVERPARTCODE"], row["SALE_AMOUNT"], row["STATISTICS_DATE"], row["MACHINECODE"]));
                // Each unset nullable number is stored as DBNull, not as 0.
                foreach (string column in new[] { "BUSINESS_ID", "DATA_CONSISTENCY", "CHECK_STATE", "BUSINESSTYPE", "CASHPAY_AMOUNT", "DAILY_AMOUNT", "CHANNEL_AMOUNT", "ENDACCOUNT_ID" })
                {
                    Assert.Equal(DBNull.Value, row[column]);
                }
            }
        }

        [Fact]
        public void CheckStateIsUpdatedByKeyFieldsAndById()
        {
            using (Transaction transaction = OpenClean("J15_CHECK"))
            {
                BusinessHelper.RecordBusinessLog(transaction, 104, 1503, "J15_CHECK", "SALES", "待审", 0, 0);
                BusinessHelper.RecordBusinessLog(transaction, 104, 1504, "J15_CHECK", "SALES", "待审", 0, 0);

                // The key-field form matches type, business id, table and owner. So only row 1503
                // changes, and row 1504 keeps its values.
                BusinessHelper.UpdateBusinessLogCheckState(transaction, 104, 1503, "J15_CHECK", "SALES", "已审", 1, 2);
                DataTable logs = Logs(transaction, "J15_CHECK");
                Assert.Equal("已审|1|2", string.Join("|", logs.Rows[0]["BUSINESSLOG_CONTENT"], logs.Rows[0]["DATA_CONSISTENCY"], logs.Rows[0]["CHECK_STATE"]));
                Assert.Equal("待审|0|0", string.Join("|", logs.Rows[1]["BUSINESSLOG_CONTENT"], logs.Rows[1]["DATA_CONSISTENCY"], logs.Rows[1]["CHECK_STATE"]));

                int id = Convert.ToInt32(logs.Rows[1]["BUSINESSLOG_ID"]);
                // In the id form a null argument leaves its column as it is. Here only CHECK_STATE
                // becomes 5.
                BusinessHelper.UpdateBusinessLogCheckState(transaction, id, null, null, 5);
                // This call sets DAILY_AMOUNT to 88.80 and ENDACCOUNT_ID to 9, while CHECK_STATE
                // keeps the 5 from the call before.
                BusinessHelper.UpdateBusinessLogCheckState(transaction, id, null, null, null, 88.8m, 9);
                DataRow row = Logs(transaction, "J15_CHECK").Rows[1];
                Assert.Equal("待审|0|5|88.80|9", string.Join("|", row["BUSINESSLOG_CONTENT"], row["DATA_CONSISTENCY"], row["CHECK_STATE"], row["DAILY_AMOUNT"], row["ENDACCOUNT_ID"]));
            }
        }

        [Fact]
        public void FailingStatementsOfTheLoggingFormsAreOnlyWrittenToTheLog()
        {
            string stamp = Guid.NewGuid().ToString("N");
            using (Transaction transaction = Database.Open())
            {
                // With every value null the SET list is empty. The statement fails, and its text
                // is written to the _BusinessLog log.
                BusinessHelper.UpdateBusinessLogCheckState(transaction, 1, null, null, null, null);
                Assert.Contains("SET  WHERE BUSINESSLOG_ID = 1", LogUtilTests.ReadDefaultLog("_BusinessLog"));

                // After the connection is disposed, both statements below fail. The fresh stamp
                // tells this run's log lines apart from earlier ones.
                transaction.Dispose();
                BusinessHelper.RecordBusinessLog(transaction, 105, 1505, "J15_FAIL", "SALES", "insert-" + stamp, 1, 1, "");
                BusinessHelper.UpdateBusinessLogCheckState(transaction, 105, 1505, "J15_FAIL", "SALES", "update-" + stamp, 1, 1);
            }
            // The test reaches these checks only if none of the failing calls threw.
            Assert.Contains("记录业务办理日志失败！执行语句：", LogUtilTests.ReadDefaultLog("_BusinessLog"));
            Assert.Contains("insert-" + stamp, LogUtilTests.ReadDefaultLog("_BusinessLog"));
            Assert.Contains("update-" + stamp, LogUtilTests.ReadDefaultLog("_BusinessLog"));
        }
    }
}
