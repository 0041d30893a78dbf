/*
 * Checks the SQL text builders on literal inputs: inlining named parameters into a WHERE clause,
 * building IN lists split into groups, writing numbers and dates as Oracle literals, the
 * column-lookup query, and finding the nth occurrence of a character or substring.
 */
using System.Collections.Generic;
using System.Linq;
using SuperMap.RealEstate.Web.UI.WebControls;
using Xunit;
using CommonText = GARNETO.Common.Common.Common;

namespace GARNETO.Common.Tests
{
    public class SqlTextTests
    {
        [Fact]
        public void WhereTextTakesTheParametersWithQuotesDoubledAndNoOrderBy()
        {
            var args = new SelectMethodParametersArgs
            {
                WhereSqlString = "  NAME like :NAME and ID = :ID order by ID",
                Parameters = new Dictionary<string, object> { { "NAME", "%O'K%" }, { "ID", 5 } }
            };
            // Leading spaces are trimmed and WHERE is added; :NAME becomes a quoted string with
            // its quote doubled, :ID a bare number, and the order by clause is removed, leaving
            // one space at each end.
            Assert.Equal(" WHERE NAME like '%O''K%' and ID = 5 ", CommonText.GetSqlWhereByParameter(args));

            args.WhereSqlString = "where (CODE = :CODE)";
            args.Parameters = new Dictionary<string, object> { { "CODE", "'7'" } };
            // A clause that already starts with where is kept as given, and a value that carries
            // its own quotes has them doubled without an extra pair around it.
            Assert.Equal("where (CODE = ''7'')", CommonText.GetSqlWhereByParameter(args));
        }

        [Fact]
        public void InListIsQuotedAndSplitPastNineHundredValues()
        {
            // Each value is quoted with its quotes doubled; an empty or null list gives a
            // comparison with an empty string.
            Assert.Equal("(ID in ('a','b'''))", CommonText.GetInString("ID", new List<string> { "a", "b'" }));
            Assert.Equal("(ID='')", CommonText.GetInString("ID", new List<string>()));
            Assert.Equal("(ID='')", CommonText.GetInString("ID", null));

            // 902 values make a first group of 901 ('0' through '900') and a second group holding
            // '901', joined by or.
            string inText = CommonText.GetInString("ID", Enumerable.Range(0, 902).Select(i => i.ToString()).ToList());
            Assert.StartsWith("(ID in ('0','1',", inText);
            Assert.Contains("'899','900') or ID in ('901'))", inText);
            // Exactly one or separator shows there are just two groups.
            Assert.Single(inText.Split(new[] { " or " }, System.StringSplitOptions.None).Skip(1));
        }

        [Fact]
        public void OracleLiteralsAndColumnQuery()
        {
            // Numbers appear as text; null or blank input becomes NULL.
            Assert.Equal("5", CommonText.InsertNumberToOracle(5));
            Assert.Equal("NULL", CommonText.InsertNumberToOracle((int?)null));
            Assert.Equal("7.5", CommonText.InsertNumberToOracle("7.5"));
            Assert.Equal("NULL", CommonText.InsertNumberToOracle(" "));
            // Dates are wrapped in TO_DATE with a fixed mask; the text is not checked, only
            // quote-doubled.
            Assert.Equal("TO_DATE('2024/03/15 10:00:00','YYYY/MM/DD HH24:MI:SS')", CommonText.InsertDateToOracle("2024/03/15 10:00:00"));
            Assert.Equal("TO_DATE('x''y','YYYY/MM/DD HH24:MI:SS')", CommonText.InsertDateToOracle("x'y"));
            Assert.Equal("NULL", CommonText.InsertDateToOracle((System.DateTime?)null));
            var day = new System.DateTime(2024, 3, 15);
            // A DateTime goes in through its default ToString, so the literal follows the current
            // culture.
            Assert.Equal("TO_DATE('" + day + "','YYYY/MM/DD HH24:MI:SS')", CommonText.InsertDateToOracle(day));

            // The owner's quote is doubled in the generated query.
            string sql = CommonText.GetTableColumnSQL("OWN'ER", "T_USER");
            Assert.Contains("DBA_TAB_COLUMNS A", sql);
            Assert.Contains("A.OWNER = 'OWN''ER' AND A.TABLE_NAME = 'T_USER'", sql);
        }

        [Fact]
        public void ValueIndexOfFindsTheNthOccurrence()
        {
            // The occurrence count starts at 1: by default the first match, with 2 the second, and
            // -1 when there is no such match.
            Assert.Equal(1, CommonText.ValueIndexOf("a,b,c", ','));
            Assert.Equal(3, CommonText.ValueIndexOf("a,b,c", ',', 0, 2));
            Assert.Equal(-1, CommonText.ValueIndexOf("abc", ','));
            // A match at position 0 is returned as 0, distinct from -1 for not found.
            Assert.Equal(0, CommonText.ValueIndexOf(",a", ','));
            Assert.Equal(2, CommonText.ValueIndexOf("ab--cd--ef", "--"));
            Assert.Equal(6, CommonText.ValueIndexOf("ab--cd--ef", "--", 0, 2));
            Assert.Equal(-1, CommonText.ValueIndexOf("abc", "--"));
            Assert.Equal(-1, CommonText.ValueIndexOf("a,b,c", ',', 0, 3));
            Assert.Equal(-1, CommonText.ValueIndexOf("ab--cd--ef", "--", 0, 3));
            // The third argument is where the search starts: from 4 in a,b,c;d,e the first comma
            // is at 7, and from 3 in ab--cd--ef the first -- is at 6.
            Assert.Equal(7, CommonText.ValueIndexOf("a,b,c;d,e", ',', 4));
            Assert.Equal(6, CommonText.ValueIndexOf("ab--cd--ef", "--", 3));
        }
    }
}
