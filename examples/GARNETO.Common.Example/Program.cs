/*
 * Builds a one-row marker table with the six columns the map helper reads and prints the marker
 * text. It then opens a connection from the PLATFORM_FRAMEWORK setting, writes one business log
 * row, reads it back by its business id and prints an MD5 hash.
 */
using System;
using System.Configuration;
using System.Data;
using GARNETO.Common;
using GARNETO.Common.Common;
using SuperMap.RealEstate.ServiceModel;

namespace GARNETO.Common.Example
{
    /// <summary>
    /// Calls a few jobs of the library as a page would and prints what they return.
    /// </summary>
    class Program
    {
        static void Main()
        {
            var markers = new DataTable();
            foreach (var column in new[] { "MAPINFO", "MAP_OBJECTCODE", "MAP_ADDRESS", "MAP_TEL", "MAPX", "MAPY" })
            {
                markers.Columns.Add(column);
            }
            markers.Rows.Add("North service area", "SP01", "G4 km 120", "0571-1", "120.15", "30.28");
            // An empty prefix makes the output only the marker objects, since the prefix is put in
            // front of them.
            Console.WriteLine("markers: " + BaiDuMapHelper.GetBaiduPointString("", markers));

            using (var transaction = new Transaction(ConfigurationManager.ConnectionStrings["PLATFORM_FRAMEWORK"].ConnectionString))
            {
                // Masking with 0xFFFFFF keeps the id between 0 and 16777215, so it is never
                // negative and differs between most runs.
                int businessId = Environment.TickCount & 0xFFFFFF;
                BusinessHelper.RecordBusinessLog(transaction, 101, businessId, "T_ORDER", "ORDERS", "order approved", 7, "admin");
                // User is used here only to run raw SQL. The statement names the log table itself.
                DataTable log = new SuperMap.RealEstate.FrameWork.Business.User(transaction).ExecuteDataTable(
                    "SELECT BUSINESSLOG_ID, BUSINESSLOG_CONTENT, CHECK_STATE FROM PLATFORM_FRAMEWORK.T_BUSINESSLOG WHERE BUSINESS_ID = " + businessId);
                foreach (DataRow row in log.Rows)
                {
                    Console.WriteLine("business log " + row["BUSINESSLOG_ID"] + ": " + row["BUSINESSLOG_CONTENT"] + ", check state " + row["CHECK_STATE"]);
                }
            }

            Console.WriteLine("md5: " + CommonHelper.Create32MD5("GARNETO"));
        }
    }
}
