// Stand-in for the CMS host's XML field value, such as <image mediaid="{...}" />.
using System.Xml.Linq;

namespace Sitecore.Shell.Applications.ContentEditor
{
    public class XmlValue
    {
        private readonly XElement element;

        public XmlValue(string xml, string tagName)
        {
            try
            {
                element = string.IsNullOrEmpty(xml) ? new XElement(tagName) : XElement.Parse(xml);
            }
            catch (System.Xml.XmlException)
            {
                element = new XElement(tagName);
            }
        }

        public string GetAttribute(string name)
        {
            return (string)element.Attribute(name) ?? string.Empty;
        }

        public override string ToString()
        {
            return element.HasAttributes || element.HasElements ? element.ToString(SaveOptions.DisableFormatting) : string.Empty;
        }
    }
}
