/*
 * Shows the manifest embedded in an executable or DLL. The user picks a file, and its name is kept
 * in the status label. Library reads the manifest bytes, which are written to a temp file and
 * opened in the embedded browser. The status text serves as the current file, and the last write
 * time acts as a cache key, so activating the window reloads only after the file changes on disk.
 */
using System;
using System.Windows.Forms;

namespace Jallador
{
    internal partial class MainWindow : Form
    {
        private readonly WebBrowser m_browser;
        private readonly ToolStripStatusLabel m_status;
        private readonly string m_title;
        /// <summary>
        /// MinValue forces the next load; otherwise it holds the write time of the last attempted
        /// read.
        /// </summary>
        private DateTime m_lastWriteTime;

        protected override void OnActivated(EventArgs arguments)
        {
            base.OnActivated(arguments);

            // Empty status text means no file has been opened yet, so there is nothing to refresh.
            if (m_status.Text.Length > 0)
                LoadManifestInBrowser();
        }

        private void OpenEventHandler(object sender, EventArgs args)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "Application files (*.exe;*.dll)|*.exe;*.dll|All files (*.*)|*.*";
                if (DialogResult.OK != dialog.ShowDialog())
                    return;

                LoadFile(dialog.FileName);
            }
        }

        private void LoadFile(string fileName)
        {
            Text = string.Format("{0} - {1}",
                    System.IO.Path.GetFileName(fileName), m_title);

            m_status.Text = fileName;
            // Resetting the cache key makes the load below run even when the same unchanged file
            // is reopened.
            m_lastWriteTime = DateTime.MinValue;

            LoadManifestInBrowser();
        }

        /// <summary>
        /// Reads the manifest of the file named in the status text, writes it into the temp folder
        /// that Main removes at exit, and shows it in the browser. Nothing is reloaded while the
        /// file's write time is unchanged; a failure goes to DisplayException.
        /// </summary>
        private unsafe void LoadManifestInBrowser()
        {
            string fileName = m_status.Text;
            try
            {
                DateTime writeTime = System.IO.File.GetLastWriteTime(fileName);
                if (writeTime == m_lastWriteTime)
                    return;
                // The key is stored before reading, so a failed read is not retried on activation
                // until the write time changes or the file is opened again.
                m_lastWriteTime = writeTime;

                byte[] manifest;
                // The bytes are copied out while the library is still open, because the locked
                // pointer refers into the module that Dispose frees.
                using (Library library = new Library(fileName))
                {
                    HRSRC__* resource = library.FindManifestResource();
                    void* data = Module1.LockResource(library.LoadResource(resource));
                    manifest = new byte[library.SizeofResource(resource)];
                    System.Runtime.InteropServices.Marshal.Copy(new IntPtr(data), manifest, 0, manifest.Length);
                }

                string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Jallador.ManifestView");
                System.IO.Directory.CreateDirectory(folder);
                // A file named app.exe gives app.exe.manifest.xml; files with the same name from
                // different folders share one temp file.
                string manifestFile = System.IO.Path.Combine(folder, System.IO.Path.GetFileName(fileName) + ".manifest.xml");
                System.IO.File.WriteAllBytes(manifestFile, manifest);
                m_browser.Navigate(manifestFile);
            }
            catch (Exception ex)
            {
                DisplayException(ex);
            }
        }

        private void DisplayException(Exception ex)
        {
            // Replaces the browser content with one small-font paragraph holding the exception
            // message.
            m_browser.DocumentText = string.Format(
                    "<p style='font-family:verdana;font-size:8pt'>Error: {0}</p>", ex.Message);
        }

        public void ReleaseResources()
        {
        }

        protected override void Dispose(bool disposing)
        {
            // The nested finally blocks make each later step run even if an earlier one throws:
            // ReleaseResources, then the form, then the status label, then the browser.
            if (disposing)
            {
                try
                {
                    ReleaseResources();
                }
                finally
                {
                    try
                    {
                        base.Dispose(true);
                    }
                    finally
                    {
                        try
                        {
                            ((IDisposable)m_status).Dispose();
                        }
                        finally
                        {
                            ((IDisposable)m_browser).Dispose();
                        }
                    }
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
