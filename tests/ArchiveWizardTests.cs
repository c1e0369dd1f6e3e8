/*
 * Checks ArchiveWizard outside any driven form loop: its default title, ShowDialog without XML
 * giving 0, Show after Dispose throwing ObjectDisposedException, and schema-breaking XML refused
 * with ApplicationException before a form appears.
 */
using System;
using Xunit;

namespace Sage.Windows.Forms.CRE.Tests
{
	public class ArchiveWizardTests
	{
		[Fact]
		public void ShowDialogWithoutXmlReturnsZero()
		{
			using (ArchiveWizard wizard = new ArchiveWizard())
			{
				Assert.Equal("Archive Wizard", wizard.Text);
				Assert.Equal(0, wizard.ShowDialog(IntPtr.Zero));
			}
		}

		[Fact]
		public void ShowDialogAfterDisposeThrows()
		{
			ArchiveWizard wizard = new ArchiveWizard();
			wizard.XML = TestUtil.ArchiveXml;
			wizard.Dispose();
			Assert.Throws<ObjectDisposedException>(() => wizard.Show());
		}

		[Fact]
		public void InvalidXmlIsRefusedBeforeTheFormShows()
		{
			using (ArchiveWizard wizard = new ArchiveWizard())
			{
				wizard.XML = "<ArchiveWizard/>";
				Assert.Throws<ApplicationException>(() => wizard.Show());
			}
		}
	}
}
