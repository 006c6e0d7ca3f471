/*
 * Settings page that edits where program settings are stored, a global folder path, exit
 * confirmation, per-database list settings, a remote display option, required extension names and
 * entitlement-based authorization. Each control change is written at once to FileStorageProvider,
 * FormsTools or BusinessExplorerForm.serialize. Unless the constructor is still filling the
 * controls, the change is also saved to the application settings. The extension and authorization
 * values come from the session passed in EditValue, and Save writes them back through a separate
 * session. The initializing and loading flags block those writes while the constructor or
 * EditValue sets control values, because setting Checked or Text fires the same handlers a user
 * click does.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.ComponentModel;
using Mirivio.Forms;
using Mirivio.Forms.Controls;
using Mirivio.Tools;
using Mirivio.Business;
using Mirivio.Business.Forms.Core;
using Mirivio.Business.Db;

namespace ZendeLor
{
	public class ConfigPublicPathPage : Mirivio.Forms.DataControl
	{
		private Mirivio.Forms.Controls.Divider divider1;
		private System.Windows.Forms.RadioButton radioPrivate;
		private System.Windows.Forms.RadioButton radioDefaultPublic;
		private System.Windows.Forms.Label labelGlobal;
		private System.Windows.Forms.TextBox textGlobalPath;
		private System.Windows.Forms.Button buttonBrowse;
		private System.Windows.Forms.LinkLabel linkLocal;
		private System.Windows.Forms.LinkLabel linkGlobal;
		private System.Windows.Forms.Label labelInfo;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
		private System.Windows.Forms.Button buttonDefault;
		private Mirivio.Forms.Controls.Divider divider2;
		private System.Windows.Forms.CheckBox checkConfirmExit;
		private System.Windows.Forms.CheckBox checkDatabaseConfig;
		private System.Windows.Forms.RadioButton radioDatabase;
		private Mirivio.Forms.Controls.Divider divider3;
		private System.Windows.Forms.CheckBox checkWeryfikujRoz;
		private System.Windows.Forms.TextBox textRoz;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button buttonStandardRoz;
		private Mirivio.Forms.Controls.Divider divider4;
		private Mirivio.Forms.Controls.Divider divider5;
		private System.Windows.Forms.CheckBox checkEntitle;
		private System.Windows.Forms.CheckBox checkNewMainWindow;
		private System.Windows.Forms.CheckBox checkRemoteUX;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Guards the database writes in Save and the remote display setting while EditValue fills
		/// the controls; initializing only covers the constructor.
		/// </summary>
		private bool loading;

		// Set while the constructor fills the controls
		private bool initializing = true;

		public ConfigPublicPathPage()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

      // Setting a radio's Checked fires radio_CheckedChanged, which writes the mode back and
      // updates labels and enabled states. Nothing is saved yet because initializing is still
      // true. If Mode matches none of the cases, no radio is checked and the designer texts stay.
      switch (FileStorageProvider.Mode)
      {
        case FileStorageMode.Database:
          radioDatabase.Checked = true;
          break;
        case FileStorageMode.Private:
		      radioPrivate.Checked = true;
          break;
        case FileStorageMode.DefaultPublic:
          radioDefaultPublic.Checked = true;
          break;
      }
      // Fires textGlobalPath_TextChanged, which stores the same path back into FileStorageProvider
      // without saving it.
      textGlobalPath.Text = FileStorageProvider.PublicFolder;
      // The box shows the inverse of the terminal-session flag, and its handler writes the inverse
      // back, so loading leaves the flag as it was; a flag of true gives false, the default, so
      // the handler is not even raised.
      checkRemoteUX.Checked = !FormsTools.TerminalServerSession;
      checkConfirmExit.Checked = BusinessExplorerForm.serialize.ConfirmExit;
			checkDatabaseConfig.Checked = BusinessExplorerForm.serialize.DatabaseConfiguration;
			checkNewMainWindow.Checked = BusinessExplorerForm.serialize.NewMainWindow;

			// From here on, every handler that checks initializing also saves its value to the
			// application settings.
			initializing = false;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.divider1 = new Mirivio.Forms.Controls.Divider();
			this.radioPrivate = new System.Windows.Forms.RadioButton();
			this.radioDefaultPublic = new System.Windows.Forms.RadioButton();
			this.labelGlobal = new System.Windows.Forms.Label();
			this.textGlobalPath = new System.Windows.Forms.TextBox();
			this.buttonBrowse = new System.Windows.Forms.Button();
			this.linkLocal = new System.Windows.Forms.LinkLabel();
			this.linkGlobal = new System.Windows.Forms.LinkLabel();
			this.labelInfo = new System.Windows.Forms.Label();
			this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			this.buttonDefault = new System.Windows.Forms.Button();
			this.divider2 = new Mirivio.Forms.Controls.Divider();
			this.checkConfirmExit = new System.Windows.Forms.CheckBox();
			this.checkDatabaseConfig = new System.Windows.Forms.CheckBox();
			this.radioDatabase = new System.Windows.Forms.RadioButton();
			this.divider3 = new Mirivio.Forms.Controls.Divider();
			this.checkWeryfikujRoz = new System.Windows.Forms.CheckBox();
			this.textRoz = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.buttonStandardRoz = new System.Windows.Forms.Button();
			this.divider4 = new Mirivio.Forms.Controls.Divider();
			this.checkEntitle = new System.Windows.Forms.CheckBox();
			this.checkNewMainWindow = new System.Windows.Forms.CheckBox();
			this.divider5 = new Mirivio.Forms.Controls.Divider();
			this.checkRemoteUX = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// divider1
			// 
			this.divider1.Location = new System.Drawing.Point(4, 4);
			this.divider1.Name = "divider1";
			this.divider1.Size = new System.Drawing.Size(480, 13);
			this.divider1.TabIndex = 0;
			this.divider1.Text = "Ustawienia foldera konfiguracyjnego";
			// 
			// radioPrivate
			// 
			this.radioPrivate.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.radioPrivate.Location = new System.Drawing.Point(8, 48);
			this.radioPrivate.Name = "radioPrivate";
			this.radioPrivate.Size = new System.Drawing.Size(392, 20);
			this.radioPrivate.TabIndex = 2;
			this.radioPrivate.Text = "Ustawienia czytane i zapisywane do folderu &lokalnego";
			this.radioPrivate.CheckedChanged += new System.EventHandler(this.radio_CheckedChanged);
			// 
			// radioDefaultPublic
			// 
			this.radioDefaultPublic.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.radioDefaultPublic.Location = new System.Drawing.Point(8, 68);
			this.radioDefaultPublic.Name = "radioDefaultPublic";
			this.radioDefaultPublic.Size = new System.Drawing.Size(392, 20);
			this.radioDefaultPublic.TabIndex = 3;
			this.radioDefaultPublic.Text = "Ustawienia czytane i zapisywane w folderze lokalnym &inicjowane globalnie";
			this.radioDefaultPublic.CheckedChanged += new System.EventHandler(this.radio_CheckedChanged);
			// 
			// labelGlobal
			// 
			this.labelGlobal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.labelGlobal.Location = new System.Drawing.Point(8, 96);
			this.labelGlobal.Name = "labelGlobal";
			this.labelGlobal.Size = new System.Drawing.Size(476, 24);
			this.labelGlobal.TabIndex = 4;
			this.labelGlobal.Text = "Folder ustawień globalnych:";
			// 
			// textGlobalPath
			// 
			this.textGlobalPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.textGlobalPath.Location = new System.Drawing.Point(8, 120);
			this.textGlobalPath.Name = "textGlobalPath";
			this.textGlobalPath.Size = new System.Drawing.Size(392, 20);
			this.textGlobalPath.TabIndex = 5;
			this.textGlobalPath.TextChanged += new System.EventHandler(this.textGlobalPath_TextChanged);
			// 
			// buttonBrowse
			// 
			this.buttonBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonBrowse.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonBrowse.Location = new System.Drawing.Point(408, 120);
			this.buttonBrowse.Name = "buttonBrowse";
			this.buttonBrowse.Size = new System.Drawing.Size(75, 20);
			this.buttonBrowse.TabIndex = 6;
			this.buttonBrowse.Text = "&Przeglądaj";
			this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
			// 
			// linkLocal
			// 
			this.linkLocal.Location = new System.Drawing.Point(8, 148);
			this.linkLocal.Name = "linkLocal";
			this.linkLocal.Size = new System.Drawing.Size(184, 16);
			this.linkLocal.TabIndex = 7;
			this.linkLocal.TabStop = true;
			this.linkLocal.Text = "Folder z ustawieniami lokalnymi";
			this.linkLocal.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLocal_LinkClicked);
			// 
			// linkGlobal
			// 
			this.linkGlobal.Location = new System.Drawing.Point(196, 148);
			this.linkGlobal.Name = "linkGlobal";
			this.linkGlobal.Size = new System.Drawing.Size(200, 16);
			this.linkGlobal.TabIndex = 8;
			this.linkGlobal.TabStop = true;
			this.linkGlobal.Text = "Folder z ustawieniami globalnymi";
			this.linkGlobal.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkGlobal_LinkClicked);
			// 
			// labelInfo
			// 
			this.labelInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.labelInfo.Location = new System.Drawing.Point(8, 260);
			this.labelInfo.Name = "labelInfo";
			this.labelInfo.Size = new System.Drawing.Size(476, 64);
			this.labelInfo.TabIndex = 11;
			this.labelInfo.Text = "labelInfo";
			// 
			// folderBrowserDialog
			// 
			this.folderBrowserDialog.Description = "Folder ustawień globalnych programu.";
			// 
			// buttonDefault
			// 
			this.buttonDefault.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonDefault.Location = new System.Drawing.Point(8, 168);
			this.buttonDefault.Name = "buttonDefault";
			this.buttonDefault.Size = new System.Drawing.Size(132, 36);
			this.buttonDefault.TabIndex = 9;
			this.buttonDefault.Text = "Przenieś ustawienia lokalne jako globalne";
			this.buttonDefault.Click += new System.EventHandler(this.buttonDefault_Click);
			// 
			// divider2
			// 
			this.divider2.Location = new System.Drawing.Point(4, 512);
			this.divider2.Name = "divider2";
			this.divider2.Size = new System.Drawing.Size(480, 13);
			this.divider2.TabIndex = 19;
			this.divider2.Text = "Potwierdzenia";
			// 
			// checkConfirmExit
			// 
			this.checkConfirmExit.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkConfirmExit.Location = new System.Drawing.Point(12, 528);
			this.checkConfirmExit.Name = "checkConfirmExit";
			this.checkConfirmExit.Size = new System.Drawing.Size(212, 24);
			this.checkConfirmExit.TabIndex = 20;
			this.checkConfirmExit.Text = "Potwierdzaj zamknięcie programu";
			this.checkConfirmExit.CheckedChanged += new System.EventHandler(this.checkConfirmExit_CheckedChanged);
			// 
			// checkDatabaseConfig
			// 
			this.checkDatabaseConfig.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkDatabaseConfig.Location = new System.Drawing.Point(12, 208);
			this.checkDatabaseConfig.Name = "checkDatabaseConfig";
			this.checkDatabaseConfig.Size = new System.Drawing.Size(472, 24);
			this.checkDatabaseConfig.TabIndex = 10;
			this.checkDatabaseConfig.Text = "Ustawienia list oraz formularzy zależne od bazy danych. ";
			this.checkDatabaseConfig.CheckedChanged += new System.EventHandler(this.checkDatabaseConfig_CheckedChanged);
			// 
			// radioDatabase
			// 
			this.radioDatabase.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.radioDatabase.Location = new System.Drawing.Point(8, 28);
			this.radioDatabase.Name = "radioDatabase";
			this.radioDatabase.Size = new System.Drawing.Size(392, 20);
			this.radioDatabase.TabIndex = 1;
			this.radioDatabase.TabStop = true;
			this.radioDatabase.Text = "Ustawienia przechowywane w bazie danych";
			this.radioDatabase.CheckedChanged += new System.EventHandler(this.radio_CheckedChanged);
			// 
			// divider3
			// 
			this.divider3.Location = new System.Drawing.Point(4, 328);
			this.divider3.Name = "divider3";
			this.divider3.Size = new System.Drawing.Size(480, 13);
			this.divider3.TabIndex = 12;
			this.divider3.Text = "Rozszerzenia enova";
			// 
			// checkWeryfikujRoz
			// 
			this.checkWeryfikujRoz.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkWeryfikujRoz.Location = new System.Drawing.Point(12, 344);
			this.checkWeryfikujRoz.Name = "checkWeryfikujRoz";
			this.checkWeryfikujRoz.Size = new System.Drawing.Size(212, 24);
			this.checkWeryfikujRoz.TabIndex = 13;
			this.checkWeryfikujRoz.Text = "Weryfikuj użyte rozszerzenia enova";
			this.checkWeryfikujRoz.CheckedChanged += new System.EventHandler(this.checkWeryfikujRoz_CheckedChanged);
			// 
			// textRoz
			// 
			this.textRoz.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.textRoz.Enabled = false;
			this.textRoz.Location = new System.Drawing.Point(8, 384);
			this.textRoz.Multiline = true;
			this.textRoz.Name = "textRoz";
			this.textRoz.Size = new System.Drawing.Size(472, 48);
			this.textRoz.TabIndex = 15;
			this.textRoz.Validating += new System.ComponentModel.CancelEventHandler(this.textRoz_Validating);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(8, 367);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(316, 13);
			this.label1.TabIndex = 14;
			this.label1.Text = "Aktualnie wymagane rozszenienia (rozdzielone znakiem średnik ;):";
			// 
			// buttonStandardRoz
			// 
			this.buttonStandardRoz.Enabled = false;
			this.buttonStandardRoz.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonStandardRoz.Location = new System.Drawing.Point(8, 436);
			this.buttonStandardRoz.Name = "buttonStandardRoz";
			this.buttonStandardRoz.Size = new System.Drawing.Size(228, 24);
			this.buttonStandardRoz.TabIndex = 16;
			this.buttonStandardRoz.Text = "Użyj aktualnie wczytanych bibliotek";
			this.buttonStandardRoz.UseVisualStyleBackColor = true;
			this.buttonStandardRoz.Click += new System.EventHandler(this.buttonStandardRoz_Click);
			// 
			// divider4
			// 
			this.divider4.Location = new System.Drawing.Point(4, 464);
			this.divider4.Name = "divider4";
			this.divider4.Size = new System.Drawing.Size(480, 13);
			this.divider4.TabIndex = 17;
			this.divider4.Text = "Autoryzacja";
			// 
			// checkEntitle
			// 
			this.checkEntitle.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkEntitle.Location = new System.Drawing.Point(12, 480);
			this.checkEntitle.Name = "checkEntitle";
			this.checkEntitle.Size = new System.Drawing.Size(456, 24);
			this.checkEntitle.TabIndex = 18;
			this.checkEntitle.Text = "Prawa operatora określane za pomocą definiowanych uprawnień (wersja platynowa)";
			this.checkEntitle.CheckedChanged += new System.EventHandler(this.checkWeryfikujRoz_CheckedChanged);
			// 
			// checkNewMainWindow
			// 
			this.checkNewMainWindow.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkNewMainWindow.Location = new System.Drawing.Point(12, 228);
			this.checkNewMainWindow.Name = "checkNewMainWindow";
			this.checkNewMainWindow.Size = new System.Drawing.Size(472, 24);
			this.checkNewMainWindow.TabIndex = 11;
			this.checkNewMainWindow.Visible = false;
			this.checkNewMainWindow.Text = "Nowy wygląd głównego okna aplikacji (należy uruchomić aplikację ponownie)";
			this.checkNewMainWindow.CheckedChanged += new System.EventHandler(this.checkNewMainWindow_CheckedChanged);
			// 
			// divider5
			// 
			this.divider5.Location = new System.Drawing.Point(4, 560);
			this.divider5.Name = "divider5";
			this.divider5.Size = new System.Drawing.Size(480, 13);
			this.divider5.TabIndex = 19;
			this.divider5.Text = "Ulepszony wygląd aplikacji w trybie remote";
			// 
			// checkRemoteUX
			// 
			this.checkRemoteUX.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkRemoteUX.Enabled = System.Windows.Forms.SystemInformation.TerminalServerSession && FormsTools.UseNewWindows;
			this.checkRemoteUX.Location = new System.Drawing.Point(12, 576);
			this.checkRemoteUX.Name = "checkRemoteUX";
			this.checkRemoteUX.Size = new System.Drawing.Size(472, 24);
			this.checkRemoteUX.TabIndex = 20;
			this.checkRemoteUX.Text = "Ulepszony wygląd aplikacji w trybie remote";
			this.checkRemoteUX.CheckedChanged += new System.EventHandler(this.checkRemoteUX_CheckedChanged);
			// 
			// ConfigPublicPathPage
			// 
			this.AutoScroll = true;
			this.AutoScrollMinSize = new System.Drawing.Size(488, 539);
			this.Controls.Add(this.checkNewMainWindow);
			this.Controls.Add(this.buttonStandardRoz);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.textRoz);
			this.Controls.Add(this.checkDatabaseConfig);
			this.Controls.Add(this.checkWeryfikujRoz);
			this.Controls.Add(this.checkEntitle);
			this.Controls.Add(this.checkConfirmExit);
			this.Controls.Add(this.buttonDefault);
			this.Controls.Add(this.labelInfo);
			this.Controls.Add(this.linkLocal);
			this.Controls.Add(this.buttonBrowse);
			this.Controls.Add(this.textGlobalPath);
			this.Controls.Add(this.labelGlobal);
			this.Controls.Add(this.radioDefaultPublic);
			this.Controls.Add(this.radioPrivate);
			this.Controls.Add(this.divider1);
			this.Controls.Add(this.linkGlobal);
			this.Controls.Add(this.divider4);
			this.Controls.Add(this.divider3);
			this.Controls.Add(this.divider2);
			this.Controls.Add(this.radioDatabase);
			this.Controls.Add(this.divider5);
			this.Controls.Add(this.checkRemoteUX);
			this.Name = "ConfigPublicPathPage";
			this.Size = new System.Drawing.Size(488, 563);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Shared by all three radios, it reads which radio is checked rather than the sender, so
		/// the mode does not depend on which button raised the event. Anything that is not Private
		/// or DefaultPublic, including no radio checked, falls to Database.
		/// </summary>
		private void radio_CheckedChanged(object sender, System.EventArgs e)
		{
      FileStorageMode mode;

      if (this.radioPrivate.Checked)
        mode = FileStorageMode.Private;
      else if (this.radioDefaultPublic.Checked)
        mode = FileStorageMode.DefaultPublic;
      else
      {
        mode = FileStorageMode.Database;
        this.checkDatabaseConfig.Enabled = false;
      }

      FileStorageProvider.Mode = mode;

			// Skipped during the constructor, so loading the current mode does not rewrite the
			// StorageMode setting.
			if (!this.initializing)
			{
		    ApplicationSettings settings = Mirivio.Business.Forms.Core.Application.Instance.Settings;
			  settings.SetValue<FileStorageMode>("StorageMode", mode);
			  settings.Save();
      }

      switch (mode)
      {
        case FileStorageMode.Database:
          labelInfo.Text = "Każdy użytkownik posiada swoje prywatne ustawienia programu zapisane w bazie danych niezależne od innych użytkowników, ale takie same na różnych stanowiskach (komputerach). Możliwe jest również konfigurowanie ustawień wspólnych wszystkich operatorów.";
          break;

        case FileStorageMode.Private:
          labelInfo.Text = "Każdy użytkownik na każdym komputerze posiada swoje prywatne ustawienia programu niezależne od innych użytkowników. Ten tryb należy ustawić wtedy, gdy każde stanowisko pracuje niezależnie od innych stanowisk.";
          break;

        case FileStorageMode.DefaultPublic:
          labelInfo.Text = "Każdy użytkownik na każdym komputerze posiada swoje ustawienia prywatne, które są inicjowane z ustawień globalnych. Inicjowanie odbywa się, gdy pliki XML znajdujące się w folderze publicznym zostaną zmienione. Ten tryb należy wykorzystywać w sytuacji, gdy chcemy konfigurować program globalnie, ale zezwalać użytkownikom na zapisywanie własnych ustawień.";
          labelGlobal.Text = "Folder zawierający standardowe ustawienia globalne inicjujące ustawienia lokalne:";
          break;

        // mode only ever holds one of the three values assigned above, so this branch is not
        // reached.
        default:
          throw new InvalidOperationException();
      }

      // The global path controls are usable only in DefaultPublic. linkLocal works in both file
      // modes, and the database-config box is disabled in Database mode.
      labelGlobal.Enabled = mode == FileStorageMode.DefaultPublic;
      textGlobalPath.Enabled = labelGlobal.Enabled;
      buttonBrowse.Enabled = labelGlobal.Enabled;
      linkLocal.Enabled = mode != FileStorageMode.Database;
      linkGlobal.Enabled = mode == FileStorageMode.DefaultPublic;
      buttonDefault.Enabled = mode == FileStorageMode.DefaultPublic;
      this.checkDatabaseConfig.Enabled = mode != FileStorageMode.Database;
		}

		/// <summary>
		/// Starts the dialog at the typed path when there is one. On OK, the new Text raises
		/// textGlobalPath_TextChanged, which stores and saves the path.
		/// </summary>
		private void buttonBrowse_Click(object sender, System.EventArgs e)
		{
			if (textGlobalPath.Text != "")
				folderBrowserDialog.SelectedPath = textGlobalPath.Text;
			if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
				textGlobalPath.Text = folderBrowserDialog.SelectedPath;
		}

		/// <summary>
		/// Opens the Mirivio folder under the user's roaming application data in the shell;
		/// buttonDefault copies from this same folder.
		/// </summary>
		private void linkLocal_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			string s = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
      s = Path.Combine(s, "Mirivio");
      Process.Start(s);
		}

		private void linkGlobal_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			if (textGlobalPath.Text != "")
				Process.Start(textGlobalPath.Text);
      else
        MessageBox.Show(this, "Niewypełnione pole ustawień globalnego foldera konfiguracyjnego.", "Ostrzeżenie - enova", 
          MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		/// <summary>
		/// Updates FileStorageProvider on every keystroke, and once construction is done it also
		/// saves the StorageFolder setting each time.
		/// </summary>
		private void textGlobalPath_TextChanged(object sender, System.EventArgs e)
		{
			FileStorageProvider.PublicFolder = textGlobalPath.Text;
			if (!this.initializing)
			{
		    ApplicationSettings settings = Mirivio.Business.Forms.Core.Application.Instance.Settings;
			  settings.SetValue<string>("StorageFolder", FileStorageProvider.PublicFolder);
			  settings.Save();
			}
		}

		/// <summary>
		/// Requires a global path, then copies the whole local settings tree into it under a wait
		/// cursor, overwriting files that have the same names.
		/// </summary>
		private void buttonDefault_Click(object sender, System.EventArgs e)
		{
      if (this.textGlobalPath.Text == "")
      {
        MessageBox.Show(this, "Niewypełnione pole ustawień globalnego foldera konfiguracyjnego.", "Ostrzeżenie - enova", 
          MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return;
      }

      using (new WaitCursor())
      {
			  string src = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        src = Path.Combine(src, "Mirivio");
				copyFiles(src, this.textGlobalPath.Text);
      }
    }

		/// <summary>
		/// Creates trg, copies the files of src with overwrite, then recurses into each subfolder
		/// under the same name, so src\a\x.xml lands at trg\a\x.xml.
		/// </summary>
		private void copyFiles(string src, string trg)
		{
	    CoreTools.CreateDirectory(trg);

			foreach(string file in Directory.GetFiles(src))
			{
				File.Copy(file, Path.Combine(trg, Path.GetFileName(file)), true);
			}
			foreach(string dir in Directory.GetDirectories(src))
			{
				copyFiles(dir, Path.Combine(trg, Path.GetFileName(dir)));
			}
		}

		/// <summary>
		/// Applies the value to the in-memory serialize object at once and persists it only after
		/// construction; checkDatabaseConfig_CheckedChanged follows the same pattern.
		/// </summary>
		private void checkConfirmExit_CheckedChanged(object sender, System.EventArgs e)
		{
			BusinessExplorerForm.serialize.ConfirmExit = checkConfirmExit.Checked;
			if (!this.initializing)
			{
        Mirivio.Business.Forms.Core.Application.Instance.Settings.SetValue<bool>("ConfirmExit", checkConfirmExit.Checked);
        Mirivio.Business.Forms.Core.Application.Instance.Settings.Save();
			}
		}

		private void checkDatabaseConfig_CheckedChanged(object sender, System.EventArgs e)
		{
			BusinessExplorerForm.serialize.DatabaseConfiguration = checkDatabaseConfig.Checked;
			if (!this.initializing)
			{
				Mirivio.Business.Forms.Core.Application.Instance.Settings.SetValue<bool>("DatabaseConfiguration", checkDatabaseConfig.Checked);
				Mirivio.Business.Forms.Core.Application.Instance.Settings.Save();
			}
		}

		/// <summary>
		/// Only the in-memory value changes here and no application setting is saved; the designer
		/// also hides this box.
		/// </summary>
		private void checkNewMainWindow_CheckedChanged(object sender, System.EventArgs e)
		{
			BusinessExplorerForm.serialize.NewMainWindow = checkNewMainWindow.Checked;
		}


		public override object EditValue
		{
			get
			{
				return base.EditValue;
			}
			// Loads the extension names and the authorization flag from the session with loading
			// set, so the CheckedChanged and Validating handlers this triggers do not call Save
			// back into the database. The finally block clears the flag even if reading fails.
			set
			{
				base.EditValue = value;
				Session session = (Session) ContextObject.GetOriginal(value);
				try
				{
					loading = true;

					BusinessModule module = BusinessModule.GetInstance(session);
					string[] extensionNames = module.SystemInfos.ExtensionNames;
					// When the session stores no list, the box and the text keep their current
					// state. Otherwise the names are joined with semicolons, so {"A","B"} becomes
					// "A;B", and checking the box enables textRoz and buttonStandardRoz through
					// its handler.
					if (extensionNames != null)
					{
						textRoz.Text = string.Join(";", extensionNames);
						checkWeryfikujRoz.Checked = true;
					}
					checkEntitle.Checked = module.Config.Authorization.UseEntitle;
					checkEntitle.Enabled = !module.Config.Authorization.IsReadOnlyUseEntitle();

					// Validate can raise textRoz_Validating, whose Save does nothing while loading
					// is true.
					Validate();
				}
				finally
				{
					loading = false;
				}

			}
		}

		private void checkRemoteUX_CheckedChanged(object sender, EventArgs e)
		{
			// Applied to the main form at once, and saved only outside the constructor and EditValue loading.
			FormsTools.TerminalServerSession = !checkRemoteUX.Checked;
			// Redraws the main form so the changed flag shows at once.
			FormsTools.MainForm.Refresh();

			if (!loading && !this.initializing)
			{
				Mirivio.Business.Forms.Core.Application.Instance.Settings.SetValue<bool>("RemoteUXConfiguration", checkRemoteUX.Checked);
				Mirivio.Business.Forms.Core.Application.Instance.Settings.Save();
			}
		}

		/// <summary>
		/// checkEntitle is also wired to this handler, so toggling either box matches the enabled
		/// state of textRoz and buttonStandardRoz to checkWeryfikujRoz and saves both values.
		/// </summary>
		private void checkWeryfikujRoz_CheckedChanged(object sender, EventArgs e)
		{
			buttonStandardRoz.Enabled = textRoz.Enabled = checkWeryfikujRoz.Checked;
			Save();
		}

		private void buttonStandardRoz_Click(object sender, EventArgs e)
		{
			// Replaces the list with the currently loaded extensions joined by semicolons and
			// stores it at once.
			textRoz.Text = string.Join(";", Mirivio.Start.Loader.GetLoadedExtensions());
			Save();
		}

		/// <summary>
		/// Saves when focus leaves the list, so typed edits reach the database without a separate
		/// save step.
		/// </summary>
		private void textRoz_Validating(object sender, CancelEventArgs e)
		{
			Save();
		}

		/// <summary>
		/// Writes the extension list and the entitlement flag together, whichever control changed.
		/// The work runs in a second session created from the edited session's login. Errors are
		/// shown in ExceptionForm and not rethrown, so the handler that called Save carries on.
		/// </summary>
		private void Save()
		{
			if (loading)
				return;
			try
			{
				Session session = (Session)ContextObject.GetOriginal(EditValue);
				using (Session pom = session.Login.CreateSession(false, true, "ConfigPublicPathPage"))
				{
					BusinessModule module = BusinessModule.GetInstance(pom);
					using (ITransaction t = pom.Logout(true))
					{
						// An unchecked box clears the stored list to null; otherwise the text is
						// split on semicolons, so "A;B" becomes {"A","B"}.
						if (!checkWeryfikujRoz.Checked)
							module.SystemInfos.ExtensionNames = null;
						else
							module.SystemInfos.ExtensionNames = textRoz.Text.Split(';');

						module.Config.Authorization.UseEntitle = checkEntitle.Checked;
						// The transaction is committed before pom.Save writes the session out. The
						// using blocks dispose the transaction first and then the session.
						t.CommitUI();
					}
					pom.Save();
				}
			}
			catch (Exception ex)
			{
				ExceptionForm.Show(this, ex);
			}
		}
	}
}
