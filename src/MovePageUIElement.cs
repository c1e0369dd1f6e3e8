using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using System.Reflection;
using System.Resources;
using System.Threading;

using Sage.Business.CRE;
using Sage.Windows.Forms;
using System.Text;

namespace Sage.Windows.Forms.CRE
{
	/// <summary>
	/// The page that handles the moving of the data.
	/// </summary>
	public class MovePageUIElement : UIElementsBase, IClickNext
	{

		public event EventHandler ClickNext;
		public event EventHandler DisableNavBarButtons;

		#region Constants

		const int PROGRESS_MIN = 0;
		const int PROGRESS_MAX = 100;

		#endregion

		#region Main Form Controls

		private System.Windows.Forms.Panel progressPnl;
		private System.Windows.Forms.ProgressBar progressBar;
		private System.Windows.Forms.Label progressLbl;
		private System.Windows.Forms.Button cancelMoveBtn;
		private System.Windows.Forms.Panel cancelBtnPnl;

		#endregion

		#region Declarations

		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Panel buttonSpacerPnl;
		private MoveThread _thread;
		private MethodInvoker _progressUpdate;
		private MoveAction _action;
		private int _itemBeingProcessed = 0;
		private int _totalNumberOfItems = 0;
		private bool _progressBarInitialized = false;
		private bool _success = false;
		private System.Timers.Timer _timer;
		private System.Windows.Forms.Panel progressLblPnl;
		private TimeSpan _processTime = new TimeSpan(0);
		private MoveService _moveService = new MoveService();
		private ResourceManager _resourceManager;
		private FormattingService _formattingService;
		private MoveStatus _moveStatus;

		#endregion

		#region Constructors/Dispose

		public MovePageUIElement(object workingSet) : base(workingSet)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			_progressUpdate = new MethodInvoker(ProgressUpdate);

			_resourceManager = new ResourceManager("Sage.Windows.Forms.CRE.StringTable", Assembly.GetExecutingAssembly());
			_formattingService = new FormattingService();

			this.Description = _resourceManager.GetString("MOVE_SUBTITLE");
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Designer Code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.progressPnl = new System.Windows.Forms.Panel();
			this.cancelBtnPnl = new System.Windows.Forms.Panel();
			this.buttonSpacerPnl = new System.Windows.Forms.Panel();
			this.cancelMoveBtn = new System.Windows.Forms.Button();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.progressLblPnl = new System.Windows.Forms.Panel();
			this.progressLbl = new System.Windows.Forms.Label();
			this.progressPnl.SuspendLayout();
			this.cancelBtnPnl.SuspendLayout();
			this.progressLblPnl.SuspendLayout();
			this.SuspendLayout();
			this.progressPnl.Controls.Add(this.cancelBtnPnl);
			this.progressPnl.Controls.Add(this.progressBar);
			this.progressPnl.Controls.Add(this.progressLblPnl);
			this.progressPnl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.progressPnl.Location = new System.Drawing.Point(0, 0);
			this.progressPnl.Name = "progressPnl";
			this.progressPnl.Size = new System.Drawing.Size(368, 256);
			this.progressPnl.TabIndex = 2;
			this.cancelBtnPnl.Controls.Add(this.buttonSpacerPnl);
			this.cancelBtnPnl.Controls.Add(this.cancelMoveBtn);
			this.cancelBtnPnl.Dock = System.Windows.Forms.DockStyle.Top;
			this.cancelBtnPnl.DockPadding.Top = 6;
			this.cancelBtnPnl.Location = new System.Drawing.Point(0, 55);
			this.cancelBtnPnl.Name = "cancelBtnPnl";
			this.cancelBtnPnl.Size = new System.Drawing.Size(368, 29);
			this.cancelBtnPnl.TabIndex = 3;
			this.buttonSpacerPnl.Dock = System.Windows.Forms.DockStyle.Right;
			this.buttonSpacerPnl.Location = new System.Drawing.Point(287, 6);
			this.buttonSpacerPnl.Name = "buttonSpacerPnl";
			this.buttonSpacerPnl.Size = new System.Drawing.Size(6, 23);
			this.buttonSpacerPnl.TabIndex = 3;
			this.cancelMoveBtn.Dock = System.Windows.Forms.DockStyle.Right;
			this.cancelMoveBtn.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cancelMoveBtn.Location = new System.Drawing.Point(293, 6);
			this.cancelMoveBtn.Name = "cancelMoveBtn";
			this.cancelMoveBtn.TabIndex = 2;
			this.cancelMoveBtn.Text = "Cancel &Move";
			this.cancelMoveBtn.Click += new System.EventHandler(this.cancelMoveBtn_Click);
			this.progressBar.Dock = System.Windows.Forms.DockStyle.Top;
			this.progressBar.Location = new System.Drawing.Point(0, 32);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(368, 23);
			this.progressBar.TabIndex = 0;
			this.progressLblPnl.Controls.Add(this.progressLbl);
			this.progressLblPnl.Dock = System.Windows.Forms.DockStyle.Top;
			this.progressLblPnl.Location = new System.Drawing.Point(0, 0);
			this.progressLblPnl.Name = "progressLblPnl";
			this.progressLblPnl.Size = new System.Drawing.Size(368, 32);
			this.progressLblPnl.TabIndex = 5;
			this.progressLbl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.progressLbl.Location = new System.Drawing.Point(0, 0);
			this.progressLbl.Name = "progressLbl";
			this.progressLbl.Size = new System.Drawing.Size(368, 32);
			this.progressLbl.TabIndex = 1;
			this.Controls.Add(this.progressPnl);
			this.Name = "MovePageUIElement";
			this.Size = new System.Drawing.Size(368, 256);
			this.progressPnl.ResumeLayout(false);
			this.cancelBtnPnl.ResumeLayout(false);
			this.progressLblPnl.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		#region Public Methods and Properties

		public void MoveData()
		{
			// Runs on the worker thread. The handler is removed before it is added, so a move
			// repeated on the same page leaves one subscription on the service.
			_moveService.ProgressUpdate -=new ProgressUpdateEventHandler(moveService_ProgressUpdate);
			_moveService.ProgressUpdate +=new ProgressUpdateEventHandler(moveService_ProgressUpdate);
			// Reset so that the first Progress update of this run rescales the bar for the new
			// item count.
			_progressBarInitialized = false;			
			IMoveData moveData = (IMoveData)WorkingSetReference().GetValue("IMoveData");
			IJournal journal = (IJournal)WorkingSetReference().GetValue("IJournal");
			_success = _moveService.Move(moveData, journal);
		}

		public bool MovingData()
		{
			bool movingData = false;
			if (_thread != null && _thread.ThreadRunning())
			{
				movingData = true;
			}
			return movingData;
		}

		#endregion

		#region Base Overrides

		public override bool OnElementActivate() 
		{
			bool activateSuccess = base.OnElementActivate();
			StartMove();

			return activateSuccess;
		}

		#endregion

		#region Event Handlers

		private void StartMove()
		{
			//Do not allow the archive form to close until the move is complete
			if (DisableNavBarButtons != null)
			{
				// Navigation stays blocked until the timer sees the thread finish and raises
				// ClickNext.
				DisableNavBarButtons(this, new System.EventArgs());
			}

			//Give cancel button focus
			cancelMoveBtn.Focus();

			//Initialize the progress bar for an unknown number of items
			progressBar.Minimum = PROGRESS_MIN;
			progressBar.Maximum = PROGRESS_MAX;
			progressBar.Value = 0;

			//Dispose of any previous thread
			if (_thread != null)
			{
				_thread.Dispose();
				_thread = null;
			}
			//Initialize thread and tell it what class should be used for the
			//invokation
			_thread = new MoveThread(this);
			// The service receives the thread so that it can observe a cancel request made through
			// _thread.Cancel().
			_moveService.SetCancelableThread(_thread);

			//Start the move thread and show the progress screen
			_thread.Invoke();

			if (_timer != null) 
			{
				_timer.Dispose();
				_timer = null;
			}
			_timer = new System.Timers.Timer(500D);
			_timer.Elapsed+=new System.Timers.ElapsedEventHandler(OnTimeElapsed);
			// Elapsed is marshalled onto the UI thread, so the handler can touch controls and
			// raise ClickNext directly.
			_timer.SynchronizingObject = this;
			_timer.Enabled = true;
		}

		private void OnTimeElapsed(object source, System.Timers.ElapsedEventArgs e)
		{
			// Completion is detected by polling every 500 ms rather than by a callback from the
			// worker thread.
			if (!_thread.ThreadRunning())
			{
				if (_timer != null) 
				{
					_timer.Enabled = false;
					_timer.Dispose();
					_timer = null;
				}

				if (_success)
				{
					_moveStatus = MoveStatus.CompletedSuccessfully;
				}
				else if (_moveStatus != MoveStatus.CancelledByUser)
				{
					_moveStatus = MoveStatus.CompletedUnsuccessfully;
				}
				// The status and summary are stored in the working set before ClickNext, so the
				// following page can read them.
				WorkingSetReference().AddValue("MoveStatus", _moveStatus);

				string moveSummary = _moveService.MoveSummary();

				if (moveSummary != null)
				{
					WorkingSetReference().AddValue("MoveSummary", moveSummary);
				}

				if (ClickNext != null)
				{
					ClickNext(this, new System.EventArgs());
				}
			}
		}

		private void cancelMoveBtn_Click(object sender, EventArgs e)
		{
			if (_thread != null && _thread.ThreadRunning()) 
			{
				StringBuilder warningMessageStringBuilder = new StringBuilder(_resourceManager.GetString("CANCEL_MOVE_WARNING"));

				ArchiveMetaData archiveMetaData = (ArchiveMetaData)WorkingSetReference().GetValue("ArchiveMetaData");
				StringBuilder cancelMoveWarning = new StringBuilder(_formattingService.ReplaceDescriptions(archiveMetaData.CancelMoveWarning.ToString()));

				// An empty archive-specific warning is replaced by the standard second part. A
				// warning made only of whitespace is appended without the blank-line separator.
				if (cancelMoveWarning.Length == 0)
				{
					warningMessageStringBuilder.Append("\r\r");
					cancelMoveWarning.Append(_resourceManager.GetString("CANCEL_MOVE_WARNING_PART_2"));
				}
				else if (cancelMoveWarning.ToString().Trim().Length > 0)
				{
					warningMessageStringBuilder.Append("\r\r");
				}
				warningMessageStringBuilder.Append(cancelMoveWarning.ToString());

				// Defaulting to No means pressing Enter does not cancel the move.
				DialogResult result = MessageBox.Show(this, warningMessageStringBuilder.ToString(), _resourceManager.GetString("CANCEL_MOVE"), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);

				if (result == DialogResult.Yes) 
				{
					Cursor.Current = Cursors.WaitCursor;
					cancelMoveBtn.Enabled = false;

					// Set before the thread is stopped, so a timer tick handled in the loop below
					// keeps CancelledByUser instead of storing CompletedUnsuccessfully.
					_moveStatus = MoveStatus.CancelledByUser;

					//Stop the thread, but wait for it to die first
					_thread.Cancel();
					// DoEvents keeps the form painting and handling messages while the worker
					// stops; the wait cursor is set again each pass because message handling can
					// reset it.
					while(_thread.ThreadRunning())
					{
						Application.DoEvents();
						Cursor.Current = Cursors.WaitCursor;
					}
					Cursor.Current = Cursors.Default;
				}
			}
		}

		private void moveService_ProgressUpdate(object sender, ProgressUpdateEventArgs e)
		{
			//set internal variables for the progress update
			//because we are using a thread, we have to also
			//make sure we call invoke when we are setting label
			//text or progress bar values on the main thread
			_action = e.MoveAction;
			_totalNumberOfItems = e.TotalNumberOfItems;
			_itemBeingProcessed = e.ItemBeingProcessed;
			_processTime = e.ProcessTime;

			//because we are using a thread, and cannot set control 
			//values via another thread, we need to use our invoke function
			//which uses a delegate to invoke an assigned method. In this case
			//ProgressUpdate
			BeginInvoke(_progressUpdate);
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Handles the progress updates. It updates the control values depending on the
		/// actual action being processed.
		/// </summary>
		private void ProgressUpdate()
		{
			IReviewPage reviewSettings = (IReviewPage)WorkingSetReference().GetValue("IReviewPage");
			switch (_action)
			{
				case MoveAction.CountItems:
					progressLbl.Text = string.Format(_resourceManager.GetString("READING_DATA"), FormattingService.ModifyString(reviewSettings.DataType, FormattingService.Modifier.U));
					// The bar is still 0..100 here because the item count is not known yet, so
					// each counting update advances it by a tenth.
					progressBar.Step = Convert.ToInt32(progressBar.Maximum * 0.1);
					break;
				case MoveAction.Progress:
					{
						string timeRemaining = CalculateTimeRemaining();
						if (timeRemaining == _resourceManager.GetString("UNKNOWN"))
						{
							progressLbl.Text = string.Format(_resourceManager.GetString("PROGRESS"), reviewSettings.DataType, _itemBeingProcessed, _totalNumberOfItems);
						}
						else
						{
							progressLbl.Text = string.Format(_resourceManager.GetString("PROGRESS_WITH_TIME_REMAINING"), reviewSettings.DataType, _itemBeingProcessed, _totalNumberOfItems, timeRemaining);
						}
						InitializeProgressBar();
						break;
					}
				case MoveAction.Cleanup:
					progressLbl.Text = _resourceManager.GetString("CLEANUP");	
					// Setting the step to the remaining distance makes the PerformStep below fill
					// the bar completely during cleanup.
					progressBar.Step = progressBar.Maximum - progressBar.Value;
					break;			
			}
			//use perform step to advance the progress bar
			progressBar.PerformStep();
		}
		
		/// <summary>
		/// Calculates the amount of time left for the move to complete
		/// </summary>
		/// <returns>String of time remaining.</returns>
		private string CalculateTimeRemaining()
		{
			// No elapsed time yet means there is no rate to extrapolate from, and the caller
			// compares the result against this same resource string to pick the label format.
			if ( _processTime.Ticks <= 0 )
			{
				return _resourceManager.GetString("UNKNOWN");
			}

			// Estimate = (elapsed ticks per item minus one tick) times the items still to go.
			// Example: 10 s elapsed at item 5 of 20 gives about 2 s per item times 16 items, about
			// 32 seconds. Only the Hours, Minutes and Seconds parts are read, so whole days drop
			// out.
			TimeSpan span = new TimeSpan(((_processTime.Ticks/_itemBeingProcessed)-1) * (_totalNumberOfItems-(_itemBeingProcessed-1)));

			int hours = span.Hours;
			int minutes = span.Minutes;
			int seconds = span.Seconds;

			string hourDesc;
			string minuteDesc;
			string secondDesc;

			if (hours > 0)
			{
				//there is at least 1 hour remaining
				hourDesc = _resourceManager.GetString("HOUR");
				if (hours > 1)
				{
					hourDesc = FormattingService.ModifyString(hourDesc, "P");
				}

				//is there any minutes to display
				if (minutes == 0)
				{
					return string.Format("{0} {1}", hours, hourDesc);
				}

				//get the hour and minute descriptions
				minuteDesc = _resourceManager.GetString("MINUTE");
				if (minutes > 1)
				{
					minuteDesc = FormattingService.ModifyString(minuteDesc, "P");
				}

				//display hours, hour description and minutes, minute description
				return string.Format("{0} {1}, {2} {3}", hours, hourDesc, minutes, minuteDesc);
			}
			else if ( minutes > 0 )
			{
				//bump the minutes if it is over 30 seconds
				if (seconds >= 30)
				{
					// With no hours left, the minutes are rounded to the nearest minute, so 2 min
					// 40 s is shown as 3 minutes.
					minutes+= 1;
				}

				//get the minute description
				minuteDesc = _resourceManager.GetString("MINUTE");
				if (minutes > 1)
				{
					minuteDesc = FormattingService.ModifyString(minuteDesc, "P");
				}

				return string.Format("{0} {1}", minutes, minuteDesc);
			}
			else
			{
				//get the second description
				secondDesc = _resourceManager.GetString("SECOND");
				if (seconds == 0)
				{
					// A zero remainder is shown as 1 second rather than 0.
					seconds = 1;
				}
				if (seconds > 1)
				{
					secondDesc = FormattingService.ModifyString(secondDesc, "P");
				}

				//display seconds and second description
				return string.Format("{0} {1}", seconds, secondDesc);
			}
		}

		/// <summary>
		/// Initializes the progress bar with the correct max and
		/// step based upon the information from CountItems.
		/// </summary>
		private void InitializeProgressBar()
		{
			if (_progressBarInitialized == false) 
			{
				// Maximum becomes 12 times the item count: ten units per item from the step of 10,
				// plus a starting offset of twice the count. Example: 50 items gives maximum 600,
				// starting value 50 and a step of 10.
				int divideEqually = _totalNumberOfItems * 10;

				int multiplyStep = 2;
				int addStep = _totalNumberOfItems;
				
				progressBar.Step = 10;

				int progressMax = divideEqually + (addStep * multiplyStep);
				progressBar.Maximum=progressMax;

				// Starting partway along keeps the bar from looking empty once counting has
				// finished; the flag makes this run only on the first Progress update.
				progressBar.Value = addStep;

				_progressBarInitialized = true;
			}
		}

		#endregion

	}

	//Had to Explicitly Turnoff CLSCompliance no way around invoking protected members on another object as a thread
	[System.CLSCompliant(false)]
	public class MoveThread : Sage.Threading.ThreadManager
	{
		public MoveThread(object Object) : base (Object) {}

		protected override void CreateThread(object Object)
		{
			//Now we can invoke on any method
			MovePageUIElement movePage = (MovePageUIElement)Object;
			_thread = new System.Threading.Thread( new ThreadStart(movePage.MoveData));
			_thread.Name = @"Move";
			//run the thread in the foreground
			_thread.IsBackground = false;
		}
	}



}
