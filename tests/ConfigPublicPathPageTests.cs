/*
 * Tests the settings window made for the master session by setting its controls directly and
 * checking what reaches the disk. Local choices are read from Settings.cfg under Home, database
 * choices from the Master database file, and a second window confirms that saved choices are
 * loaded again. Find locates a control by name anywhere in the window's control tree, and Show
 * opens a new window each time.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ZendeLor.Example;
using Xunit;

namespace ZendeLor.Tests
{
	/// <summary>The settings page in the example's window, for the master session.</summary>
	public class ConfigPublicPathPageTests : TestBase
	{
		/// <summary>
		/// XDG_CONFIG_HOME, set by TestBase to Home/.config, puts the program's local settings
		/// here.
		/// </summary>
		private static readonly string Local = Path.Combine(Home, ".config", "Mirivio");

		/// <summary>
		/// Single fails the test when the name matches no control or more than one.
		/// </summary>
		private static T Find<T>(Form window, string name) where T : Control
		{
			return (T)window.Controls.Find(name, true).Single();
		}

		/// <summary>
		/// Showing the window raises its Load event before the test reads any control state.
		/// </summary>
		private static Form Show()
		{
			Form window = Host.MakeConfigWindow(Host.OpenMaster());
			window.Show();
			return window;
		}

		/// <summary>
		/// radioPrivate disables the global path box and radioDefaultPublic enables it; the mode
		/// and the exit confirmation are then expected as lines in Settings.cfg and as checked
		/// controls in a fresh window.
		/// </summary>
		[Fact]
		public void ChosenModeAndConfirmationAreSavedAndReloaded()
		{
			using (Form window = Show())
			{
				Find<RadioButton>(window, "radioPrivate").Checked = true;
				Assert.False(Find<TextBox>(window, "textGlobalPath").Enabled);
				Find<RadioButton>(window, "radioDefaultPublic").Checked = true;
				Assert.True(Find<TextBox>(window, "textGlobalPath").Enabled);
				Assert.StartsWith("Każdy użytkownik na każdym komputerze posiada swoje ustawienia prywatne", Find<Label>(window, "labelInfo").Text);
				Find<CheckBox>(window, "checkConfirmExit").Checked = true;
			}
			string settings = File.ReadAllText(Path.Combine(Local, "Settings.cfg"));
			Assert.Contains("StorageMode=DefaultPublic\n", settings);
			Assert.Contains("ConfirmExit=True\n", settings);
			using (Form window = Show())
			{
				Assert.True(Find<RadioButton>(window, "radioDefaultPublic").Checked);
				Assert.True(Find<CheckBox>(window, "checkConfirmExit").Checked);
			}
		}

		/// <summary>
		/// Master supplies the extension list and the authorization flag shown on load. Unchecking
		/// verification removes the ExtensionNames line. The standard button writes the default
		/// list, and replacing the file with a folder makes the next save fail with exactly one
		/// message.
		/// </summary>
		[Fact]
		public void ExtensionsAndAuthorizationAreLoadedAndSavedInTheDatabase()
		{
			MakeDatabase("Master", "Version=100207", "SystemInfos.ExtensionNames=Kadry;Place", "Config.Authorization.UseEntitle=True");
			using (Form window = Show())
			{
				Assert.Equal("Kadry;Place", Find<TextBox>(window, "textRoz").Text);
				Assert.True(Find<CheckBox>(window, "checkEntitle").Checked);

				Find<CheckBox>(window, "checkWeryfikujRoz").Checked = false;
				Assert.Equal("Version=100207\nConfig.Authorization.UseEntitle=True\n", ReadDatabase("Master"));

				Find<CheckBox>(window, "checkWeryfikujRoz").Checked = true;
				Find<Button>(window, "buttonStandardRoz").PerformClick();
				Find<CheckBox>(window, "checkEntitle").Checked = false;
				Assert.Contains("Config.Authorization.UseEntitle=False\n", ReadDatabase("Master"));
				Assert.Matches("SystemInfos.ExtensionNames=.*ZendeLor;", ReadDatabase("Master"));

				// A folder with the database file's name makes the next write to Master fail.
				File.Delete(Path.Combine(Data, "Master.db"));
				Directory.CreateDirectory(Path.Combine(Data, "Master.db"));
				// With no scripted answers the box is closed with OK, and Single checks that the
				// failure shows exactly one message.
				var texts = Answer(() => Find<CheckBox>(window, "checkEntitle").Checked = true, new DialogResult[0]);
				Assert.Single(texts);
			}
		}

		/// <summary>
		/// Local files overwrite global files with the same name, subfolders such as listy are
		/// copied too, and files that exist only globally, like c.xml, are kept.
		/// </summary>
		[Fact]
		public void LocalSettingsAreCopiedIntoTheGlobalFolder()
		{
			Directory.CreateDirectory(Path.Combine(Local, "listy"));
			File.WriteAllText(Path.Combine(Local, "a.xml"), "nowy");
			File.WriteAllText(Path.Combine(Local, "listy", "b.xml"), "lista");
			string global = Directory.CreateDirectory(Path.Combine(Data, "global")).FullName;
			File.WriteAllText(Path.Combine(global, "a.xml"), "stary");
			File.WriteAllText(Path.Combine(global, "c.xml"), "tylko globalny");
			using (Form window = Show())
			{
				Find<RadioButton>(window, "radioDefaultPublic").Checked = true;
				// With the path empty, buttonDefault shows only the message about the unfilled
				// field.
				Find<TextBox>(window, "textGlobalPath").Text = "";
				var texts = Answer(Find<Button>(window, "buttonDefault").PerformClick, new DialogResult[0]);
				Assert.Equal(new[] { "Niewypełnione pole ustawień globalnego foldera konfiguracyjnego." }, texts);

				Find<TextBox>(window, "textGlobalPath").Text = global;
				Find<Button>(window, "buttonDefault").PerformClick();
			}
			Assert.Equal("nowy", File.ReadAllText(Path.Combine(global, "a.xml")));
			Assert.Equal("lista", File.ReadAllText(Path.Combine(global, "listy", "b.xml")));
			Assert.Equal("tylko globalny", File.ReadAllText(Path.Combine(global, "c.xml")));
			// The chosen folder is also stored as StorageFolder in the local settings.
			Assert.Contains("StorageFolder=" + global + "\n", File.ReadAllText(Path.Combine(Local, "Settings.cfg")));
		}
	}
}
