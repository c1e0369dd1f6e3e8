/*
 * Checks how ArchiveMetaData reads a wizard XmlDocument: the shared archive XML from TestUtil read
 * back field by field, schema-breaking documents refused with ApplicationException, an unknown
 * data type refused, and a small one-type document with a hidden journal page. Each test builds
 * the object through Read, so the refusals come from the constructor or the lookup methods.
 */
using System;
using System.Xml;
using Xunit;

namespace Sage.Windows.Forms.CRE.Tests
{
	public class ArchiveMetaDataTests
	{
		/// <summary>
		/// The text is loaded into a DOM first, so malformed XML would fail in LoadXml with
		/// XmlException, not with the ApplicationException the schema tests expect.
		/// </summary>
		private static ArchiveMetaData Read(string xml)
		{
			XmlDocument document = new XmlDocument();
			document.LoadXml(xml);
			return new ArchiveMetaData(document);
		}

		[Fact]
		public void ValidDocumentIsReadBack()
		{
			ArchiveMetaData metaData = Read(TestUtil.ArchiveXml);

			Assert.Equal(new[] { "invoice", "Customer" }, metaData.TopLevelDataTypes);
			Assert.False(metaData.OnlyOneDataType());
			// With two data types there is no single one, so SingleDataType is null rather than
			// the first type.
			Assert.Null(metaData.SingleDataType);
			Assert.Equal(new[] { "C2" }, metaData.CriteriaElementIDs("Customer"));
			Assert.Equal(new[] { "P1" }, metaData.PreprocessingElementIDs("invoice"));
			// A type with no preprocessing elements gives null, not an empty array.
			Assert.Null(metaData.PreprocessingElementIDs("Customer"));
			ElementMetaData[] criteria = metaData.CriteriaElements();
			Assert.Equal(2, criteria.Length);
			Assert.Equal("Customer criteria", criteria[1].Title);
			Assert.Equal("Sage.Windows.Forms.CRE.Tests.TestCriteriaElement", criteria[1].Type);
			Assert.Single(metaData.PreprocessingElements());
			Assert.Empty(metaData.WarningElements());
			Assert.Equal("Welcome text", metaData.WelcomePageDescription.ToString());
			Assert.Equal("Pick %Customer% data", metaData.SelectDataPageDescription.ToString());
			Assert.True(metaData.DisplayJournalPage());
			Assert.Equal("Stop now?", metaData.CancelMoveWarning.ToString());
		}

		[Fact]
		public void DocumentThatBreaksTheSchemaIsRefused()
		{
			ApplicationException e = Assert.Throws<ApplicationException>(() => Read("<ArchiveWizard><WelcomePage/></ArchiveWizard>"));
			Assert.Equal("Invalid Archive XML", e.Message);
			// Dropping only the ID of one criteria element is enough to make the whole document
			// invalid.
			Assert.Throws<ApplicationException>(() => Read(TestUtil.ArchiveXml.Replace(" ID='C1'", "")));
		}

		[Fact]
		public void UnknownDataTypeIsRefused()
		{
			Assert.Throws<ApplicationException>(() => Read(TestUtil.ArchiveXml).CriteriaElementIDs("order"));
		}

		[Fact]
		public void HiddenJournalPageAndSingleType()
		{
			ArchiveMetaData metaData = Read("<ArchiveWizard><WarningElement><Element ID='W' Assembly='A' Type='T'/></WarningElement>" +
				"<DataTypes><Type Name='order'><Elements><CriteriaElements/></Elements></Type></DataTypes>" +
				"<JournalPage Display='False'/></ArchiveWizard>");
			Assert.True(metaData.OnlyOneDataType());
			Assert.Equal("order", metaData.SingleDataType);
			Assert.False(metaData.DisplayJournalPage());
			Assert.Equal("W", metaData.WarningElements()[0].ID);
			// A document with no cancel-move warning gives empty text here, not null.
			Assert.Equal(string.Empty, metaData.CancelMoveWarning.ToString());
		}
	}
}
