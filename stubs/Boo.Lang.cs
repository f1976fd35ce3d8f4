// Stand-in of the Boo runtime library (Boo.Lang.Runtime.RuntimeServices, Boo.Lang.Builtins): only the members the game calls.
using System;
using System.Diagnostics;
using System.Globalization;

namespace Boo.Lang.Runtime {
	public static class RuntimeServices {
		// Truth of a value: null is false, a bool is itself, a number is true when not zero, anything else is true.
		public static bool ToBool(object value) {
			if (value == null) return false;
			if (value is bool b) return b;
			if (value is IConvertible c && c.GetTypeCode() >= TypeCode.Char && c.GetTypeCode() <= TypeCode.Decimal) return c.ToDouble(CultureInfo.InvariantCulture) != 0;
			return true;
		}

		// null stays null and a value that already has the type comes back as is; other values are converted.
		public static object Coerce(object value, Type toType) {
			if (value == null || toType.IsInstanceOfType(value)) return value;
			return System.Convert.ChangeType(value, toType, CultureInfo.InvariantCulture);
		}

		public static bool UnboxBoolean(object value) {
			return value is bool b ? b : ((IConvertible)value).ToBoolean(CultureInfo.InvariantCulture);
		}

		public static int UnboxInt32(object value) {
			return value is int i ? i : ((IConvertible)value).ToInt32(CultureInfo.InvariantCulture);
		}

		public static string op_Addition(string lhs, object rhs) { return string.Concat(lhs, rhs); }

		public static string op_Addition(string lhs, string rhs) { return string.Concat(lhs, rhs); }
	}
}

namespace Boo.Lang {
	public class Builtins {
		// Runs the program with the arguments and returns what it wrote to standard output;
		// a program that cannot be started gives "". It waits at most 10 s for the output, so a
		// child that keeps the pipe open (a browser started by xdg-open) does not hang the frame.
		public static string shell(string filename, string arguments) {
			try {
				ProcessStartInfo info = new ProcessStartInfo(filename, arguments) { UseShellExecute = false, RedirectStandardOutput = true, CreateNoWindow = true };
				using (Process p = Process.Start(info)) {
					var output = p.StandardOutput.ReadToEndAsync();
					return output.Wait(10000) ? output.Result : string.Empty;
				}
			} catch (System.ComponentModel.Win32Exception) {
				return string.Empty;
			}
		}
	}
}
