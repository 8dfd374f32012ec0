/*
 * Checks StringEx splitting, tail-keeping, left-padding and single-character code conversion,
 * including the -1 and empty-string results for bad input.
 */
using Xunit;

namespace BaseCode.Tests
{
    public class StringExTests
    {
        [Fact]
        public void SplitAndSplitToListGiveOneCharacterPieces()
        {
            Assert.Equal(new object[] { "a", "b", "c" }, StringEx.split("abc").ToArray());
            Assert.Equal(new[] { "a", "b", "c" }, StringEx.SplitToList("abc"));
            // Empty input gives an empty list rather than null.
            Assert.Empty(StringEx.SplitToList(""));
        }

        [Fact]
        public void SubStringKeepsTheLastCharacters()
        {
            // Keeps the last 3 characters; a string no longer than that comes back whole.
            Assert.Equal("345", StringEx.Sub_String("12345", 3));
            Assert.Equal("12", StringEx.Sub_String("12", 3));
        }

        [Fact]
        public void StringAddLeftPadsToTheLength()
        {
            // Pads on the left with "0" up to length 3; longer input comes back unchanged.
            Assert.Equal("007", StringEx.String_Add("7", 3, "0"));
            Assert.Equal("1234", StringEx.String_Add("1234", 3, "0"));
        }

        [Fact]
        public void CharToAsciiAndBack()
        {
            Assert.Equal(65, StringEx.CharToAscii("A"));
            Assert.Equal("A", StringEx.AsciiToChar(65));
        }

        [Fact]
        public void AsciiConversionsRejectBadInput()
        {
            // Two characters or none give -1; codes 256 and -1 give an empty string.
            Assert.Equal(-1, StringEx.CharToAscii("AB"));
            Assert.Equal(-1, StringEx.CharToAscii(""));
            Assert.Equal("", StringEx.AsciiToChar(256));
            Assert.Equal("", StringEx.AsciiToChar(-1));
        }
    }
}
