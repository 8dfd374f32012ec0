/*
 * Checks that GetWindowsVersion, with or without the out parameter, returns an empty name where it
 * finds no Windows name.
 */
using System;
using Xunit;

namespace BaseCode.Tests
{
    public class WindowsVersionTests
    {
        [Fact]
        public void GivesNoWindowsNameOnOtherSystemsButTheVersionString()
        {
            string verString;
            Assert.Equal("", WindowsVersion.GetWindowsVersion(out verString));
            // The out value still holds the runtime's OS version string.
            Assert.Equal(Environment.OSVersion.VersionString, verString);
            Assert.Equal("", WindowsVersion.GetWindowsVersion());
        }
    }
}
