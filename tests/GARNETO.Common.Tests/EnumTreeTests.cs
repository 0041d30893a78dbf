/*
 * Seeds a small region tree for a given field and checks two ways of walking it by parent id,
 * starting from the root marker -1: collecting enumeration values depth-first into a
 * comma-separated text, and filling a web TreeView with nested nodes. Each test uses its own
 * explain id and field so that seeded rows don't collide. The tree-view tests cover node values
 * and links, a status list, a bracketed prefix before each name, link building with and without an
 * existing query, and rejection of a malformed status list.
 */
using System;
using System.Linq;
using System.Web.UI.WebControls;
using GARNETO.Common.Common;
using SuperMap.RealEstate.ServiceModel;
using Xunit;

namespace GARNETO.Common.Tests
{
    public class EnumTreeTests
    {
        /// <summary>
        /// Ids derive from the explain id: for 1801 the enum rows are 18011 to 18015, with 18012
        /// and 18014 under 18011 and 18013 under 18012. Only the row with value 3302 has status 2.
        /// </summary>
        private static Transaction OpenWithTree(int explainId, string field)
        {
            int id = explainId * 10;
            Transaction transaction = Database.Open();
            Database.Execute(transaction, string.Format(@"DELETE FROM T_FIELDENUM WHERE FIELDEXPLAIN_ID = {0};
                DELETE FROM T_FIELDEXPLAIN WHERE FIELDEXPLAIN_ID = {0};
                INSERT INTO T_FIELDEXPLAIN (FIELDEXPLAIN_ID, FIELDEXPLAIN_FIELD) VALUES ({0}, '{1}');
                INSERT INTO T_FIELDENUM (FIELDENUM_ID, FIELDEXPLAIN_ID, FIELDENUM_PID, FIELDENUM_NAME, FIELDENUM_VALUE, FIELDENUM_INDEX, FIELDENUM_STATUS) VALUES
                    ({2}, {0}, -1, '浙江', '33', 1, 1), ({3}, {0}, {2}, '杭州', '3301', 1, 1), ({4}, {0}, {3}, '西湖', '330106', 1, 1),
                    ({5}, {0}, {2}, '宁波', '3302', 2, 2), ({6}, {0}, -1, '江苏', '32', 2, 1)",
                explainId, field, id + 1, id + 2, id + 3, id + 4, id + 5));
            return transaction;
        }

        private static string Describe(TreeNodeCollection nodes)
        {
            // Renders nodes as text with children in parentheses, for example A(B(C),D),E,
            // recursing through ChildNodes.
            return string.Join(",", nodes.Cast<TreeNode>().Select(node => node.Text + (node.ChildNodes.Count > 0 ? "(" + Describe(node.ChildNodes) + ")" : "")));
        }

        [Fact]
        public void SubEnumValuesListParentsBeforeChildrenAndTheNameFilterPrunes()
        {
            using (Transaction transaction = OpenWithTree(1801, "J18_AREA"))
            {
                string values = "";
                // values is passed by ref and appended to, so it is reset before each call to keep
                // results from piling up.
                BusinessHelper.GetSubFieldEnum(transaction, "J18_AREA", ref values, "-1", "");
                Assert.Equal("33,3301,330106,3302,32", values);

                values = "";
                // The name pattern applies at every level, so only 33 is listed and the names that
                // don't match are pruned.
                BusinessHelper.GetSubFieldEnum(transaction, "J18_AREA", ref values, "-1", "%浙%");
                Assert.Equal("33", values);

                values = "";
                // A bare % matches every name and gives the same list as no pattern.
                BusinessHelper.GetSubFieldEnum(transaction, "J18_AREA", ref values, "-1", "%");
                Assert.Equal("33,3301,330106,3302,32", values);
            }
        }

        [Fact]
        public void EnumTreeViewNestsNodesWithEncryptedValues()
        {
            using (Transaction transaction = OpenWithTree(1901, "J19_AREA"))
            {
                var nodes = new TreeView().Nodes;
                // With only a parent id every status appears, each value is the encrypted enum
                // value, and the link does nothing.
                BusinessHelper.BindingEnumTreeView(transaction, nodes, "J19_AREA", "-1");

                Assert.Equal("浙江(杭州(西湖),宁波),江苏", Describe(nodes));
                Assert.Equal("33".ToEncrypt(), nodes[0].Value);
                Assert.Equal("javascript:void(0);", nodes[0].NavigateUrl);
            }
        }

        [Fact]
        public void EnumTreeViewOptionsAndStatusList()
        {
            using (Transaction transaction = OpenWithTree(1902, "J19_TARGET"))
            {
                var nodes = new TreeView().Nodes;
                // The status list keeps status 1 only, which drops 3302 with its name; the
                // bracketed numbers match each row's index, the value becomes the encrypted enum
                // id, and the link carries both encrypted id and value.
                BusinessHelper.BindingEnumTreeView(transaction, nodes, "J19_TARGET", "-1", "1, '1'", 1, null, true, "page.aspx", true);
                Assert.Equal("【1】浙江(【1】杭州(【1】西湖)),【2】江苏", Describe(nodes));
                Assert.Equal("19021".ToEncrypt(), nodes[0].Value);
                Assert.Equal("page.aspx?FIELDENUMID=" + "19021".ToEncrypt() + "&FIELDENUMVALUE=" + "33".ToEncrypt(), nodes[0].NavigateUrl);

                nodes.Clear();
                // When the page URL already has a query, the parameters are joined with & instead
                // of ?.
                BusinessHelper.BindingEnumTreeView(transaction, nodes, "J19_TARGET", "-1", "", 0, null, true, "page.aspx?a=1");
                Assert.StartsWith("page.aspx?a=1&FIELDENUMID=", nodes[1].NavigateUrl);

                nodes.Clear();
                // A blank page URL falls back to the link that does nothing.
                BusinessHelper.BindingEnumTreeView(transaction, nodes, "J19_TARGET", "-1", "", 0, null, true, " ");
                Assert.Equal("javascript:void(0);", nodes[0].NavigateUrl);

                // A status list containing a semicolon is rejected with ArgumentException.
                Assert.Throws<ArgumentException>(() => BusinessHelper.BindingEnumTreeView(transaction, new TreeView().Nodes, "J19_TARGET", "-1", "1;x"));
            }
        }
    }
}
