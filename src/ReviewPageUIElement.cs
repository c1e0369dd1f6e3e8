 /*
  * Shows a wizard review step that counts the records matching the chosen criteria, then lets the
  * user confirm before the operation starts. On activation a wait animation replaces the review
  * panel, Next and Back are disabled, and a CountThread is built with this page. A 250 ms timer
  * polls that thread, and once it stops running InitializeReviewPage fills the panel on the UI
  * thread. The panel is filled from fields that the public GetCountAndGridData writes: the count,
  * the grid data view, the header and the column map. Every step reads its data through the
  * working set's "IReviewPage" entry. Leaving forwards needs the confirmation answer and
  * IReviewPage.Validate to pass.
  */
 using System;
 using System.Collections.Specialized;
 using System.ComponentModel;
 using System.Data;
 using System.Drawing;
 using System.Resources;
 using System.Text;
 using System.Threading;
 using System.Timers;
 using System.Windows.Forms;
 using Sage.Windows.Forms.AOF;
 using Sage.Windows.Forms.CompositeControls;
 using Sage.Diagnostics;
 using Sage.Windows.Forms.Controls;
 using Sage.Business.CRE;
 using Syncfusion.Windows.Forms.Grid;

namespace Sage.Windows.Forms.CRE
{   
	/// <summary>
	/// Review page Work With Element
	/// </summary>
	public  class ReviewPageUIElement : UIElementsBase
	{
		#region Public Controls
		/// <summary>
		/// Occur when the next button needs to be disabled
		/// </summary>
		public event EventHandler DisableNext;

		/// <summary>
		/// Occur when the next button needs to be enabled
		/// </summary>
		public event EventHandler EnableNext;
	
		/// <summary>
		/// Occur when the back button needs to be disabled
		/// </summary>
		public event EventHandler DisableBack;

		/// <summary>
		/// Occur when the back button needs to be enabled
		/// </summary>
		public event EventHandler EnableBack;

		/// <summary>
		/// Occur when the next/start button text needs to be changed
		/// </summary>
		public event ChangeTextEventHandler ChangeNextButtonText;
		#endregion

		#region Private Controls
		private System.Windows.Forms.Label warningLbl;
		private System.Windows.Forms.Label entitiesLbl;
		private System.Windows.Forms.Panel warningPnl;
		private System.Windows.Forms.PictureBox entitiesPictureBox;
		private System.Windows.Forms.PictureBox warningPictureBox;
		private System.Windows.Forms.Panel criteriaSummaryPnl;
		private System.Windows.Forms.Panel instructionsPnl;
		private System.Windows.Forms.Label instructionsLbl;
		private System.Windows.Forms.Panel entitiesPnl;
		private System.Windows.Forms.Panel spacerPnl;
		private System.Resources.ResourceManager _resourceManager;
		private System.Windows.Forms.Panel waitProgressPnl;
		private Sage.Windows.Forms.Controls.WaitProgressControl waitProgressControl;
		/// <summary>
		/// Match count from IReviewPage.NumberOfEntities, reset to 0 when counting fails. It picks
		/// singular or plural wording, the zero-match layout and the recommended-max warning.
		/// </summary>
		private int _numberOfEntities;
		/// <summary>
		/// Count worker for the current visit; OnElementActivate replaces it on each activation.
		/// </summary>
		private CountThread _thread;
		private System.Windows.Forms.Panel reviewPagePnl;
		private System.Windows.Forms.Panel journalInfoPnl;
		private System.Windows.Forms.Label journalInfoLbl;
		private System.Windows.Forms.Panel confirmationOptionPnl;
		private System.Windows.Forms.Label confirmationOptionLbl;
		private System.Windows.Forms.RadioButton confirmationOptionRadioBtnYes;
		private System.Windows.Forms.RadioButton confirmationOptionRadioBtnNo;
		private System.Windows.Forms.Panel CriteriaSummaryTxtPnl;
		private System.Windows.Forms.TextBox criteriaSummaryTxt;
		/// <summary>
		/// Polling timer for the count worker, created per activation and disposed once the worker
		/// stops or the control is disposed.
		/// </summary>
		private System.Timers.Timer _timer;
		/// <summary>
		/// Session that the selection grid component is activated on and that the export link sends
		/// through. It is rebuilt each time the grid is shown.
		/// </summary>
		private Sage.AOF.TaskSession _taskSessionForGridExports;
		/// <summary>
		/// Grid rows for the current criteria; null means the grid stays hidden and the text
		/// summary fills the panel.
		/// </summary>
		private System.Data.DataView _criteriaSummaryDataView;
		private System.Windows.Forms.Panel CriteriaSummaryGridPnl;
		private System.Windows.Forms.Panel CriteriaSummaryGridSpacerPnl;
		private System.Windows.Forms.Panel CriteriaSummaryGridDataPnl;
		private System.Windows.Forms.Panel CriteriaSummaryGridHdrPnl;
		private Syncfusion.Windows.Forms.Grid.GridDataBoundGrid CriteriaSummaryDataBoundGrid;
		private System.Windows.Forms.Label CriteriaSummaryGridHdrLbl;
		private System.Windows.Forms.LinkLabel CriteriaSummaryGridHdrExportExcelLink;
		/// <summary>
		/// Column map: each key is a bound column's mapping name and its first value is the header
		/// text.
		/// </summary>
		private NameValueCollection _reviewPageGridColumns;
		/// <summary>
		/// Header text captured during counting; applied to the grid label only when not null.
		/// </summary>
		private string _gridHeader;
		private Sage.Windows.Forms.CompositeControls.SelectionGridComponent _selectionGridComponent;
		private Sage.Windows.Forms.AOF.GridExportToExcelAgent _gridExportToExcelAgent;
		#endregion

		#region Constructors
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="workingSet">this element will use a task session for its working
		/// set. This element expects the following working set inputs in addition to
		/// its task inputs:
		/// IReviewPage
		/// </param>
		public ReviewPageUIElement(object workingSet) : base(workingSet)
		{
			InitializeComponent();

			// No is the default, so where the confirmation option is shown, leaving forwards is
			// refused until the user picks Yes.
			confirmationOptionRadioBtnNo.Checked = true;
			// The string table supplies all runtime texts and format patterns, replacing the
			// placeholder texts the designer sets.
			_resourceManager = new ResourceManager("Sage.Windows.Forms.CRE.StringTable", System.Reflection.Assembly.GetExecutingAssembly());
			Description = _resourceManager.GetString("REVIEW_SUBTITLE");
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing"><b>true</b> if disposing, <b>false</b> otherwise.</param>
		protected override void Dispose(bool disposing)
		{
			// Managed parts are released only on an explicit dispose, not from the finalizer path.
			if (disposing)
			{
				if (_timer != null)
				{
					_timer.Dispose();
					_timer = null;
				}
				if (_thread != null)
				{
					// The worker is disposed but the field keeps its reference.
					_thread.Dispose();
				}
				// Also releases the grid component and its export session, if a grid was ever
				// shown.
				DisposeSelectionGridComponent();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReviewPageUIElement));
      this.entitiesLbl = new System.Windows.Forms.Label();
      this.warningLbl = new System.Windows.Forms.Label();
      this.warningPnl = new System.Windows.Forms.Panel();
      this.warningPictureBox = new System.Windows.Forms.PictureBox();
      this.entitiesPnl = new System.Windows.Forms.Panel();
      this.entitiesPictureBox = new System.Windows.Forms.PictureBox();
      this.criteriaSummaryPnl = new System.Windows.Forms.Panel();
      this.CriteriaSummaryGridPnl = new System.Windows.Forms.Panel();
      this.CriteriaSummaryGridDataPnl = new System.Windows.Forms.Panel();
      this.CriteriaSummaryDataBoundGrid = new Syncfusion.Windows.Forms.Grid.GridDataBoundGrid();
      this.CriteriaSummaryGridHdrPnl = new System.Windows.Forms.Panel();
      this.CriteriaSummaryGridHdrExportExcelLink = new System.Windows.Forms.LinkLabel();
      this.CriteriaSummaryGridHdrLbl = new System.Windows.Forms.Label();
      this.CriteriaSummaryGridSpacerPnl = new System.Windows.Forms.Panel();
      this.CriteriaSummaryTxtPnl = new System.Windows.Forms.Panel();
      this.criteriaSummaryTxt = new System.Windows.Forms.TextBox();
      this.instructionsPnl = new System.Windows.Forms.Panel();
      this.instructionsLbl = new System.Windows.Forms.Label();
      this.spacerPnl = new System.Windows.Forms.Panel();
      this.waitProgressPnl = new System.Windows.Forms.Panel();
      this.waitProgressControl = new Sage.Windows.Forms.Controls.WaitProgressControl();
      this.reviewPagePnl = new System.Windows.Forms.Panel();
      this.journalInfoPnl = new System.Windows.Forms.Panel();
      this.journalInfoLbl = new System.Windows.Forms.Label();
      this.confirmationOptionPnl = new System.Windows.Forms.Panel();
      this.confirmationOptionRadioBtnYes = new System.Windows.Forms.RadioButton();
      this.confirmationOptionRadioBtnNo = new System.Windows.Forms.RadioButton();
      this.confirmationOptionLbl = new System.Windows.Forms.Label();
      this.warningPnl.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.warningPictureBox)).BeginInit();
      this.entitiesPnl.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.entitiesPictureBox)).BeginInit();
      this.criteriaSummaryPnl.SuspendLayout();
      this.CriteriaSummaryGridPnl.SuspendLayout();
      this.CriteriaSummaryGridDataPnl.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.CriteriaSummaryDataBoundGrid)).BeginInit();
      this.CriteriaSummaryGridHdrPnl.SuspendLayout();
      this.CriteriaSummaryTxtPnl.SuspendLayout();
      this.instructionsPnl.SuspendLayout();
      this.waitProgressPnl.SuspendLayout();
      this.reviewPagePnl.SuspendLayout();
      this.journalInfoPnl.SuspendLayout();
      this.confirmationOptionPnl.SuspendLayout();
      this.SuspendLayout();
      // 
      // entitiesLbl
      // 
      this.entitiesLbl.Dock = System.Windows.Forms.DockStyle.Fill;
      this.entitiesLbl.Location = new System.Drawing.Point(36, 0);
      this.entitiesLbl.Name = "entitiesLbl";
      this.entitiesLbl.Size = new System.Drawing.Size(660, 46);
      this.entitiesLbl.TabIndex = 0;
      this.entitiesLbl.Text = "{0} {1}  meet the criteria and will be moved.";
      this.entitiesLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // warningLbl
      // 
      this.warningLbl.Dock = System.Windows.Forms.DockStyle.Fill;
      this.warningLbl.Location = new System.Drawing.Point(36, 0);
      this.warningLbl.Name = "warningLbl";
      this.warningLbl.Size = new System.Drawing.Size(658, 44);
      this.warningLbl.TabIndex = 1;
      this.warningLbl.Text = "Moving more than {0} {1} may take a long time. To reduce the number of {1}, click" +
          " [Back] and change the criteria.";
      this.warningLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // warningPnl
      // 
      this.warningPnl.BackColor = System.Drawing.SystemColors.Info;
      this.warningPnl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.warningPnl.Controls.Add(this.warningLbl);
      this.warningPnl.Controls.Add(this.warningPictureBox);
      this.warningPnl.Dock = System.Windows.Forms.DockStyle.Top;
      this.warningPnl.ForeColor = System.Drawing.SystemColors.ControlText;
      this.warningPnl.Location = new System.Drawing.Point(0, 46);
      this.warningPnl.Name = "warningPnl";
      this.warningPnl.Size = new System.Drawing.Size(696, 46);
      this.warningPnl.TabIndex = 3;
      // 
      // warningPictureBox
      // 
      this.warningPictureBox.Dock = System.Windows.Forms.DockStyle.Left;
      this.warningPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("warningPictureBox.Image")));
      this.warningPictureBox.Location = new System.Drawing.Point(0, 0);
      this.warningPictureBox.Name = "warningPictureBox";
      this.warningPictureBox.Size = new System.Drawing.Size(36, 44);
      this.warningPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
      this.warningPictureBox.TabIndex = 4;
      this.warningPictureBox.TabStop = false;
      // 
      // entitiesPnl
      // 
      this.entitiesPnl.Controls.Add(this.entitiesLbl);
      this.entitiesPnl.Controls.Add(this.entitiesPictureBox);
      this.entitiesPnl.Dock = System.Windows.Forms.DockStyle.Top;
      this.entitiesPnl.Location = new System.Drawing.Point(0, 0);
      this.entitiesPnl.Name = "entitiesPnl";
      this.entitiesPnl.Size = new System.Drawing.Size(696, 46);
      this.entitiesPnl.TabIndex = 4;
      // 
      // entitiesPictureBox
      // 
      this.entitiesPictureBox.Dock = System.Windows.Forms.DockStyle.Left;
      this.entitiesPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("entitiesPictureBox.Image")));
      this.entitiesPictureBox.Location = new System.Drawing.Point(0, 0);
      this.entitiesPictureBox.Name = "entitiesPictureBox";
      this.entitiesPictureBox.Size = new System.Drawing.Size(36, 46);
      this.entitiesPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
      this.entitiesPictureBox.TabIndex = 5;
      this.entitiesPictureBox.TabStop = false;
      this.entitiesPictureBox.Visible = false;
      // 
      // criteriaSummaryPnl
      // 
      this.criteriaSummaryPnl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.criteriaSummaryPnl.Controls.Add(this.CriteriaSummaryGridPnl);
      this.criteriaSummaryPnl.Controls.Add(this.CriteriaSummaryTxtPnl);
      this.criteriaSummaryPnl.Dock = System.Windows.Forms.DockStyle.Fill;
      this.criteriaSummaryPnl.Location = new System.Drawing.Point(0, 98);
      this.criteriaSummaryPnl.Name = "criteriaSummaryPnl";
      this.criteriaSummaryPnl.Size = new System.Drawing.Size(696, 198);
      this.criteriaSummaryPnl.TabIndex = 5;
      // 
      // CriteriaSummaryGridPnl
      // 
      this.CriteriaSummaryGridPnl.Controls.Add(this.CriteriaSummaryGridDataPnl);
      this.CriteriaSummaryGridPnl.Controls.Add(this.CriteriaSummaryGridHdrPnl);
      this.CriteriaSummaryGridPnl.Controls.Add(this.CriteriaSummaryGridSpacerPnl);
      this.CriteriaSummaryGridPnl.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.CriteriaSummaryGridPnl.Location = new System.Drawing.Point(0, 56);
      this.CriteriaSummaryGridPnl.Name = "CriteriaSummaryGridPnl";
      this.CriteriaSummaryGridPnl.Size = new System.Drawing.Size(694, 140);
      this.CriteriaSummaryGridPnl.TabIndex = 7;
      // 
      // CriteriaSummaryGridDataPnl
      // 
      this.CriteriaSummaryGridDataPnl.Controls.Add(this.CriteriaSummaryDataBoundGrid);
      this.CriteriaSummaryGridDataPnl.Dock = System.Windows.Forms.DockStyle.Fill;
      this.CriteriaSummaryGridDataPnl.Location = new System.Drawing.Point(0, 27);
      this.CriteriaSummaryGridDataPnl.Name = "CriteriaSummaryGridDataPnl";
      this.CriteriaSummaryGridDataPnl.Size = new System.Drawing.Size(694, 113);
      this.CriteriaSummaryGridDataPnl.TabIndex = 3;
      // 
      // CriteriaSummaryDataBoundGrid
      // 
      this.CriteriaSummaryDataBoundGrid.AllowDragSelectedCols = true;
      this.CriteriaSummaryDataBoundGrid.Dock = System.Windows.Forms.DockStyle.Fill;
      this.CriteriaSummaryDataBoundGrid.Location = new System.Drawing.Point(0, 0);
      this.CriteriaSummaryDataBoundGrid.Name = "CriteriaSummaryDataBoundGrid";
      this.CriteriaSummaryDataBoundGrid.OptimizeInsertRemoveCells = true;
      this.CriteriaSummaryDataBoundGrid.ShowCurrentCellBorderBehavior = Syncfusion.Windows.Forms.Grid.GridShowCurrentCellBorder.GrayWhenLostFocus;
      this.CriteriaSummaryDataBoundGrid.Size = new System.Drawing.Size(694, 113);
      this.CriteriaSummaryDataBoundGrid.SmartSizeBox = false;
      this.CriteriaSummaryDataBoundGrid.SortBehavior = Syncfusion.Windows.Forms.Grid.GridSortBehavior.SortSingleColumn;
      this.CriteriaSummaryDataBoundGrid.TabIndex = 1;
      this.CriteriaSummaryDataBoundGrid.Text = "gridDataBoundGrid1";
      this.CriteriaSummaryDataBoundGrid.UseListChangedEvent = true;
      // 
      // CriteriaSummaryGridHdrPnl
      // 
      this.CriteriaSummaryGridHdrPnl.Controls.Add(this.CriteriaSummaryGridHdrExportExcelLink);
      this.CriteriaSummaryGridHdrPnl.Controls.Add(this.CriteriaSummaryGridHdrLbl);
      this.CriteriaSummaryGridHdrPnl.Dock = System.Windows.Forms.DockStyle.Top;
      this.CriteriaSummaryGridHdrPnl.Location = new System.Drawing.Point(0, 6);
      this.CriteriaSummaryGridHdrPnl.Name = "CriteriaSummaryGridHdrPnl";
      this.CriteriaSummaryGridHdrPnl.Size = new System.Drawing.Size(694, 21);
      this.CriteriaSummaryGridHdrPnl.TabIndex = 2;
      // 
      // CriteriaSummaryGridHdrExportExcelLink
      // 
      this.CriteriaSummaryGridHdrExportExcelLink.AutoSize = true;
      this.CriteriaSummaryGridHdrExportExcelLink.Dock = System.Windows.Forms.DockStyle.Right;
      this.CriteriaSummaryGridHdrExportExcelLink.Location = new System.Drawing.Point(616, 0);
      this.CriteriaSummaryGridHdrExportExcelLink.Name = "CriteriaSummaryGridHdrExportExcelLink";
      this.CriteriaSummaryGridHdrExportExcelLink.Size = new System.Drawing.Size(78, 13);
      this.CriteriaSummaryGridHdrExportExcelLink.TabIndex = 2;
      this.CriteriaSummaryGridHdrExportExcelLink.TabStop = true;
      this.CriteriaSummaryGridHdrExportExcelLink.Text = "Export to Excel";
      this.CriteriaSummaryGridHdrExportExcelLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.CriteriaSummaryGridHdrExportExcelLink_LinkClicked);
      // 
      // CriteriaSummaryGridHdrLbl
      // 
      this.CriteriaSummaryGridHdrLbl.AutoSize = true;
      this.CriteriaSummaryGridHdrLbl.Dock = System.Windows.Forms.DockStyle.Fill;
      this.CriteriaSummaryGridHdrLbl.Location = new System.Drawing.Point(0, 0);
      this.CriteriaSummaryGridHdrLbl.Name = "CriteriaSummaryGridHdrLbl";
      this.CriteriaSummaryGridHdrLbl.Size = new System.Drawing.Size(114, 13);
      this.CriteriaSummaryGridHdrLbl.TabIndex = 1;
      this.CriteriaSummaryGridHdrLbl.Text = "Selected to be moved:";            
      // 
      // CriteriaSummaryGridSpacerPnl
      // 
      this.CriteriaSummaryGridSpacerPnl.Dock = System.Windows.Forms.DockStyle.Top;
      this.CriteriaSummaryGridSpacerPnl.Location = new System.Drawing.Point(0, 0);
      this.CriteriaSummaryGridSpacerPnl.Name = "CriteriaSummaryGridSpacerPnl";
      this.CriteriaSummaryGridSpacerPnl.Size = new System.Drawing.Size(694, 6);
      this.CriteriaSummaryGridSpacerPnl.TabIndex = 1;
      // 
      // CriteriaSummaryTxtPnl
      // 
      this.CriteriaSummaryTxtPnl.Controls.Add(this.criteriaSummaryTxt);
      this.CriteriaSummaryTxtPnl.Location = new System.Drawing.Point(0, 0);
      this.CriteriaSummaryTxtPnl.Name = "CriteriaSummaryTxtPnl";
      this.CriteriaSummaryTxtPnl.Size = new System.Drawing.Size(694, 56);
      this.CriteriaSummaryTxtPnl.TabIndex = 9;
      // 
      // criteriaSummaryTxt
      // 
      this.criteriaSummaryTxt.BackColor = System.Drawing.SystemColors.Window;
      this.criteriaSummaryTxt.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.criteriaSummaryTxt.Cursor = System.Windows.Forms.Cursors.Default;
      this.criteriaSummaryTxt.Dock = System.Windows.Forms.DockStyle.Fill;
      this.criteriaSummaryTxt.Location = new System.Drawing.Point(0, 0);
      this.criteriaSummaryTxt.Multiline = true;
      this.criteriaSummaryTxt.Name = "criteriaSummaryTxt";
      this.criteriaSummaryTxt.ReadOnly = true;
      this.criteriaSummaryTxt.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
      this.criteriaSummaryTxt.Size = new System.Drawing.Size(694, 56);
      this.criteriaSummaryTxt.TabIndex = 7;
      this.criteriaSummaryTxt.TabStop = false;
      // 
      // instructionsPnl
      // 
      this.instructionsPnl.Controls.Add(this.instructionsLbl);
      this.instructionsPnl.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.instructionsPnl.Location = new System.Drawing.Point(0, 393);
      this.instructionsPnl.Name = "instructionsPnl";
      this.instructionsPnl.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
      this.instructionsPnl.Size = new System.Drawing.Size(696, 23);
      this.instructionsPnl.TabIndex = 7;
      // 
      // instructionsLbl
      // 
      this.instructionsLbl.Dock = System.Windows.Forms.DockStyle.Fill;
      this.instructionsLbl.Location = new System.Drawing.Point(0, 3);
      this.instructionsLbl.Name = "instructionsLbl";
      this.instructionsLbl.Size = new System.Drawing.Size(696, 20);
      this.instructionsLbl.TabIndex = 8;
      this.instructionsLbl.Text = "Click [Start] to move the selected data.";
      // 
      // spacerPnl
      // 
      this.spacerPnl.Dock = System.Windows.Forms.DockStyle.Top;
      this.spacerPnl.Location = new System.Drawing.Point(0, 92);
      this.spacerPnl.Name = "spacerPnl";
      this.spacerPnl.Size = new System.Drawing.Size(696, 6);
      this.spacerPnl.TabIndex = 8;
      this.spacerPnl.Visible = false;
      // 
      // waitProgressPnl
      // 
      this.waitProgressPnl.Controls.Add(this.waitProgressControl);
      this.waitProgressPnl.Dock = System.Windows.Forms.DockStyle.Top;
      this.waitProgressPnl.Location = new System.Drawing.Point(0, 0);
      this.waitProgressPnl.Name = "waitProgressPnl";
      this.waitProgressPnl.Size = new System.Drawing.Size(696, 40);
      this.waitProgressPnl.TabIndex = 9;
      // 
      // waitProgressControl
      // 
      this.waitProgressControl.ControlText = new string[0];
      this.waitProgressControl.Dock = System.Windows.Forms.DockStyle.Fill;
      this.waitProgressControl.Location = new System.Drawing.Point(0, 0);
      this.waitProgressControl.Name = "waitProgressControl";
      this.waitProgressControl.Size = new System.Drawing.Size(696, 40);
      this.waitProgressControl.TabIndex = 0;
      // 
      // reviewPagePnl
      // 
      this.reviewPagePnl.Controls.Add(this.criteriaSummaryPnl);
      this.reviewPagePnl.Controls.Add(this.journalInfoPnl);
      this.reviewPagePnl.Controls.Add(this.confirmationOptionPnl);
      this.reviewPagePnl.Controls.Add(this.instructionsPnl);
      this.reviewPagePnl.Controls.Add(this.spacerPnl);
      this.reviewPagePnl.Controls.Add(this.warningPnl);
      this.reviewPagePnl.Controls.Add(this.entitiesPnl);
      this.reviewPagePnl.Dock = System.Windows.Forms.DockStyle.Fill;
      this.reviewPagePnl.Location = new System.Drawing.Point(0, 40);
      this.reviewPagePnl.Name = "reviewPagePnl";
      this.reviewPagePnl.Size = new System.Drawing.Size(696, 416);
      this.reviewPagePnl.TabIndex = 9;
      // 
      // journalInfoPnl
      // 
      this.journalInfoPnl.Controls.Add(this.journalInfoLbl);
      this.journalInfoPnl.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.journalInfoPnl.Location = new System.Drawing.Point(0, 296);
      this.journalInfoPnl.Name = "journalInfoPnl";
      this.journalInfoPnl.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
      this.journalInfoPnl.Size = new System.Drawing.Size(696, 65);
      this.journalInfoPnl.TabIndex = 9;
      // 
      // journalInfoLbl
      // 
      this.journalInfoLbl.Dock = System.Windows.Forms.DockStyle.Fill;
      this.journalInfoLbl.Location = new System.Drawing.Point(0, 6);
      this.journalInfoLbl.Name = "journalInfoLbl";
      this.journalInfoLbl.Size = new System.Drawing.Size(696, 59);
      this.journalInfoLbl.TabIndex = 0;
      // 
      // confirmationOptionPnl
      // 
      this.confirmationOptionPnl.Controls.Add(this.confirmationOptionRadioBtnYes);
      this.confirmationOptionPnl.Controls.Add(this.confirmationOptionRadioBtnNo);
      this.confirmationOptionPnl.Controls.Add(this.confirmationOptionLbl);
      this.confirmationOptionPnl.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.confirmationOptionPnl.Location = new System.Drawing.Point(0, 361);
      this.confirmationOptionPnl.Name = "confirmationOptionPnl";
      this.confirmationOptionPnl.Size = new System.Drawing.Size(696, 32);
      this.confirmationOptionPnl.TabIndex = 10;
      // 
      // confirmationOptionRadioBtnYes
      // 
      this.confirmationOptionRadioBtnYes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.confirmationOptionRadioBtnYes.Location = new System.Drawing.Point(609, 0);
      this.confirmationOptionRadioBtnYes.Name = "confirmationOptionRadioBtnYes";
      this.confirmationOptionRadioBtnYes.Size = new System.Drawing.Size(44, 17);
      this.confirmationOptionRadioBtnYes.TabIndex = 2;
      this.confirmationOptionRadioBtnYes.TabStop = true;
      this.confirmationOptionRadioBtnYes.Text = "Yes";
      this.confirmationOptionRadioBtnYes.UseVisualStyleBackColor = true;
      // 
      // confirmationOptionRadioBtnNo
      // 
      this.confirmationOptionRadioBtnNo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.confirmationOptionRadioBtnNo.Location = new System.Drawing.Point(657, 0);
      this.confirmationOptionRadioBtnNo.Name = "confirmationOptionRadioBtnNo";
      this.confirmationOptionRadioBtnNo.Size = new System.Drawing.Size(39, 17);
      this.confirmationOptionRadioBtnNo.TabIndex = 1;
      this.confirmationOptionRadioBtnNo.TabStop = true;
      this.confirmationOptionRadioBtnNo.Text = "No";
      this.confirmationOptionRadioBtnNo.UseVisualStyleBackColor = true;
      // 
      // confirmationOptionLbl
      // 
      this.confirmationOptionLbl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.confirmationOptionLbl.Location = new System.Drawing.Point(0, 0);
      this.confirmationOptionLbl.Name = "confirmationOptionLbl";
      this.confirmationOptionLbl.Size = new System.Drawing.Size(598, 35);
      this.confirmationOptionLbl.TabIndex = 0;
      this.confirmationOptionLbl.Text = "Once you click [Start], the process of moving the {0} will begin.  Are you ready " +
          "to continue?";
      // 
      // ReviewPageUIElement
      // 
      this.Controls.Add(this.reviewPagePnl);
      this.Controls.Add(this.waitProgressPnl);
      this.Name = "ReviewPageUIElement";
      this.Size = new System.Drawing.Size(696, 456);
      this.warningPnl.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.warningPictureBox)).EndInit();
      this.entitiesPnl.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.entitiesPictureBox)).EndInit();
      this.criteriaSummaryPnl.ResumeLayout(false);
      this.CriteriaSummaryGridPnl.ResumeLayout(false);
      this.CriteriaSummaryGridDataPnl.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.CriteriaSummaryDataBoundGrid)).EndInit();
      this.CriteriaSummaryGridHdrPnl.ResumeLayout(false);
      this.CriteriaSummaryGridHdrPnl.PerformLayout();
      this.CriteriaSummaryTxtPnl.ResumeLayout(false);
      this.CriteriaSummaryTxtPnl.PerformLayout();
      this.instructionsPnl.ResumeLayout(false);
      this.waitProgressPnl.ResumeLayout(false);
      this.reviewPagePnl.ResumeLayout(false);
      this.journalInfoPnl.ResumeLayout(false);
      this.confirmationOptionPnl.ResumeLayout(false);
      this.ResumeLayout(false);

		}
		#endregion

		#region UIElementsBase overrides
		/// <summary>
		/// Called on navigating into the page
		/// </summary>
		/// <returns></returns>
		public override bool OnElementActivate()
		{			
			// Layout is suspended while the wait panel replaces the review panel, so the swap
			// happens in one pass.
			SuspendLayout();

			// While this page is current, Next reads as START; OnElementDeactivate puts NEXT back.
			if (ChangeNextButtonText != null)
			{
				string nextButtonText = _resourceManager.GetString("START");
				ChangeNextButtonText(this, new ChangeTextEventArgs(nextButtonText));
			}

			reviewPagePnl.Visible = false;
			waitProgressPnl.Visible = true;

			// Clears any grid from an earlier visit before the new count arrives.
			HideGrid();

			IReviewPage iReviewPage = (IReviewPage)WorkingSetReference().GetValue("IReviewPage");

			string[] controlText = new string[1];
			// The wait text is the LOOKING pattern with the plural data type as its only argument.
			controlText[0] = string.Format(_resourceManager.GetString("LOOKING"), FormattingService.ModifyString(iReviewPage.DataType, FormattingService.Modifier.Plural));
			this.waitProgressControl.ControlText = controlText;
			this.waitProgressControl.Start();
			ResumeLayout();

			// force the end user to wait
			if (DisableNext != null)
			{
				DisableNext(this, new EventArgs());
			}
			if (DisableBack != null)
			{
				DisableBack(this, new EventArgs());
			}
			// A worker left from an earlier visit is disposed first, so each activation starts a
			// fresh count.
			if (_thread != null)
			{
				_thread.Dispose();
				_thread = null;
			}
			_thread = new CountThread(this);
			_thread.Invoke();
			if (_timer != null)
			{
				_timer.Dispose();
				_timer = null;
			}
			// SynchronizingObject set to this control raises Elapsed on the control's thread,
			// which lets OnTimeElapsed change controls directly.
			_timer = new System.Timers.Timer(250);
			_timer.Elapsed += new ElapsedEventHandler(OnTimeElapsed);
			_timer.SynchronizingObject = this;
			_timer.Enabled = true;
			return base.OnElementActivate();
		}

		/// <summary>
		/// Called on navigating away from the page
		/// </summary>
		/// <param name="eDirection">ElementDeactivationDirection</param>
		/// <returns></returns>
		public override bool OnElementDeactivate(ElementDeactivationDirection eDirection)
		{
			// Only forward moves are checked; Back leaves without any validation.
			if (eDirection == ElementDeactivationDirection.Forwards)
			{
				bool validated = true;

				// Check that the required confirmation option has been selected
				IReviewPage iReviewPage = (IReviewPage)WorkingSetReference().GetValue("IReviewPage");

                // When the option is displayed and Yes is not checked, an error box names the
                // plural data type and the page stays. Example: the default No with the option
                // shown returns false here.
                if (iReviewPage.DisplayConfirmationOption && !confirmationOptionRadioBtnYes.Checked)
				{
					string errorMessage = string.Format(_resourceManager.GetString("REVIEW_MUST_SELECT_YES"), FormattingService.ModifyString(iReviewPage.DataType, FormattingService.Modifier.Plural));
					MessageBox.Show(this, errorMessage, 
						_resourceManager.GetString("REVIEW_ERROR"), 
						MessageBoxButtons.OK, 
						MessageBoxIcon.Stop);

					return false;
				}

				// Validate any additional controls that need it
				validated = iReviewPage.Validate(WorkingSetReferenceAsObject);
				if (!validated)
				{
					// A failed check returns before the button text is reset, so Next keeps its
					// START label.
					return false;
				}
			}

			// Reached on Back or on a forward move that passed, so the button reads NEXT on the
			// next page.
			if (ChangeNextButtonText != null)
			{
				string nextButtonText = _resourceManager.GetString("NEXT");
				ChangeNextButtonText(this, new ChangeTextEventArgs(nextButtonText));
			}

			return base.OnElementDeactivate(eDirection);
		}

		/// <summary>
		/// Gets the number of entities and grid data
		/// </summary>
		public void GetCountAndGridData()
		{
			// Public entry that fills the count and grid fields the review panel later reads.
			VerboseTrace.WriteLine(this, "Invoked;  acquiring lock on typeof(ReviewPageUIElement)");
			try
			{
				// lock in case a user clicks back and forth really fast
				lock (typeof(ReviewPageUIElement))
				{
					VerboseTrace.WriteLine(this, "Lock typeof(ReviewPageUIElement) acquired");
					PerfTimer perfTimer = new PerfTimer(PerfTimer.OutputType.VerboseDebugTrace);
					perfTimer.Start();

					IReviewPage iReviewPage = (IReviewPage)WorkingSetReference().GetValue("IReviewPage");

					// The count is read and traced first; the grid query follows under the same
					// lock and timer.
					_numberOfEntities = iReviewPage.NumberOfEntities;

					VerboseTrace.WriteLine(
						this,
						"It took {0} seconds to count {1} {2}.",
						perfTimer.IntervalTime,
						_numberOfEntities,
						FormattingService.ModifyString(
							iReviewPage.DataType, 
							FormattingService.Modifier.Plural));

					string gridHeader = string.Empty;
					NameValueCollection matchedColumnMappingsAndHeaderInformation = null;
					// The grid header and column map come back through out parameters along with
					// the data view.
					_criteriaSummaryDataView = iReviewPage.CriteriaSummaryGridData(out gridHeader, out matchedColumnMappingsAndHeaderInformation);
					// The label is set from it on the UI thread, in CheckAndDisplayGrid.
					_gridHeader = gridHeader;
					_reviewPageGridColumns = matchedColumnMappingsAndHeaderInformation;
					if (_criteriaSummaryDataView != null)
					{
						VerboseTrace.WriteLine(this, "It took {0} seconds to retrieve the grid data.", perfTimer.IntervalTime);
					}
				}
			}
			catch (Exception e)
			{
				// Only the message is traced; the exception does not leave this method.
				ErrorTrace.WriteLine(this, e.Message);
				// Nothing of an earlier visit is shown after a failed count: the page shows no
				// matches and Next stays off.
				_numberOfEntities = 0;
				_criteriaSummaryDataView = null;
			}
			finally
			{
				VerboseTrace.WriteLine(this, "Exiting");
			}
		}
		#endregion

		#region OnTimeElapsed
		/// <summary>
		/// Called on time elapsed
		/// </summary>
		/// <param name="source"></param>
		/// <param name="e"></param>
		private void OnTimeElapsed(object source, ElapsedEventArgs e)
		{
			// Each tick checks the worker; the null test skips a tick raised after the timer was
			// already torn down. The first tick with a stopped worker stops the timer, so the page
			// is filled once per activation.
			if (!_thread.ThreadRunning() && _timer != null)
			{
				_timer.Enabled = false;
				_timer.Dispose();
				_timer = null;
				InitializeReviewPage();
			}
		}
		#endregion

		#region InitializeReviewPage
		/// <summary>
		/// Initializes the review page
		/// </summary>
		private void InitializeReviewPage()
		{
			// The wait panel is hidden and the review panel built inside one layout pass.
			SuspendLayout();
			HideTheWaitProgressPanel();
			InitializeReviewPanel();
			ResumeLayout();
		}
		#endregion

		#region HideTheWaitProgressPanel
		/// <summary>
		/// Hides the wait progress panel
		/// </summary>
		private void HideTheWaitProgressPanel()
		{
			// The animation is stopped before its panel is hidden.
			waitProgressControl.Stop();
			waitProgressPnl.Visible = false;
		}
		#endregion

		#region InitializeReviewPanel
		/// <summary>
		/// Initializes the review panel
		/// </summary>
		private void InitializeReviewPanel()
		{
			// Both buttons are enabled before the count is checked. With zero matches Next is
			// disabled again further down, leaving only Back usable.
			ShowTheReviewPagePanel();
			EnableNavigationButtons();
			IReviewPage iReviewPage = (IReviewPage)WorkingSetReference().GetValue("IReviewPage");

			// The criteria text is set before CheckAndDisplayGrid, which hides the text panel when
			// this is empty.
			criteriaSummaryTxt.Text = iReviewPage.CriteriaDescription;

			SetJournalInformationText();

			// get the right type to use in strings below
			string dataType = GetDataType();

			// Any positive count gets the normal layout. A count of 0, including one reset after a
			// failed count, gets the zero-match warning, no grid and no Next.
			if (_numberOfEntities > 0)
			{
                // Resets the compact layout in case an earlier visit showed the zero-match
                // warning.
                ClearZeroEntriesWarning();
				SetEntitiesText(dataType);
				// check if the number of entities meets the recommended maximum
				CheckRecommendedMaxAndDisplayWarning(dataType);
				CheckAndDisplayConfirmationOption(dataType);
				CheckAndDisplayGrid();
			}
			else
			{
				DisplayZeroEntriesWarning(dataType);
				HideRecommendedMaxWarning();
				HideConfirmationOption();
				HideGrid();
				if (DisableNext != null)
				{
					DisableNext(this, new EventArgs());
				}
			}
		}
		#endregion

		#region ShowTheReviewPagePanel
		/// <summary>
		/// Shows the review page panel
		/// </summary>
		private void ShowTheReviewPagePanel()
		{
			reviewPagePnl.Visible = true;
			spacerPnl.Visible = false;
		}
		#endregion

		#region EnableNavigationButtons
		/// <summary>
		/// Enable navigation buttons
		/// </summary>
		private void EnableNavigationButtons()
		{
			if (EnableNext != null)
			{
				EnableNext(this, new EventArgs());
			}
			if (EnableBack != null)
			{
				EnableBack(this, new EventArgs());
			}
		}
		#endregion

		#region GetDataType
		/// <summary>
		/// Gets the data type
		/// </summary>
		/// <returns>data type</returns>
		private string GetDataType()
		{
			IReviewPage iReviewPage = (IReviewPage)WorkingSetReference().GetValue("IReviewPage");

			// Example: a count of 1 keeps DataType as given, while counts of 0 or 5 use its plural
			// form.
			string dataType = iReviewPage.DataType;
						
			// use the plural unless there is exactly one entity
			if (_numberOfEntities != 1)
			{
				dataType = FormattingService.ModifyString(dataType, FormattingService.Modifier.Plural);
			}

			return dataType;
		}
		#endregion

		#region DisplayZeroEntriesWarning
		/// <summary>
		/// Displays zero entries warning that none of the entities meet the criteria
		/// </summary>
		/// <param name="dataType">data type</param>
		private void DisplayZeroEntriesWarning(string dataType)
		{
			// Height 46 turns the entities strip into a boxed warning with the icon, matching the
			// warning panel's size.
			Size size = new Size(entitiesLbl.Size.Width, 46);
			entitiesPnl.Size = size;
			entitiesLbl.TextAlign = ContentAlignment.MiddleLeft;
			entitiesPnl.BackColor = SystemColors.Info;
			entitiesPnl.BorderStyle = BorderStyle.FixedSingle;
			entitiesPictureBox.Visible = true;
			spacerPnl.Visible = true;
			entitiesLbl.Text = string.Format(_resourceManager.GetString("NOTHING_MEETS_THE_CRITERIA"), dataType);
			// No instructions appear when there is nothing to move.
			instructionsLbl.Visible = false;
		}
        #endregion

        #region ClearZeroEntriesWarning
        /// <summary>
        /// Clears zero entries warning
        /// </summary>
        private void ClearZeroEntriesWarning()
        {
            // Height 23 gives the one-line strip used when matches exist, undoing the warning
            // styling.
            Size size = new Size(entitiesLbl.Size.Width, 23);
            entitiesPnl.Size = size;
            entitiesLbl.TextAlign = ContentAlignment.TopLeft;
            entitiesPnl.BackColor = SystemColors.Window;
            entitiesPnl.BorderStyle = BorderStyle.None;
            entitiesPictureBox.Visible = false;
            instructionsLbl.Visible = true;
        }
        #endregion

        #region SetEntitiesText
        /// <summary>
		/// Sets the entities text
		/// </summary>
		/// <param name="dataType">data type</param>
		private void SetEntitiesText(string dataType)
		{
			// The verb is MEET for any count except 1, which takes MEETS.
			string verb = _resourceManager.GetString("MEET");
			if (_numberOfEntities == 1)
			{
				verb = _resourceManager.GetString("MEETS");
			}

			// Format arguments are count, data type and verb. Example: a count of 3 gives "3", the
			// plural type and MEET.
			entitiesLbl.Text = string.Format(_resourceManager.GetString("MET_THE_CRITERIA"), _numberOfEntities, dataType, verb);
		}
		#endregion

		#region SetJournalInformationText
		/// <summary>
		/// Sets the journal information text
		/// </summary>
		private void SetJournalInformationText()
		{
			// The output line names the printer when the journal has settings, and otherwise the
			// journal's file path.
			IJournal iJournal = (IJournal)WorkingSetReference().GetValue("IJournal");

			if (iJournal.Settings != null)
			{
				journalInfoLbl.Text = string.Format(_resourceManager.GetString("PRINTER_INFORMATION"), iJournal.Settings.PrinterName);
			}
			else
			{
				journalInfoLbl.Text = string.Format(_resourceManager.GetString("FILE_INFORMATION"), iJournal.FilePath);
			}
		}
		#endregion

		#region CheckRecommendedMaxAndDisplayWarning
		/// <summary>
		/// Checks the number of entities against the recommended max and displays the 
		/// warning panel if there are more entities than the max
		/// </summary>
		/// <param name="dataType">data type</param>
		private void CheckRecommendedMaxAndDisplayWarning(string dataType)
		{
			IReviewPage iReviewPage = (IReviewPage)WorkingSetReference().GetValue("IReviewPage");

			// The test is strictly greater: with RecommendedMax 1000, a count of 1000 shows no
			// warning and 1001 shows it.
			if (_numberOfEntities > iReviewPage.RecommendedMax)
			{
				// The spacer separates the warning strip from the summary below.
				spacerPnl.Visible = true;
				// The warning pattern receives the recommended maximum and the data type, not the
				// actual count.
				warningLbl.Text = string.Format(_resourceManager.GetString("CRITERIA_WARNING"), iReviewPage.RecommendedMax, dataType);
				warningPnl.Visible = true;
			}
			else
			{
				HideRecommendedMaxWarning();
			}
		}
		#endregion

		#region HideRecommendedMaxWarning
		/// <summary>
		/// Hides the recommended max warning
		/// </summary>
		private void HideRecommendedMaxWarning()
		{
			warningPnl.Visible = false;
		}
		#endregion

		#region CheckAndDisplayConfirmationOption
		/// <summary>
		/// Checks and displays the confirmation option.
		/// </summary>
		/// <param name="dataType">data type</param>
		private void CheckAndDisplayConfirmationOption(string dataType)
		{
			IReviewPage iReviewPage = (IReviewPage)WorkingSetReference().GetValue("IReviewPage");

			// When the confirmation option is shown it takes the place of the instructions panel;
			// the two are never both shown by this code.
			if (iReviewPage.DisplayConfirmationOption)
			{
				confirmationOptionLbl.Text = string.Format(_resourceManager.GetString("REVIEW_CONFIRMATION"), dataType);
				confirmationOptionPnl.Visible = true;
				instructionsPnl.Visible = false;
			}
			else
			{
				HideConfirmationOption();
			}
		}
		#endregion

		#region HideConfirmationOption
		/// <summary>
		/// Hides the confirmation option
		/// </summary>
		private void HideConfirmationOption()
		{
			confirmationOptionPnl.Visible = false;
			instructionsPnl.Visible = true;
		}
		#endregion

		#region CheckAndDisplayGrid
		/// <summary>
		/// Checks the grid data
		/// </summary>
		private void CheckAndDisplayGrid()
		{
			if (_criteriaSummaryDataView != null)
			{
				// The previous component and session are released before rebuilding, so repeat
				// visits do not keep extra components or handlers.
				DisposeSelectionGridComponent();

				// Text panel moves to the top and the grid takes the remaining space.
				this.CriteriaSummaryTxtPnl.Dock = System.Windows.Forms.DockStyle.Top;
				this.CriteriaSummaryGridPnl.Dock = System.Windows.Forms.DockStyle.Fill;

				if (_gridHeader != null)
				{
					this.CriteriaSummaryGridHdrLbl.Text = _gridHeader;
				}

				// The summary text panel is hidden when the criteria description is empty, giving
				// the grid the whole panel.
				this.CriteriaSummaryTxtPnl.Visible = string.Empty != this.criteriaSummaryTxt.Text;

				// create our columns
				this.CriteriaSummaryDataBoundGrid.Binder.InternalColumns.Clear();
				// Clearing both the binder's internal columns and the bound columns keeps columns
				// from an earlier visit out of the new grid.
				this.CriteriaSummaryDataBoundGrid.GridBoundColumns.Clear();
				if (_reviewPageGridColumns != null)
				{
					// Example: a key "Name" with values "Customer" and "Client" maps column Name
					// under header Customer; values after the first are ignored.
					for (int i = 0; i < _reviewPageGridColumns.Count; i++)
					{
						GridBoundColumn boundColumn = new GridBoundColumn();
						boundColumn.MappingName = _reviewPageGridColumns.GetKey(i);
						string[] headers = _reviewPageGridColumns.GetValues(i);
						boundColumn.HeaderText = headers[0];
						this.CriteriaSummaryDataBoundGrid.GridBoundColumns.Add(boundColumn);
					}
				}
				// Columns are defined before the data source is set, so the grid binds with the
				// mapped columns.
				this.CriteriaSummaryDataBoundGrid.DataSource = _criteriaSummaryDataView;
				this.CriteriaSummaryDataBoundGrid.Refresh();

				// Selection and export support are attached only after the grid has its data.
				InitializeSelectionGridComponent();

				this.CriteriaSummaryGridPnl.Visible = true;
			}
			else
			{
				HideGrid();
			}
		}
			
		#endregion

		#region HideGrid
		/// <summary>
		/// Hides the grid
		/// </summary>
		private void HideGrid()
		{
			// The text panel fills the freed space whenever the grid is hidden.
			this.CriteriaSummaryGridPnl.Visible = false;
			this.CriteriaSummaryTxtPnl.Dock = DockStyle.Fill;
		}
		#endregion

		#region InitializeSelectionGridComponent
		/// <summary>
		/// Initializes the selection grid component
		/// </summary>
		private void InitializeSelectionGridComponent()
		{
			// A new session and component are made for each grid display;
			// DisposeSelectionGridComponent releases both.
			_taskSessionForGridExports = new Sage.AOF.TaskSession();
			_selectionGridComponent = new SelectionGridComponent();
			_selectionGridComponent.GridControl = this.CriteriaSummaryDataBoundGrid;
			_selectionGridComponent.RequestedInformationForAgents +=new EventHandler<SelectionGridAgentInfoEventArgs>(OnRequestedInformationForAgents);            						
            _selectionGridComponent.NextControlInTabOrder += new EventHandler<NextControlInTabOrderEventArgs>(OnNextControlInTabOrder);
			try
			{
				// Activation failures are only traced; the grid is still shown, without whatever
				// activation would have added.
				_selectionGridComponent.Activate(_taskSessionForGridExports);
			}
			catch (Exception e)
			{
				ErrorTrace.WriteLine(this, e.Message);
			}
		}

		/// <summary>
		/// Dispose the selection grid component and the work session
		/// </summary>
		private void DisposeSelectionGridComponent()
		{
			// Both fields are nulled after disposal, so repeated calls and the call in Dispose are
			// harmless.
			if (_selectionGridComponent != null)
			{
				_selectionGridComponent.Dispose();
				_selectionGridComponent = null;
			}
			if (_taskSessionForGridExports != null)
			{
				_taskSessionForGridExports.Dispose();
				_taskSessionForGridExports = null;
			}
		}

		#region Events
		/// <summary>
		/// View in excel event handler
		/// </summary>
		/// <param name="sender">CriteriaSummaryGridHdrExportExcelLink</param>
		/// <param name="e">LinkLabelLinkClickedEventArgs</param>
		private void CriteriaSummaryGridHdrExportExcelLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Sends the "ExporttoExcelAll" message on the session's private message board. In this
			// file the grid panel holding the link is made visible only right after the session is
			// created.
			_taskSessionForGridExports.MessageBoard(Sage.AOF.WorkingSetScope.Private).SendMessage(new Sage.Messaging.MessageTypeDescriptor("ExporttoExcelAll").Xml, this);
		}

		/// <summary>
		/// Responds to a request from a SelectionGridComponent for information about
		/// it's agents. 
		/// </summary>
		/// <param name="sender">SelectionGridComponent</param>
		/// <param name="e">SelectionGridAgentInfoEventArgs</param>
		private void OnRequestedInformationForAgents(object sender, SelectionGridAgentInfoEventArgs e)
		{
			// multi-select
			e.RowSelectionMode = Sage.Windows.Forms.AOF.RowSelectionModes.MultiSelect;
			// The same formatting service used for plural forms here is handed to the component as
			// its string formatter.
			e.StringFormatter = new Sage.Business.CRE.FormattingService();

			// Create the agents and add them to the GridAgent  Collection
			_gridExportToExcelAgent = new GridExportToExcelAgent();
			// A new export agent is created on each request and kept in a field as well as the
			// collection.
			e.GridAgentCollection.Add(_gridExportToExcelAgent);
		}

        /// <summary>
        /// Fixes the issue with the autofit column letting the users tab selection into a non-visible control
        /// </summary>
        /// <param name="sender">CriteriaSummaryDataBoundGrid</param>
        /// <param name="e">NextControlInTabOrderEventArgs</param>
        private void OnNextControlInTabOrder(object sender, NextControlInTabOrderEventArgs e)
        {
            // Return our own control
            e.ParentControl = this.ParentForm;
            // Every request gets the same answer, the form as parent and the grid as current,
            // whatever the event arguments carried in.
            e.CurrentControl = this.CriteriaSummaryDataBoundGrid;
            e.Handled = true;
        }

		#endregion

		#endregion
	}
}
