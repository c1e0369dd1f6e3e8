/*
 * Page where the user picks one top-level data type from the archive metadata. The choice reaches
 * the wizard only through the working set, and only when moving forward.
 */
using System;
using System.Resources;
using System.Windows.Forms;
using Sage.Business.CRE;
using Sage.Windows.Forms;

namespace Sage.Windows.Forms.CRE {

	/// <summary>
	/// Shows SelectDataPage/@Description and the data types; on moving forward the chosen type goes
	/// into the working set as "DataType".
	/// </summary>
	public class SelectDataPageUIElement : UIElementsBase {
		private System.Windows.Forms.Label descriptionLbl;
		private System.Windows.Forms.ListBox dataTypesLst;
		private ResourceManager _resourceManager;

		public SelectDataPageUIElement(object workingSet) : base(workingSet) {
			InitializeComponent();
			_resourceManager = new ResourceManager("Sage.Windows.Forms.CRE.StringTable",
				System.Reflection.Assembly.GetExecutingAssembly());
			Description = _resourceManager.GetString("SELECT_DATA_SUBTITLE");

			ArchiveMetaData archiveMetaData = (ArchiveMetaData)WorkingSetReference().GetValue("ArchiveMetaData");
			// The formatting service replaces %Name% tokens in the description; this runs once, at
			// construction.
			descriptionLbl.Text = new FormattingService().ReplaceDescriptions(archiveMetaData.SelectDataPageDescription.ToString());
			dataTypesLst.Items.AddRange(archiveMetaData.TopLevelDataTypes);
			// The first type starts selected, so SelectedItem is set when Next is pressed; with an
			// empty list, index 0 throws.
			dataTypesLst.SelectedIndex = 0;
		}

		private void InitializeComponent() {
			this.descriptionLbl = new System.Windows.Forms.Label();
			this.dataTypesLst = new System.Windows.Forms.ListBox();
			this.SuspendLayout();
			// 
			// descriptionLbl
			// 
			this.descriptionLbl.Dock = System.Windows.Forms.DockStyle.Top;
			this.descriptionLbl.Name = "descriptionLbl";
			this.descriptionLbl.Size = new System.Drawing.Size(376, 40);
			this.descriptionLbl.TabIndex = 0;
			// 
			// dataTypesLst
			// 
			this.dataTypesLst.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataTypesLst.Name = "dataTypesLst";
			this.dataTypesLst.TabIndex = 1;
			// 
			// SelectDataPageUIElement
			// 
			this.Controls.Add(this.dataTypesLst);
			this.Controls.Add(this.descriptionLbl);
			this.Name = "SelectDataPageUIElement";
			this.Size = new System.Drawing.Size(376, 240);
			this.ResumeLayout(false);
		}

		public override bool OnElementDeactivate(ElementDeactivationDirection eDirection) {
			// Going back leaves any earlier DataType in place. The wizard rebuilds its type pages
			// only when this value differs from the one last used.
			if (eDirection == ElementDeactivationDirection.Forwards) {
				WorkingSetReference().AddValue("DataType", (string)dataTypesLst.SelectedItem);
			}
			return base.OnElementDeactivate(eDirection);
		}
	}
}
