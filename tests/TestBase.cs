using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZendeLor.Tests
{
	/// <summary>
	/// Every test runs with HOME and XDG_CONFIG_HOME (Mono's ApplicationData) in a temporary folder and its own data folder (MIRIVIO_DATA), and
	/// reads what the program logs.
	/// </summary>
	public abstract class TestBase : IDisposable
	{
		protected static readonly string Home = Path.Combine(Path.GetTempPath(), "zendelor-" + Guid.NewGuid().ToString("N"));
		protected readonly string Data = Path.Combine(Home, "data-" + Guid.NewGuid().ToString("N"));
		protected readonly StringWriter Log = new StringWriter();
		private readonly TextWriter console = Console.Out;

		static TestBase()
		{
			Environment.SetEnvironmentVariable("HOME", Home);
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Home, ".config"));
		}

		protected TestBase()
		{
			Directory.CreateDirectory(Data);
			Environment.SetEnvironmentVariable("MIRIVIO_DATA", Data);
			Console.SetOut(Log);
		}

		public void Dispose()
		{
			Console.SetOut(console);
		}

		/// <summary>Writes a stand-in database file of key=value lines.</summary>
		protected void MakeDatabase(string name, params string[] lines)
		{
			File.WriteAllLines(Path.Combine(Data, name + ".db"), lines);
		}

		protected string ReadDatabase(string name)
		{
			return File.ReadAllText(Path.Combine(Data, name + ".db"));
		}

		/// <summary>
		/// Runs act while a timer answers each message box it opens with the next answer (OK when
		/// none is left) and hands every other modal window to onDialog once. Returns the texts of
		/// the message boxes.
		/// </summary>
		protected static List<string> Answer(Action act, DialogResult[] answers, Action<Form> onDialog = null)
		{
			var texts = new List<string>();
			var handled = new HashSet<Form>();
			using (var timer = new Timer { Interval = 50 })
			{
				timer.Tick += (sender, e) =>
				{
					foreach (Form form in System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(f => f.Modal && handled.Add(f)).ToArray())
						if (form.GetType().Name == "MessageBoxForm")
						{
							texts.Add((string)form.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form));
							form.DialogResult = texts.Count <= answers.Length ? answers[texts.Count - 1] : DialogResult.OK;
						}
						else
							onDialog(form);
				};
				timer.Start();
				act();
			}
			return texts;
		}
	}
}
