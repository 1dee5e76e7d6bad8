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
    static readonly string Ini = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PALEO.ini");

    static EgPaleo Start(string strPassword = "egclient")
    {
        Directory.CreateDirectory(Folder);
        File.WriteAllLines(Ini, new[] { "DATABASE=localhost:5432/paleo", "USER=egclient", "PASSWORD=" + strPassword, "PALEO_MRU_FOLDER=" + Folder });
        EgPaleo form = new EgPaleo();
        WithDialogs(() => Call(form, "EgPaleo_Load", null, EventArgs.Empty), f => f.DialogResult = DialogResult.Cancel);
        return form;
    }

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

    static void WaitForLoad(EgPaleo form)
    {
        while (Get<Thread>(form, "theThread").IsAlive)
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }
    }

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
        EgPaleo form = Start("wrong");
        Assert.Equal("", Get<TextBox>(form, "tb_Database").Text);

        LogIn(form, "wrong");
        Assert.Equal("", Get<TextBox>(form, "tb_Database").Text);
        Assert.Empty(Datasets(form));

        CreateDataset(form, "T_NOLOGIN");
        Assert.Equal(0L, Scalar("select count(*) from user_tables where table_name = 'T_NOLOGIN_WTOP_CNTL'"));

        LogIn(form, "egclient");
        Assert.Equal("localhost:5432/paleo", Get<TextBox>(form, "tb_Database").Text);
        Assert.Contains("PASSWORD=egclient", File.ReadAllLines(Ini));
    }

    [Fact]
    public void CreateDatasetMakesEmptyTablesEachTime()
    {
        EgPaleo form = Start();
        CreateDataset(form, "T_CREATE");
        Load(form, "T_CREATE", WriteFile("create.TXT", "R0001,42123456780000,5230,Globigerina,23.5,Upper Bathyal,top picked,PDI"));
        Assert.Equal(1L, Scalar("select count(*) from t_create_wtop_data"));

        CreateDataset(form, "T_CREATE");

        Assert.Equal(0L, Scalar("select count(*) from t_create_wtop_cntl"));
        Assert.Equal(0L, Scalar("select count(*) from t_create_wtop_data"));
        LogIn(form, "egclient");
        Assert.Contains("T_CREATE", Datasets(form));
    }
}
