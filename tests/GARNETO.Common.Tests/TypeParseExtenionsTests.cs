/*
 * Checks the object extension helpers in one test. It covers the emptiness and DBNull checks, the
 * generic As conversion and each TryParseTo method. Text that parses converts to the target type.
 * Null, DBNull or unparseable input gives the type's default or the fallback passed in.
 */
using System;
using Xunit;

namespace GARNETO.Common.Tests
{
    public class TypeParseExtenionsTests
    {
        [Fact]
        public void GoodTextConvertsAndNullDbNullOrBadTextGiveTheDefault()
        {
            // IsEmpty is called on a null array reference here, so it must treat null like a
            // zero-length array rather than throw.
            Assert.True(((object[])null).IsEmpty());
            Assert.True(new object[0].IsEmpty());
            Assert.False(new object[] { 1 }.IsEmpty());
            Assert.True(DBNull.Value.IsNullOrDBNull());
            // An empty string is not counted; only null and DBNull are.
            Assert.False("".IsNullOrDBNull());

            Assert.Equal(12, "12".As<int>());
            Assert.Equal(0, "x".As<int>());
            Assert.Equal(5, ((object)null).As(5));

            Assert.Equal(new DateTime(2024, 3, 15), "2024-03-15".TryParseToDateTime());
            Assert.Null("bad".TryParseToDateTime());
            Assert.Null(DBNull.Value.TryParseToDateTime());
            Assert.Equal("", ((object)null).TryParseToString());
            Assert.Equal("5", 5.TryParseToString());

            Assert.True(1.TryParseToBool());
            Assert.True("True".TryParseToBool());
            // DBNull and unparseable text both return the supplied fallback true, so the result is
            // not just the default false.
            Assert.True(DBNull.Value.TryParseToBool(true));
            Assert.True("bad".TryParseToBool(true));

            // "12.6" yields 13, so the fractional value is rounded rather than truncated on the
            // way to int.
            Assert.Equal(13, "12.6".TryParseToInt());
            Assert.Equal(7, "bad".TryParseToInt(7));
            Assert.Equal((short)3, "3".TryParseToShort());
            Assert.Equal((short)4, DBNull.Value.TryParseToShort(4));
            // 3000000000 is beyond int's range, so this shows the long parse does not pass through
            // int.
            Assert.Equal(3000000000L, "3000000000".TryParseToLong());
            Assert.Equal(9L, ((object)null).TryParseToLong(9));
            Assert.Equal(1.25m, "1.25".TryParseToDecimal());
            Assert.Equal(2m, "bad".TryParseToDecimal(2m));
            Assert.Equal(1.5, "1.5".TryParseToDouble());
            Assert.Equal(3.0, DBNull.Value.TryParseToDouble(3.0));
        }
    }
}
