using System;
using System.Reflection;
using System.IO;
using System.Resources;
using System.Xml;
using System.Xml.Schema;
using System.Text;
using Sage.Business.CRE;
using Sage.Formatting;
using Syncfusion.Windows.Forms.Grid;

namespace Sage.Windows.Forms.CRE {
	/// <summary>
	/// Read-only view over an archive wizard XML definition. The document must pass the embedded
	/// Archive.xsd schema before any member reads it.
	/// </summary>
	internal class ArchiveMetaData {

		#region Constructors

		public ArchiveMetaData(XmlDocument document) {
			// validate the document first
			bool success = ValidateNode(document);
			if (success == false) {
				// Any schema warning or error rejects the document. No partly valid document is
				// kept.
				throw new ApplicationException("Invalid Archive XML");
			}
			_doc = document;
		}

		#endregion

		#region Public methods

		public bool OnlyOneDataType () {
			XmlNodeList typeNodes = _doc.SelectNodes("/ArchiveWizard/DataTypes/Type");
			if (typeNodes.Count == 1) {
				return true;
			}
			return false;
		}

		public string SingleDataType {
			get {
				XmlNodeList typeNodes = _doc.SelectNodes("/ArchiveWizard/DataTypes/Type");
				if (typeNodes.Count == 1) {
					// The raw Name attribute goes through ReplaceDescriptions. GetTypeNode
					// compares against this replaced text, so callers must pass the same form
					// back.
					string value =typeNodes[0].Attributes["Name"].Value; 

					IFormattingService formattingService = new FormattingService();
					return formattingService.ReplaceDescriptions(value);
				}
				return null;
			}
		}
	    
		public string[] TopLevelDataTypes {
			get {
				XmlNodeList typeNodes = _doc.SelectNodes("/ArchiveWizard/DataTypes/Type");
				string[] nodes = new string[typeNodes.Count];
				for (int i = 0; i < typeNodes.Count; i++) {
					string value =typeNodes[i].Attributes["Name"].Value; 

					IFormattingService formattingService = new FormattingService();
					nodes[i] = formattingService.ReplaceDescriptions(value);
				}

				return nodes;
			}
		}

		public string[] CriteriaElementIDs (string dataType) {
			XmlNode typeNode = GetTypeNode(dataType);
			// Elements and CriteriaElements are reached without null checks, so a type lacking
			// either throws NullReferenceException.
			XmlNodeList criteriaNodes = typeNode.SelectSingleNode("Elements").SelectSingleNode("CriteriaElements").SelectNodes("Element");
			return ElementIDs(criteriaNodes);
		}

		public string[] PreprocessingElementIDs(string dataType) {
			XmlNode typeNode = GetTypeNode(dataType);
			XmlNode preproc = typeNode.SelectSingleNode("Elements").SelectSingleNode("PreprocessingElements");
			if (preproc != null) {
				XmlNodeList preprocNodes  = preproc.SelectNodes("Element");
				return ElementIDs(preprocNodes);
			}
			// A type with no PreprocessingElements gives null here, not an empty array.
			return null;
		}

		public ElementMetaData[] WarningElements() {
			int count = 0;
			XmlNode warning = _doc.SelectSingleNode("ArchiveWizard").SelectSingleNode("WarningElement");
			XmlNode element = null;
			if (warning != null) {
				element = warning.SelectSingleNode("Element");
				count = 1;
			}
			// The array has length 1 whenever WarningElement exists. Its slot stays null if that
			// node has no Element child.
			ElementMetaData[] metaData = new ElementMetaData[count];
			if (count == 1 && element != null) {
				metaData[0] = new ElementMetaData(element);
			}
			return metaData;
		}
		
		public ElementMetaData[] CriteriaElements() {
			return GetElements(CRITERIA_ELEMENT);
		}

		public ElementMetaData[] PreprocessingElements() {
			return GetElements(PREPROC_ELEMENT);
		}

		public StringBuilder WelcomePageDescription {
			get {
				XmlNode node = _doc.SelectSingleNode("ArchiveWizard").SelectSingleNode("WelcomePage");
				return GetPageAttribute(node, DESCRIPTION);
			}
		}

		public StringBuilder SelectDataPageDescription {
			get {
				XmlNode node = _doc.SelectSingleNode("ArchiveWizard").SelectSingleNode("SelectDataPage");
				return GetPageAttribute(node, DESCRIPTION);
			}
		}

		public bool DisplayJournalPage() {
			XmlNode node = _doc.SelectSingleNode("ArchiveWizard").SelectSingleNode("JournalPage");
			StringBuilder display = GetPageAttribute(node, DISPLAY);

			bool displayJournal = true;

			if (display.Length > 0) {
				// An empty or missing Display attribute means the page is shown. Any other value
				// must be "true" or "false", ignoring case, or Convert throws FormatException.
				displayJournal = Convert.ToBoolean(display.ToString());
			}

			return displayJournal;
		}

		public StringBuilder CancelMoveWarning {
			get {
				StringBuilder warning = new StringBuilder();
				XmlNode node = _doc.SelectSingleNode("ArchiveWizard").SelectSingleNode("MovingPage");
				if (node != null && node.Attributes["CancelMoveWarning"] != null) {
					warning.Append(node.Attributes["CancelMoveWarning"].Value);
				}
				return warning;
			}
		}

		#endregion
		
		#region Private Methods
		
		private XmlNode GetTypeNode(string dataType) {
			XmlNode typeNode = null;
			XmlNodeList typeNodes = _doc.SelectNodes(TYPE_ROOT);
			foreach (XmlNode node in typeNodes) {
				IFormattingService formattingService = new FormattingService();
				string value =node.Attributes[DATA_TYPE].Value; 

				value = formattingService.ReplaceDescriptions(value);
				if (value == dataType) {
					typeNode = node;
					break;
				}
			}
			if (typeNode == null) {
				// An unknown data type is an error, not an empty result.
				throw new ApplicationException ("No matching type node was found.");
			}
			return typeNode;
		}

		private ElementMetaData[] GetElements (string type) {
			// This builds a query over every Type, for example
			// "/ArchiveWizard/DataTypes/Type/Elements/CriteriaElements/Element". The result merges
			// elements of all data types in document order.
			string nodeName = string.Format("{0}/{1}/{2}", TYPE_ELEMENT, type, ELEMENT);
			XmlNodeList nodeList = _doc.SelectNodes(nodeName);

			int count = 0;
			if (nodeList != null) {
				count += nodeList.Count;
			}
			ElementMetaData[] elements = new ElementMetaData[count];

			int i = 0;
			if (nodeList != null) {
				foreach (XmlNode node in nodeList) {
					elements[i] = new ElementMetaData(node);
					i++;
				}
			}
			return elements;
		}

		private string[] ElementIDs (XmlNodeList nodeList) {
			if (nodeList != null) {
				string[] ids = new string[nodeList.Count];
				for (int i = 0; i < nodeList.Count; i++) {
					ids[i] = nodeList[i].Attributes["ID"].Value;
				}
				return ids;
			}
			return null;
		}


		#endregion
		
		#region Validator METHODS

		/// <summary>
		/// Validates the modified return node to the XSD described
		/// </summary>
		/// <param name="node">the input validated node</param>
		private static bool ValidateNode(XmlNode node) {
			
			// The flag is static and reset on every call, so two validations running at the same
			// time on different threads would share it.
			_isNodeValid = true;

			// get the Archive.xsd Xml schema
			Assembly myAssembly = Assembly.GetExecutingAssembly();
			string resourceName = "Sage.Windows.Forms.CRE.Archive.xsd";
			Stream stream = myAssembly.GetManifestResourceStream(resourceName);
			XmlTextReader xsdStream = new XmlTextReader(stream);

			//convert the XmlReturn return node to a string
			//declare a dual reading string
			StringReader stringReader = new StringReader(node.OuterXml);

			//convert the string back to a node so we can step through it
			XmlReader xmlReader = new XmlTextReader(stringReader);

			// validate the node here just as if loading it
			XmlValidatingReader reader = new XmlValidatingReader(xmlReader);

			// do not resolve external entities or DTDs
			reader.XmlResolver = new System.Xml.Resolvers.XmlPreloadedResolver(System.Xml.Resolvers.XmlKnownDtds.None);

			//set type
			reader.ValidationType = ValidationType.Schema;	

			//add the description XSD
			reader.Schemas.Add(null, xsdStream);

			//add a validation event to handle any validation problems.
			reader.ValidationEventHandler += new ValidationEventHandler(OnValidation);

			try {
				while (reader.Read()) {
					//just reading here!!
				}
			}
			catch (XmlException) {
				// Malformed XML, as opposed to a schema mismatch, leaves as XmlException instead
				// of returning false. The readers below are then not closed.
				throw; //IMPLICITLY PRESERVING THE STACK TRACE
			}

			xsdStream.Close();
			stream.Close();
			stringReader.Close();
			xmlReader.Close();
			reader.Close();

			//validate the validation of the xml return
			return _isNodeValid;
		}

		/// <summary>
		/// This event is raised by the Validate method if a validation problem is encountered.
		/// The node is assumed valid, and if this callback is hit once,
		/// it is assumed we are looking at the wrong version of archive and the validation
		/// will return false.
		/// </summary>
		/// <param name="sender">the sender</param>
		/// <param name="args">eventargs</param>
		private static void OnValidation(object sender, ValidationEventArgs args) {
			_isNodeValid = false;
		}

		#endregion Validator METHODS

		#region Private Utility Methods

		/// <summary>
		/// Always returns a builder, empty when the node or attribute is missing, so callers test
		/// Length instead of null.
		/// </summary>
		private StringBuilder GetPageAttribute(XmlNode node, string attributeName) {
			StringBuilder attr = new StringBuilder();
			if (node != null && node.Attributes[attributeName] != null) {
				attr.Append(node.Attributes[attributeName].Value);
			}
			return attr;
		}

		#endregion

		#region CONSTANTS

		const	string			TYPE_ROOT				= "/ArchiveWizard/DataTypes/Type";
		const	string			TYPE_ELEMENT			= TYPE_ROOT + "/Elements";
		
		const	string			ELEMENT					= "Element";
		const	string			CRITERIA_ELEMENT		= "CriteriaElements";
		const	string			PREPROC_ELEMENT			= "PreprocessingElements";
		const	string			DATA_TYPE				= "Name";
		const	string			DESCRIPTION				= "Description";
		const	string			DISPLAY					= "Display";
		#endregion CONSTANTS

		#region Private Members

		/// <summary>
		/// Stores the validation state for archive XML node
		/// </summary>
		private static bool		_isNodeValid			= true;

		private				XmlDocument			_doc;

		#endregion Private Members
	}
}
