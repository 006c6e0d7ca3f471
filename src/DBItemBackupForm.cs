/*
 * Gives the database-list page bulk actions over the rows selected in its navigator: backing up,
 * creating, converting, updating settings from a web service, and pointing each database at the
 * list's master. The Context setter copies the selected rows into dbItems, and every action
 * returns at once while that array is null. Start opens this form as a dialog whose Copy button
 * runs the backups. The batch actions walk the items in selection order and catch failures per
 * item so the rest still run; they write details to a Log and end with one summary message box.
 * The IsVisible methods decide where the actions are offered.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;
using Mirivio.Forms;
using Mirivio.Business;
using Mirivio.Business.App;
using Mirivio.Business.Db;
using Mirivio.Business.Forms;
using Mirivio.Business.Forms.App;
using Mirivio.Business.Licence;

namespace ZendeLor
{
  public class DBItemBackupForm : System.Windows.Forms.Form
  {
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.Button buttonCopy;
    private System.Windows.Forms.Button buttonCancel;
    private System.ComponentModel.Container components;
    private Label labelInfo;
    private TextBox textFileName;
    private Button buttonBrowse;
    private FolderBrowserDialog folderBrowserDialog;
    /// <summary>
    /// Items selected in the navigator, in selection order; null until the Context setter runs,
    /// which is why each action checks it first.
    /// </summary>
    private DBItem[] dbItems;

    /// <summary>
    /// Needs a session whose login database is a SqlDatabase, since the cast below throws
    /// otherwise.
    /// </summary>
    public DBItemBackupForm(Session session)
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
      SqlDatabase db = (SqlDatabase) session.Login.Database;
      // Fills the designer text's {0} with the server and {1} with the database name.
      labelInfo.Text = String.Format(labelInfo.Text, db.Server, db.Name);
      // The label asks for a folder on the server, so the local folder picker is offered only when
      // Tools.IsLocalServer reports that server as local.
      buttonBrowse.Enabled = Tools.IsLocalServer(db.Server);
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }


    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.labelInfo = new System.Windows.Forms.Label();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.buttonBrowse = new System.Windows.Forms.Button();
      this.textFileName = new System.Windows.Forms.TextBox();
      this.buttonCopy = new System.Windows.Forms.Button();
      this.buttonCancel = new System.Windows.Forms.Button();
      this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
      this.groupBox1.SuspendLayout();
      this.SuspendLayout();
      // 
      // labelInfo
      // 
      this.labelInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.labelInfo.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.labelInfo.Location = new System.Drawing.Point(8, 20);
      this.labelInfo.Name = "labelInfo";
      this.labelInfo.Size = new System.Drawing.Size(332, 44);
      this.labelInfo.TabIndex = 0;
      this.labelInfo.Text = "&Nazwa katalogu na serwerze \'{0}\', do którego będą archiwizowane bazy zarejestrowa" +
          "ne w bazie danych {1}:";
      // 
      // groupBox1
      // 
      this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.groupBox1.BackColor = System.Drawing.SystemColors.ControlLight;
      this.groupBox1.Controls.Add(this.buttonBrowse);
      this.groupBox1.Controls.Add(this.textFileName);
      this.groupBox1.Controls.Add(this.labelInfo);
      this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.groupBox1.Location = new System.Drawing.Point(8, 8);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new System.Drawing.Size(348, 124);
      this.groupBox1.TabIndex = 0;
      this.groupBox1.TabStop = false;
      // 
      // buttonBrowse
      // 
      this.buttonBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonBrowse.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.buttonBrowse.Location = new System.Drawing.Point(264, 92);
      this.buttonBrowse.Name = "buttonBrowse";
      this.buttonBrowse.TabIndex = 2;
      this.buttonBrowse.Text = "&Przeglądaj";
      this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
      // 
      // textFileName
      // 
      this.textFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.textFileName.Location = new System.Drawing.Point(8, 64);
      this.textFileName.Name = "textFileName";
      this.textFileName.Size = new System.Drawing.Size(332, 20);
      this.textFileName.TabIndex = 1;
      this.textFileName.Text = "";
      // 
      // buttonCopy
      // 
      this.buttonCopy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonCopy.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.buttonCopy.Location = new System.Drawing.Point(196, 140);
      this.buttonCopy.Name = "buttonCopy";
      this.buttonCopy.TabIndex = 1;
      this.buttonCopy.Text = "&Archiwizuj";
      this.buttonCopy.Click += new System.EventHandler(this.buttonCopy_Click);
      // 
      // buttonCancel
      // 
      this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.buttonCancel.Location = new System.Drawing.Point(280, 140);
      this.buttonCancel.Name = "buttonCancel";
      this.buttonCancel.TabIndex = 2;
      this.buttonCancel.Text = "Anuluj";
      // 
      // DBItemBackupForm
      // 
      this.AcceptButton = this.buttonCopy;
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.CancelButton = this.buttonCancel;
      this.ClientSize = new System.Drawing.Size(362, 172);
      this.Controls.Add(this.buttonCancel);
      this.Controls.Add(this.buttonCopy);
      this.Controls.Add(this.groupBox1);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "DBItemBackupForm";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "Archiwizacja bazy danych";
      this.groupBox1.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// Backs up each selected database into the folder typed in textFileName, under a name from
    /// MakeFileName. A failing backup sets errors and is logged, and the loop goes on with the next
    /// item. With an empty folder text, Path.Combine returns the bare file name.
    /// </summary>
    private void buttonCopy_Click(object sender, System.EventArgs e)
    {
      Log log = new Log("Tworzenie kopii bezpieczeństwa baz danych", true);
      bool errors = false;

      using (WaitCursor cursor = new WaitCursor())
      {
        foreach (DBItem dbItem in dbItems)
        {
          using (Progress progress = new Progress(true, false, "Tworzenie kopii bezpieczeństwa bazy danych " + dbItem.Name))
          {
            try
            {
              using (Database db = dbItem.GetDatabase())
              {
                db.Backup(Path.Combine(textFileName.Text, MakeFileName(db)));
              }
            }
            catch (Exception ex)
            {
              errors = true;
              log.WriteLine("Błąd tworzenia kopii bazy '{0}': {1}", dbItem.Name, ex.Message);
            }
          }
        }
      }

      // Setting DialogResult closes the modal dialog once this handler returns, after the summary
      // message, whether or not any backup failed.
      DialogResult = DialogResult.OK;
      if (errors)
        MessageBox.Show("Pojawiły się błędy podczas archiwizacji. Szczegóły w logu.");
      else
        MessageBox.Show("Archiwizacja danych zakończona pomyślnie.");
    }

    private void buttonBrowse_Click(object sender, System.EventArgs e)
    {
      // Starts the picker at the current text; Cancel leaves the text as it was.
      folderBrowserDialog.SelectedPath = textFileName.Text;

      if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
        textFileName.Text = folderBrowserDialog.SelectedPath;
    }

    /// <summary>
    /// Replaces each character that is invalid in a file name with '_', one per pass, until
    /// IndexOfAny finds none, then appends the local time. For example, a database named 'A/B'
    /// gives 'A_B', a space, the eight-digit year-month-day, a space, the four-digit 24-hour
    /// hour-minute and '.bac'.
    /// </summary>
    private static string MakeFileName(Database db)
    {
      string result = db.Name;
      char[] inv = Path.GetInvalidFileNameChars();
      for (;;)
      {
        int i = result.IndexOfAny(inv);
        if(i < 0)
          break;
        result = result.Substring(0, i) + '_' + result.Substring(i+1);
      }
      return String.Format("{0} {1:yyyy}{1:MM}{1:dd} {1:HH}{1:mm}.bac", result, DateTime.Now);
    }

    /// <summary>
    /// Set through the Context attribute. The navigator's SelectedRows must be an object[] whose
    /// elements are DBItem, or the casts throw; the queue keeps their order in the array.
    /// </summary>
    [Context]
    public Context Context
    {
      set
      {
        INavigatorContext navCtx = (INavigatorContext) value[typeof(INavigatorContext)];
        Queue<DBItem> lst = new Queue<DBItem>();
        foreach (DBItem row in (object[]) navCtx.SelectedRows)
          lst.Enqueue(row);
        dbItems = lst.ToArray();
      }
    }

    /// <summary>
    /// Creates each selected database that is Offline, then points it at this list's master through
    /// makeSlave. Databases in any other state are logged and skipped without counting as errors.
    /// </summary>
    [Action("-20/&Utwórz bazy danych...", Priority=1000, Target=ActionTarget.Workplace)]
    public void Create()
    {
      if (dbItems == null)
        return;

      Log log = new Log("Tworznenie baz danych", true);
      bool errors = false;

      using (WaitCursor cursor = new WaitCursor())
      {
        foreach (DBItem dbItem in dbItems)
        {
          try
          {
            using (Database db = dbItem.GetDatabase(false))
            {
              if (db.State != DatabaseState.Offline)
              {
                log.WriteLine("Utworzenie '{0}' niemożliwe. Stan bazy: {1}", dbItem.Name, db.StateStr);
                continue;
              }
              // makeSlave runs only after creation succeeded; an exception from either lands in
              // the catch below for this item.
              new DatabaseTools(db).Create();
              makeSlave(dbItem, db, log);
            }
          }
          catch (Exception ex)
          {
            errors = true;
            log.WriteLine("Błąd tworzenia bazy '{0}': {1}", dbItem.Name, ex.Message);
          }
          finally
          {
            // Runs after every item, whether it succeeded, failed or was skipped, and empties all
            // SqlClient connection pools before the next database is handled.
            System.Data.SqlClient.SqlConnection.ClearAllPools();
          }
        }
      }
      if (errors)
        MessageBox.Show("Pojawiły się błędy podczas tworzenia baz. Szczegóły w logu.");
      else
        MessageBox.Show("Tworzenie baz zakończone pomyślnie.");
    }

    /// <summary>
    /// Offered in the same places as the backup action.
    /// </summary>
    public static bool IsVisibleCreate(Context cx)
    {
      return IsVisibleStart(cx);
    }

    [Action("-20/&Archiwizuj bazy danych...", Priority=1001, Target=ActionTarget.Workplace)]
    public void Start()
    {
      if (dbItems == null)
        return;
      // Modal; buttonCopy_Click does the work over the same dbItems.
      ShowDialog();
    }

    /// <summary>
    /// True only when the context holds a UILocation for a DBItemsPage and also an
    /// INavigatorContext, which the Context setter reads.
    /// </summary>
    public static bool IsVisibleStart(Context cx)
    {
      UILocation uiLocation = null;
      if (cx.Contains(typeof(UILocation)))
      {
        uiLocation = (UILocation)cx[typeof(UILocation)];
        if (uiLocation.PageType == typeof(DBItemsPage))
          if (cx.Contains(typeof(INavigatorContext)))
            return true;
      }
      return false;
    }

    public static bool IsVisibleConvert(Context cx)
    {
      return IsVisibleStart(cx);
    }

    /// <summary>
    /// Converts or updates each selected database whose version state allows it, asking the user
    /// first. Two independent pairs of flags keep the questions apart: confirmUpdate and
    /// askedDefaultUpdate for Greater databases, confirmConversion and askedDefaultConversion for
    /// Standalone ones.
    /// </summary>
    [Action("-20/&Konwertuj bazy danych...", Priority=1002, Target=ActionTarget.Workplace)]
    public void Convert()
    {
      if (dbItems == null)
        return;
      Log log = new Log("Konwersja baz danych", true);
      bool errors = false;

      // parametry dla menu dialogowego
      bool confirmUpdate = true;
      bool confirmConversion = true;
      bool askedDefaultUpdate = false;
      bool askedDefaultConversion = false;

      using (WaitCursor cursor = new WaitCursor())
      {
        foreach (DBItem dbItem in dbItems)
        {
          try
          {
            using (Database db = dbItem.GetDatabase())
            {
              // sprawdzenie możliwości przeprowadzenia aktualizacji 
              bool possible = true;
              VersionState vstate = VersionState.Current;
              // Only an Online database goes on, and among those only version states other than
              // Current, Less, Invalid and UnKnown.
              if (db.State != DatabaseState.Online)
              {
                possible = false;
              }
              else
              {
                vstate = db.VersionState;

                if (vstate == VersionState.Current || vstate == VersionState.Less
                    || vstate == VersionState.Invalid
                    || vstate == VersionState.UnKnown)
                {
                  possible = false;
                }
              }

              if (!possible)
              {
                log.WriteLine("Konwersja bazy '{0}' niemożliwa. Status bazy: {1}", dbItem.Name, db.StateStr);
                continue;
              }

              // pytanie do użytkownika czy kontynuować konwersje
              string caption;
              string message;
              if (vstate == VersionState.Greater)
              {
                caption = "Aktualizacja konfiguracji";
                message = String.Format("Czy rozpocząć aktualizację bazy {0}?", dbItem.Name);
              }
              else
              {
                caption = "Konwersja bazy";
                message = String.Format("Czy rozpocząć konwersję bazy {0}?", dbItem.Name);
              }
              // && binds tighter than ||, so the question appears when the confirm flag matching
              // this database's state is still true. A state that is neither Greater nor
              // Standalone passes the check above but is converted without a question.
              if (confirmUpdate && vstate == VersionState.Greater || confirmConversion && vstate == VersionState.Standalone)
              {
                if (MessageBox.Show(message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
                  continue;
              }

              // pytanie o domyślne potwierdzenie wykonania konwersji bez uprzedzania
              if (!askedDefaultUpdate && vstate == VersionState.Greater || !askedDefaultConversion && vstate == VersionState.Standalone)
              {
                // Asked at most once per kind. Answering No to the per-database question skips
                // this one too, so the next database of that kind asks again. Example: on the
                // first Greater database, Yes then Yes; later Greater databases convert silently,
                // while the first Standalone one still gets both questions.
                if (MessageBox.Show("Czy domyślnie wykonywać każdą operację tego typu?", caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                  if (vstate == VersionState.Greater)
                    confirmUpdate = false;
                  if (vstate == VersionState.Standalone)
                    confirmConversion = false;
                }
                if (vstate == VersionState.Greater)
                  askedDefaultUpdate = true;
                if (vstate == VersionState.Standalone)
                  askedDefaultConversion = true;
              }

              using (Progress progress = new Progress(true, false, caption + dbItem.Name))
              {
                db.Convert(new DatabaseConversionArguments {ForceSingleUser = true});
              }
            }
          }
          catch (Exception ex)
          {
            errors = true;
            log.WriteLine("Błąd konwersji bazy '{0}': {1}", dbItem.Name, ex.Message);
          }
          finally
          {
            System.Data.SqlClient.SqlConnection.ClearAllPools();
          }
        }
      }
      if (errors)
        MessageBox.Show("Pojawiły się błędy podczas konwersji. Szczegóły w logu.");
      else
        MessageBox.Show("Konwersja zakończona pomyślnie.");
    }

    /// <summary>
    /// Downloads settings files from the web service and applies them to each selected database
    /// that is Online and at the Current version, after one opening question. The version checks
    /// against the service run once before the loop. A single confirmAll and confirmed pair governs
    /// the per-database questions.
    /// </summary>
    [Action("-20/&Aktualizuj wskaźniki...", Priority=1003, Target=ActionTarget.Workplace)]
    public void AktualizujWskazniki()
    {
      if (dbItems == null)
        return;
      Log log = new Log("Aktualizacja wskaźników", true);
      bool errors = false;
      bool confirmAll = true;
      bool confirmed = false;

      if (MessageBox.Show("Funkcja aktualizuje wskaźniki i parametry programu pobierając je ze strony producenta programu.\n" +
          "Czy kontynuować pobieranie?", "Aktualizacja wskaźników - enova", 
          MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
        return;

      using (WaitCursor cursor = new WaitCursor())
      {
        using (Progress progress = new Progress("Aktualizacja wskaźników i parametrów"))
        {
          System.Diagnostics.Trace.Write("Łączenie z witryną http://www.vendor.example", "Progress");

          using (WebService.CurrentConfig service = new WebService.CurrentConfig())
          {
            int svcConfigVersion;
            // The returned number, not the out value, is what is compared with the local version
            // below.
            int svcVersion = service.GetCurrentConfigVersion(out svcConfigVersion);
            int localConfigVersion = BusApplication.Instance.GetVersionNumber("enova");
            // This throw and the next happen before the loop and outside its try, so they leave
            // the method without the final summary message.
            if (svcVersion < localConfigVersion) 
              throw new Exception("Wersja wskaźników znajdująca się na stronie producenta jest starsza, niż wersja wskaźników znajdujących się aktualnie w bazie danych.");

            // Integer division drops the last two digits before comparing. Example: 120503 and
            // 120401 give 1205 and 1204, so it throws, and the message shows 1205 as '12.5'.
            if (svcVersion / 100 != localConfigVersion / 100)
            {
              int version = svcVersion / 100;
              throw new Exception(string.Format("Aktualizacja wskaźników i parametrów dostępna jest tylko dla wersji programu {0}.{1}.", version/100, version%100));
            }

            foreach (DBItem dbItem in dbItems)
            {
              try
              {
                using (Database db = dbItem.GetDatabase())
                {
                  // sprawdzenie możliwości przeprowadzenia aktualizacji 
                  bool possible = true;
                  VersionState vstate = VersionState.Current;
                  if (db.State != DatabaseState.Online)
                  {
                    possible = false;
                  }
                  else
                  {
                    vstate = db.VersionState;
                    if (vstate != VersionState.Current)
                    {
                      possible = false;
                    }
                  }
                  if (!possible)
                  {
                    log.WriteLine("Aktualizacja wskaźników bazy '{0}' niemożliwa. Status bazy: {1}", dbItem.Name, db.StateStr);
                    continue;
                  }

                  // pytanie dla użytkownika
                  string caption = "Aktualizacja wskaźników bazy";
                  string message = String.Format("Czy rozpocząć aktualizację wskaźników bazy {0}?", dbItem.Name);
                  // && short-circuits, so once confirmAll is false no per-database question is
                  // shown.
                  if (confirmAll && MessageBox.Show(message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
                      continue;

                  // pytanie o domyślne potwierdzenie wykonania konwersji bez uprzedzania
                  if (!confirmed)
                  {
                    // Asked only once per run, after the first database the user agreed to; the
                    // answer holds for all later databases.
                    if (MessageBox.Show("Czy domyślnie wykonywać każdą operację tego typu?", caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                      confirmAll = false;
                    confirmed = true;
                  }

                  // Logs into this database with the list session's login and opens a session used
                  // only for this update.
                  Session session = db.Login(dbItem.Session.Login).CreateSession(false, true, "DBItemBackup.UpdateSettings");
                  try
                  {
                    // Each database has its own operator, so the right is checked here as well as
                    // in IsVisibleAktualizujWskazniki. The continue still disposes the session
                    // and its login through the finally block.
                    if (session.Login.CurrentRole[typeof(Login), "Weryfikacja wskaźników i wersji"] != AccessRights.ReadWriteDelete)
                    {
                      log.WriteLine("Aktualizacja wskaźników bazy '{0}' niemożliwa. Brak uprawnień operatora bazy do tej czynności", dbItem.Name);
                      continue;
                    }
                    Mirivio.Config.CfgManager cfgManager = new Mirivio.Config.CfgManager(session);
                    // All files are applied inside the transaction from Logout(true). Commit runs
                    // only after every file went through, and Save follows it; an exception from
                    // any file skips both for this database.
                    using (ITransaction trans = session.Logout(true))
                    {
                      foreach (string sFile in service.GetConfigFiles())
                      {
                        System.Diagnostics.Trace.Write("Aktualizacja ustawień '" + sFile + "' bazy " + dbItem.Name + " ...", "Progress");

                        // UpdateDB receives the local version, not the service's, together with
                        // each file's XML.
                        cfgManager.UpdateDB(localConfigVersion, new System.Xml.XmlNodeReader(service.GetConfigFile(sFile)));

                      }
                      trans.Commit();
                    }
                    session.Save();
                  }
                  finally
                  {
                    session.Dispose();
                    session.Login.Dispose();
                  }
                }
              }
              catch (Exception ex)
              {
                errors = true;
                log.WriteLine("Błąd aktualizacji wskaźników bazy '{0}': {1}", dbItem.Name, ex.Message);
              }
              finally
              {
                System.Data.SqlClient.SqlConnection.ClearAllPools();
              }
            }
          }
        }
      }
      if (errors)
        MessageBox.Show("Pojawiły się błędy podczas aktualizacji wskaźników. Szczegóły w logu.");
      else
        MessageBox.Show("Aktualizacja wskaźników zakończona pomyślnie.");
    }

    /// <summary>
    /// Besides the page check, shown only when the current operator has full rights to this role
    /// entry; each database's own operator is checked again inside the action.
    /// </summary>
    public static bool IsVisibleAktualizujWskazniki(Context cx)
    {
      return IsVisibleStart(cx) && cx.Session.Login.CurrentRole[typeof(Login), "Weryfikacja wskaźników i wersji"] == AccessRights.ReadWriteDelete;
    }

    /// <summary>
    /// Points each selected database that is Online and at the Current version to this list's
    /// master via makeSlave. Other databases are logged and skipped without counting as errors.
    /// </summary>
    [Action("-20/&Podłącz bazy danych...", Priority=1004, Target=ActionTarget.Workplace)]
    public void MakeSlave()
    {
      if (dbItems == null)
        return;
      Log log = new Log("Podłączanie baz danych", true);
      bool errors = false;

      using (WaitCursor cursor = new WaitCursor())
      {
        foreach (DBItem dbItem in dbItems)
        {
          try
          {
            using (Database db = dbItem.GetDatabase(false))
            {
              // Sprawdzenie możliwości podłączenia
              if (db.State != DatabaseState.Online)
              {
                log.WriteLine("Podłączenie bazy '{0}' niemożliwe. Stan bazy: {1}.", dbItem.Name, db.StateStr);
                continue;
              }
              VersionState vstate = db.VersionState;
              // Nie można podłączać do aktualizacji, bo może się nie udać.
              if (vstate != VersionState.Current)
              {
                log.WriteLine("Podłączenie bazy '{0}' niemożliwe. Wersja bazy: {1}.", dbItem.Name, vstate);
                continue;
              }

              makeSlave(dbItem, db, log);
            }
          }
          catch (Exception ex)
          {
            errors = true;
            log.WriteLine("Błąd podłączania bazy '{0}': {1}", dbItem.Name, ex.Message);
          }
        }
      }

      if (errors)
        MessageBox.Show("Pojawiły się błędy podczas podłączania baz. Szczegóły w logu.");
      else
        MessageBox.Show("Podłączanie baz zakończone pomyślnie.");
    }

    /// <summary>
    /// Logs into db through the interactive LoginForm and stores the list session's database name
    /// as that database's MasterDatabaseName, logging the old and new names. A null login is logged
    /// and returns without throwing, so callers do not count it as an error.
    /// </summary>
    private void makeSlave(DBItem dbItem, Database db, Log log)
    {
      using (Login login = LoginForm.Login(db))
      {
        if (login == null)
        {
          log.WriteLine("Błąd podłączania bazy '{0}': Logowanie nie powiodło się.", dbItem.Name);
          return; 
        }

        using (Session session = login.CreateSession(false, true, "DBItem.MakeSlave"))
        {
          using (ITransaction trans = session.Logout(true))
          {
            // Read and changed inside the transaction, which is committed before the session is
            // saved.
            DBItemsManagerConfig config = Mirivio.Business.Db.BusinessModule.GetInstance(session).Config.DBItemsManager;
            string oldMaster = config.MasterDatabaseName;
            config.MasterDatabaseName = ((SqlDatabase)dbItem.Session.Login.Database).DatabaseName;
            log.WriteLine("Podłączanie do bazy '{0}': Wskazanie na bazę master zmieniono z '{1}' na '{2}'",
              dbItem.Name, oldMaster, config.MasterDatabaseName);
            trans.Commit();
          }
          session.Save();
        }
      }
    }

    /// <summary>
    /// Offered in the same places as the backup action.
    /// </summary>
    public static bool IsVisibleMakeSlave(Context cx)
    {
      return IsVisibleStart(cx);
    }
  }
}
