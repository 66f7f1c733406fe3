/*
 * Runs a one-shot batch over the current working directory on a background worker while a small
 * progress window is shown, then quits. The worker reads #define pairs from the top-level .hhp
 * files and the Microsoft.Help.Id meta value from every .htm file in the tree, then joins them so
 * each topic gets a context string. It fills empty Microsoft.Help.F1 meta tags with that string
 * and points MigrateSrc and MigrateDst in Help3.mshcMigrate at the first project file and its
 * folder. Status text reaches the label through ReportProgress, and any exception ends in a
 * message box before exit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace pH3_AIT_Extension
{
    public partial class Form1 : Form
    {
        public Form1()
        {
            InitializeComponent();

            // now bind the startup processing code to the Shown event
            Shown += Form1_Shown;
        }

        private void Form1_Shown(object sender, EventArgs e)
        {
            // This replaces the worker built in InitializeComponent, so the handlers are attached
            // only to this instance.
            backgroundWorker1 = new BackgroundWorker();
            backgroundWorker1.WorkerReportsProgress = true;
            backgroundWorker1.DoWork += backgroundWorker1_DoWork;
            backgroundWorker1.ProgressChanged += backgroundWorker1_ProgressChanged;
            backgroundWorker1.RunWorkerCompleted += backgroundWorker1_RunWorkerCompleted;
            backgroundWorker1.RunWorkerAsync();
        }

        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {

            #region Get currrent directory info

            // The working directory, not the executable's folder, decides which files are
            // processed.
            var foldername = Directory.GetCurrentDirectory();
            var projectFile = Directory.GetFiles(foldername, "*.hhp", SearchOption.TopDirectoryOnly);
            var cs = new List<context_sensitive>();
            var files = Directory.GetFiles(foldername, "*.htm", SearchOption.AllDirectories);

            #endregion

            #region stylesheet font size changes -- NOT IMPLEMENTED

            var dirCSSFile = Directory.GetFiles(foldername, "stylesheet.css", SearchOption.AllDirectories);
            var cssFile = dirCSSFile.First();
            var cssFileText = File.ReadAllText(cssFile, Encoding.UTF8);

            var fontSize = new List<font_size>();
            for (var i = 5; i < 50; i++)
            {
                var emSize = i / 9.0;
                fontSize.Add(new font_size() { ptSize = i, emSize = emSize });
            }

            #endregion

            var overviewFileList = new List<help_properties>();
            var systemEncoding = Encoding.GetEncoding(1252);
            Thread.Sleep(200);

            #region read in project file and get attributes/values

            foreach (var p in projectFile)
            {
                var data = File.ReadAllText(p, systemEncoding);

                // Only lines with exactly two spaces before the semicolon match; for example
                // "#define IDH_Open 1234  ;" gives cs "IDH_Open" and id "1234".
                const string pattern = @"#define (?<cs>[^\s]*) (?<id>.*)  ;";
                var matches = Regex.Matches(data, pattern);

                foreach (Match match in matches)
                {
                    cs.Add(new context_sensitive()
                    {
                        contextString = match.Groups["cs"].Value,
                        pageID = match.Groups["id"].Value
                    });

                }
            }

            #endregion

            #region Extract page IDs from the topic files (.htm)

            // The status message is shown only when at least one #define was found; the topic scan
            // below runs either way.
            if (cs.Count > 0)
            {
                backgroundWorker1.ReportProgress(20, "Extracting information from the topic help files (.htm)...");
                Thread.Sleep(500);
            }
            foreach (var f in files)
            {
                var fileText = File.ReadAllText(f, systemEncoding);
                var currentPage = Path.GetFileName(f);
                var currentPageWoExtension = Path.GetFileNameWithoutExtension(f);

                // Topics without a Microsoft.Help.Id meta tag get no entry, so they can never
                // receive an F1 value later.
                var rIDMatch = new Regex("<meta name=\"Microsoft.Help.Id\" content=\"(?<id>[^\"]*)\"");
                var match = rIDMatch.Match(fileText);

                if (match.Success)
                {

                    overviewFileList.Add(new help_properties()
                    {
                        filename = currentPage,
                        filenameWoExtension = currentPageWoExtension,
                        pageID = match.Groups["id"].Value
                    }
                        );

                }

            }

            #endregion

            #region Merge project/topic matches into the help_properties helper list

            if (overviewFileList.Count > 0)
            {
                backgroundWorker1.ReportProgress(20, "Merging information...");
                Thread.Sleep(500);
            }
            foreach (var ov in overviewFileList)
            {
                foreach (var c in cs)
                {
                    // A topic matches either by its Help Id or by its file name without extension.
                    // When several defines match, the last one in cs wins, because each match
                    // overwrites the previous one. Topics with no match keep a null contextString.
                    if (ov.pageID == c.pageID || ov.filenameWoExtension == c.pageID)
                    {
                        ov.contextString = c.contextString;
                    }
                }
            }
            #endregion

            #region Insert F1 meta-tag information into source help topics

            backgroundWorker1.ReportProgress(40, "Inserting F1 meta tags and values into their respective topics...");
            Thread.Sleep(500);

            foreach (var file in files)
            {
                var fileText = File.ReadAllText(file, systemEncoding);
                var fileName = Path.GetFileName(file);
                // Only F1 tags whose content is still empty are touched, so a topic that already
                // has an F1 value is skipped on a second run.
                var rF1Match = new Regex("<meta name=\"Microsoft.Help.F1\" content=\"\"");
                var match = rF1Match.Match(fileText);

                if (match.Success)
                {
                    // The lookup is by bare file name, so two topics with the same name in
                    // different subfolders both use the first entry.
                    var i = overviewFileList.FindIndex(a => a.filename == fileName);
                    if (i < 0)
                        continue;
                    // A null contextString concatenates as an empty string, which leaves the tag
                    // empty but still rewrites the file. Replace updates every identical empty F1
                    // tag in the file.
                    fileText = fileText.Replace(match.Value, "<meta name=\"Microsoft.Help.F1\" content=\"" + overviewFileList[i].contextString + "\"");
                    File.WriteAllText(file, fileText, systemEncoding);
                }

            }

            #endregion

            #region Write parameters for path if HTMLHelp writer to mshcMigrate config file

            backgroundWorker1.ReportProgress(70, "Generation mshcMigrate configuration file");

            var content = File.ReadAllText(Path.Combine(foldername, "Help3.mshcMigrate"), Encoding.UTF8);

            const string oldSrcBase = "MigrateSrc=   \"\"";
            const string oldDstBase = "MigrateDst=   \"\"";

            const string oldSrcPattern = "MigrateSrc=   \".*\"";
            const string oldDstPattern = "MigrateDst=   \".*\"";

            // Without RegexOptions.Singleline, ".*" stops at the end of a line, so each match runs
            // to the last quote on that line.
            var oldSrcMatch = Regex.Match(content, oldSrcPattern);
            var oldDstMatch = Regex.Match(content, oldDstPattern);

            if (oldSrcMatch.Success)
            {
                // Reducing any existing path to the empty form lets the two Replace calls below
                // find a single fixed text, whatever value was there before.
                content = content.Replace(oldSrcMatch.Value, oldSrcBase); //Clean up required so that this can work
            }

            if (oldDstMatch.Success)
            {
                content = content.Replace(oldDstMatch.Value, oldDstBase);
            }

            // If no .hhp file exists, projectFile[0] throws, and RunWorkerCompleted reports that
            // error.
            content = content.Replace(oldSrcBase, "MigrateSrc=   \"" + projectFile[0] + "\"");
            content = content.Replace(oldDstBase, "MigrateDst=   \"" + Directory.GetParent(projectFile[0]) + "\"");


            File.WriteAllText(Path.Combine(foldername, "Help3.mshcMigrate"), content, Encoding.UTF8);

            backgroundWorker1.ReportProgress(100, "Finished...");

            #endregion
        }

        #region handle GUI processing of background worker taask

        /// <summary>
        /// BackgroundWorker raises this on the thread that called RunWorkerAsync, here the UI
        /// thread, so the controls can be set directly.
        /// </summary>
        private void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            progressBar.Value = e.ProgressPercentage;
            if (e.UserState != null)
                this.lbl_progressBar.Text = e.UserState.ToString();
        }

        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // An exception thrown in DoWork arrives here through e.Error instead of crashing the
            // worker thread.
            if (e.Error != null)
                MessageBox.Show(this, e.Error.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            // The application exits whether the work succeeded or failed.
            Application.Exit();
        }

        #endregion

        private void lbl_progressBar_Click(object sender, EventArgs e)
        {

        }
    }

    #region helper classes

    /// <summary>
    /// One #define from the project file: the context string name and the id text after it.
    /// </summary>
    public class context_sensitive
    {
        public string contextString { get; set; }
        public string pageID { get; set; }
    }

    /// <summary>
    /// One topic file. contextString is filled in during the merge step and stays null when no
    /// #define matches.
    /// </summary>
    public class help_properties
    {
        public string filename { get; set; }
        public string filenameWoExtension { get; set; }
        public string pageID { get; set; }
        public string contextString { get; set; }
    }

    public class font_size
    {
        public int ptSize { get; set; }
        public double emSize { get; set; }
    }

    #endregion
}
