/*
 * xUnit tests that run the EgPaleo loader form end to end against a local PostgreSQL database
 * named paleo and check the stored rows with their own Npgsql queries. Each test builds a fresh
 * form through Start, which first rewrites PALEO.ini so the form begins with a known login and
 * data folder. The tests share that file and the database and keep apart through their own dataset
 * names. A load runs on the form's worker thread, which WaitForLoad waits out while pumping
 * messages.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using EgDbMgrCommon;
using EgPaleoLoader;
using Npgsql;
using Xunit;

/// <summary>
/// Drives the loader form through its own handlers and steps, reached by reflection, against the
/// PostgreSQL stand-in of stubs/start-database. A timer answers the dialogs the steps open.
/// </summary>
public class LoaderTests
{
    const string Header = "RECORD,API,MDEPTH,FAUNA,AGE,ECO,COMMENTS,SOURCE";
    static readonly string Folder = Path.Combine(Path.GetTempPath(), "egpaleo-tests");
    /// <summary>
    /// The config file the form itself reads and writes, as the saved password check after a login
    /// shows.
    /// </summary>
    static readonly string Ini = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PALEO.ini");

    /// <summary>
    /// Rewritten on every call; a wrong strPassword makes the startup connect fail. Every dialog
    /// the form's load handler opens is cancelled.
    /// </summary>
    static EgPaleo Start(string strPassword = "egclient")
    {
        Directory.CreateDirectory(Folder);
        File.WriteAllLines(Ini, new[] { "DATABASE=localhost:5432/paleo", "USER=egclient", "PASSWORD=" + strPassword, "PALEO_MRU_FOLDER=" + Folder });
        EgPaleo form = new EgPaleo();
        WithDialogs(() => Call(form, "EgPaleo_Load", null, EventArgs.Empty), f => f.DialogResult = DialogResult.Cancel);
        return form;
    }

    /// <summary>
    /// Private base members are not visible through a derived type, so each type is searched in
    /// turn, most derived first; a name found nowhere ends in a NullReferenceException once the
    /// walk passes object.
    /// </summary>
    static object Call(object form, string strMethod, params object[] args)
    {
        for (Type type = form.GetType(); ; type = type.BaseType)
        {
            MethodInfo method = type.GetMethod(strMethod, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (method != null) return method.Invoke(form, args);
        }
    }

    static T Get<T>(object form, string strField)
    {
        for (Type type = form.GetType(); ; type = type.BaseType)
        {
            FieldInfo field = type.GetField(strField, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (field != null) return (T)field.GetValue(form);
        }
    }

    /// <summary>
    /// Runs step while every dialog it opens on this thread is handed to answer.
    /// </summary>
    static void WithDialogs(Action step, Action<Form> answer)
    {
        // A WinForms timer ticks on this thread's message loop, which keeps running inside a modal
        // ShowDialog, so step can block in a dialog and still have it answered within 50 ms. The
        // list is copied first because answering closes forms and changes OpenForms.
        using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer())
        {
            timer.Interval = 50;
            timer.Tick += (s, e) => { foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => !(f is EgPaleo)).ToList()) answer(f); };
            timer.Start();
            step();
        }
    }

    static void Click(EgPaleo form, string strHandler, DialogResult answer)
    {
        WithDialogs(() => Call(form, strHandler, null, EventArgs.Empty), f => f.DialogResult = answer);
    }

    /// <summary>
    /// DoEvents lets the UI thread run the updates the worker sends through Invoke; without it the
    /// worker would wait in Invoke forever. A load must already have set theThread.
    /// </summary>
    static void WaitForLoad(EgPaleo form)
    {
        while (Get<Thread>(form, "theThread").IsAlive)
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }
    }

    /// <summary>
    /// count(*) comes back as a 64-bit integer, hence long literals such as 0L in the asserts.
    /// </summary>
    static object Scalar(string strSQL)
    {
        using (NpgsqlConnection connection = new NpgsqlConnection("Host=localhost;Database=paleo;Username=egclient;Password=egclient"))
        {
            connection.Open();
            return new NpgsqlCommand(strSQL, connection).ExecuteScalar();
        }
    }

    static string WriteFile(string strName, params string[] lines)
    {
        string strPath = Path.Combine(Folder, strName);
        File.WriteAllLines(strPath, new[] { Header }.Concat(lines));
        return strPath;
    }

    static void CreateDataset(EgPaleo form, string strDataset)
    {
        Get<ComboBox>(form, "comboBoxDS").Text = strDataset;
        Call(form, "CreatePaleoTables");
    }

    /// <summary>
    /// Picks strPath as the data file and counts its wells, as "Select Data File ..." does after
    /// its dialog.
    /// </summary>
    static string SelectFile(EgPaleo form, string strPath)
    {
        Get<RichTextBox>(form, "richTextFileBrowser").Text = strPath;
        Click(form, "buttonDataBrowser_Click", DialogResult.OK);
        // The well count the form shows, "3" for four lines holding three distinct RECORD ids.
        return Get<TextBox>(form, "tbRecords").Text;
    }

    static void Load(EgPaleo form, string strDataset, string strPath)
    {
        SelectFile(form, strPath);
        Get<ComboBox>(form, "comboBoxDS").Text = strDataset;
        Click(form, "buLoad_Click_Paleo", DialogResult.Yes);
        WaitForLoad(form);
    }

    static void LogIn(EgPaleo form, string strPassword)
    {
        // Raises Click through the button's protected OnClick, so the handler wired in
        // InitializeComponent runs; the login dialog gets the given login and, like any other form
        // that opens, is answered OK.
        WithDialogs(() => Call(Get<Button>(form, "LogIn_DB"), "OnClick", EventArgs.Empty), f =>
        {
            cLogInDlg dlg = f as cLogInDlg;
            if (dlg != null)
            {
                dlg.tb_Database.Text = "localhost:5432/paleo";
                dlg.tb_User.Text = "egclient";
                dlg.tb_Password.Text = strPassword;
            }
            f.DialogResult = DialogResult.OK;
        });
    }

    static string[] Datasets(EgPaleo form)
    {
        return Get<ComboBox>(form, "comboBoxDS").Items.Cast<string>().ToArray();
    }

    [Fact]
    public void StartConnectsWithSavedLoginAndShowsDatasetsAndFolder()
    {
        CreateDataset(Start(), "T_START");

        EgPaleo form = Start();

        Assert.Equal("localhost:5432/paleo", Get<TextBox>(form, "tb_Database").Text);
        Assert.Contains("T_START", Datasets(form));
        Assert.Equal(Folder, Get<RichTextBox>(form, "richTextFileBrowser").Text);
    }

    [Fact]
    public void LogInConnectsOnlyWithTheRightPassword()
    {
        // The saved wrong password fails at start, and Connect sets tb_Database only on success.
        EgPaleo form = Start("wrong");
        Assert.Equal("", Get<TextBox>(form, "tb_Database").Text);

        LogIn(form, "wrong");
        Assert.Equal("", Get<TextBox>(form, "tb_Database").Text);
        Assert.Empty(Datasets(form));

        // With no connection the create statements fail and no control table appears.
        CreateDataset(form, "T_NOLOGIN");
        Assert.Equal(0L, Scalar("select count(*) from user_tables where table_name = 'T_NOLOGIN_WTOP_CNTL'"));

        LogIn(form, "egclient");
        Assert.Equal("localhost:5432/paleo", Get<TextBox>(form, "tb_Database").Text);
        Assert.Contains("PASSWORD=egclient", File.ReadAllLines(Ini));
    }

    [Fact]
    public void SelectDataFileCountsWellsAndRefusesHeaderWithoutApi()
    {
        EgPaleo form = Start();
        string strWells = WriteFile("count.TXT",
            "R0001,42123456780000,5230,Globigerina,23.5,Upper Bathyal,top picked,PDI",
            "R0001,42123456780000,6110,Bolivina,25.1,Outer Neritic,poor sample, reworked,PDI",
            "R0002,42123456790000,4800,Uvigerina,22.0,Middle Neritic,,PDI",
            "R0003,42123456800000,4100,Cibicides,21.0,Inner Neritic,x,PDI");
        // Four lines with R0001 twice give three wells.
        Assert.Equal("3", SelectFile(form, strWells));

        string strNoApi = Path.Combine(Folder, "noapi.TXT");
        File.WriteAllLines(strNoApi, File.ReadAllLines(strWells).Select(l => l.Replace("RECORD,API,", "RECORD,WELL,")));
        Assert.Equal("0", SelectFile(form, strNoApi));

        // Loading it is refused too, and the Load button comes back.
        Get<Button>(form, "buLoad").Enabled = false;
        // buLoad was disabled just before, so finding it enabled shows the refused load turned it
        // back on.
        WithDialogs(() => Call(form, "Load_PaleoData"), f => f.DialogResult = DialogResult.OK);
        Assert.True(Get<Button>(form, "buLoad").Enabled);
    }

    [Fact]
    public void CreateDatasetMakesEmptyTablesEachTime()
    {
        EgPaleo form = Start();
        CreateDataset(form, "T_CREATE");
        Load(form, "T_CREATE", WriteFile("create.TXT", "R0001,42123456780000,5230,Globigerina,23.5,Upper Bathyal,top picked,PDI"));
        Assert.Equal(1L, Scalar("select count(*) from t_create_wtop_data"));

        // Creating an existing dataset again leaves both its tables empty.
        CreateDataset(form, "T_CREATE");

        Assert.Equal(0L, Scalar("select count(*) from t_create_wtop_cntl"));
        Assert.Equal(0L, Scalar("select count(*) from t_create_wtop_data"));
        LogIn(form, "egclient");
        Assert.Contains("T_CREATE", Datasets(form));
    }

    [Fact]
    public void LoadWritesOneControlRowPerWellAndOneDataRowPerLine()
    {
        EgPaleo form = Start();
        CreateDataset(form, "T_LOAD");
        string strLong = new string('c', 150);

        Load(form, "T_LOAD", WriteFile("load.TXT",
            "R0001,42123456780000,5230,Globigerina,23.5,Upper Bathyal,top picked,PDI",
            "R0001,42123456780000,6110,Bolivina,25.1,Outer Neritic,poor sample, reworked,PDI",
            "R0002,\"42123456790000\",4800,Uvigerina,22.0,Middle Neritic," + strLong + ",PDI",
            "R0003,42123456800000,4100,Cibicides,21.0,Inner Neritic,it's,Source Company Name Long",
            // A line too short to hold a top ends the read, as an invalid line does.
            "R0004,42123456810000,3900,Lenticulina"));

        // Three wells from four valid lines, the short last line not loaded; each control row has
        // today's dates, the user in upper case and depth unit F.
        Assert.Equal(3L, Scalar("select count(*) from t_load_wtop_cntl where entry_date = current_date and revision_date = current_date " +
            "and last_rev_by = 'EGCLIENT' and depth_unit = 'F'"));
        // Quotes around the API are trimmed; the second well in the file gets refnum 2.
        Assert.Equal("42123456790000", Scalar("select well_id from t_load_wtop_cntl where refnum = 2"));
        Assert.Equal(4L, Scalar("select count(*) from t_load_wtop_data where type = 'PAL'"));
        Assert.Equal(6110, Scalar("select top_mdepth from t_load_wtop_data where name = 'Bolivina'"));
        Assert.Equal(25.1, (double)Scalar("select top_time from t_load_wtop_data where name = 'Bolivina'"), 4);
        // The comma inside the comments becomes a space beside the one already there, giving two
        // spaces.
        Assert.Equal("poor sample  reworked", Scalar("select comm from t_load_wtop_data where name = 'Bolivina'"));
        Assert.Equal(strLong.Substring(0, 100), Scalar("select comm from t_load_wtop_data where refnum = 2"));
        Assert.Equal("it's", Scalar("select comm from t_load_wtop_data where refnum = 3"));
        // Company source is cut to 20 characters, "Source Company Name " with its trailing space,
        // as comments are cut to 100.
        Assert.Equal("Source Company Name ", Scalar("select company_source from t_load_wtop_data where refnum = 3"));
        Assert.Equal("3", Get<TextBox>(form, "tbRecordDone").Text);
        Assert.True(Get<Button>(form, "buLoad").Enabled);
    }

    [Fact]
    public void ReloadKeepsRefnumsReplacesDataAndTakesOnlyALaterFileId()
    {
        EgPaleo form = Start();
        CreateDataset(form, "T_RELOAD");
        string[] lines = {
            "R0001,42123456780000,5230,Globigerina,23.5,Upper Bathyal,top picked,PDI",
            "R0002,42123456790000,4800,Uvigerina,22.0,Middle Neritic,,PDI",
            "R0001,42123456780000,6110,Bolivina,25.1,Outer Neritic,split well,PDI" };
        string strFirst = WriteFile("first.TXT", lines);
        string strLater = WriteFile("later.TXT", lines.Select(l => l.Replace("R0002,", "R0009,"))
            .Concat(new[] { "R0003,42123456800000,4100,Cibicides,21.0,Inner Neritic,new well,PDI" }).ToArray());
        // Joins refnum, well id, file id and fauna name of every data row, ordered by name, into
        // one string so a single comparison checks all rows.
        const string Rows = "select string_agg(c.refnum || c.well_id || c.file_id || d.name, ',' order by d.name) " +
            "from t_reload_wtop_cntl c join t_reload_wtop_data d on d.refnum = c.refnum";

        Load(form, "T_RELOAD", strFirst);
        object first = Scalar(Rows);
        // A second load of the same file leaves that string unchanged: refnums are kept and data
        // rows replaced, not added.
        Load(form, "T_RELOAD", strFirst);
        Assert.Equal(first, Scalar(Rows));

        Load(form, "T_RELOAD", strLater);
        // The later file gives well 42123456790000 the id R0009 and adds a third well.
        Assert.Equal("R0009", Scalar("select file_id from t_reload_wtop_cntl where refnum = 2"));
        Assert.Equal("42123456800000", Scalar("select well_id from t_reload_wtop_cntl where refnum = 3"));
        Load(form, "T_RELOAD", strFirst);
        // Loading the first file again does not put R0002 back over R0009.
        Assert.Equal("R0009", Scalar("select file_id from t_reload_wtop_cntl where refnum = 2"));
        Assert.Equal(3L, Scalar("select count(*) from t_reload_wtop_cntl"));
        Assert.Equal(4L, Scalar("select count(*) from t_reload_wtop_data"));
    }

    [Fact]
    public void StopEndsTheLoadAfterItsCurrentLine()
    {
        EgPaleo form = Start();
        CreateDataset(form, "T_STOP");
        // Two lines per well give 2000 wells; i = 5 gives R00002, API 42000000000002 and depth
        // 1001.
        string[] lines = Enumerable.Range(0, 4000).Select(i => string.Format("R{0:D5},{1},100{2},Fauna,1.5,Eco,c,PDI", i / 2, 42000000000000L + i / 2, i % 2)).ToArray();
        SelectFile(form, WriteFile("stop.TXT", lines));
        Get<ComboBox>(form, "comboBoxDS").Text = "T_STOP";
        Click(form, "buLoad_Click_Paleo", DialogResult.Yes);
        // The "0" prefix lets a still-empty count parse as 0; Stop is sent once at least 10 wells
        // are done.
        while (int.Parse("0" + Get<TextBox>(form, "tbRecordDone").Text) < 10)
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }

        Click(form, "buStop_Click", DialogResult.Yes);
        WaitForLoad(form);

        long nWells = (long)Scalar("select count(*) from t_stop_wtop_cntl");
        // At most 1999 wells means the load ended before the file's 2000.
        Assert.InRange(nWells, 10, 1999);
        // Every well but the one held at the stop has both its lines.
        Assert.Equal(2 * nWells - 2, (long)Scalar("select count(*) from t_stop_wtop_data where refnum < " + nWells));
        Assert.True(Get<Button>(form, "buLoad").Enabled);
    }
}
