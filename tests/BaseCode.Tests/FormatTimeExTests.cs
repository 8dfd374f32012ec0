/*
 * Checks FormatTimeEx both ways between millisecond counts and colon-separated time text, with 0
 * for text it cannot read.
 */
using Xunit;

namespace BaseCode.Tests
{
    public class FormatTimeExTests
    {
        [Fact]
        public void FormatTimeGivesHoursMinutesAndSeconds()
        {
            // 3725400 ms is 1 h 2 min 5.4 s, so the leftover 400 ms is dropped; the hour shows as
            // 1 here but as 00 when zero.
            Assert.Equal("1:02:05", FormatTimeEx.FormatTime(3725400));
            Assert.Equal("00:10:30", FormatTimeEx.FormatTime(630000));
        }

        [Fact]
        public void FormTimeGivesMilliseconds()
        {
            // 1×3600000 + 2×60000 + 5×1000 = 3725000.
            Assert.Equal(3725000, FormatTimeEx.FormTime("01:02:05"));
        }

        [Fact]
        public void FormTimeGivesZeroForBadInput()
        {
            Assert.Equal(0, FormatTimeEx.FormTime("1::5"));
            Assert.Equal(0, FormatTimeEx.FormTime("aa:bb:cc"));
        }
    }
}
