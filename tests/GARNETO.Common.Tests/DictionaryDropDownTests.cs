/*
 * Seeds one enumeration field with a small colour tree inside a transaction and checks how the
 * drop-down binder flattens it into list items: depth levels, sibling order, which column becomes
 * the value, status-based hiding and disabling, a value-length limit and a LIKE pattern on values.
 * A shared formatter reduces the list to one comparable string, and other test classes reuse it.
 */
using System.Collections.Generic;
using System.Linq;
using GARNETO.Common.Common;
using SuperMap.RealEstate.ServiceModel;
using SuperMap.RealEstate.Web.UI.WebControls;
using Xunit;

namespace GARNETO.Common.Tests
{
    public class DictionaryDropDownTests
    {
        /// <summary>
        /// Deleting before inserting makes reruns start from the same rows: three root colours and
        /// one child under the first, with statuses 1, 1, 2 and 3.
        /// </summary>
        private static Transaction OpenWithColors()
        {
            Transaction transaction = Database.Open();
            Database.Execute(transaction, @"DELETE FROM T_FIELDENUM WHERE FIELDEXPLAIN_ID = 1301;
                DELETE FROM T_FIELDEXPLAIN WHERE FIELDEXPLAIN_ID = 1301;
                INSERT INTO T_FIELDEXPLAIN (FIELDEXPLAIN_ID, FIELDEXPLAIN_FIELD) VALUES (1301, 'J13_COLOR');
                INSERT INTO T_FIELDENUM (FIELDENUM_ID, FIELDEXPLAIN_ID, FIELDENUM_PID, FIELDENUM_NAME, FIELDENUM_VALUE, FIELDENUM_INDEX, FIELDENUM_STATUS) VALUES
                    (1311, 1301, -1, '红', '01', 1, 1), (1312, 1301, 1311, '深红', '0101', 1, 1),
                    (1313, 1301, -1, '蓝', '02', 2, 2), (1314, 1301, -1, '绿', '03', 3, 3)");
            return transaction;
        }

        internal static string Describe(List<ListItemEx> items)
        {
            // Each item becomes value:text:level, with :off appended when disabled, joined by
            // spaces.
            return string.Join(" ", items.Select(item => item.Value + ":" + item.Text + ":" + item.Level + (item.Enabled ? "" : ":off")));
        }

        [Fact]
        public void FieldEnumsBindInTreeOrderWithLevels()
        {
            using (Transaction transaction = OpenWithColors())
            {
                var items = new List<ListItemEx>();
                CommonHelper.BindingDropDownList("J13_COLOR", items, "", "", transaction);

                // With the short overload the values are the enum ids, and the child 1312 follows
                // its parent at level 1 before the next root.
                Assert.Equal("1311:红:0 1312:深红:1 1313:蓝:0 1314:绿:0", Describe(items));
            }
        }

        [Fact]
        public void StatusDisabledValueLengthAndValueFiltersApply()
        {
            using (Transaction transaction = OpenWithColors())
            {
                var items = new List<ListItemEx>();
                // With true the enum value text becomes the item value. In every call here 02
                // (status 2) is left out and 03 (status 3) is shown but disabled; the disabled
                // value 01 also switches off its child 0101.
                CommonHelper.BindingDropDownList("J13_COLOR", items, "01", "", true, transaction);
                Assert.Equal("01:红:0:off 0101:深红:1:off 03:绿:0:off", Describe(items));

                items.Clear();
                // The trailing 2 keeps only two-character values, so the child 0101 drops out.
                CommonHelper.BindingDropDownList("J13_COLOR", items, "", "", true, transaction, 2);
                Assert.Equal("01:红:0 03:绿:0:off", Describe(items));

                items.Clear();
                // The pattern 01% keeps 01 and 0101 only.
                CommonHelper.BindingDropDownList("J13_COLOR", items, "", "01%", true, transaction);
                Assert.Equal("01:红:0 0101:深红:1", Describe(items));

                // The id 1311 acts as a parent id, so the single row returned is its child.
                Assert.Equal("深红", CommonHelper.GetBindingDataSource("J13_COLOR", "1311", transaction).Rows.Cast<System.Data.DataRow>().Single()["FIELDENUM_NAME"]);
            }
        }
    }
}
