/*
 * Entry point that first shows a one-time UI introduction. It then starts the program through the
 * Loader with a splash screen or, when an "Older UI.txt" file sits beside the executable, through
 * BusinessExplorerForm.Main.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Mirivio.Business;
using Mirivio.Business.Db;
using Mirivio.Forms;
using Mirivio.Start;

namespace ZendeLor
{
		internal static class Program
		{
				[STAThread]
				public static void Main(string[] args)
				{
						var serialize = Serialize.Load(false, false);
						// A null result skips this step. After the dialog the flag is saved as
						// true, so later starts do not show it again.
						if (serialize != null && !serialize.NewMainWindow)
						{
							using (NewUIForm form = new NewUIForm())
								form.ShowDialog();
							serialize.NewMainWindow = true;
							serialize.Save();
						}

						string olderUIFile = Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath),
							"Older UI.txt");

						// Only the marker file's existence is checked; its contents are not read.
						if (!File.Exists(olderUIFile))
						{
							// the new startup code
							Loader loader = new Loader();
							loader.WithExtra = true;
							loader.WithUI = true;

							// Private extensions listed in the saved settings
							if (serialize != null)
								 foreach (string extension in serialize.Modules)
									loader.AddPrivateExtension(extension);
	
							// The splash stays up during Load and closes before Run takes over.
							SplashForm splash = new SplashForm();
							splash.Show();
							splash.Update();
							loader.Load();
							loader.UseCurrentDllsAsInstallation(false);
							splash.Close();
							loader.Run();
						}
						else
							BusinessExplorerForm.Main(args);
				}
		}
}
