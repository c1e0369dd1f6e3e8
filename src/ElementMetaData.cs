/*
 * Wraps one XML element node and reads its attributes on each property access; ID, Assembly and
 * Type must be present, while Codebase, Title and HelpTopic fall back to a default when missing,
 * and Title text passes through ReplaceDescriptions.
 */
using System.Xml;
using Sage.Formatting;
using Sage.Business.CRE;
namespace Sage.Windows.Forms.CRE {

	internal class ElementMetaData {

		private XmlNode _element;

		public ElementMetaData(XmlNode element) {
			_element  = element;
		}

		public string ID {
			get {
				// A missing ID attribute makes the indexer return null, so this throws.
				return _element.Attributes["ID"].Value;
			}
		}

		public string Assembly {
			get {
				return _element.Attributes["Assembly"].Value;
			}
		}

		public string Codebase {
			get {
				XmlAttribute attr = _element.Attributes["Codebase"];
				if (attr != null) {
					return attr.Value;
				}
				// Default used when the element names no Codebase.
				return	"tsPath://Shared/";
			}
		}

		public string Type {
			get {
				return _element.Attributes["Type"].Value;
			}
		}

		public string Title {
			get {
				XmlAttribute attr = _element.Attributes["Title"];
				if (attr != null ) {
					IFormattingService formattingService = new FormattingService();
					return formattingService.ReplaceDescriptions(attr.Value);
				}
				return string.Empty;
			}
		}

		public string HelpTopic {
			get {
				XmlAttribute attr = _element.Attributes["HelpTopic"];
				if (attr != null ) {
					return attr.Value;
				}
				return string.Empty;
			}
		}

	}
}
