/*
 * Builds a WXF document as XML in memory. Calls must come in order: XDeclareStart creates the
 * root, Variable and XDeclare add variables and columns, and XDeclareFinal adds the column list.
 * Each row then goes through AddNew, indexer assignments and Update, and ToString returns the XML.
 */
namespace Dot.StreamObject {
    using System.Xml.Linq;

    public class AttributeMapping {
        public string Name, Caption;
    }

    /// <summary>
    /// Writes a WXF document: variables, the Declare of the columns, then the rows.
    /// </summary>
    public class Wxf {
        private XElement _Root, _Declare, _Row;

        public void XDeclareStart() {
            _Root = new XElement("Wxf");
            _Declare = new XElement("Declare");
        }

        public void Variable(string strName, string strValue, string strType = "string") {
            _Root.Add(new XElement("Variable", new XAttribute("Name", strName), new XAttribute("Type", strType), strValue));
        }

        public void XDeclare(AttributeMapping objMapping) {
            _Declare.Add(new XElement("Column", new XAttribute("Name", objMapping.Name), new XAttribute("Caption", objMapping.Caption)));
        }

        public void XDeclareFinal() {
            _Root.Add(_Declare);
        }

        public void AddNew() {
            _Row = new XElement("Row");
        }

        public object this[string strName] {
            // Each assignment adds a child element named after the column to the current row;
            // assigning one name twice adds two elements.
            set { _Row.Add(new XElement(strName, value)); }
        }

        public void Update() {
            _Root.Add(_Row);
        }

        public override string ToString() {
            return _Root.ToString();
        }
    }
}
