/*
 * Runs the built program under mono inside a throwaway help project and checks the files it leaves
 * behind. NewHelpProject builds a folder with a .hhp map, a stylesheet and an empty migrate file,
 * and WriteTopic adds topic pages. RunIn starts the program there and waits, then F1Of reads back
 * a page's F1 value. Each test gets its own Guid-named folder, so tests share no files.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace pH3_AIT_Extension.Tests
{
    public class ProgramTests
    {
        // a help project in a new temp folder, as the README describes it
        private static string NewHelpProject()
        {
            var folder = Path.Combine(Path.GetTempPath(), "ph3_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "html"));
            // The map ties IDH_Alpha to the number 1001 and IDH_Beta to the word page_beta,
            // covering both kinds of value the F1 test looks up.
            File.WriteAllText(Path.Combine(folder, "demo.hhp"),
                "[MAP]\r\n#define IDH_Alpha 1001  ;\r\n#define IDH_Beta page_beta  ;\r\n");
            File.WriteAllText(Path.Combine(folder, "html", "stylesheet.css"), "body { font-size: 10pt; }\r\n");
            File.WriteAllText(Path.Combine(folder, "Help3.mshcMigrate"), "MigrateSrc=   \"\"\r\nMigrateDst=   \"\"\r\n");
            return folder;
        }

        private static void WriteTopic(string folder, string name, string idTag, string f1Value)
        {
            File.WriteAllText(Path.Combine(folder, "html", name + ".htm"),
                "<html>\r\n<head>\r\n" + idTag + "\r\n<meta name=\"Microsoft.Help.F1\" content=\"" + f1Value + "\"/>\r\n</head>\r\n</html>\r\n");
        }

        private static string F1Of(string folder, string name)
        {
            const string tag = "<meta name=\"Microsoft.Help.F1\" content=\"";
            var text = File.ReadAllText(Path.Combine(folder, "html", name + ".htm"));
            // Takes the first F1 tag in the page, and the value ends at the next double quote
            // after it.
            var start = text.IndexOf(tag) + tag.Length;
            return text.Substring(start, text.IndexOf('"', start) - start);
        }

        // starts the program as a user does, with the help project as its current directory
        private static void RunIn(string folder, bool closes = true)
        {
            var exe = Path.Combine(AppContext.BaseDirectory, "pH3_AIT_Extension.exe");
            using (var process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\"") { WorkingDirectory = folder }))
            {
                // A run expected to finish gets two minutes, while a run expected to stay open is
                // killed after ten seconds.
                var closed = process.WaitForExit(closes ? 120000 : 10000);
                if (!closed)
                    process.Kill();
                // Passes only when the outcome matches: the program closed by itself when closes
                // is true, or was still running when it is false.
                Assert.True(closed == closes, closes ? "the program did not close by itself" : "the program closed without reporting its failure");
            }
        }

        [Fact]
        public void Fills_empty_F1_tags_by_help_id_or_file_name()
        {
            var folder = NewHelpProject();
            WriteTopic(folder, "alpha", "<meta name=\"Microsoft.Help.Id\" content=\"1001\"/>", "");
            // Id 9999 is not in the map, so the expected IDH_Beta comes from the file name
            // page_beta matching the map's second entry.
            WriteTopic(folder, "page_beta", "<meta name=\"Microsoft.Help.Id\" content=\"9999\"/>", "");
            WriteTopic(folder, "no_id", "", "");
            WriteTopic(folder, "filled", "<meta name=\"Microsoft.Help.Id\" content=\"1001\"/>", "Keep.This");
            // Puts every tag on one line, so the page is still expected to get IDH_Alpha without
            // line breaks between tags.
            File.WriteAllText(Path.Combine(folder, "html", "one_line.htm"),
                "<html><head><meta name=\"Microsoft.Help.Id\" content=\"1001\"/><meta name=\"Microsoft.Help.F1\" content=\"\"/></head></html>\r\n");

            RunIn(folder);

            Assert.Equal("IDH_Alpha", F1Of(folder, "alpha"));
            Assert.Equal("IDH_Beta", F1Of(folder, "page_beta"));
            Assert.Equal("", F1Of(folder, "no_id"));
            Assert.Equal("Keep.This", F1Of(folder, "filled"));
            Assert.Equal("IDH_Alpha", F1Of(folder, "one_line"));
        }

        [Fact]
        public void Writes_and_replaces_the_migrate_paths()
        {
            var folder = NewHelpProject();
            var migrate = Path.Combine(folder, "Help3.mshcMigrate");
            var expected = "MigrateSrc=   \"" + Path.Combine(folder, "demo.hhp") + "\"\r\nMigrateDst=   \"" + folder + "\"\r\n";

            RunIn(folder);
            Assert.Equal(expected, File.ReadAllText(migrate));

            // Writes stale paths so the second run must replace them rather than keep them.
            File.WriteAllText(migrate, "MigrateSrc=   \"C:\\old\\old.hhp\"\r\nMigrateDst=   \"C:\\old\"\r\n");
            RunIn(folder);
            Assert.Equal(expected, File.ReadAllText(migrate));

            // a failure, here a missing Help3.mshcMigrate, is reported and waits for the user
            File.Delete(migrate);
            RunIn(folder, closes: false);
        }
    }
}
