/*
 * Final wizard page that reports the outcome of the move, read from the shared working set each
 * time the page is activated.
 */
using System;
using System.Resources;
using System.Windows.Forms;
using Sage.Business.CRE;
using Sage.Windows.Forms;

namespace Sage.Windows.Forms.CRE {

	/// <summary>
	/// The wizard's last page: the outcome of the move ("MoveStatus") and its "MoveSummary".
	/// </summary>
	public class FinishPageUIElement : UIElementsBase {
		private System.Windows.Forms.Label statusLbl;
		private System.Windows.Forms.Label summaryLbl;
		private ResourceManager _resourceManager;

		public FinishPageUIElement(object workingSet) : base(workingSet) {
			InitializeComponent();
			_resourceManager = new ResourceManager("Sage.Windows.Forms.CRE.StringTable",
				System.Reflection.Assembly.GetExecutingAssembly());
			Description = _resourceManager.GetString("FINISH_SUBTITLE");
		}

		private void InitializeComponent() {
			this.statusLbl = new System.Windows.Forms.Label();
			this.summaryLbl = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// statusLbl
			// 
			this.statusLbl.Dock = System.Windows.Forms.DockStyle.Top;
			this.statusLbl.Name = "statusLbl";
			this.statusLbl.Size = new System.Drawing.Size(376, 32);
			this.statusLbl.TabIndex = 0;
			// 
			// summaryLbl
			// 
			this.summaryLbl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.summaryLbl.Name = "summaryLbl";
			this.summaryLbl.TabIndex = 1;
			// 
			// FinishPageUIElement
			// 
			this.Controls.Add(this.summaryLbl);
			this.Controls.Add(this.statusLbl);
			this.Name = "FinishPageUIElement";
			this.Size = new System.Drawing.Size(376, 240);
			this.ResumeLayout(false);
		}

		public override bool OnElementActivate() {
			// Only success and user cancellation have their own text; every other MoveStatus value
			// reads as unsuccessful.
			MoveStatus status = (MoveStatus)WorkingSetReference().GetValue("MoveStatus");
			switch (status) {
				case MoveStatus.CompletedSuccessfully:
					statusLbl.Text = _resourceManager.GetString("MOVE_COMPLETED_SUCCESSFULLY");
					break;
				case MoveStatus.CancelledByUser:
					statusLbl.Text = _resourceManager.GetString("MOVE_CANCELLED_BY_USER");
					break;
				default:
					statusLbl.Text = _resourceManager.GetString("MOVE_COMPLETED_UNSUCCESSFULLY");
					break;
			}
			// Set on each activation, so the text follows the latest summary in the working set.
			summaryLbl.Text = (string)WorkingSetReference().GetValue("MoveSummary");
			return base.OnElementActivate();
		}
	}
}
