/*
 * Tests the database actions of DBItemBackupForm (backup, create, convert and attach to master)
 * and when they are visible. Each test writes databases as key=value files, builds the form over a
 * context of database names through MakeForm, and runs one action inside Answer, which feeds the
 * answers and records the message texts. Results are checked in the database files, the captured
 * log and those texts. Names with no file go down the failure or offline paths.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Mirivio.Business;
using Mirivio.Business.Forms;
using ZendeLor.Example;
using Xunit;

namespace ZendeLor.Tests
{
	public class DBItemActionsTests : TestBase
	{
		/// <summary>
		/// No scripted answers, so every message box is closed with OK.
		/// </summary>
		private static readonly DialogResult[] None = new DialogResult[0];

		private DBItemBackupForm MakeForm(params string[] names)
		{
			return Host.MakeForm(Host.MakeContext(Host.OpenMaster(), names));
		}

		/// <summary>
		/// Brak has no file and Kadry/2026 lives in a subfolder. The dialog callback reads the info
		/// label, checks the browse button, types the target folder, and posts the Copy click with
		/// BeginInvoke so it runs after the timer tick that found the dialog has returned.
		/// </summary>
		[Fact]
		public void StartBacksUpEachDatabaseAndLogsTheOnesThatFail()
		{
			Directory.CreateDirectory(Path.Combine(Data, "Kadry"));
			MakeDatabase("Kadry/2026", "Version=100207");
			string folder = Directory.CreateDirectory(Path.Combine(Data, "kopie")).FullName;
			DBItemBackupForm form = MakeForm("Brak", "Kadry/2026");
			string info = null;

			var texts = Answer(form.Start, None, dialog =>
			{
				info = dialog.Controls.Find("labelInfo", true)[0].Text;
				Assert.True(dialog.Controls.Find("buttonBrowse", true)[0].Enabled);
				dialog.Controls.Find("textFileName", true)[0].Text = folder;
				dialog.BeginInvoke(new Action(((Button)dialog.Controls.Find("buttonCopy", true)[0]).PerformClick));
			});

			Assert.Contains("'(local)'", info);
			Assert.Contains("danych Master:", info);
			string backup = Assert.Single(Directory.GetFiles(folder));
			// The slash in Kadry/2026 becomes an underscore, followed by digit groups of eight and
			// four and the .bac extension.
			Assert.Matches(@"/Kadry_2026 \d{8} \d{4}\.bac$", backup);
			Assert.Equal(ReadDatabase("Kadry/2026"), File.ReadAllText(backup));
			Assert.Contains("Błąd tworzenia kopii bazy 'Brak'", Log.ToString());
			Assert.Equal(new[] { "Pojawiły się błędy podczas archiwizacji. Szczegóły w logu." }, texts);
			// The form still ends with OK even though one backup failed.
			Assert.Equal(DialogResult.OK, form.DialogResult);
		}

		/// <summary>
		/// Nowa has no file and is created at the program version with a master pointer to Master;
		/// Stara already exists and is Online, so it is left unchanged and only logged.
		/// </summary>
		[Fact]
		public void CreateMakesOfflineDatabasesAndAttachesThem()
		{
			MakeDatabase("Stara", "Version=100100");

			var texts = Answer(MakeForm("Nowa", "Stara").Create, None);

			Assert.Equal("Version=100207\nConfig.DBItemsManager.MasterDatabaseName=Master\n", ReadDatabase("Nowa"));
			Assert.Equal("Version=100100\n", ReadDatabase("Stara"));
			Assert.Contains("Utworzenie 'Stara' niemożliwe. Stan bazy: Online", Log.ToString());
			Assert.Equal(new[] { "Tworzenie baz zakończone pomyślnie." }, texts);
		}

		[Fact]
		public void ConvertAsksPerKindAndSkipsStatesItCannotConvert()
		{
			MakeDatabase("G1", "Version=100200");
			MakeDatabase("G2", "Version=100206");
			MakeDatabase("S", "Version=standalone");
			MakeDatabase("C", "Version=100207");
			MakeDatabase("L", "Version=100300");
			MakeDatabase("I", "Version=x");

			var texts = Answer(MakeForm("G1", "S", "G2", "C", "L", "I", "O").Convert,
				new[] { DialogResult.Yes, DialogResult.Yes, DialogResult.No });

			Assert.Equal(new[]
			{
				"Czy rozpocząć aktualizację bazy G1?", "Czy domyślnie wykonywać każdą operację tego typu?",
				"Czy rozpocząć konwersję bazy S?", "Konwersja zakończona pomyślnie."
			}, texts);
			Assert.Equal("Version=100207\n", ReadDatabase("G1"));
			Assert.Equal("Version=100207\n", ReadDatabase("G2"));
			Assert.Equal("Version=standalone\n", ReadDatabase("S"));
			foreach (string name in new[] { "C", "L", "I", "O" })
				Assert.Contains("Konwersja bazy '" + name + "' niemożliwa.", Log.ToString());
		}

		/// <summary>
		/// C, at the current version, has its master pointer switched from Stary to Master with a
		/// log line. G at 100200 and the missing O are logged and left unchanged, yet the final
		/// message still reports success.
		/// </summary>
		[Fact]
		public void MakeSlavePointsCurrentDatabasesAtTheMaster()
		{
			MakeDatabase("C", "Version=100207", "Config.DBItemsManager.MasterDatabaseName=Stary");
			MakeDatabase("G", "Version=100200");

			var texts = Answer(MakeForm("C", "G", "O").MakeSlave, None);

			Assert.Contains("Config.DBItemsManager.MasterDatabaseName=Master", ReadDatabase("C"));
			Assert.Equal("Version=100200\n", ReadDatabase("G"));
			Assert.Contains("Wskazanie na bazę master zmieniono z 'Stary' na 'Master'", Log.ToString());
			Assert.Contains("Podłączenie bazy 'G' niemożliwe. Wersja bazy: Greater.", Log.ToString());
			Assert.Contains("Podłączenie bazy 'O' niemożliwe. Stan bazy: Offline.", Log.ToString());
			Assert.Equal(new[] { "Podłączanie baz zakończone pomyślnie." }, texts);
		}

		/// <summary>
		/// Only the context built for the database list shows Start; replacing its UILocation, or a
		/// bare Context that copies the list's location but lacks what MakeContext adds, hides the
		/// action.
		/// </summary>
		[Fact]
		public void ActionsAreVisibleOnlyOnTheListOfDatabasesWithANavigator()
		{
			Session session = Host.OpenMaster();
			Context list = Host.MakeContext(session, "A");
			var otherPage = Host.MakeContext(session, "A");
			otherPage.Set(typeof(UILocation), new UILocation(typeof(Form)));
			var noNavigator = new Context(session);
			noNavigator.Set(typeof(UILocation), list[typeof(UILocation)]);

			Assert.True(DBItemBackupForm.IsVisibleStart(list));
			Assert.False(DBItemBackupForm.IsVisibleStart(otherPage));
			Assert.False(DBItemBackupForm.IsVisibleStart(noNavigator));
		}
	}
}
