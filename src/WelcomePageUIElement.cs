/*
 * First wizard page, showing the archive's welcome text with the host's description tokens
 * replaced.
 */
using System;
using System.Resources;
using System.Windows.Forms;
using Sage.Business.CRE;
using Sage.Windows.Forms;

namespace Sage.Windows.Forms.CRE {

	/// <summary>
	/// The wizard's first page: shows WelcomePage/@Description of the archive XML.
	/// </summary>
	public class WelcomePageUIElement : UIElementsBase {
		private System.Windows.Forms.Label welcomeLbl;
		private ResourceManager _resourceManager;

		public WelcomePageUIElement(object workingSet) : base(workingSet) {
			InitializeComponent();
			_resourceManager = new ResourceManager("Sage.Windows.Forms.CRE.StringTable",
				System.Reflection.Assembly.GetExecutingAssembly());
			Description = _resourceManager.GetString("WELCOME_SUBTITLE");
		}

		private void InitializeComponent() {
			this.welcomeLbl = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// welcomeLbl
			// 
			this.welcomeLbl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.welcomeLbl.Name = "welcomeLbl";
			this.welcomeLbl.TabIndex = 0;
			// 
			// WelcomePageUIElement
			// 
			this.Controls.Add(this.welcomeLbl);
			this.Name = "WelcomePageUIElement";
			this.Size = new System.Drawing.Size(376, 240);
			this.ResumeLayout(false);
		}

		public override bool OnElementActivate() {
			ArchiveMetaData archiveMetaData = (ArchiveMetaData)WorkingSetReference().GetValue("ArchiveMetaData");
			// Filled on each activation from the metadata in the shared working set, not in the
			// constructor.
			welcomeLbl.Text = new FormattingService().ReplaceDescriptions(archiveMetaData.WelcomePageDescription.ToString());
			return base.OnElementActivate();
		}
	}
}
