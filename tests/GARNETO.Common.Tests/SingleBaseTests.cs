/*
 * Checks the singleton holder: the first call builds an instance with the given transaction, later
 * calls return that same instance whatever they pass, even null, and SetInstance replaces it.
 */
using SuperMap.RealEstate.CoreFrameWork.Dictionary.Business;
using SuperMap.RealEstate.ServiceModel;
using Xunit;

namespace GARNETO.Common.Tests
{
    public class SingleBaseTests
    {
        [Fact]
        public void OneInstanceIsBuiltWithTheTransactionUntilReplaced()
        {
            using (Transaction transaction = Database.Open())
            {
                ExplainType instance = SingleBase<ExplainType>.GetInstance(transaction);
                // A query on DUAL shows the instance got a working transaction.
                Assert.Equal(1, instance.ExecuteDataTable("SELECT 1 FROM DUAL").Rows.Count);
                Assert.Same(instance, SingleBase<ExplainType>.GetInstance(null));

                var replacement = new ExplainType(transaction);
                SingleBase<ExplainType>.SetInstance(replacement);
                Assert.Same(replacement, SingleBase<ExplainType>.GetInstance(transaction));
            }
        }
    }
}
