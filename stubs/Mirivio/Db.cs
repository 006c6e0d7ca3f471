// Stand-in for the host platform (Mirivio.Business.Db, Mirivio.Config): each database is a file
// <DatabaseName>.db of key=value lines in the data folder (MIRIVIO_DATA, else
// ApplicationData/Mirivio/Databases); a missing file is an Offline database.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Mirivio.Business;
using Mirivio.Business.App;
using Mirivio.Business.Db;
using Mirivio.Tools;

namespace Mirivio.Business.Db
{
	public enum DatabaseState { Online, Offline }

	/// <summary>Greater: the program is newer than the database; Less: older.</summary>
	public enum VersionState { Current, Greater, Less, Standalone, Invalid, UnKnown }

	public class DatabaseConversionArguments
	{
		public bool ForceSingleUser { get; set; }
	}

	public class Database : IDisposable
	{
		public Database(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }

		internal string FileName
		{
			get
			{
				string folder = Environment.GetEnvironmentVariable("MIRIVIO_DATA");
				return Path.Combine(folder ?? Path.Combine(CoreTools.SettingsFolder, "Databases"), Name + ".db");
			}
		}

		internal Dictionary<string, string> Read()
		{
			return CoreTools.ReadValues(FileName);
		}

		internal void Write(Dictionary<string, string> values)
		{
			CoreTools.WriteValues(FileName, values);
		}

		public DatabaseState State
		{
			get { return File.Exists(FileName) ? DatabaseState.Online : DatabaseState.Offline; }
		}

		public string StateStr
		{
			get { return State.ToString(); }
		}

		/// <summary>Compares Version= of the file with the program's version number.</summary>
		public VersionState VersionState
		{
			get
			{
				string value;
				int version, program = BusApplication.Instance.GetVersionNumber(null);
				Read().TryGetValue("Version", out value);
				if (value == "standalone")
					return VersionState.Standalone;
				if (!int.TryParse(value, out version))
					return VersionState.Invalid;
				return version == program ? VersionState.Current : version < program ? VersionState.Greater : VersionState.Less;
			}
		}

		public void Backup(string path)
		{
			File.Copy(FileName, path);
		}

		public void Convert(DatabaseConversionArguments args)
		{
			Dictionary<string, string> values = Read();
			values["Version"] = BusApplication.Instance.GetVersionNumber(null).ToString();
			Write(values);
		}

		public Mirivio.Business.Login Login(Mirivio.Business.Login login)
		{
			return new Mirivio.Business.Login(this);
		}

		public void Dispose()
		{
		}
	}

	public class SqlDatabase : Database
	{
		public SqlDatabase(string server, string databaseName) : base(databaseName)
		{
			Server = server;
		}

		public string Server { get; private set; }

		public string DatabaseName
		{
			get { return Name; }
		}
	}

	public class DatabaseTools
	{
		private readonly Database db;

		public DatabaseTools(Database db)
		{
			this.db = db;
		}

		/// <summary>Creates the database file at the program's version.</summary>
		public void Create()
		{
			if (db.State != DatabaseState.Offline)
				throw new IOException("Baza danych " + db.Name + " już istnieje.");
			db.Convert(null);
		}
	}

	/// <summary>A row of the master database's list of databases, on the master's server.</summary>
	public class DBItem
	{
		public DBItem(Session session, string name)
		{
			Session = session;
			Name = name;
		}

		public string Name { get; private set; }
		public Session Session { get; private set; }

		public Database GetDatabase()
		{
			return GetDatabase(true);
		}

		/// <summary>The stand-in opens the file on each access, so both forms do the same.</summary>
		public Database GetDatabase(bool open)
		{
			return new SqlDatabase(((SqlDatabase)Session.Login.Database).Server, Name);
		}
	}

	public class BusinessModule
	{
		private BusinessModule(Session session)
		{
			SystemInfos = new SystemInfos(session);
			Config = new ModuleConfig(session);
		}

		public static BusinessModule GetInstance(Session session)
		{
			return new BusinessModule(session);
		}

		public SystemInfos SystemInfos { get; private set; }
		public ModuleConfig Config { get; private set; }
	}

	/// <summary>Values read from and written to the session's database.</summary>
	public abstract class SessionValues
	{
		protected readonly Session session;

		internal SessionValues(Session session)
		{
			this.session = session;
		}
	}

	public class SystemInfos : SessionValues
	{
		internal SystemInfos(Session session) : base(session)
		{
		}

		/// <summary>Stored joined with ';'; null when not stored.</summary>
		public string[] ExtensionNames
		{
			get
			{
				string value = session.Get("SystemInfos.ExtensionNames");
				return value == null ? null : value.Split(';');
			}
			set { session.Set("SystemInfos.ExtensionNames", value == null ? null : string.Join(";", value)); }
		}
	}

	public class ModuleConfig
	{
		internal ModuleConfig(Session session)
		{
			Authorization = new AuthorizationConfig(session);
			DBItemsManager = new DBItemsManagerConfig(session);
		}

		public AuthorizationConfig Authorization { get; private set; }
		public DBItemsManagerConfig DBItemsManager { get; private set; }
	}

	public class AuthorizationConfig : SessionValues
	{
		internal AuthorizationConfig(Session session) : base(session)
		{
		}

		public bool UseEntitle
		{
			get { return session.Get("Config.Authorization.UseEntitle") == "True"; }
			set { session.Set("Config.Authorization.UseEntitle", value.ToString()); }
		}

		public bool IsReadOnlyUseEntitle()
		{
			return session.Get("Config.Authorization.ReadOnly") == "True";
		}
	}

	public class DBItemsManagerConfig : SessionValues
	{
		internal DBItemsManagerConfig(Session session) : base(session)
		{
		}

		public string MasterDatabaseName
		{
			get { return session.Get("Config.DBItemsManager.MasterDatabaseName"); }
			set { session.Set("Config.DBItemsManager.MasterDatabaseName", value); }
		}
	}

	public static class Tools
	{
		/// <summary>".", "(local)", "localhost", 127.0.0.1 or this machine's name, "\instance" aside.</summary>
		public static bool IsLocalServer(string server)
		{
			string host = server.Split('\\')[0];
			return host == "." || host == "(local)" || host == "127.0.0.1"
				|| string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase)
				|| string.Equals(host, Environment.MachineName, StringComparison.OrdinalIgnoreCase);
		}
	}
}

namespace Mirivio.Config
{
	public class CfgManager : SessionValues
	{
		public CfgManager(Session session) : base(session)
		{
		}

		/// <summary>
		/// Stores each text of the configuration as Config.&lt;element path&gt;=, and the version as
		/// ConfigVersion=.
		/// </summary>
		public void UpdateDB(int version, XmlReader reader)
		{
			var path = new List<string>();
			while (reader.Read())
				if (reader.NodeType == XmlNodeType.Element && !reader.IsEmptyElement)
					path.Add(reader.LocalName);
				else if (reader.NodeType == XmlNodeType.EndElement)
					path.RemoveAt(path.Count - 1);
				else if (reader.NodeType == XmlNodeType.Text)
					session.Set("Config." + string.Join(".", path), reader.Value);
			session.Set("ConfigVersion", version.ToString());
		}
	}
}
