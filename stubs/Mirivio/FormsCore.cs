// Stand-in for the host platform (Mirivio.Business.Forms, .App, .Core, Mirivio.Start): the
// application settings file, the file storage mode, the page and navigator of the list of
// databases, the login and the loader with its plain main window.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Mirivio.Business;
using Mirivio.Business.Db;
using Mirivio.Business.Forms.Core;
using Mirivio.Forms;
using Mirivio.Tools;

namespace Mirivio.Business.Forms
{
	public class UILocation
	{
		public UILocation(Type pageType)
		{
			PageType = pageType;
		}

		public Type PageType { get; private set; }
	}

	public interface INavigatorContext
	{
		object[] SelectedRows { get; }
	}
}

namespace Mirivio.Business.Forms.App
{
	/// <summary>The page type of the list of databases.</summary>
	public class DBItemsPage
	{
	}

	public static class LoginForm
	{
		/// <summary>No sign-in service here: the administrator's login, null when Offline.</summary>
		public static Login Login(Database db)
		{
			return db.State == DatabaseState.Offline ? null : db.Login(null);
		}
	}
}

namespace Mirivio.Business.Forms.Core
{
	public enum FileStorageMode { Database, Private, DefaultPublic }

	public class Application
	{
		public static readonly Application Instance = new Application();

		public ApplicationSettings Settings { get; } = new ApplicationSettings();
	}

	/// <summary>Settings.cfg in the settings folder.</summary>
	public class ApplicationSettings
	{
		private readonly string fileName = Path.Combine(CoreTools.SettingsFolder, "Settings.cfg");
		private readonly Dictionary<string, string> values;

		internal ApplicationSettings()
		{
			values = CoreTools.ReadValues(fileName);
		}

		public void SetValue<T>(string name, T value)
		{
			values[name] = Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		public T GetValue<T>(string name, T defaultValue)
		{
			string value;
			if (!values.TryGetValue(name, out value))
				return defaultValue;
			if (typeof(T).IsEnum)
				return (T)Enum.Parse(typeof(T), value);
			return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
		}

		public void Save()
		{
			CoreTools.WriteValues(fileName, values);
		}
	}

	public static class FileStorageProvider
	{
		public static FileStorageMode Mode { get; set; } =
			Application.Instance.Settings.GetValue("StorageMode", FileStorageMode.Private);

		public static string PublicFolder { get; set; } =
			Application.Instance.Settings.GetValue("StorageFolder", "");
	}
}

namespace Mirivio.Start
{
	public class Loader
	{
		private static readonly List<Assembly> privateExtensions = new List<Assembly>();
		private readonly List<string> paths = new List<string>();

		public bool WithExtra { get; set; }
		public bool WithUI { get; set; }

		public void AddPrivateExtension(string path)
		{
			paths.Add(path);
		}

		/// <summary>Loads the private extensions that exist.</summary>
		public void Load()
		{
			foreach (string path in paths.Where(File.Exists))
				privateExtensions.Add(Assembly.LoadFrom(path));
		}

		public void UseCurrentDllsAsInstallation(bool copy)
		{
		}

		/// <summary>Shows the host's plain main window until it is closed.</summary>
		public void Run()
		{
			FormsTools.UseNewWindows = true;
			var form = new Form { Text = "Mirivio " + CoreTools.FullVersion, StartPosition = FormStartPosition.CenterScreen };
			FormsTools.MainForm = form;
			System.Windows.Forms.Application.Run(form);
		}

		/// <summary>The private extensions and the assemblies beside the program (where they were
		/// loaded from, when shadow copied).</summary>
		public static string[] GetLoadedExtensions()
		{
			string folder = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory).TrimEnd(Path.DirectorySeparatorChar);
			return AppDomain.CurrentDomain.GetAssemblies()
				.Where(a => privateExtensions.Contains(a) || !a.IsDynamic && Path.GetDirectoryName(new Uri(a.CodeBase).LocalPath) == folder)
				.Select(a => a.GetName().Name).ToArray();
		}
	}
}
