/*
 * Seeds one module row and checks lookup by numeric id and by GUID, and that a blank GUID or an
 * empty id gives an empty module, with key 0 and a null column, rather than null.
 */
using GARNETO.Common.Common;
using SuperMap.RealEstate.FrameWork.Business;
using SuperMap.RealEstate.ServiceModel;
using Xunit;

namespace GARNETO.Common.Tests
{
    public class ModuleTests
    {
        [Fact]
        public void ModuleIsFoundByIdAndByGuid()
        {
            using (Transaction transaction = Database.Open())
            {
                // Deleting before inserting keeps the seed repeatable across runs.
                Database.Execute(transaction, "DELETE FROM T_MODULE WHERE MODULE_ID = 1701; INSERT INTO T_MODULE (MODULE_ID, MODULE_GUID) VALUES (1701, 'guid-1701')");

                Module byId = BusinessHelper.GetModuleByModuleId(transaction, "1701");
                Assert.Equal("guid-1701", byId["MODULE_GUID"]);

                Module byGuid = BusinessHelper.GetModuleByModuleGuid(transaction, "guid-1701");
                Assert.Equal(1701, byGuid.KeyID);

                Module blank = BusinessHelper.GetModuleByModuleGuid(transaction, " ");
                Assert.Equal(0, blank.KeyID);
                Assert.Null(BusinessHelper.GetModuleByModuleId(transaction, "")["MODULE_GUID"]);
            }
        }
    }
}
