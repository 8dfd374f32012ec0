/*
 * Reads identifying details of the local Windows machine, mostly through WMI queries and partly
 * through DNS and environment variables. Each Get method builds a fresh ArrayList of strings, one
 * per matching management object, and any exception ends the scan and returns whatever was
 * collected so far. Each list property calls its Get method on every access, and each paired "0"
 * property takes the first entry or falls back to the unknown constant. Results are never cached,
 * so every read repeats the underlying query.
 */
using System;
using System.Collections;
using System.Net;
using System.Management;

namespace BaseCode
{
	public class Computer
	{
		/// <summary>
		/// Fallback text returned by the single-value properties and by GetComputerName when
		/// nothing could be read.
		/// </summary>
		public const string unknown="unknown";
		/// <summary>
		/// Shared instance created on the first call to Instance. The public constructor still
		/// allows separate instances, which behave the same because the class holds no other state.
		/// </summary>
		private static Computer _instance;
		/// <summary>
		/// Lazily creates the shared instance on first use and returns the same object afterwards.
		/// </summary>
		public static Computer Instance()
		{
			if(_instance==null)
			{
				_instance = new Computer();
			}
			return _instance;
		}

		public Computer()
		{
		}
		
		/// <summary>
		/// 获取 主机名.
		/// </summary>
		public string HostName
		{
			get
			{return Dns.GetHostName();}
		}
		
		/// <summary>
		/// 获取 CPUID列表.
		/// </summary>
		public ArrayList CPUID
		{
			get
			{return GetCpuID();}
		}
		/// <summary>
		/// 获取 第一个CPUID,如果没取到返回unknown
		/// </summary>
		public string CPUID0
		{
			get
			{
				// Runs a full WMI query on each read; a failed query yields an empty list, so the
				// result becomes unknown.
				ArrayList ls = GetCpuID();
				if(ls.Count>0)
				{
					return ls[0].ToString();
				}
				return unknown;
			}
		}
		
		/// <summary>
		/// 获取 硬盘ID列表.
		/// </summary>
		public ArrayList HardDiskID
		{
			get
			{return GetHardDiskID("");}
		}
		/// <summary>
		/// 获取 第一个硬盘ID,如果没取到返回unknown
		/// </summary>
		public string HardDiskID0
		{
			get
			{
				ArrayList ls = GetHardDiskID("");
				if(ls.Count>0)
				{
					return ls[0].ToString();
				}
				return unknown;
			}
		}
		/// <summary>
		/// 获取 C盘ID,如果没取到返回unknown
		/// </summary>
		public string HardDiskID_C
		{
			get
			{
				// The filter is compared exactly against the WMI DeviceID, so "C:" matches and
				// "c:" or "C:\" would not.
				ArrayList ls = GetHardDiskID("C:");
				if(ls.Count>0)
				{
					return ls[0].ToString();
				}
				return unknown;
			}
		}
		/// <summary>
		/// 获取 硬盘型号列表.
		/// </summary>
		public ArrayList HardDiskType
		{
			get
			{return GetHardDiskType();}
		}
		/// <summary>
		/// 获取 第一个硬盘型号,如果没取到返回unknown.
		/// </summary>
		public string HardDiskType0
		{
			get
			{
				ArrayList ls = GetHardDiskType();
				if(ls.Count>0)
				{
					return ls[0].ToString();
				}
				return unknown;
			}
		}

		/// <summary>
		/// 获取 MAC地址列表.
		/// </summary>
		public ArrayList NetMac
		{
			get
			{return GetMac();}
		}
		/// <summary>
		/// 获取 第一个MAC地址,如果没取到返回unknown.
		/// </summary>
		public string NetMac0
		{
			get
			{
				ArrayList ls = GetMac();
				if(ls.Count>0)
				{
					return ls[0].ToString();
				}
				return unknown;
			}
		}
		/// <summary>
		/// 获取 用户名列表.
		/// </summary>
		public ArrayList UserName
		{
			get
			{return GetUserName();}
		}
		/// <summary>
		/// 获取 第一个用户名,如果没取到返回unknown.
		/// </summary>
		public string UserName0
		{
			get
			{
				ArrayList ls = GetUserName();
				if(ls.Count>0)
				{
					return ls[0].ToString();
				}
				return unknown;
			}
		}
		/// <summary>
		/// 获取 系统类型列表.
		/// </summary>
		public ArrayList SystemType
		{
			get
			{return GetSystemType();}
		}
		/// <summary>
		/// 获取 第一个系统类型,如果没取到返回unknown.
		/// </summary>
		public string SystemType0
		{
			get
			{
				ArrayList ls = GetSystemType();
				if(ls.Count>0)
				{
					return ls[0].ToString();
				}
				return unknown;
			}
		}
		/// <summary>
		/// 获取 总物理内存列表.
		/// </summary>
		public ArrayList TotalPhysicalMemory
		{
			get
			{return GetTotalPhysicalMemory();}
		}
		/// <summary>
		/// 获取 第一个总物理内存,如果没取到返回unknown.
		/// </summary>
		public string TotalPhysicalMemory0
		{
			get
			{
				ArrayList ls = GetTotalPhysicalMemory();
				if(ls.Count>0)
				{
					return ls[0].ToString();
				}
				return unknown;
			}
		}
		/// <summary>
		/// 获取 计算机名.
		/// </summary>
		public string ComputerName
		{
			get
			{return GetComputerName();}
		}


		/// <summary>
		/// 取得CPU ID
		/// </summary>
		/// <returns></returns>
		public ArrayList GetCpuID()
		{
			// The list is created before the try, so the catch can return the entries added before
			// a failure.
			ArrayList al = new ArrayList();
			String strCpuID = "";
			try
			{
				ManagementClass mc = new ManagementClass("Win32_Processor");
				ManagementObjectCollection moc = mc.GetInstances();
				foreach(ManagementObject mo in moc)
				{
					// A processor whose ProcessorId is null throws here. The catch then returns
					// only the IDs gathered from the processors before it.
					strCpuID = mo.Properties["ProcessorId"].Value.ToString();
					al.Add(strCpuID);
					mo.Dispose();
				}
				moc.Dispose();
				mc.Dispose();
			}
			catch
			{
				return al;
			}

			return al ;
		}

		/// <summary>
		/// 取得设备硬盘的卷标号
		/// </summary>
		/// <returns></returns>
		public ArrayList GetHardDiskID(string DiskNo)
		{
			// An empty DiskNo returns the serial of every logical disk that has one. Otherwise
			// only disks whose DeviceID equals DiskNo are added, normally at most one.
			string strHardDiskID="";
			ArrayList al = new ArrayList();
			try
			{
				// A disk without a volume serial, such as an empty optical drive, is skipped. Any
				// other exception during the scan is swallowed and the list is returned holding only
				// the serials added before it, so callers may get fewer entries than disks.
				ManagementClass mc = new ManagementClass("win32_logicaldisk");
				ManagementObjectCollection moc = mc.GetInstances();
				foreach(ManagementObject mo in moc)
				{
					if(mo["VolumeSerialNumber"]==null)
					{
						continue;
					}
					// Matched disks and all disks take the same trimmed serial; only the DeviceID
					// check differs.
					if(DiskNo!=string.Empty)
					{
						if(mo["DeviceID"].ToString()==DiskNo)
						{
							strHardDiskID = mo["VolumeSerialNumber"].ToString().Trim();
							al.Add(strHardDiskID);
						}
					}
					else
					{
						strHardDiskID = mo["VolumeSerialNumber"].ToString().Trim();
						al.Add(strHardDiskID);
					}
					mo.Dispose();
				}
				moc.Dispose();
				mc.Dispose();
			}
			catch
			{
				return al ;
			}
			return al ;
		}

		/// <summary>
		/// 取硬盘型号
		/// </summary>
		/// <returns>硬盘型号列表</returns>  
		public ArrayList GetHardDiskType()
		{
			string strHardDiskType="";
			ArrayList al=new ArrayList();
			try
			{
				// Queries physical drives rather than the logical volumes used by GetHardDiskID,
				// so counts and order can differ.
				ManagementClass mc = new ManagementClass("win32_DiskDrive");
				ManagementObjectCollection moc = mc.GetInstances();
				foreach (ManagementObject mo in moc)
				{
					// The cast keeps a null Model as a null entry instead of throwing.
					strHardDiskType = (string)mo.Properties["Model"].Value;
					al.Add(strHardDiskType);
					mo.Dispose();
				}
				moc.Dispose();
				mc.Dispose();
			}
			catch
			{
				return al ;
			}
			return al;
		}

		/// <summary>
		/// 取得网卡的MAC
		/// </summary>
		/// <returns></returns>
		public ArrayList GetMac()
		{
			ArrayList al=new ArrayList();
			try
			{
				ManagementObjectSearcher query = new ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapterConfiguration");
				ManagementObjectCollection queryCollection = query.Get();
				foreach (ManagementObject mo in queryCollection)
				{
					// Only adapters whose IPEnabled value prints as "True" contribute, which
					// leaves out adapters without IP bound. Each address is kept in the format WMI
					// reports.
					if (mo["IPEnabled"].ToString() == "True")
						al.Add(mo["MacAddress"].ToString());
					mo.Dispose();
				}
				queryCollection.Dispose();
				query.Dispose();
			}
			catch
			{
				return al ;
			}
			return al ;

		}

		/// <summary>
		/// 取得登陆用户名
		/// </summary>
		/// <returns></returns>
		public ArrayList GetUserName()
		{
			string strUserName="";
			ArrayList al=new ArrayList();
			try
			{
				// Win32_ComputerSystem normally has one instance, so this list usually holds at
				// most one name.
				ManagementClass mc = new ManagementClass("Win32_ComputerSystem");
				ManagementObjectCollection moc = mc.GetInstances();
				foreach (ManagementObject mo in moc)
				{
					// UserName is null when nobody is logged on interactively. ToString then
					// throws, the catch returns an empty list, and UserName0 yields unknown.
					strUserName = mo["UserName"].ToString();
					al.Add(strUserName);
					mo.Dispose();
				}
				moc.Dispose();
				mc.Dispose();
				return al ;
			}
			catch
			{
				return al ;
			}
		}

		/// <summary>
		/// 取得系统类型
		/// </summary>
		/// <returns></returns>
		public ArrayList GetSystemType()
		{
			string strSystemType="";
			ArrayList al=new ArrayList();
			try
			{
				ManagementClass mc = new ManagementClass("Win32_ComputerSystem");
				ManagementObjectCollection moc = mc.GetInstances();
				foreach (ManagementObject mo in moc)
				{
					// Reads the platform string from the same class as the user name and memory,
					// using a separate query.
					strSystemType = mo["SystemType"].ToString();
					al.Add(strSystemType);
					mo.Dispose();
				}
				moc.Dispose();
				mc.Dispose();
				return al ;
			}
			catch
			{
				return al ;
			}
		}

		/// <summary>
		/// 取得物理内存
		/// </summary>
		/// <returns></returns>
		public ArrayList GetTotalPhysicalMemory()
		{
			string strTotalPhysicalMemory="";
			ArrayList al=new ArrayList();
			try
			{
				ManagementClass mc = new ManagementClass("Win32_ComputerSystem");
				ManagementObjectCollection moc = mc.GetInstances();
				foreach (ManagementObject mo in moc)
				{
					// TotalPhysicalMemory is reported in bytes and kept as the unformatted number
					// text.
					strTotalPhysicalMemory = mo["TotalPhysicalMemory"].ToString();
					al.Add(strTotalPhysicalMemory);
					mo.Dispose();
				}
				moc.Dispose();
				mc.Dispose();
				return al ;
			}
			catch
			{
				return al ;
			}
		}

		/// <summary>
		/// 取得计算机名
		/// </summary>
		/// <returns></returns>
		public string GetComputerName()
		{
			try
			{
				// GetEnvironmentVariable returns null when the variable is absent, so this can
				// yield null instead of unknown. Only an exception from the read reaches the
				// catch.
				return System.Environment.GetEnvironmentVariable("ComputerName");
			}
			catch(Exception)
			{
				return unknown;
			}
		}

		/// <summary>
		/// 获取 本机IP地址列表
		/// </summary>
		/// <returns></returns>
		public ArrayList GetHostIP()
		{
			ArrayList al=new ArrayList();
			try
			{
				// Resolves the machine's own host name, so the list can include IPv6 and
				// loopback-related addresses, depending on what DNS returns.
				IPAddress[] addr=Dns.GetHostAddresses(Dns.GetHostName());

				foreach(IPAddress ip in addr)
				{
					al.Add(ip.ToString());
				}
			}
			catch
			{
			}
			// A resolution failure is ignored and leaves the list empty, so callers cannot tell
			// "no addresses" from "lookup failed".
			return al;
		}
			
	}
}
