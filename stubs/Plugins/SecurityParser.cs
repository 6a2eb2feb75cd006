// Stand-in for Mono.Xml.SecurityParser (Mono's mscorlib XML reader): parses an XML text with System.Xml
// and hands it back as a System.Security.SecurityElement tree (tag, attributes, text, children).
using System.Security;
using System.Text;
using System.Xml.Linq;

namespace Mono.Xml
{
    /// <summary>
    /// Reads an XML document into SecurityElements. Attribute values and text are stored escaped, so that
    /// SecurityElement.Attribute(name) and .Text give back the plain values of the document.
    /// </summary>
    public class SecurityParser
    {
        //-----------------------------------------------------------------------------------------------
        // Fields
        //-----------------------------------------------------------------------------------------------

        private SecurityElement m_Root;

        //-----------------------------------------------------------------------------------------------
        // Public API
        //-----------------------------------------------------------------------------------------------

        public SecurityParser()
        {
        }

        /// <summary>Parses the XML text (throws System.Xml.XmlException when it is not well formed).</summary>
        public void LoadXml(string xml)
        {
            m_Root = ToElement(XDocument.Parse(xml).Root);
        }

        /// <summary>The root element of the last document loaded.</summary>
        public SecurityElement ToXml()
        {
            return m_Root;
        }

        //-----------------------------------------------------------------------------------------------
        // Conversion
        //-----------------------------------------------------------------------------------------------

        /// <summary>
        /// An element with its attributes, its children in document order, and as text its own text and
        /// CDATA (not its children's); no text when it has none.
        /// </summary>
        private static SecurityElement ToElement(XElement element)
        {
            SecurityElement result = new SecurityElement(element.Name.LocalName);
            foreach (XAttribute attribute in element.Attributes())
            {
                result.AddAttribute(attribute.Name.LocalName, SecurityElement.Escape(attribute.Value));
            }

            StringBuilder text = new StringBuilder();
            foreach (XNode node in element.Nodes())
            {
                if (node is XText)
                {
                    text.Append(((XText)node).Value);
                }
                else if (node is XElement)
                {
                    result.AddChild(ToElement((XElement)node));
                }
            }

            if (text.Length > 0)
            {
                result.Text = SecurityElement.Escape(text.ToString());
            }
            return result;
        }
    }
}
