/*
 * Checks the date helpers against fixed calendar dates: previous-month bounds that keep the time
 * of day, Unix-second and millisecond conversions, compact digit texts turned into slash-separated
 * dates, nullable date formatting, elapsed-time wording and a great-circle distance in kilometres.
 * Every input is a literal, so no result depends on the current clock.
 */
using System;
using GARNETO.Common.Common;
using Xunit;
using CommonText = GARNETO.Common.Common.Common;

namespace GARNETO.Common.Tests
{
    public class DateTextTests
    {
        [Fact]
        public void PreviousMonthBoundsAreComputedFromAnyDay()
        {
            // 2024 is a leap year, so the last day of February is the 29th, and the 10:30 time of
            // day carries through to both bounds.
            var day = new DateTime(2024, 3, 15, 10, 30, 0);
            Assert.Equal(new DateTime(2024, 2, 1, 10, 30, 0), Pub.FirstDayOfPreviousMonth(day));
            Assert.Equal(new DateTime(2024, 2, 29, 10, 30, 0), Pub.LastDayOfPrdviousMonth(day));
            // 31 January crosses the year boundary into December 2023, and a midnight input gives
            // midnight results.
            Assert.Equal(new DateTime(2023, 12, 1), CommonText.FirstDayOfPreviousMonth(new DateTime(2024, 1, 31)));
            Assert.Equal(new DateTime(2023, 12, 31), CommonText.LastDayOfPrdviousMonth(new DateTime(2024, 1, 31)));
        }

        [Fact]
        public void TimestampsAndDateTextsConvert()
        {
            // The epoch comes from the converter itself, so the check holds whatever time zone the
            // conversion applies; one day after it must read back as 86400 seconds.
            DateTime epoch = CommonText.ConvertLongDateTime(0);
            Assert.Equal(86400L, CommonText.ConvertDataTimeLong(epoch.AddDays(1)));
            Assert.Equal(epoch.AddSeconds(1710000000), CommonText.ConvertLongDateTime(1710000000));
            // The text is read as milliseconds, so 86400000 is one day after 1 January 1970.
            Assert.Equal(new DateTime(1970, 1, 2), CommonText.TicksToDate("86400000"));

            // Six digits give year/month, eight add the day and fourteen add the time; a
            // four-digit text matches no form and yields an empty string.
            Assert.Equal("2024/03", CommonText.TranslateDateTime("202403"));
            Assert.Equal("2024/03/15", CommonText.TranslateDateTime("20240315"));
            Assert.Equal("2024/03/15 12:34:56", CommonText.TranslateDateTime("20240315123456"));
            Assert.Equal("", CommonText.TranslateDateTime("2024"));
            Assert.Equal(new DateTime(2024, 3, 1), CommonText.TranslateMonth("202403"));

            var day = new DateTime(2024, 3, 15);
            // A null date gives an empty string; with no format argument the short date is used, 0
            // selects the long date, and 2 matches no format and gives an empty string.
            Assert.Equal("", CommonHelper.ChangeTimeToDateString(null));
            Assert.Equal(day.ToShortDateString(), CommonHelper.ChangeTimeToDateString(day));
            Assert.Equal(day.ToLongDateString(), CommonHelper.ChangeTimeToDateString(day, 0));
            Assert.Equal("", CommonHelper.ChangeTimeToDateString(day, 2));

            // Under one hour the prefix is followed by a fixed phrase; 5.5 hours truncate to 5 in
            // hours, and 51 hours are reported in whole days, 2.
            Assert.Equal("用时小于1小时", CommonHelper.GetSumTimes(TimeSpan.FromMinutes(59), "用时"));
            Assert.Equal("5时", CommonHelper.GetSumTimes(TimeSpan.FromHours(5.5)));
            Assert.Equal("2天", CommonHelper.GetSumTimes(TimeSpan.FromHours(51)));
        }

        [Fact]
        public void DistanceIsGreatCircleKilometres()
        {
            // Points one degree apart from the origin are about 111.319 km apart on the sphere
            // used, checked to three decimals; identical points give exactly zero.
            Assert.Equal(111.319, Pub.GetDistance(0, 0, 1, 0), 3);
            Assert.Equal(0, Pub.GetDistance(30.5, 120.1, 30.5, 120.1));
        }
    }
}
