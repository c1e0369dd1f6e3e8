/*
 * Runs an archive wizard as an ordered list of pages shown one at a time, all sharing one
 * TaskSession. Initialize must run before the form loads. It builds the leading pages and, when
 * there is a single data type, that type's pages too. Otherwise the type's pages are built after
 * the select-data page stores a choice. Next and Back ask the current page to deactivate before
 * ShowPage switches pages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using System.Xml;
using Sage.Data.AOF;
using Sage.Windows.Forms;

namespace Sage.Windows.Forms.CRE
{
	/// <summary>
	/// The Archive Wizard's form: a header with the page's title and description, the current page,
	/// and the Back, Next and Cancel buttons. Every page shares one TaskSession as its working set.
	/// </summary>
	public class ArchiveWizardForm : Form
	{
		#region Private Declarations

		private System.Windows.Forms.Panel headerPnl;
		private System.Windows.Forms.Label titleLbl;
		private System.Windows.Forms.Label descriptionLbl;
		private System.Windows.Forms.Panel contentPnl;
		private System.Windows.Forms.Panel buttonPnl;
		private System.Windows.Forms.Button backBtn;
		private System.Windows.Forms.Button nextBtn;
		private System.Windows.Forms.Button cancelBtn;

		private ResourceManager _resourceManager;
		private Sage.AOF.TaskSession _workingSet;
		private ArchiveMetaData _archiveMetaData;
		// The pages in order and the header title of each.
		private List<UIElementsBase> _pages = new List<UIElementsBase>();
		private List<string> _titles = new List<string>();
		/// <summary>
		/// -1 until OnLoad shows page 0; after that it is the index into both _pages and _titles.
		/// </summary>
		private int _current = -1;
		// The pages of one data type follow the select-data page, or the first pages when there is
		// none.
		private int _typePagesStart;
		/// <summary>
		/// The type whose pages are built now; GoForwards rebuilds them only when the chosen
		/// DataType differs from it.
		/// </summary>
		private string _typePagesDataType;
		/// <summary>
		/// Both are replaced on each rebuild. ShowPage tests for the finish page, and OnFormClosing
		/// asks the move page whether data is moving.
		/// </summary>
		private MovePageUIElement _movePage;
		private FinishPageUIElement _finishPage;

		#endregion

		public ArchiveWizardForm()
		{
			InitializeComponent();
			_resourceManager = new ResourceManager("Sage.Windows.Forms.CRE.StringTable", Assembly.GetExecutingAssembly());
			nextBtn.Text = _resourceManager.GetString("NEXT");
		}

		#region Designer Code

		private void InitializeComponent()
		{
			this.headerPnl = new System.Windows.Forms.Panel();
			this.descriptionLbl = new System.Windows.Forms.Label();
			this.titleLbl = new System.Windows.Forms.Label();
			this.contentPnl = new System.Windows.Forms.Panel();
			this.buttonPnl = new System.Windows.Forms.Panel();
			this.backBtn = new System.Windows.Forms.Button();
			this.nextBtn = new System.Windows.Forms.Button();
			this.cancelBtn = new System.Windows.Forms.Button();
			this.headerPnl.SuspendLayout();
			this.buttonPnl.SuspendLayout();
			this.SuspendLayout();
			// 
			// headerPnl
			// 
			this.headerPnl.BackColor = System.Drawing.SystemColors.Window;
			this.headerPnl.Controls.Add(this.descriptionLbl);
			this.headerPnl.Controls.Add(this.titleLbl);
			this.headerPnl.Dock = System.Windows.Forms.DockStyle.Top;
			this.headerPnl.Name = "headerPnl";
			this.headerPnl.Padding = new System.Windows.Forms.Padding(12, 8, 12, 4);
			this.headerPnl.Size = new System.Drawing.Size(720, 60);
			// 
			// titleLbl
			// 
			this.titleLbl.Dock = System.Windows.Forms.DockStyle.Top;
			this.titleLbl.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont, System.Drawing.FontStyle.Bold);
			this.titleLbl.Name = "titleLbl";
			this.titleLbl.Size = new System.Drawing.Size(696, 20);
			// 
			// descriptionLbl
			// 
			this.descriptionLbl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.descriptionLbl.Name = "descriptionLbl";
			this.descriptionLbl.Padding = new System.Windows.Forms.Padding(12, 0, 0, 0);
			// 
			// contentPnl
			// 
			this.contentPnl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.contentPnl.Name = "contentPnl";
			this.contentPnl.Padding = new System.Windows.Forms.Padding(12);
			this.contentPnl.TabIndex = 0;
			// 
			// buttonPnl
			// 
			this.buttonPnl.Controls.Add(this.backBtn);
			this.buttonPnl.Controls.Add(this.nextBtn);
			this.buttonPnl.Controls.Add(this.cancelBtn);
			this.buttonPnl.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.buttonPnl.Name = "buttonPnl";
			this.buttonPnl.Size = new System.Drawing.Size(720, 40);
			this.buttonPnl.TabIndex = 1;
			// 
			// backBtn
			// 
			this.backBtn.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.backBtn.Location = new System.Drawing.Point(462, 8);
			this.backBtn.Name = "backBtn";
			this.backBtn.Size = new System.Drawing.Size(75, 23);
			this.backBtn.TabIndex = 0;
			this.backBtn.Text = "< &Back";
			this.backBtn.Click += new System.EventHandler(this.BackBtn_Click);
			// 
			// nextBtn
			// 
			this.nextBtn.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.nextBtn.Location = new System.Drawing.Point(543, 8);
			this.nextBtn.Name = "nextBtn";
			this.nextBtn.Size = new System.Drawing.Size(75, 23);
			this.nextBtn.TabIndex = 1;
			this.nextBtn.Click += new System.EventHandler(this.NextBtn_Click);
			// 
			// cancelBtn
			// 
			this.cancelBtn.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelBtn.Location = new System.Drawing.Point(633, 8);
			this.cancelBtn.Name = "cancelBtn";
			this.cancelBtn.Size = new System.Drawing.Size(75, 23);
			this.cancelBtn.TabIndex = 2;
			this.cancelBtn.Text = "Cancel";
			// 
			// ArchiveWizardForm
			// 
			this.CancelButton = this.cancelBtn;
			this.ClientSize = new System.Drawing.Size(720, 560);
			this.Controls.Add(this.contentPnl);
			this.Controls.Add(this.buttonPnl);
			this.Controls.Add(this.headerPnl);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ArchiveWizardForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.headerPnl.ResumeLayout(false);
			this.buttonPnl.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		#region Public Methods and Properties

		/// <summary>
		/// Reads the archive XML (an invalid document throws ApplicationException) and makes the pages
		/// that come before the data type's own.
		/// </summary>
		public void Initialize(XmlDocument document, Icon icon, Hashtable clientDataHashTable)
		{
			_archiveMetaData = new ArchiveMetaData(document);
			_workingSet = new Sage.AOF.TaskSession();
			_workingSet.AddValue("ArchiveMetaData", _archiveMetaData);
			_workingSet.AddValue("ClientDataHashTable", clientDataHashTable);
			if (icon != null)
			{
				Icon = icon;
			}

			AddPage(new WelcomePageUIElement(_workingSet), _resourceManager.GetString("WELCOME_TITLE"));
			ElementMetaData[] warningElements = _archiveMetaData.WarningElements();
			// A warning page is added only when there is exactly one non-null warning element.
			if (warningElements.Length == 1 && warningElements[0] != null)
			{
				AddPage(CreateElement(warningElements[0]), warningElements[0].Title);
			}
			if (_archiveMetaData.OnlyOneDataType())
			{
				_workingSet.AddValue("DataType", _archiveMetaData.SingleDataType);
				_typePagesStart = _pages.Count;
				AddDataTypePages(_archiveMetaData.SingleDataType);
			}
			else
			{
				AddPage(new SelectDataPageUIElement(_workingSet), _resourceManager.GetString("SELECT_DATA_TITLE"));
				_typePagesStart = _pages.Count;
			}
		}

		/// <summary>
		/// The host's connection, handed to the pages as "IConnectionInfo".
		/// </summary>
		public IConnectionInfo CurrentConnection
		{
			get { return (IConnectionInfo)_workingSet.GetValue("IConnectionInfo"); }
			set { _workingSet.AddValue("IConnectionInfo", value); }
		}

		#endregion

		#region Pages

		private void AddPage(UIElementsBase page, string title)
		{
			page.Dock = DockStyle.Fill;
			_pages.Add(page);
			_titles.Add(title);

			// Review pages can toggle Back and Next and relabel Next through these events.
			ReviewPageUIElement reviewPage = page as ReviewPageUIElement;
			if (reviewPage != null)
			{
				reviewPage.DisableNext += delegate { nextBtn.Enabled = false; };
				reviewPage.EnableNext += delegate { nextBtn.Enabled = true; };
				reviewPage.DisableBack += delegate { backBtn.Enabled = false; };
				reviewPage.EnableBack += delegate { backBtn.Enabled = true; };
				reviewPage.ChangeNextButtonText += delegate(object sender, ChangeTextEventArgs e) { nextBtn.Text = e.Text; };
			}
			// Such a page can advance the wizard itself, by the same path as the Next button.
			IClickNext clickNext = page as IClickNext;
			if (clickNext != null)
			{
				clickNext.ClickNext += delegate { GoForwards(); };
			}
		}

		/// <summary>
		/// Replaces the pages after the select-data page with those of the data type: its criteria and
		/// preprocessing elements, the journal page when shown, review, move and finish.
		/// </summary>
		private void AddDataTypePages(string dataType)
		{
			// Runs backwards so RemoveAt never shifts an index still to visit, and disposes each
			// removed page. Example: with _typePagesStart 3 and 8 pages, indices 7 down to 3 are
			// removed, leaving 3.
			for (int i = _pages.Count - 1; i >= _typePagesStart; i--)
			{
				_pages[i].Dispose();
				_pages.RemoveAt(i);
				_titles.RemoveAt(i);
			}
			_typePagesDataType = dataType;

			// Page order follows each ID list, with criteria pages before preprocessing pages.
			AddElements(_archiveMetaData.CriteriaElementIDs(dataType), _archiveMetaData.CriteriaElements());
			AddElements(_archiveMetaData.PreprocessingElementIDs(dataType), _archiveMetaData.PreprocessingElements());
			if (_archiveMetaData.DisplayJournalPage())
			{
				AddPage(new JournalPageUIElement(_workingSet), _resourceManager.GetString("JOURNAL_TITLE"));
			}
			AddPage(new ReviewPageUIElement(_workingSet), _resourceManager.GetString("REVIEW_TITLE"));
			_movePage = new MovePageUIElement(_workingSet);
			_movePage.DisableNavBarButtons += delegate { backBtn.Enabled = nextBtn.Enabled = cancelBtn.Enabled = false; };
			AddPage(_movePage, _resourceManager.GetString("MOVE_TITLE"));
			_finishPage = new FinishPageUIElement(_workingSet);
			AddPage(_finishPage, _resourceManager.GetString("FINISH_TITLE"));
		}

		private void AddElements(string[] ids, ElementMetaData[] elements)
		{
			// A null list adds nothing. An unmatched ID is skipped, and a repeated ID adds its
			// page twice.
			if (ids == null)
			{
				return;
			}
			foreach (string id in ids)
			{
				foreach (ElementMetaData element in elements)
				{
					if (element.ID == id)
					{
						AddPage(CreateElement(element), element.Title);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Creates the element's class (Type in Assembly) with the working set.
		/// </summary>
		private UIElementsBase CreateElement(ElementMetaData element)
		{
			// The true argument makes a missing type throw. The type needs a constructor taking
			// the working set as its one argument.
			Type type = Assembly.Load(element.Assembly).GetType(element.Type, true);
			return (UIElementsBase)Activator.CreateInstance(type, new object[] { _workingSet });
		}

		private void ShowPage(int index)
		{
			// Clears without disposing, so Back shows the same page object with its state.
			contentPnl.Controls.Clear();
			_current = index;
			UIElementsBase page = _pages[index];
			titleLbl.Text = _titles[index];

			// On the finish page Next reads FINISH and Back and Cancel are off; GoForwards then
			// closes the form with OK.
			bool finish = page == _finishPage;
			backBtn.Enabled = index > 0 && !finish;
			cancelBtn.Enabled = !finish;
			nextBtn.Enabled = true;
			nextBtn.Text = _resourceManager.GetString(finish ? "FINISH" : "NEXT");
			contentPnl.Controls.Add(page);
			// The description is read after activation, so a page may set it there.
			page.OnElementActivate();
			descriptionLbl.Text = page.Description;
		}

		private void GoForwards()
		{
			UIElementsBase page = _pages[_current];
			if (page == _finishPage)
			{
				DialogResult = DialogResult.OK;
				Close();
				return;
			}
			// A page returning false keeps the wizard on it.
			if (!page.OnElementDeactivate(ElementDeactivationDirection.Forwards))
			{
				return;
			}
			// The select-data page stored DataType while deactivating, so the type pages are
			// rebuilt before moving on; _current + 1 is then the first of them.
			if (page is SelectDataPageUIElement)
			{
				string dataType = (string)_workingSet.GetValue("DataType");
				if (dataType != _typePagesDataType)
				{
					AddDataTypePages(dataType);
				}
			}
			ShowPage(_current + 1);
		}

		#endregion

		#region Event Handlers

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			ShowPage(0);
		}

		private void NextBtn_Click(object sender, EventArgs e)
		{
			GoForwards();
		}

		private void BackBtn_Click(object sender, EventArgs e)
		{
			if (_pages[_current].OnElementDeactivate(ElementDeactivationDirection.Backwards))
			{
				ShowPage(_current - 1);
			}
		}

		/// <summary>
		/// The form does not close while the data is moving.
		/// </summary>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// Closing is refused while data is moving. Before the type pages exist, _movePage is
			// null and closing is allowed.
			if (_movePage != null && _movePage.MovingData())
			{
				e.Cancel = true;
			}
			base.OnFormClosing(e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Pages that aren't shown are not children of the form, so each is disposed here;
				// the panel is cleared first.
				contentPnl.Controls.Clear();
				foreach (UIElementsBase page in _pages)
				{
					page.Dispose();
				}
				if (_workingSet != null)
				{
					_workingSet.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion
	}
}
