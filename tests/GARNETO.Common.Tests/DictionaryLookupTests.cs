/*
 * Exercises the dictionary lookups that map enumeration values to names for one or more field
 * names, using seeded fields inside a transaction. The first test shows that field names are
 * matched without regard to case and that a field read once is afterwards served from a cache, so
 * a later database update is not seen. The second covers a value pattern with a length limit, a
 * fixed two-entry dictionary for each requested name, and a dictionary built from a C# enum with
 * its Description attributes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using GARNETO.Common.Common;
using SuperMap.RealEstate.ServiceModel;
using Xunit;

namespace GARNETO.Common.Tests
{
    public class DictionaryLookupTests
    {
        /// <summary>
        /// Cash carries a Description and Card has none, so the enum dictionary has to fall back to
        /// the member name for Card.
        /// </summary>
        public enum Payment
        {
            [Description("现金")]
            Cash = 1,
            Card = 3
        }

        /// <summary>
        /// The third field holds 10, 20 and 201, so isolating 20 takes both a pattern and a length
        /// limit.
        /// </summary>
        private static Transaction OpenWithFields()
        {
            Transaction transaction = Database.Open();
            Database.Execute(transaction, @"DELETE FROM T_FIELDENUM WHERE FIELDEXPLAIN_ID BETWEEN 1401 AND 1403;
                DELETE FROM T_FIELDEXPLAIN WHERE FIELDEXPLAIN_ID BETWEEN 1401 AND 1403;
                INSERT INTO T_FIELDEXPLAIN (FIELDEXPLAIN_ID, FIELDEXPLAIN_FIELD) VALUES (1401, 'J14_SIZE'), (1402, 'J14_KIND'), (1403, 'J14_FILTER');
                INSERT INTO T_FIELDENUM (FIELDENUM_ID, FIELDEXPLAIN_ID, FIELDENUM_PID, FIELDENUM_NAME, FIELDENUM_VALUE, FIELDENUM_INDEX) VALUES
                    (1411, 1401, -1, '大', 'L', 1), (1412, 1401, -1, '小', 'S', 2), (1421, 1402, -1, '甲', '1', 1),
                    (1431, 1403, -1, '一', '10', 1), (1432, 1403, -1, '二', '20', 2), (1433, 1403, -1, '三', '201', 3)");
            return transaction;
        }

        [Fact]
        public void SeveralFieldsAreReadOnceThenServedFromTheCache()
        {
            using (Transaction transaction = OpenWithFields())
            {
                // Requested names come back as upper-case keys; the empty pattern and null length
                // apply no filter, as the arguments in the second test show.
                var dictionary = CommonHelper.GetDictionary(transaction, "", null, "j14_size", "J14_KIND");
                Assert.Equal(new Dictionary<string, string> { { "L", "大" }, { "S", "小" } }, dictionary["J14_SIZE"]);
                Assert.Equal(new Dictionary<string, string> { { "1", "甲" } }, dictionary["J14_KIND"]);

                // The stored name changes, yet the lookup still returns the old one, so the
                // mixed-case name hits the cached entry.
                Database.Execute(transaction, "UPDATE T_FIELDENUM SET FIELDENUM_NAME = '乙' WHERE FIELDENUM_ID = 1421");
                Assert.Equal("甲", CommonHelper.GetDictionaryKeyValue(transaction, "", null, "J14_Kind")["1"]);
                // With no field names the call returns null rather than an empty dictionary.
                Assert.Null(CommonHelper.GetDictionary(transaction, "", null));
            }
        }

        [Fact]
        public void ValueFiltersYesNoAndEnumDictionaries()
        {
            using (Transaction transaction = OpenWithFields())
            {
                // 2% matches 20 and 201, and the length limit 2 then drops 201.
                Assert.Equal(new Dictionary<string, string> { { "20", "二" } },
                    CommonHelper.GetDictionaryKeyValue(transaction, "2%", 2, "J14_FILTER"));
                Assert.Equal(3, CommonHelper.GetDictionaryKeyValue(transaction, "", null, "J14_FILTER").Count);
            }

            // Each requested name gets the same two entries, 1 and 0, and the result holds one
            // entry per name.
            var yesNo = CommonHelper.GetDictionaryByYesNo("A", "B");
            Assert.Equal(new Dictionary<string, string> { { "1", "是" }, { "0", "否" } }, yesNo["B"]);
            Assert.Equal(2, yesNo.Count);

            // Keys are the enum's numeric values as text; names come from Description where
            // present and from the member name otherwise.
            var payment = CommonHelper.GetDictionary<Payment>("PAYMENT");
            Assert.Equal(new Dictionary<string, string> { { "1", "现金" }, { "3", "Card" } }, payment["PAYMENT"]);
        }
    }
}
