using System.Collections.Generic;
using System.Net.NetworkInformation;

public class MacFinder {
	// The MAC addresses of this machine's network adapters, 12 upper-case hex digits each, empty ones skipped.
	public static string[] GetMacAddress() {
		List<string> macs = new List<string>();
		try {
			foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces()) {
				string mac = adapter.GetPhysicalAddress().ToString().ToUpperInvariant();
				if (mac.Length > 0 && mac.Trim('0').Length > 0) macs.Add(mac);
			}
		} catch (NetworkInformationException) {
		}
		return macs.ToArray();
	}
}
