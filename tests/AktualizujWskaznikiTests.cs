/*
 * Tests the indicator update action of the backup form against a ConfigServer started on a
 * loopback port, checking which databases receive the served XML values. RunWithService writes two
 * XML files into the data folder, picks a free port, starts the server with a chosen version,
 * points the web-service setting at it and drives AktualizujWskazniki through Answer. Each test
 * first writes its databases with MakeDatabase and afterwards compares their key=value text and
 * the captured log.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using ConfigService;
using ZendeLor.Example;
using Xunit;

namespace ZendeLor.Tests
{
	/// <summary>The update of indicators against the stand-in service, started on a free loopback port.</summary>
	public class AktualizujWskaznikiTests : TestBase
	{
		/// <summary>
		/// Key prefix of the right setting in a database file; "Read" sends that database down the
		/// missing-permission path, and an unreadable value makes the update of that database fail.
		/// </summary>
		private const string Right = "Right.Login.Weryfikacja wskaźników i wersji=";
		/// <summary>
		/// One Yes for each message box the action may open; Answer closes any further box with OK.
		/// </summary>
		private static readonly DialogResult[] Yes = { DialogResult.Yes, DialogResult.Yes, DialogResult.Yes };

		/// <summary>
		/// The names go into the context in the given order, and version is what the server
		/// reports; the action compares it with the databases' Version=100207.
		/// </summary>
		private void RunWithService(int version, DialogResult[] answers, params string[] names)
		{
			string files = Directory.CreateDirectory(Path.Combine(Data, "xml")).FullName;
			File.WriteAllText(Path.Combine(files, "a.xml"), "<Wskazniki><Placa>4806</Placa><Skladki><Rentowa>8</Rentowa></Skladki></Wskazniki>");
			File.WriteAllText(Path.Combine(files, "b.xml"), "<Parametry><Odsetki>11.25</Odsetki></Parametry>");
			// Port 0 lets the system pick a free port, which is read back and released so
			// ConfigServer can bind to it.
			var free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			int port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			var server = new ConfigServer(port, version, 3, files);
			server.Start();
			// Set before the form is made so the action connects to this server.
			Properties.Settings.Default["ZendeLor_WebService_CurrentConfig"] = "http://localhost:" + port + "/CurrentConfig.asmx";
			try
			{
				Answer(Host.MakeForm(Host.MakeContext(Host.OpenMaster(), names)).AktualizujWskazniki, answers);
			}
			finally
			{
				// Stopping in finally also runs when the action throws, as it does in the version
				// tests.
				server.Stop();
			}
		}

		/// <summary>
		/// A and B match the served 100207 and G is older. Only A, with no right line, gets both
		/// files flattened into Config.* keys joined by dots (Wskazniki/Skladki/Rentowa becomes
		/// Config.Wskazniki.Skladki.Rentowa=8), with ConfigVersion written between the two files.
		/// </summary>
		[Fact]
		public void AppliesEveryFileToCurrentDatabasesWithTheRight()
		{
			MakeDatabase("A", "Version=100207");
			MakeDatabase("B", "Version=100207", Right + "Read");
			MakeDatabase("G", "Version=100200");

			RunWithService(100207, Yes, "A", "G", "B");

			Assert.Equal("Version=100207\nConfig.Wskazniki.Placa=4806\nConfig.Wskazniki.Skladki.Rentowa=8\nConfigVersion=100207\nConfig.Parametry.Odsetki=11.25\n", ReadDatabase("A"));
			Assert.Equal("Version=100200\n", ReadDatabase("G"));
			Assert.DoesNotContain("Config.", ReadDatabase("B"));
			Assert.Contains("Aktualizacja wskaźników bazy 'G' niemożliwa. Status bazy: Online", Log.ToString());
			Assert.Contains("Aktualizacja wskaźników bazy 'B' niemożliwa. Brak uprawnień", Log.ToString());
		}

		/// <summary>
		/// 100206 is below the databases' 100207 and 100301 is a 10.3 release; either one makes the
		/// action throw before it writes to any database.
		/// </summary>
		[Theory]
		[InlineData(100206, "starsza")]
		[InlineData(100301, "tylko dla wersji programu 10.3.")]
		public void AnotherServiceVersionEndsTheActionBeforeAnyDatabase(int version, string message)
		{
			MakeDatabase("A", "Version=100207");

			var ex = Assert.ThrowsAny<Exception>(() => RunWithService(version, Yes, "A"));

			Assert.Contains(message, ex.Message);
			Assert.Equal("Version=100207\n", ReadDatabase("A"));
		}

		/// <summary>
		/// The unreadable right value makes A fail; the error is logged, and B, which comes after
		/// it in the list, is still updated.
		/// </summary>
		[Fact]
		public void AFailingDatabaseIsLoggedAndTheOthersGoOn()
		{
			MakeDatabase("A", "Version=100207", Right + "nieczytelne");
			MakeDatabase("B", "Version=100207");

			RunWithService(100207, Yes, "A", "B");

			Assert.Contains("Błąd aktualizacji wskaźników bazy 'A'", Log.ToString());
			Assert.Contains("Config.Parametry.Odsetki=11.25", ReadDatabase("B"));
		}

		/// <summary>
		/// The same context reports visible before and hidden after the Master database gains the
		/// Read right line, so visibility follows the master database as it is at each call.
		/// </summary>
		[Fact]
		public void VisibleOnlyForAnOperatorWithTheRight()
		{
			var cx = Host.MakeContext(Host.OpenMaster(), "A");
			Assert.True(DBItemBackupForm.IsVisibleAktualizujWskazniki(cx));
			MakeDatabase("Master", "Version=100207", Right + "Read");
			Assert.False(DBItemBackupForm.IsVisibleAktualizujWskazniki(cx));
		}
	}
}
