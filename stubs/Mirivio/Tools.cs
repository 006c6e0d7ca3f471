// Stand-in for the host platform (Mirivio.Tools, Mirivio.Business.App, Mirivio.Business.Licence):
// version, folders and the key=value files that hold settings and databases.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirivio.Tools;

namespace Mirivio.Tools
{
	public static class CoreTools
	{
		public static string FullVersion
		{
			get { return typeof(CoreTools).Assembly.GetName().Version.ToString(3); }
		}

		public static void CreateDirectory(string path)
		{
			Directory.CreateDirectory(path);
		}

		/// <summary>The local settings folder: ApplicationData/Mirivio.</summary>
		internal static string SettingsFolder
		{
			get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Mirivio"); }
		}

		/// <summary>Reads key=value lines; a missing file has no values.</summary>
		internal static Dictionary<string, string> ReadValues(string path)
		{
			var values = new Dictionary<string, string>();
			if (File.Exists(path))
				foreach (string line in File.ReadAllLines(path))
				{
					int i = line.IndexOf('=');
					if (i > 0)
						values[line.Substring(0, i)] = line.Substring(i + 1);
				}
			return values;
		}

		internal static void WriteValues(string path, Dictionary<string, string> values)
		{
			CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllLines(path, values.Select(v => v.Key + "=" + v.Value).ToArray());
		}
	}
}

namespace Mirivio.Business.App
{
	public class BusApplication
	{
		public static readonly BusApplication Instance = new BusApplication();

		/// <summary>The program's version as a number: 10.2.7 gives 100207.</summary>
		public int GetVersionNumber(string product)
		{
			Version v = typeof(CoreTools).Assembly.GetName().Version;
			return v.Major * 10000 + v.Minor * 100 + v.Build;
		}
	}
}

namespace Mirivio.Business.Licence
{
	public enum LicenceColor { None }

	public static class LicenceInfo
	{
		/// <summary>No licence is installed with the stand-in.</summary>
		public static LicenceColor Kolor
		{
			get { return LicenceColor.None; }
		}
	}
}
