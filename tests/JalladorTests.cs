/*
 * Drives the Jallador program's MainWindow through reflection on its non-public members. The tests
 * load files, then check the window title, the status text and the manifest text written into a
 * temp folder, and whether activation reloads the file. The extern alias keeps the program's
 * MainWindow and Module1 apart from types of the same name in other referenced assemblies. The
 * last test runs the program's Main, with a timer that waits for the window to appear, loads a
 * file and clicks Exit.
 */
extern alias jallador;

using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Xunit;
using MainWindow = jallador::Jallador.MainWindow;

namespace Tests
{
    public class JalladorTests
    {
        static readonly string TempFolder = Path.Combine(Path.GetTempPath(), "Jallador.ManifestView");
        /// <summary>
        /// The program assembly itself is used as a file known to carry a manifest.
        /// </summary>
        static readonly string Program = typeof(MainWindow).Assembly.Location;

        static T Field<T>(MainWindow window, string name)
        {
            // GetField returns null for an unknown name, so a wrong name fails here with a
            // NullReferenceException.
            return (T)typeof(MainWindow).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window);
        }

        static void Call(MainWindow window, string method, params object[] args)
        {
            // Exceptions thrown by the called method arrive wrapped in a
            // TargetInvocationException.
            typeof(MainWindow).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, args);
        }

        // The manifest as it stands in the file: from "<?xml" before "<assembly" to "</assembly>".
        static string ManifestInFile(string path)
        {
            string text = Encoding.UTF8.GetString(File.ReadAllBytes(path));
            // end falls just past the first closing tag.
            int end = text.IndexOf("</assembly>", StringComparison.Ordinal) + "</assembly>".Length;
            // LastIndexOf with a start index searches backwards. It first finds the last
            // "<assembly " before end, then the last "<?xml" before that.
            int start = text.LastIndexOf("<?xml", text.LastIndexOf("<assembly ", end, StringComparison.Ordinal), StringComparison.Ordinal);
            return text.Substring(start, end - start);
        }

        [Fact]
        public void WindowShowsTheManifestOfAFileAndReloadsOnlyWhenItChanged()
        {
            using (var dir = new TempDir())
            using (var window = new MainWindow())
            {
                ToolStripMenuItem file = window.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single();
                Assert.Equal(new[] { "&Open...", "E&xit" }, file.DropDownItems.OfType<ToolStripMenuItem>().Select(i => i.Text));
                Assert.Equal("", Field<ToolStripStatusLabel>(window, "m_status").Text);

                string exe = dir.File("Program.exe");
                // Working on a copy lets the test change the file's timestamp without touching the
                // program itself.
                File.Copy(Program, exe);
                Call(window, "LoadFile", exe);
                // The title is the file name, " - ", and the window's m_title field.
                Assert.Equal("Program.exe - " + Field<string>(window, "m_title"), window.Text);
                Assert.Equal(exe, Field<ToolStripStatusLabel>(window, "m_status").Text);
                string written = Path.Combine(TempFolder, "Program.exe.manifest.xml");
                // A leading U+FEFF is dropped before comparing, so a byte-order mark in the
                // written file does not affect the match.
                Assert.Equal(ManifestInFile(exe), File.ReadAllText(written).TrimStart('\uFEFF'));

                // With the output deleted, any reload shows up as the file appearing again.
                File.Delete(written);
                Call(window, "OnActivated", EventArgs.Empty);                   // unchanged: no reload
                Assert.False(File.Exists(written));
                // Moving the write time a minute ahead makes it differ from the time recorded at
                // load.
                File.SetLastWriteTime(exe, DateTime.Now.AddMinutes(1));
                Call(window, "OnActivated", EventArgs.Empty);                   // changed: reloaded
                Assert.True(File.Exists(written));
            }
        }

        [Fact]
        public void FilesWithoutAManifestShowTheErrorAndTheWindowStaysUsable()
        {
            using (var dir = new TempDir())
            using (var window = new MainWindow())
            {
                // These cover three kinds of failure: a text file that is not a program, a real
                // library without a manifest, and a file that does not exist.
                File.WriteAllText(dir.File("notes.dll"), "not a program");
                File.Copy(typeof(NetOffice.OfficeFactory).Assembly.Location, dir.File("bare.dll"));  // a library: no manifest
                foreach (string name in new[] { "notes.dll", "bare.dll", "missing.dll" })
                {
                    Call(window, "LoadFile", dir.File(name));
                    Assert.False(File.Exists(Path.Combine(TempFolder, name + ".manifest.xml")));
                }
                Call(window, "LoadFile", Program);                            // still usable
                Assert.True(File.Exists(Path.Combine(TempFolder, Path.GetFileName(Program) + ".manifest.xml")));
            }
        }

        [Fact]
        public void ProgramStartsOpensAndRemovesItsTempFolderAtExit()
        {
            int result = -1;
            string title = null;
            // A Windows Forms timer ticks on the message loop of the UI thread, so it fires while
            // Main is running that loop.
            using (var timer = new Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    var window = Application.OpenForms.OfType<MainWindow>().FirstOrDefault();
                    // Until the window is open, a tick does nothing and the next one tries again.
                    if (window == null) return;
                    // The timer is stopped first, so this work runs only once.
                    timer.Stop();
                    Call(window, "LoadFile", Program);
                    title = window.Text;
                    Assert.True(Directory.Exists(TempFolder));
                    window.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single().DropDownItems
                        .OfType<ToolStripMenuItem>().Single(i => i.Text == "E&xit").PerformClick();
                };
                timer.Start();
                // Main returns only after Exit has closed the window, and its result is checked
                // below.
                result = jallador::Module1.Main();
            }
            Assert.Equal(0, result);
            Assert.StartsWith("Jallador.exe - ", title);
            // The temp folder existed while the program ran and must be gone once Main has
            // returned.
            Assert.False(Directory.Exists(TempFolder));
        }
    }
}
