/*
 * Checks the attribute values that AssemblyEx reports, both directly with ThirdExE switched off
 * and from inside the web application hosted by ExcelExOutExcelTests.
 */
using Xunit;

namespace BaseCode.Tests
{
    public class AssemblyExTests
    {
        [Fact]
        public void ReadsTheLibrarysOwnAttributes()
        {
            // ThirdExE is shared static state, so the finally sets it back to true for later tests
            // even when an assert fails.
            AssemblyEx.ThirdExE = false;
            try
            {
                Assert.Equal("BaseCode", AssemblyEx.AssemblyTitle);
                Assert.Equal("1.0.0.0", AssemblyEx.AssemblyVersion);
                Assert.Equal("1.0.0", AssemblyEx.Get_AssemblyVersion(true));
                Assert.Equal("1.0", AssemblyEx.Get_AssemblyVersion(false));
                Assert.Equal("BaseCode", AssemblyEx.AssemblyProduct);
                Assert.Equal("BaseCode", AssemblyEx.AssemblyCompany);
                Assert.Equal("", AssemblyEx.AssemblyDescription);
                Assert.Equal("", AssemblyEx.AssemblyCopyright);
            }
            finally
            {
                AssemblyEx.ThirdExE = true;
            }
        }

        [Fact]
        public void AWebApplicationWithoutAnEntryAssemblyReadsTheLibrary()
        {
            Assert.Equal("BaseCode", ExcelExOutExcelTests.Host().AssemblyTitle());
        }
    }
}
