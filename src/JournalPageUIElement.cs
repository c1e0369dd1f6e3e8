using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Resources;
using System.Security.AccessControl;
using System.Windows.Forms;
using Sage.Business.CRE;
using Sage.Diagnostics;
using Sage.Windows.Forms;

namespace Sage.Windows.Forms.CRE {

	/// <summary>
	/// Wizard page that chooses where the journal goes: a .pdf or .txt file, or a printer. On
	/// moving forward it writes the choice into the IJournal held in the working set.
	/// </summary>
	public class JournalPageUIElement : UIElementsBase {
		#region Private Declarations

		private System.Windows.Forms.RadioButton SaveToFileRBtn;
		private System.Windows.Forms.Panel saveToFilePnl;
		private System.Windows.Forms.TextBox fileTxt;
		private System.Windows.Forms.Button browseBtn;
		private System.Windows.Forms.Panel SaveToFileSpacerPnl;
		private System.Windows.Forms.RadioButton printRBtn;
		private System.Windows.Forms.Panel printPnl;
		private System.Windows.Forms.Button selectPrinterBtn;
		private System.Windows.Forms.Panel filePnl;
		private SaveFileDialog saveFileDialog;
		private PrintDialog printDialog;
		private PrintDocument printDocument;
		private System.ComponentModel.Container components = null;
		private ResourceManager _resourceManager;

		#endregion
			
		public JournalPageUIElement(object workingSet) : base(workingSet) {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			//
			_resourceManager = new ResourceManager("Sage.Windows.Forms.CRE.StringTable",
				System.Reflection.Assembly.GetExecutingAssembly());

			Description = _resourceManager.GetString("JOURNAL_SUBTITLE");
		}

		// DESIGNER STUFF

		#region Component Designer generated code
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

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.SaveToFileRBtn = new System.Windows.Forms.RadioButton();
			this.saveToFilePnl = new System.Windows.Forms.Panel();
			this.filePnl = new System.Windows.Forms.Panel();
			this.fileTxt = new System.Windows.Forms.TextBox();
			this.SaveToFileSpacerPnl = new System.Windows.Forms.Panel();
			this.browseBtn = new System.Windows.Forms.Button();
			this.printRBtn = new System.Windows.Forms.RadioButton();
			this.printPnl = new System.Windows.Forms.Panel();
			this.selectPrinterBtn = new System.Windows.Forms.Button();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.printDialog = new System.Windows.Forms.PrintDialog();
			this.printDocument = new System.Drawing.Printing.PrintDocument();
			this.saveToFilePnl.SuspendLayout();
			this.filePnl.SuspendLayout();
			this.printPnl.SuspendLayout();
			this.SuspendLayout();
			// 
			// SaveToFileRBtn
			// 
			this.SaveToFileRBtn.Checked = true;
			this.SaveToFileRBtn.Dock = System.Windows.Forms.DockStyle.Top;
			this.SaveToFileRBtn.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.SaveToFileRBtn.Location = new System.Drawing.Point(0, 0);
			this.SaveToFileRBtn.Name = "SaveToFileRBtn";
			this.SaveToFileRBtn.Size = new System.Drawing.Size(376, 24);
			this.SaveToFileRBtn.TabIndex = 0;
			this.SaveToFileRBtn.TabStop = true;
			this.SaveToFileRBtn.Text = "Save to file (*.pdf or *.txt only)";
			this.SaveToFileRBtn.CheckedChanged += new System.EventHandler(this.SaveToFile_CheckedChanged);
			// 
			// saveToFilePnl
			// 
			this.saveToFilePnl.Controls.Add(this.filePnl);
			this.saveToFilePnl.Controls.Add(this.SaveToFileSpacerPnl);
			this.saveToFilePnl.Controls.Add(this.browseBtn);
			this.saveToFilePnl.Dock = System.Windows.Forms.DockStyle.Top;
			this.saveToFilePnl.Location = new System.Drawing.Point(0, 24);
			this.saveToFilePnl.Name = "saveToFilePnl";
			this.saveToFilePnl.Padding = new System.Windows.Forms.Padding(16, 0, 0, 0);
			this.saveToFilePnl.Size = new System.Drawing.Size(376, 23);
			this.saveToFilePnl.TabIndex = 1;
			// 
			// filePnl
			// 
			this.filePnl.Controls.Add(this.fileTxt);
			this.filePnl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.filePnl.Location = new System.Drawing.Point(16, 0);
			this.filePnl.Name = "filePnl";
			this.filePnl.Padding = new System.Windows.Forms.Padding(0, 2, 0, 0);
			this.filePnl.Size = new System.Drawing.Size(282, 23);
			this.filePnl.TabIndex = 3;
			// 
			// fileTxt
			// 
			this.fileTxt.Dock = System.Windows.Forms.DockStyle.Fill;
			this.fileTxt.Location = new System.Drawing.Point(0, 2);
			this.fileTxt.Name = "fileTxt";
			this.fileTxt.Size = new System.Drawing.Size(282, 20);
			this.fileTxt.TabIndex = 4;
			this.fileTxt.Validating += new System.ComponentModel.CancelEventHandler(this.fileTxt_Validating);
			// 
			// SaveToFileSpacerPnl
			// 
			this.SaveToFileSpacerPnl.Dock = System.Windows.Forms.DockStyle.Right;
			this.SaveToFileSpacerPnl.Location = new System.Drawing.Point(298, 0);
			this.SaveToFileSpacerPnl.Name = "SaveToFileSpacerPnl";
			this.SaveToFileSpacerPnl.Size = new System.Drawing.Size(3, 23);
			this.SaveToFileSpacerPnl.TabIndex = 5;
			// 
			// browseBtn
			// 
			this.browseBtn.Dock = System.Windows.Forms.DockStyle.Right;
			this.browseBtn.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.browseBtn.Location = new System.Drawing.Point(301, 0);
			this.browseBtn.Name = "browseBtn";
			this.browseBtn.Size = new System.Drawing.Size(75, 23);
			this.browseBtn.TabIndex = 6;
			this.browseBtn.Text = "B&rowse...";
			this.browseBtn.Click += new System.EventHandler(this.BrowseBtn_Click);
			// 
			// printRBtn
			// 
			this.printRBtn.Dock = System.Windows.Forms.DockStyle.Top;
			this.printRBtn.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.printRBtn.Location = new System.Drawing.Point(0, 47);
			this.printRBtn.Name = "printRBtn";
			this.printRBtn.Size = new System.Drawing.Size(376, 24);
			this.printRBtn.TabIndex = 7;
			this.printRBtn.Text = "Print";
			this.printRBtn.CheckedChanged += new System.EventHandler(this.Print_CheckedChanged);
			// 
			// printPnl
			// 
			this.printPnl.Controls.Add(this.selectPrinterBtn);
			this.printPnl.Dock = System.Windows.Forms.DockStyle.Top;
			this.printPnl.Enabled = false;
			this.printPnl.Location = new System.Drawing.Point(0, 71);
			this.printPnl.Name = "printPnl";
			this.printPnl.Padding = new System.Windows.Forms.Padding(16, 0, 0, 0);
			this.printPnl.Size = new System.Drawing.Size(376, 23);
			this.printPnl.TabIndex = 8;
			// 
			// selectPrinterBtn
			// 
			this.selectPrinterBtn.Dock = System.Windows.Forms.DockStyle.Left;
			this.selectPrinterBtn.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.selectPrinterBtn.Location = new System.Drawing.Point(16, 0);
			this.selectPrinterBtn.Name = "selectPrinterBtn";
			this.selectPrinterBtn.Size = new System.Drawing.Size(96, 23);
			this.selectPrinterBtn.TabIndex = 9;
			this.selectPrinterBtn.Text = "&Select Printer...";
			this.selectPrinterBtn.Click += new System.EventHandler(this.SelectPrinterBtn_Click);
			// 
			// saveFileDialog
			// 
			this.saveFileDialog.DefaultExt = "pdf";
			this.saveFileDialog.Filter = "Plain Text (*.txt)|*.txt|Adobe Portable Document Format (*.pdf)|*.pdf";
			this.saveFileDialog.FilterIndex = 2;
			this.saveFileDialog.OverwritePrompt = false;
			// 
			// printDialog
			// 
			this.printDialog.AllowPrintToFile = false;
			this.printDialog.Document = this.printDocument;
			// 
			// JournalPageUIElement
			// 
			this.Controls.Add(this.printPnl);
			this.Controls.Add(this.printRBtn);
			this.Controls.Add(this.saveToFilePnl);
			this.Controls.Add(this.SaveToFileRBtn);
			this.Name = "JournalPageUIElement";
			this.Size = new System.Drawing.Size(376, 240);
			this.saveToFilePnl.ResumeLayout(false);
			this.filePnl.ResumeLayout(false);
			this.filePnl.PerformLayout();
			this.printPnl.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		/// <summary>
		/// This method Performs the UI Element's required operations when it
		/// first becomes active.
		/// </summary>
		/// <returns>success of the operation</returns>
		public override bool OnElementActivate() {
			// get the IJournal object from working set
			IJournal journal = (IJournal)WorkingSetReference().GetValue("IJournal");
			fileTxt.Text = journal.FilePath;
			return base.OnElementActivate();
		}

		/// <summary>
		/// This method Performs the UI Element's rquired operations when it
		/// looses it's active state
		/// </summary>
		/// <param name="eDirection">direction that the control should travel in</param>
		public override bool OnElementDeactivate(ElementDeactivationDirection eDirection) {
			// validate fields here before leaving
			if (eDirection == ElementDeactivationDirection.Forwards) {
				// Only a forward move is validated; a backward move leaves without checks and
				// without touching IJournal.
				if (ValidateElement()) {
					// set file/print options in IJournal object here
					IJournal journal = (IJournal)WorkingSetReference().GetValue("IJournal");
					if (printRBtn.Checked) {
						// set printer settings for printing to printer
						journal.Settings = printDialog.PrinterSettings;
					}
					else if (SaveToFileRBtn.Checked) {
						// set path to FilePath 
						journal.FilePath = fileTxt.Text;
						// Clearing Settings tells the journal to write to FilePath instead of a
						// printer.
						journal.Settings = null;
					}
					// Set all other processes by calling base.OnElementDeactivate(eDirection);
					return base.OnElementDeactivate(eDirection);
				}
				else
					return false;
			}
			// Backward moves skip validation so the user can always go back, even with a bad path.
			return base.OnElementDeactivate(eDirection);
		}

		private void SaveToFile_CheckedChanged(object sender, EventArgs e) {
			saveToFilePnl.Enabled = SaveToFileRBtn.Checked;
		}

		private void Print_CheckedChanged(object sender, EventArgs e) {
			printPnl.Enabled = printRBtn.Checked;
		}

		private void BrowseBtn_Click(object sender, EventArgs e) {
			// A cancelled dialog leaves the text box as it was.
			if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
				fileTxt.Text = saveFileDialog.FileName;
		}

		private void SelectPrinterBtn_Click(object sender, EventArgs e) {
			printDialog.ShowDialog(this);
		}

		/// <summary>
		/// Validates child visible controls to make sure they contain proper values.
		/// </summary>
		/// <returns>true if validation succeeds, false if not</returns>
		private bool ValidateElement() {
			if (SaveToFileRBtn.Checked)
				return ValidateFileName();

			return true;
		}

		/// <summary>
		/// Checks run in order: empty text, directory, extension, access, then overwrite. Each
		/// failure shows one message and returns false. Later steps rely on the directory already
		/// existing.
		/// </summary>
		private bool ValidateFileName() {
			// bad if the fileTxt is empty
			string message = String.Empty;
			if (fileTxt.Text == String.Empty) {
				message = _resourceManager.GetString("NO_FILE_NAME");
				DisplayError(message);
				return false;
			}
			else {
				// check for a valid directory first INVALID_DIRECTORY
				if (ValidateDirectory()) {
					// only .pdf and .txt files are allowed
					string extension = Path.GetExtension(fileTxt.Text);
					// The comparison ignores case, so "Report.Pdf" passes. A name with no
					// extension gives an empty string here and is rejected.
					if (extension.ToUpper() != ".PDF" && extension.ToUpper() != ".TXT") {
						message = String.Format(_resourceManager.GetString("INVALID_FILE_TYPE"), extension);
						DisplayError(message);
						return false;
					}
					else {
						FileInfo info = new FileInfo(fileTxt.Text);
						// Existence is read before the access probe, because the probe below
						// creates the file when it is missing.
						bool exists = info.Exists;

						// check perms - ACCESS_DENIED
						try {
							// An existing file is opened with FileShare.None, so a file held open
							// elsewhere raises IOException and is reported as in use.
							if (exists) {
								// file already exists, so check access with File.Open
								info.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
							} else
								// file does not exist so create it to see make sure we have carete access
								File.Open(fileTxt.Text, FileMode.Create).Close();
						} 
						catch(IOException) {
							message = String.Format(_resourceManager.GetString("FILE_IN_USE"), fileTxt.Text);
							DisplayError(message);
							return false;
						}
						catch (Exception e) {
							message = String.Format(_resourceManager.GetString("FILE_INACCESSIBLE"), fileTxt.Text);
							DisplayError(message);
							InfoTrace.WriteLine(this, e.Message);
							return false;
						}

						// FILE_EXISTS
						if (exists) {
							// The overwrite question comes only after the access check, so the
							// user is never asked about a file that could not be written anyway.
							DialogResult result = MessageBox.Show(this,
								String.Format(_resourceManager.GetString("FILE_EXISTS"), fileTxt.Text),
								_resourceManager.GetString("JOURNAL_WARNING"),
								MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
							if (result == DialogResult.No)
								return false;
						}
						else {
							// This branch runs only when the file was missing before the probe.
							// Any file now present is the empty one the probe just created, and it
							// is removed.
							FileInfo fileInfo = new FileInfo(fileTxt.Text);
							// delete the file
							if (fileInfo.Exists) {
								try {
									File.Delete(fileTxt.Text);
								} 
								catch (Exception e) {
									message = String.Format(_resourceManager.GetString("FILE_INACCESSIBLE"), fileTxt.Text);
									DisplayError(message);
									InfoTrace.WriteLine(this, e.Message);
									return false;
								}
							}
						}
					}
				}
				else
					return false;
			}
			return true;
		}

		private bool ValidateDirectory() {
			// get the Directory portion of the filename - if empty, relative, complex relative or UNC
			string directory = String.Empty;
			string message;

			// The DirectoryInfo constructor throws on malformed paths, such as illegal characters,
			// before any string handling below.
			try {
				DirectoryInfo directoryInfo = new DirectoryInfo(fileTxt.Text);
			}
			catch(Exception e) {
				message = String.Format(_resourceManager.GetString("INVALID_DIRECTORY"), fileTxt.Text);
				DisplayError(message);
				InfoTrace.WriteLine(this, e.Message);
				return false;
			}

			// Path.GetDirectoryName returns empty for a bare name like "report.pdf" and null for a
			// root such as "C:\" or "/"; both are rejected.
			directory = Path.GetDirectoryName(fileTxt.Text);

			// bad if empty - no drive designation
			bool avail = !String.IsNullOrEmpty(directory);
			if (avail) 
				avail = PathHasDrive(directory) || IsPathUNC(directory);
			if (!avail) {
				// Invalid directory message
				string str = String.Format(_resourceManager.GetString("INVALID_DIRECTORY"), fileTxt.Text);
				DisplayError(str);
				return false;
				}

			// "C:report.pdf" has a drive but its root is "C:" with no separator. It is relative to
			// that drive's current folder, so it is rejected.
			if (PathHasDrive(directory)) {
				// directory is C:\MyDir/MyFile.pdf or C:/MyDir/MyFile.pdf
				string root = Path.GetPathRoot(fileTxt.Text);
				if (!(root.EndsWith(Path.DirectorySeparatorChar.ToString()) ||
					root.EndsWith(Path.AltDirectorySeparatorChar.ToString()))) {
					// DirectoryName does not MyDriveLetter:\MyDir  or  MyDriveLetter:/MyDir
					// For example, the user enters C:MyDir to enter a directory called "MyDir"
					// because the DirectoryName is "C:MyDir" which refers to the relative path "MyDir"
					// on the C drive! for our purposes we need to ignore this type of
					// relative address for now, so we must flip a flag here and bail
					string m = String.Format(_resourceManager.GetString("INVALID_DIRECTORY"), fileTxt.Text);
					DisplayError(m);
					return false;
				}
			}

			// validate the path. Wrap it in a try catch - if you can't get the access control
			// then we have to assume we don't have the proper permissions
			DirectoryInfo dataInfo = new DirectoryInfo(directory);
			// GetAccessControl serves only as a probe. Any failure other than
			// DirectoryNotFoundException or PlatformNotSupportedException is taken to mean no
			// permission.
			try {
				DirectorySecurity directorySecurity = dataInfo.GetAccessControl();
			}
			catch (Exception e) {
				// a missing directory is handled below, and where the platform has no access control
				// the file probe checks access; any other error means no access
				if (e as DirectoryNotFoundException == null && e as PlatformNotSupportedException == null) {
					string m = String.Format(_resourceManager.GetString("DIRECTORY_ACCESS_ERROR"), directory);
					DisplayError(m);
					InfoTrace.WriteLine(this, e.Message);
					return false;
				}
			}

			if (!dataInfo.Exists) {
				string m = String.Format(_resourceManager.GetString("DIRECTORY_DOES_NOT_EXIST"), directory);
				DialogResult result = MessageBox.Show(this, m,
					_resourceManager.GetString("JOURNAL_WARNING"),
					MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
				// A missing folder is created only if the user agrees; answering No stops the page
				// from advancing.
				if (result == DialogResult.Yes) {
					// create folder
					try {
						dataInfo.Create();
					}
					catch (Exception e) {
						string cause = String.Format(_resourceManager.GetString("DIRECTORY_ACCESS_ERROR"), directory);
						string m2 = String.Format(_resourceManager.GetString("DIRECTORY_CREATION_ERROR"), cause);
						DisplayError(m2);
						InfoTrace.WriteLine(this, e.Message);
						return false;
					}
				}
				else
					return false;
			}
			return true;
		}

		private bool PathHasDrive(string path) {
			// check for drive
			if (path.IndexOf(Path.VolumeSeparatorChar.ToString()) == -1) {
				// no valid drive in path, return false
				return false;
			}
			return true;
		}

		private bool IsPathUNC(string path) {
			// check for UNC
			if (path.StartsWith(string.Format("{0}{0}", Path.DirectorySeparatorChar.ToString()))) {
				// we have a UNC so set it valid and if it's not just return
				return true;
			}
			return false;
		}

		private void DisplayError(string message) {
			//Pop up error messagebox
			MessageBox.Show(this, message, _resourceManager.GetString("JOURNAL_ERROR"),
				MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		private void fileTxt_Validating(object sender, CancelEventArgs e) {
			// add .pdf to the end
			try {
				// The default extension is added as the user leaves the box, so "report" becomes
				// "report.pdf" before page validation sees it.
				if (fileTxt.Text != String.Empty && Path.HasExtension(fileTxt.Text) == false)
					fileTxt.Text += ".pdf";
			}
			catch (Exception) {}
		}
	}
}
