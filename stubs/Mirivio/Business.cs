// Stand-in for the host platform (Mirivio.Business): logins, sessions and transactions over the
// stand-in database files, the action context and the log window (standard output).
using System;
using System.Collections.Generic;
using Mirivio.Business.Db;

namespace Mirivio.Business
{
	public enum AccessRights { Denied, Read, ReadWriteDelete }

	/// <summary>Logs in as the administrator of the database.</summary>
	public class Login : IDisposable
	{
		internal Login(Database database)
		{
			Database = database;
		}

		public Database Database { get; private set; }

		public Role CurrentRole
		{
			get { return new Role(Database); }
		}

		public Session CreateSession(bool readOnly, bool config, string name)
		{
			return new Session(this);
		}

		public void Dispose()
		{
		}
	}

	public class Role
	{
		private readonly Database database;

		internal Role(Database database)
		{
			this.database = database;
		}

		/// <summary>The right stored as Right.&lt;TypeName&gt;.&lt;name&gt;=, else full rights.</summary>
		public AccessRights this[Type type, string name]
		{
			get
			{
				string value;
				if (database.Read().TryGetValue("Right." + type.Name + "." + name, out value))
					return (AccessRights)Enum.Parse(typeof(AccessRights), value);
				return AccessRights.ReadWriteDelete;
			}
		}
	}

	public interface ITransaction : IDisposable
	{
		void Commit();
		void CommitUI();
	}

	/// <summary>
	/// Changes go to the open transaction; Commit keeps them in the session and Save writes them to
	/// the database file (a null value removes the key).
	/// </summary>
	public class Session : IDisposable
	{
		private readonly Dictionary<string, string> committed = new Dictionary<string, string>();
		private Dictionary<string, string> pending;

		internal Session(Login login)
		{
			Login = login;
		}

		public Login Login { get; private set; }

		public ITransaction Logout(bool editMode)
		{
			pending = new Dictionary<string, string>();
			return new Transaction(this);
		}

		internal string Get(string key)
		{
			string value;
			if (pending != null && pending.TryGetValue(key, out value) || committed.TryGetValue(key, out value))
				return value;
			Login.Database.Read().TryGetValue(key, out value);
			return value;
		}

		internal void Set(string key, string value)
		{
			(pending ?? committed)[key] = value;
		}

		public void Save()
		{
			Dictionary<string, string> values = Login.Database.Read();
			foreach (var change in committed)
				if (change.Value == null)
					values.Remove(change.Key);
				else
					values[change.Key] = change.Value;
			Login.Database.Write(values);
			committed.Clear();
		}

		public void Dispose()
		{
		}

		private class Transaction : ITransaction
		{
			private readonly Session session;

			public Transaction(Session session)
			{
				this.session = session;
			}

			public void Commit()
			{
				foreach (var change in session.pending)
					session.committed[change.Key] = change.Value;
				session.pending = null;
			}

			public void CommitUI()
			{
				Commit();
			}

			public void Dispose()
			{
				session.pending = null;
			}
		}
	}

	/// <summary>What the host hands to an action: the session, the page and the navigator.</summary>
	public class Context
	{
		private readonly Dictionary<Type, object> items = new Dictionary<Type, object>();

		public Context(Session session)
		{
			Set(typeof(Session), session);
		}

		public void Set(Type type, object value)
		{
			items[type] = value;
		}

		public object this[Type type]
		{
			get { return items[type]; }
		}

		public bool Contains(Type type)
		{
			return items.ContainsKey(type);
		}

		public Session Session
		{
			get { return (Session)items[typeof(Session)]; }
		}
	}

	[AttributeUsage(AttributeTargets.Property)]
	public class ContextAttribute : Attribute
	{
	}

	public enum ActionTarget { Workplace }

	[AttributeUsage(AttributeTargets.Method)]
	public class ActionAttribute : Attribute
	{
		public ActionAttribute(string path)
		{
			Path = path;
		}

		public string Path { get; private set; }
		public int Priority { get; set; }
		public ActionTarget Target { get; set; }
	}

	public static class ContextObject
	{
		/// <summary>The stand-in wraps no objects.</summary>
		public static object GetOriginal(object value)
		{
			return value;
		}
	}

	public class Log
	{
		public Log(string title, bool show)
		{
			Console.WriteLine(title);
		}

		public void WriteLine(string format, params object[] args)
		{
			Console.WriteLine(format, args);
		}
	}
}
