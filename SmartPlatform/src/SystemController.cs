/*
 * Reports host resource figures for display: RAM totals and fixed-disk sizes, both queried through
 * WMI, and the IPv4 addresses of active network interfaces. Each Systemic method catches every
 * exception and returns a fallback instead: a Json object holding only a Message, or the string
 * "-1". Sizes are shown in units of 2^30 bytes as two-decimal strings with a "Gb" suffix.
 */
using SmartPlatform;
using System;
using System.Management;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;

class SequreAttribute : Attribute { }
public class TaskLog : Disposable
{
}

public class TaskLogs : Disposable
{
	public int Count { get; set; }
}

public static class Systemic
{
	/// <summary>
	/// Total memory comes from Win32_ComputerSystem and free memory from Win32_OperatingSystem. If
	/// a query returns several rows, the last row wins.
	/// </summary>
	public static Json GetRamInfo()
	{
		Json j = new Json();
		j.Type = DataType.Object;

		try
		{
			ManagementObjectSearcher query1 = new ManagementObjectSearcher("SELECT * FROM Win32_ComputerSystem");

			Double TotalPhysicalMemory = 0;
			foreach (ManagementObject item in query1.Get())
			{
				TotalPhysicalMemory = Convert.ToDouble(item["TotalPhysicalMemory"]);
            }

			ManagementObjectSearcher query2 = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem");

			Double AvailablePhysicalMemory = 0;
			foreach (ManagementObject item in query2.Get())
			{
				// WMI reports FreePhysicalMemory in kilobytes, so it is multiplied by 1024 to get
				// bytes.
				AvailablePhysicalMemory = Convert.ToDouble(item["FreePhysicalMemory"]) * 1024;
            }

			var used = TotalPhysicalMemory - AvailablePhysicalMemory;

			// Dividing by 2^30 turns bytes into these units, e.g. 17179869184 bytes gives
			// "16.00Gb".
			j.Add("Total", (TotalPhysicalMemory / 1.073741824e9).ToString("0.00") + "Gb");
			j.Add("Used", (used / 1.073741824e9).ToString("0.00") + "Gb");
			j.Add("Free", (AvailablePhysicalMemory / 1.073741824e9).ToString("0.00") + "Gb");
        }
		catch (Exception ex)
		{
			// Any keys added before the failure stay in the object.
			j.Add("Message", "Error getting memory info");
        }

		return j;
	}

	public static Json GetDiskInfo()
	{
		try
		{
			Json j = new Json();
			j.Type = DataType.Array;

			// DriveType=3 selects local fixed disks only. Each disk becomes one object holding its
			// name and its Total, Used and Free sizes.
			ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_LogicalDisk WHERE DriveType=3");
			foreach (ManagementObject disk in searcher.Get())
			{
				// The element is added with an empty key as an array entry, then turned into an
				// object with its own item list.
				JsonItem it = j.Add("", "");
				it.Items = new JsonArray();
				it.Type = DataType.Object;
				double TotalSize = Convert.ToDouble(disk["Size"]);
				double FreeSize = Convert.ToDouble(disk["FreeSpace"]);
				var SizeUsed = TotalSize - FreeSize;
				it.Items.Add("Disk", disk["Name"]);
				it.Items.Add("Total", (TotalSize / 1.073741824e9).ToString("0.00") + "Gb");
				it.Items.Add("Used", (SizeUsed / 1.073741824e9).ToString("0.00") + "Gb");
				it.Items.Add("Free", (FreeSize / 1.073741824e9).ToString("0.00") + "Gb");
			}
			return j;
		}
		catch (Exception ex)
		{
			// On failure this returns an object rather than an array, so callers can tell the two
			// apart by Type.
			Json j = new Json();
			j.Type = DataType.Object;
            j.Add("Message", "Error getting disk info:");
            return j;
		}
	}

	public static string GetInternalIp()
    {
        try 
		{
            NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();
            StringBuilder ip = new StringBuilder();
            foreach (NetworkInterface ni in interfaces)
            {
                if (ni.OperationalStatus == OperationalStatus.Up)
                {
                    foreach (UnicastIPAddressInformation s in ni.GetIPProperties().UnicastAddresses)
                    {
                        // Only IPv4 addresses are kept, and the loopback address is skipped.
                        if (s.Address.AddressFamily == AddressFamily.InterNetwork && !(s.Address.ToString().Trim() == "127.0.0.1"))
                        {
                            ip.Append($"{s.Address.ToString().Trim()}| ");
                        }
                    }
                }
            }

            // The result is capped at 150 characters, which can cut the last address short.
            if (ip.Length > 150)
            {
                return ip.ToString().Substring(0, 150);
            }
            else
            {
                return ip.ToString();
            }
        }
		catch (Exception ex)
		{
            // "-1" marks a failure, while an empty string means no address matched.
            return "-1";
        }
    }
}
