/*
 * Seeds a two-level tree of explain types, two field explains and one enum row, then checks how
 * the field-explain drop-down binder and the type data source read them. The binder lists types in
 * tree order with levels and can leave out a chosen type with its subtree; its longer overload
 * interleaves field explains under their types and can add a group of data-table enum entries. The
 * data source filters types by a parent id parsed as a number or by a name fragment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARNETO.Common.Common;
using SuperMap.RealEstate.ServiceModel;
using SuperMap.RealEstate.Web.UI.WebControls;
using Xunit;

namespace GARNETO.Common.Tests
{
    public class FieldExplainTests
    {
        private static Transaction OpenWithTypes()
        {
            Transaction transaction = Database.Open();
            // Type 2002 sits under 2001 and 2004 under 2003; J20_SEX belongs to 2002 and
            // DATATABLE_ENUM to root type 2003, and the enum row T_USER under DATATABLE_ENUM feeds
            // the table group.
            Database.Execute(transaction, @"DELETE FROM T_EXPLAINTYPE WHERE EXPLAINTYPE_ID BETWEEN 2001 AND 2004;
                DELETE FROM T_FIELDEXPLAIN WHERE FIELDEXPLAIN_ID IN (2011, 2012);
                DELETE FROM T_FIELDENUM WHERE FIELDENUM_ID = 2021;
                INSERT INTO T_EXPLAINTYPE (EXPLAINTYPE_ID, EXPLAINTYPE_PID, EXPLAINTYPE_NAME, EXPLAINTYPE_INDEX) VALUES
                    (2001, -1, '基础', 1), (2002, 2001, '人员', 1), (2003, -1, '财务', 2), (2004, 2003, '账户', 1);
                INSERT INTO T_FIELDEXPLAIN (FIELDEXPLAIN_ID, EXPLAINTYPE_ID, FIELDEXPLAIN_FIELD, FIELDEXPLAIN_NAME, FIELDEXPLAIN_INDEX) VALUES
                    (2011, 2002, 'J20_SEX', '性别', 1), (2012, 2003, 'DATATABLE_ENUM', '数据表', 1);
                INSERT INTO T_FIELDENUM (FIELDENUM_ID, FIELDEXPLAIN_ID, FIELDENUM_PID, FIELDENUM_NAME, FIELDENUM_VALUE, FIELDENUM_INDEX) VALUES
                    (2021, 2012, -1, '用户表', 'T_USER', 1)");
            return transaction;
        }

        [Fact]
        public void TypesBindInTreeOrderAndTheDisabledValueDropsItsSubtree()
        {
            using (Transaction transaction = OpenWithTypes())
            {
                var items = new List<ListItemEx>();
                // Types are valued by id, with children at level 1 right after their parent.
                BusinessHelper.BindingFieldExplainDDL(transaction, items, "");
                Assert.Equal("2001:基础:0 2002:人员:1 2003:财务:0 2004:账户:1", DictionaryDropDownTests.Describe(items));

                items.Clear();
                // Passing 2003 removes that type and its child 2004 instead of disabling them.
                BusinessHelper.BindingFieldExplainDDL(transaction, items, "2003");
                Assert.Equal("2001:基础:0 2002:人员:1", DictionaryDropDownTests.Describe(items));
            }
        }

        [Fact]
        public void ExplainsAndTheCommonTableGroupAreListedWhenAsked()
        {
            using (Transaction transaction = OpenWithTypes())
            {
                var items = new List<ListItemEx>();
                // Here types become disabled headers and field explains selectable items, valued
                // by field name and shown as name[field] one level below their type; the table
                // group comes first with value 0 and its entries at level 1.
                BusinessHelper.BindingFieldExplainDDL(transaction, null, "-1", items, "", 0, false, true, null, 1, true);
                Assert.Equal("0:常用数据库表枚举:0:off T_USER:用户表[T_USER]:1 2001:基础:0:off 2002:人员:1:off J20_SEX:性别[J20_SEX]:2 "
                    + "2003:财务:0:off 2004:账户:1:off DATATABLE_ENUM:数据表[DATATABLE_ENUM]:1", DictionaryDropDownTests.Describe(items));

                items.Clear();
                // Starting from 2001 lists only what lies under it, from level 1, with types
                // enabled, the field explain valued by its id and no table group.
                BusinessHelper.BindingFieldExplainDDL(transaction, null, "2001", items, "", 1, true, true);
                Assert.Equal("2002:人员:1 2011:性别[J20_SEX]:2", DictionaryDropDownTests.Describe(items));
            }
        }

        [Fact]
        public void TypeDataSourceFiltersByParentAndName()
        {
            using (Transaction transaction = OpenWithTypes())
            {
                // The parent id is parsed as a number, so surrounding spaces are accepted and '
                // 2001 ' finds its child 2002.
                Assert.Equal("人员", BusinessHelper.GetFieldExplainTypeDataSource(transaction, " 2001 ").Rows[0]["EXPLAINTYPE_NAME"]);
                // An empty parent with a name fragment is expected to return exactly one row.
                Assert.Equal(new object[] { "财务" }, BusinessHelper.GetFieldExplainTypeDataSource(transaction, "", "财").Rows.Cast<System.Data.DataRow>().Select(row => row["EXPLAINTYPE_NAME"]));
                // Text that isn't a number fails the parse with FormatException.
                Assert.Throws<FormatException>(() => BusinessHelper.GetFieldExplainTypeDataSource(transaction, "x"));
            }
        }
    }
}
