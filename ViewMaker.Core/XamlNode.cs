/*
 * Thin wrapper around an XElement, used to build and edit XAML markup. New elements are created in
 * the XAML presentation namespace but stay detached until AddElement or AppendChild adds them.
 * Every wrapper, including those from ChildElements, points at the live element, so edits through
 * any of them change the same tree. SetAttribute treats null as remove, and GetXamlCode serializes
 * the finished tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace ViewMaker.Core
{
    public class XamlNode
    {
        public static XamlNode LoadXaml(string xamlString)
        {
            return new XamlNode() { Node = XElement.Parse(xamlString) };
        }

        public string GetXamlCode()
        {
            var reader = this.Node.CreateReader();
            // Reloading through a reader into an XDocument lets OmitDuplicateNamespaces drop
            // namespace declarations that repeat an ancestor's.
            var doc = System.Xml.Linq.XDocument.Load(reader);
            return doc.ToString(System.Xml.Linq.SaveOptions.OmitDuplicateNamespaces);  
        }

        public XElement Node { get; set; }

        public XamlNode() { }

        public XamlNode(XElement node)
        {
            Node = node;
        }

        public string Name
        {
            // Returns the local name only, without the namespace, e.g. CheckBox.
            get { return Node.Name.LocalName; }
        }

        public string InnerXml
        {
            get
            {
                // The reader returns the markup of the children without the element's own tags.
                var r = Node.CreateReader();
                r.MoveToContent();
                return r.ReadInnerXml();
            }
            set
            {
                // RemoveAll clears attributes as well as children. The value must parse as a
                // single root element, or Parse throws XmlException.
                Node.RemoveAll();
                var childNode = System.Xml.Linq.XElement.Parse(value);
                Node.Add(childNode);
            }
        }

        public string InnerText
        {
            get
            {
                return Node.Value;
            }
            // Setting Value replaces all child content with one text node.
            set { Node.Value = value; }
        }

        public XamlNode ParseElement(string xmlString)
        {
            var newNode = new XamlNode(XElement.Parse(xmlString));
            return newNode;
        }

        public XamlNode AppendChild(XamlNode item)
        {
            Node.Add(item.Node);
            return item;
        }

        public void InsertAttribute(int index, string attr, string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // Valid indexes run from 0 to the attribute count; an index equal to the count
            // appends.
            var count = Node.Attributes().Count();
            if (index < 0 || count < index)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            // XElement cannot insert an attribute at a position, so the attributes are
            // snapshotted, removed and re-added around the new one. For example, A, B, C with
            // index 1 become A, new, B, C.
            var tmp = Node.Attributes().ToList();
            Node.RemoveAttributes();
            if (index > 0)
            {
                Node.Add(tmp.Take(index));
            }
            Node.Add(new XAttribute(attr, value));
            if (tmp.Count > index)
            {
                Node.Add(tmp.Skip(index));
            }
        }

        public void SetAttribute(string attr, string value)
        {
            // A null value removes an existing attribute or adds nothing; a non-null value adds or
            // overwrites. For example, SetAttribute("Width", null) deletes Width if it is present.
            if (Node.Attribute(attr) == null)
            {
                if (value != null)
                {
                    Node.Add(new XAttribute(attr, value));
                }
            }
            else
            {
                if (value != null)
                {
                    Node.Attribute(attr).Value = value;
                }
                else
                {
                    Node.Attribute(attr).Remove();
                }
            }
        }

        public void SetAttribute(string attr, string ns, string value)
        {
            // Builds the expanded-name form {namespace}local that XName parses, so the attribute
            // lands in that namespace; the null and overwrite rules match the two-argument
            // overload.
            var attrName = "{" + ns + "}" + attr;

            if (Node.Attribute(attrName) == null)
            {
                if (value != null)
                {
                    Node.Add(new XAttribute(attrName, value));
                }
            }
            else
            {
                if (value != null)
                {
                    Node.Attribute(attrName).Value = value;
                }
                else
                {
                    Node.Attribute(attrName).Remove();
                }
            }
        }

        public bool HasAttribute(string attr)
        {
            return (Node.Attribute(attr) != null);
        }

        public XamlNode AddElement(string element)
        {
            var newNode = CreateElement(element);
            Node.Add(newNode.Node);
            return newNode;
        }

        public XamlNode CreateElement(string element)
        {
            return new XamlNode(new XElement("{http://schemas.microsoft.com/winfx/2006/xaml/presentation}" + element));
        }

        public XamlNode CreateElement(string prefix, string localName, string element)
        {
            var node = new XElement("{" + localName + "}" + element);
            return new XamlNode(node);
        }

        public List<XamlNode> ChildElements
        {
            get
            {
                var list = new List<XamlNode>();
                // Only element children are wrapped; text and comment nodes are skipped, and a new
                // list is built on each read.
                foreach (XElement childNode in Node.Nodes().OfType<XElement>())
                {
                    list.Add(new XamlNode(childNode));
                }
                return list;
            }
        }

        public void SetDefaultNamespace()
        {
            // An attribute named xmlns declares the default namespace when the tree is serialized.
            this.SetAttribute("xmlns", "http://schemas.microsoft.com/winfx/2006/xaml/presentation");
        }
    }
}
