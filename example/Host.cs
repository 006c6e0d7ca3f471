/*
 * Runs one action of DBItemBackupForm from the command line on a session of the Master database.
 * Main opens the session, then either shows the settings window or builds a context whose
 * navigator selects one DBItem per remaining argument. It asks the static IsVisible method for
 * that action whether it applies, then calls the action's parameterless instance method on a new
 * form. The exit code is 0 on success, and 1 when the action is unavailable or throws.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Mirivio.Business;
using Mirivio.Business.Db;
using Mirivio.Business.Forms;
using Mirivio.Business.Forms.App;
using Mirivio.Forms;

namespace ZendeLor.Example
{
	/// <summary>
	/// Does the host's part for the actions on the list of databases and the settings page:
	/// Example.exe Create|Start|Convert|AktualizujWskazniki|MakeSlave name..., or Example.exe Config.
	/// </summary>
	public static class Host
	{
		/// <summary>
		/// Holds the rows that actions read through INavigatorContext as the selection in the list
		/// of databases.
		/// </summary>
		private class Navigator : INavigatorContext
		{
			public object[] SelectedRows { get; set; }
		}

		/// <summary>The session of the master database Master on (local), created when missing.</summary>
		public static Session OpenMaster()
		{
			var master = new SqlDatabase("(local)", "Master");
			if (master.State == DatabaseState.Offline)
				new DatabaseTools(master).Create();
			return LoginForm.Login(master).CreateSession(false, false, "Example");
		}

		/// <summary>The list of databases with rows of these names selected.</summary>
		public static Context MakeContext(Session session, params string[] names)
		{
			var cx = new Context(session);
			cx.Set(typeof(UILocation), new UILocation(typeof(DBItemsPage)));
			// Each name becomes one selected row, so "Start a b" selects two DBItems.
			cx.Set(typeof(INavigatorContext), new Navigator { SelectedRows = names.Select(n => (object)new DBItem(session, n)).ToArray() });
			return cx;
		}

		public static DBItemBackupForm MakeForm(Context cx)
		{
			return new DBItemBackupForm(cx.Session) { Context = cx };
		}

		public static Form MakeConfigWindow(Session session)
		{
			var window = new Form { Text = "Konfiguracja", ClientSize = new Size(500, 620) };
			FormsTools.MainForm = window;
			var page = new ConfigPublicPathPage { Dock = DockStyle.Fill };
			window.Controls.Add(page);
			page.EditValue = session;
			return window;
		}

		[STAThread]
		public static int Main(string[] args)
		{
			Session session = OpenMaster();
			// At least one argument is required, because indexing an empty args throws.
			if (args[0] == "Config")
			{
				System.Windows.Forms.Application.Run(MakeConfigWindow(session));
				return 0;
			}
			Context cx = MakeContext(session, args.Skip(1).ToArray());
			// Reflection builds the check's name from the action, so "Start" calls
			// IsVisibleStart(cx); a name without such a method makes GetMethod return null and the
			// call throw.
			if (!(bool)typeof(DBItemBackupForm).GetMethod("IsVisible" + args[0]).Invoke(null, new object[] { cx }))
			{
				Console.WriteLine("Akcja {0} niedostępna.", args[0]);
				return 1;
			}
			try
			{
				// Exceptions thrown inside the action come back wrapped in
				// TargetInvocationException, so the handler below prints the inner message.
				typeof(DBItemBackupForm).GetMethod(args[0], Type.EmptyTypes).Invoke(MakeForm(cx), null);
				return 0;
			}
			catch (TargetInvocationException ex)
			{
				Console.WriteLine(ex.InnerException.Message);
				return 1;
			}
		}
	}
}
