using System;
using System.IO;
using System.Net;
using Xunit;

namespace BaseCode.Tests
{
    /// <summary>
    /// The WMI jobs read the instances file that each test writes and names in WMI_INSTANCES.
    /// </summary>
    public class ComputerTests
    {
        private static Computer Instances(string text)
        {
            // The environment variable is process-wide, so it stays set for later tests until
            // another test replaces it.
            string file = Path.GetTempFileName();
            File.WriteAllText(file, text);
            Environment.SetEnvironmentVariable("WMI_INSTANCES", file);
            return Computer.Instance();
        }

        [Fact]
        public void HostNameComputerNameAndHostIP()
        {
            // Setting the ComputerName variable fixes the value expected from ComputerName;
            // HostName must match Dns.GetHostName().
            Environment.SetEnvironmentVariable("ComputerName", "OFFICE-PC");
            Computer computer = Computer.Instance();

            Assert.Equal(Dns.GetHostName(), computer.HostName);
            Assert.Equal("OFFICE-PC", computer.ComputerName);
            Assert.NotEmpty(computer.GetHostIP());
            foreach (string ip in computer.GetHostIP())
            {
                // IPAddress.Parse throws on any string that is not an address, so every entry must
                // parse.
                Assert.NotNull(IPAddress.Parse(ip));
            }
        }

        [Fact]
        public void CpuIdListsEveryProcessor()
        {
            Computer computer = Instances("[Win32_Processor]\nProcessorId=BFEBFBFF000906EA\n[Win32_Processor]\nProcessorId=BFEBFBFF000906EB\n");

            Assert.Equal(new object[] { "BFEBFBFF000906EA", "BFEBFBFF000906EB" }, computer.CPUID.ToArray());
            Assert.Equal("BFEBFBFF000906EA", computer.CPUID0);
        }

        [Fact]
        public void HardDiskIdListsVolumeSerialsAndPicksDriveC()
        {
            Computer computer = Instances("[Win32_LogicalDisk]\nDeviceID=D:\nVolumeSerialNumber=22CC33DD \n[Win32_LogicalDisk]\nDeviceID=C:\nVolumeSerialNumber=00AA11BB\n");

            Assert.Equal(new object[] { "22CC33DD", "00AA11BB" }, computer.HardDiskID.ToArray());
            Assert.Equal("22CC33DD", computer.HardDiskID0);
            Assert.Equal("00AA11BB", computer.HardDiskID_C);
        }

        [Fact]
        public void HardDiskTypeKeepsAMissingModelAsNull()
        {
            Computer computer = Instances("[Win32_DiskDrive]\nModel=ST1000DM010\n[Win32_DiskDrive]\nIndex=1\n");

            Assert.Equal(new object[] { "ST1000DM010", null }, computer.HardDiskType.ToArray());
            Assert.Equal("ST1000DM010", computer.HardDiskType0);
        }

        [Fact]
        public void NetMacListsOnlyAdaptersWithIPEnabled()
        {
            // IPEnabled arrives as the string True or False, and only the adapter with True is
            // expected.
            Computer computer = Instances("[Win32_NetworkAdapterConfiguration]\nIPEnabled=True\nMacAddress=00:1A:2B:3C:4D:5E\n[Win32_NetworkAdapterConfiguration]\nIPEnabled=False\n");

            Assert.Equal(new object[] { "00:1A:2B:3C:4D:5E" }, computer.NetMac.ToArray());
            Assert.Equal("00:1A:2B:3C:4D:5E", computer.NetMac0);
        }

        [Fact]
        public void ComputerSystemGivesUserSystemTypeAndMemory()
        {
            Computer computer = Instances("[win32_computersystem]\nusername=OFFICE\\ann\nSystemType=x64-based PC\nTotalPhysicalMemory=17179869184\n");

            Assert.Equal(new object[] { "OFFICE\\ann" }, computer.UserName.ToArray());
            Assert.Equal("OFFICE\\ann", computer.UserName0);
            Assert.Equal("x64-based PC", computer.SystemType0);
            Assert.Equal("17179869184", computer.TotalPhysicalMemory0);
            Assert.Single(computer.SystemType);
            Assert.Single(computer.TotalPhysicalMemory);
        }

        [Fact]
        public void ZeroFormsGiveUnknownWithoutInstances()
        {
            Computer computer = Instances("[Win32_Processor]\nProcessorId=BFEBFBFF000906EA\n");

            Assert.Empty(computer.HardDiskID);
            Assert.Equal(Computer.unknown, computer.HardDiskID0);
            Assert.Equal(Computer.unknown, computer.HardDiskID_C);
            Assert.Equal(Computer.unknown, computer.NetMac0);
            Assert.Equal(Computer.unknown, computer.UserName0);
        }
    }
}
