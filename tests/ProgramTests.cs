/*
 * Launches the built program as its own process and watches it from outside. Start builds the
 * command line, WindowNames lists every quoted window name that xwininfo prints for the root
 * window's tree, and WaitForWindow polls that list until a name appears or time runs out. Each
 * launch test pairs Start with Kill in a finally block, so no program process outlives its test.
 * GetMessageTests runs the program's non-public GetMessage inside a new application domain per
 * case, so each case reads its own settings file, while MainWindowTests builds Form1 in this
 * process and inspects its controls by name. All three classes share one xUnit collection, so none
 * of their tests runs alongside another.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using EDB_Recovery_6._2;
using SysFrame.Tools.OutlookComponent;
using Xunit;

namespace EDB_Recovery.Tests
{
    /// <summary>
    /// Main's licence branches, run as a user starts the program: the built EDB_Recovery.exe under Mono on the
    /// test display, its windows read by name with xwininfo. The tests of this collection run one at a time.
    /// </summary>
    [Collection("EDB_Recovery program")]
    public class ProgramTests
    {
        /// <summary>
        /// The folder the tests run from, where EDB_Recovery.exe and its .config file are looked
        /// for. It is internal so GetMessageTests can use it as the application base of the domains
        /// it creates.
        /// </summary>
        internal static readonly string m_strBin = AppDomain.CurrentDomain.BaseDirectory;
        private const string ALERT = "PrinoVex EDB Converter";
        /// <summary>
        /// Compared as a whole string against each window name, so the leading spaces must match
        /// exactly.
        /// </summary>
        private const string MAIN_WINDOW = "   - FREEWARE";
        /// <summary>
        /// Built from the year of the test run, so the splash must carry the current year to be
        /// found.
        /// </summary>
        private static readonly string COPYRIGHT = "© Copyright " + DateTime.Now.Year + " PrinoVex Software Pvt. Ltd.";

        /// <summary>
        /// With the defaults the command is mono "&lt;bin&gt;/EDB_Recovery.exe" &lt;args&gt;; with
        /// p_strFile "timeout" and p_strBefore "60 mono " it becomes timeout 60 mono
        /// "&lt;bin&gt;/EDB_Recovery.exe" DEMO 100.
        /// </summary>
        private static Process Start(string p_strArgs, string p_strFile = "mono", string p_strBefore = "")
        {
            ProcessStartInfo objInfo = new ProcessStartInfo(p_strFile, p_strBefore + "\"" + Path.Combine(m_strBin, "EDB_Recovery.exe") + "\" " + p_strArgs);
            // UseShellExecute must be false for the EnvironmentVariables set below to reach the
            // started process.
            objInfo.UseShellExecute = false;
            objInfo.WorkingDirectory = m_strBin;
            // Asks Mono to match file paths case-insensitively.
            objInfo.EnvironmentVariables["MONO_IOMAP"] = "all";
            return Process.Start(objInfo);
        }

        /// <summary>
        /// Null entries are skipped, so a process that was never started can be passed as well.
        /// </summary>
        private static void Kill(params Process[] p_arrProcesses)
        {
            foreach (Process objProcess in p_arrProcesses.Where(p => p != null))
            {
                if (!objProcess.HasExited)
                    objProcess.Kill();
                // Waits up to 10 seconds for the process to end, so the next test in the
                // collection does not meet a window left over from this one.
                objProcess.WaitForExit(10000);
            }
        }

        /// <summary>
        /// Each call starts a fresh xwininfo and reads its whole output before returning, so the
        /// result is a snapshot of the window tree at that moment.
        /// </summary>
        private static string[] WindowNames()
        {
            ProcessStartInfo objInfo = new ProcessStartInfo("xwininfo", "-root -tree");
            objInfo.UseShellExecute = false;
            objInfo.RedirectStandardOutput = true;
            using (Process objProcess = Process.Start(objInfo))
            {
                string strTree = objProcess.StandardOutput.ReadToEnd();
                objProcess.WaitForExit();
                // Captures the text between each pair of double quotes; a tree line such as
                // 0x1a00003 "   - FREEWARE": yields the name "   - FREEWARE".
                return Regex.Matches(strTree, "\"([^\"]*)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
            }
        }

        /// <summary>
        /// Checks once straight away, then again after each 250 ms sleep; with 20 seconds that is
        /// about 80 xwininfo runs before it gives up and returns false.
        /// </summary>
        private static bool WaitForWindow(string p_strName, int p_iSeconds)
        {
            for (DateTime dtEnd = DateTime.Now.AddSeconds(p_iSeconds); DateTime.Now < dtEnd; Thread.Sleep(250))
            {
                if (WindowNames().Contains(p_strName))
                    return true;
            }
            return false;
        }

        [Fact]
        public void Demo_ShowsTheSplashWithItsCopyrightThenTheMainWindow()
        {
            Process objProgram = Start("DEMO 100");
            try
            {
                Assert.True(WaitForWindow(COPYRIGHT, 20), "no splash");
                // The main window gets its own 30 seconds, counted from when the splash was seen.
                Assert.True(WaitForWindow(MAIN_WINDOW, 30), "no main window");
                // By the time the main window is up, the splash must already be gone.
                Assert.DoesNotContain(COPYRIGHT, WindowNames());
            }
            finally
            {
                Kill(objProgram);
            }
        }

        [Fact]
        public void StartedThroughAWrapper_ShowsTheMainWindow_NotTheAlreadyRunningAlert()
        {
            // timeout's own command line names the program too; it is no second copy.
            Process objWrapper = Start("DEMO 100", "timeout", "60 mono ");
            try
            {
                Assert.True(WaitForWindow(MAIN_WINDOW, 30), "no main window");
                // Checked once the main window is up: no alert may have appeared beside it.
                Assert.DoesNotContain(ALERT, WindowNames());
            }
            finally
            {
                // TERM, which timeout hands on to the program it runs.
                Process.Start("kill", objWrapper.Id.ToString()).WaitForExit();
                // Kills the wrapper process as well, in case the TERM did not end it.
                Kill(objWrapper);
            }
        }

        [Theory]
        [InlineData("DEMO 102")]
        [InlineData("FULL 102")]
        public void AnotherCode_EndsWithoutAWindow(string p_strArgs)
        {
            // Licence code 102 is used with both the DEMO and the FULL type.
            Process objProgram = Start(p_strArgs);
            try
            {
                // WaitForExit returns false if the program is still running after 20 seconds,
                // which fails the test; Kill in the finally block then ends it.
                Assert.True(objProgram.WaitForExit(20000));
            }
            finally
            {
                Kill(objProgram);
            }
        }

        [Fact]
        public void AnotherLicenceType_ShowsTheLicenceError_AndLeavesTheSettingsInPlace()
        {
            Process objProgram = Start("TRIAL 100");
            try
            {
                // With TRIAL as the type, the alert must appear within 20 seconds.
                Assert.True(WaitForWindow(ALERT, 20));
                // At the moment the alert is seen, neither the splash nor the main window may be
                // open.
                Assert.False(WindowNames().Contains(COPYRIGHT) || WindowNames().Contains(MAIN_WINDOW));
                // The settings are read (and, on Windows, encrypted) at every start; the file must keep them.
                Assert.Contains("key=\"Language\"", File.ReadAllText(Path.Combine(m_strBin, "EDB_Recovery.exe.config")));
            }
            finally
            {
                Kill(objProgram);
            }
        }

        [Fact]
        public void ASecondCopy_ShowsTheAlreadyRunningAlert()
        {
            Process objFirst = Start("DEMO 100"), objSecond = null;
            try
            {
                // The first copy is shown to be running before the second one starts.
                Assert.True(WaitForWindow(COPYRIGHT, 20));
                // The second copy uses the FULL type; this case only tests that a copy is already
                // running.
                objSecond = Start("FULL 100");
                Assert.True(WaitForWindow(ALERT, 20));
                // Both copies must still be alive after the alert appears: the second one waits on
                // its alert rather than ending.
                Assert.False(objSecond.HasExited);
                Assert.False(objFirst.HasExited);
            }
            finally
            {
                Kill(objFirst, objSecond);
            }
        }
    }

    /// <summary>
    /// GetMessage maps the Language setting to the UI culture and the text of the alert; each case runs in an
    /// application domain that reads its own settings file.
    /// </summary>
    [Collection("EDB_Recovery program")]
    public class GetMessageTests
    {
        /// <summary>
        /// Derives from MarshalByRefObject, so CreateInstanceAndUnwrap returns a proxy and
        /// GetMessage runs inside the new domain, reading that domain's settings file; only the two
        /// strings it returns come back.
        /// </summary>
        public class Runner : MarshalByRefObject
        {
            public string[] GetMessage(string p_strMessage)
            {
                // Loads the program from the domain's base directory and finds the static,
                // non-public GetMessage by reflection.
                MethodInfo objMethod = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EDB_Recovery.exe")).GetType("EDB_Recovery.Program").GetMethod("GetMessage", BindingFlags.NonPublic | BindingFlags.Static);
                string strText = (string)objMethod.Invoke(null, new object[] { p_strMessage });
                // The UI culture is read straight after the call, so it shows what GetMessage left
                // on the thread.
                return new[] { strText, Thread.CurrentThread.CurrentUICulture.Name };
            }
        }

        /// <summary>
        /// Each row gives the Language setting (null means no key at all), the message key, and the
        /// text and culture name expected back; the setting "russian" in lower case still maps to
        /// ru.
        /// </summary>
        [Theory]
        [InlineData("russian", "Error occurs while license validation", "Ошибка при проверке лицензии.", "ru")]
        [InlineData(null, "application is already running", "Another instance of the application is already running.", "en-US")]
        [InlineData("German", "another message", "German", "de")]
        public void MapsTheLanguageSetting(string p_strLanguage, string p_strMessage, string p_strText, string p_strCulture)
        {
            // A temporary settings file per case, holding a Language entry only when one is given.
            string strConfig = Path.GetTempFileName();
            File.WriteAllText(strConfig, "<?xml version=\"1.0\"?><configuration><appSettings>"
                + (p_strLanguage == null ? "" : "<add key=\"Language\" value=\"" + p_strLanguage + "\" />") + "</appSettings></configuration>");
            AppDomainSetup objSetup = new AppDomainSetup();
            objSetup.ApplicationBase = ProgramTests.m_strBin;
            objSetup.ConfigurationFile = strConfig;
            // The new domain reads strConfig as its configuration file, so the program's settings
            // come from that file rather than from EDB_Recovery.exe.config.
            AppDomain objDomain = AppDomain.CreateDomain("GetMessage", null, objSetup);
            // The call into the other domain runs on this same thread and can change its UI
            // culture, so the culture is saved here and restored below.
            CultureInfo objCulture = Thread.CurrentThread.CurrentUICulture;
            try
            {
                Runner objRunner = (Runner)objDomain.CreateInstanceAndUnwrap(typeof(Runner).Assembly.FullName, typeof(Runner).FullName);
                Assert.Equal(new[] { p_strText, p_strCulture }, objRunner.GetMessage(p_strMessage));
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = objCulture;
                // The domain is unloaded before its settings file is deleted.
                AppDomain.Unload(objDomain);
                File.Delete(strConfig);
            }
        }
    }

    /// <summary>
    /// The main window as Form1's settings build it.
    /// </summary>
    [Collection("EDB_Recovery program")]
    public class MainWindowTests
    {
        /// <summary>
        /// Searches all nested controls; Single throws when the name matches no control or more
        /// than one, so a missing or duplicated name fails the test.
        /// </summary>
        private static T Find<T>(Control p_objForm, string p_strName) where T : Control
        {
            return (T)p_objForm.Controls.Find(p_strName, true).Single();
        }

        private static ToolStripItem Button(Control p_objForm, string p_strName)
        {
            // Tool-strip items are not controls, so they are looked up by name in tsMain's Items
            // rather than with Find.
            return Find<ToolStrip>(p_objForm, "tsMain").Items[p_strName];
        }

        [Fact]
        public void Form1_ShowsThePanelsAndOptionsItsSettingsName()
        {
            using (Form1 objForm = new Form1("FULL", "100"))
            {
                // The form is shown and its messages are pumped first, because Visible reads false
                // for a control whose form has not been shown.
                objForm.Show();
                Application.DoEvents();
                foreach (string strPanel in new[] { "FolderListPanel", "CalendarPanel", "ContactsPanel", "JournalPanel", "NotesPanel" })
                    Assert.True(Find<Control>(objForm, "btn" + strPanel).Visible, strPanel);
                Assert.True(Find<Control>(objForm, "FolderListPanel").Visible);
                Assert.Equal("Folder List", Find<Label>(objForm, "lblNavigationHeader").Text);
                // The buttons are read from the shown form, so Visible here reflects what the user
                // sees.
                Assert.True(Button(objForm, "btnExport").Visible && Button(objForm, "btnExport").Enabled);
                Assert.True(Button(objForm, "btnBuy").Enabled);
                Assert.Equal("Activate", Button(objForm, "btnActivate").Text);
                foreach (string strDisabled in new[] { "btnBack", "btnTag", "btnUpgradeToPro", "btnUpgradeToProPlus", "btnUpgradeToMailXaminer" })
                    Assert.False(Button(objForm, strDisabled).Enabled, strDisabled);
                Assert.True(Find<ToolStrip>(objForm, "tsSearch").Visible);
                Assert.NotNull(Find<PictureBox>(objForm, "picSteps").Image);
            }
        }

        [Fact]
        public void PreActivatedbtn_SetBeforeTheWindowIsBuilt_ShowsItActivated()
        {
            // The flag is static and read while the window is built, so it is set before the
            // constructor runs and reset in the finally block, to keep it from carrying into other
            // tests.
            OutlookStyleUIView.PreActivatedbtn = true;
            try
            {
                using (Form1 objForm = new Form1("FULL", "101"))
                {
                    Assert.Equal("Activated", Button(objForm, "btnActivate").Text);
                    Assert.False(Button(objForm, "btnActivate").Enabled);
                }
            }
            finally
            {
                OutlookStyleUIView.PreActivatedbtn = false;
            }
        }

        [Fact]
        public void PreviewPane_ShowsNoPreviewAvailable_OnlyWhileNoMailIsSelected()
        {
            using (Form1 objForm = new Form1("DEMO", "100"))
            {
                // Calls the non-public ShowStartPage(false) by reflection before the form is
                // shown.
                typeof(OutlookStyleUIView).GetMethod("ShowStartPage", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(objForm, new object[] { false });
                objForm.Show();
                Application.DoEvents();
                ListView lvMails = Find<ListView>(objForm, "lvMails");
                Panel pnlPreview = Find<Panel>(objForm, "pnlPreview");
                Assert.NotNull(objForm.NoPreviewAvailablePath);
                // Assert.Same checks the very image instance the form exposes, not just an equal
                // picture.
                Assert.Same(objForm.NoPreviewAvailablePath, pnlPreview.BackgroundImage);
                // Selecting a newly added item must clear the background image; clearing the
                // selection must bring back the same instance.
                lvMails.Items.Add("someone@example.com").Selected = true;
                Assert.Null(pnlPreview.BackgroundImage);
                lvMails.SelectedItems.Clear();
                Assert.Same(objForm.NoPreviewAvailablePath, pnlPreview.BackgroundImage);
            }
        }

        [Fact]
        public void LanguageCombo_SwitchesTheLanguageTheUIShows()
        {
            CultureInfo objCulture = Thread.CurrentThread.CurrentUICulture;
            try
            {
                using (Form1 objForm = new Form1("DEMO", "100"))
                {
                    ComboBox objCombo = Find<ComboBox>(objForm, "comboBxListOfLanguages");
                    // Exactly one item of the combo must be the culture named de; setting
                    // SelectedItem is what triggers the switch.
                    objCombo.SelectedItem = objCombo.Items.Cast<CultureInfo>().Single(c => c.Name == "de");
                    Assert.Equal("de", Thread.CurrentThread.CurrentUICulture.Name);
                }
            }
            finally
            {
                // The saved culture is restored through the library's own setter rather than by
                // assigning the thread's culture directly.
                SYSLocalLibrary.ClassResourceManager.setLanguage = objCulture.Name;
            }
        }
    }
}
