// Stand-in for the host platform (Mirivio.Forms, Mirivio.Forms.Controls): plain windows and
// helpers that let the program's forms run; the explorer's state is a file in the settings folder.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Mirivio.Tools;
using Settings = Mirivio.Business.Forms.Core.Application;

namespace Mirivio.Forms
{
	public class DataControl : UserControl
	{
		public virtual object EditValue { get; set; }
	}

	public class WaitCursor : IDisposable
	{
		private readonly Cursor previous = Cursor.Current;

		public WaitCursor()
		{
			Cursor.Current = Cursors.WaitCursor;
		}

		public void Dispose()
		{
			Cursor.Current = previous;
		}
	}

	/// <summary>Writes the step to the trace under "Progress".</summary>
	public class Progress : IDisposable
	{
		public Progress(string text) : this(false, false, text)
		{
		}

		public Progress(bool cancel, bool percent, string text)
		{
			Trace.WriteLine(text, "Progress");
		}

		public void Dispose()
		{
		}
	}

	public static class ExceptionForm
	{
		public static void Show(IWin32Window owner, Exception exception)
		{
			MessageBox.Show(owner, exception.Message, "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}

	public static class FormsTools
	{
		public static bool TerminalServerSession { get; set; } =
			!Settings.Instance.Settings.GetValue("RemoteUXConfiguration", !SystemInformation.TerminalServerSession);

		/// <summary>Set by the loader of the newer interface.</summary>
		public static bool UseNewWindows { get; set; }

		public static Form MainForm { get; set; }
	}

	/// <summary>The explorer's saved state, Explorer.cfg in the settings folder.</summary>
	public class Serialize
	{
		private bool readOnly;

		public bool NewMainWindow { get; set; }
		public bool ConfirmExit { get; set; }
		public bool DatabaseConfiguration { get; set; }
		public string[] Modules { get; set; }

		private static string FileName
		{
			get { return Path.Combine(CoreTools.SettingsFolder, "Explorer.cfg"); }
		}

		/// <summary>Null when the file can't be read and throwErrors is false.</summary>
		public static Serialize Load(bool readOnly, bool throwErrors)
		{
			try
			{
				Dictionary<string, string> values = CoreTools.ReadValues(FileName);
				string modules;
				values.TryGetValue("Modules", out modules);
				var settings = Settings.Instance.Settings;
				return new Serialize
				{
					readOnly = readOnly,
					NewMainWindow = values.ContainsKey("NewMainWindow") && values["NewMainWindow"] == "True",
					ConfirmExit = settings.GetValue("ConfirmExit", false),
					DatabaseConfiguration = settings.GetValue("DatabaseConfiguration", false),
					Modules = (modules ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
				};
			}
			catch (Exception) when (!throwErrors)
			{
				return null;
			}
		}

		public void Save()
		{
			if (!readOnly)
				CoreTools.WriteValues(FileName, new Dictionary<string, string>
				{
					{ "NewMainWindow", NewMainWindow.ToString() }, { "Modules", string.Join(";", Modules) }
				});
		}
	}

	/// <summary>A plain dialog introducing the newer interface.</summary>
	public class NewUIForm : Form
	{
		public NewUIForm()
		{
			var button = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
			Controls.Add(new Label { Text = "Program uruchamia się w nowym wyglądzie głównego okna.", Dock = DockStyle.Fill });
			Controls.Add(button);
			AcceptButton = button;
			Text = "Nowy wygląd";
			StartPosition = FormStartPosition.CenterScreen;
		}
	}

	/// <summary>The older main window: a plain window.</summary>
	public class BusinessExplorerForm : Form
	{
		public static Serialize serialize = Serialize.Load(false, false);

		public static void Main(string[] args)
		{
			var form = new BusinessExplorerForm { Text = "Mirivio - starszy interfejs" };
			FormsTools.MainForm = form;
			System.Windows.Forms.Application.Run(form);
		}
	}
}

namespace Mirivio.Forms.Controls
{
	/// <summary>Draws its text and a line after it.</summary>
	public class Divider : Control
	{
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			TextRenderer.DrawText(e.Graphics, Text, Font, Point.Empty, ForeColor);
			int x = TextRenderer.MeasureText(Text, Font).Width, y = Height / 2;
			e.Graphics.DrawLine(SystemPens.ControlDark, x, y, Width, y);
		}
	}
}
