using System.Configuration;
using SuperMap.RealEstate.FrameWork.Business;
using SuperMap.RealEstate.ServiceModel;

namespace GARNETO.Common.Tests
{
    /// <summary>
    /// Opens the database stand-in from the setting, and runs the test's own statements on it.
    /// </summary>
    static class Database
    {
        public static Transaction Open()
        {
            return new Transaction(ConfigurationManager.ConnectionStrings["PLATFORM_FRAMEWORK"].ConnectionString);
        }

        public static void Execute(Transaction transaction, string sql)
        {
            new User(transaction).ExecuteNonQuery(sql);
        }
    }
}
