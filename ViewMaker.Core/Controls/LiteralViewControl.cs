/*
 * Lets a layout item carry raw XAML text. CreateXaml parses that text into an element and places
 * the XAML of each child item inside it. When the text is empty, only the base output is returned.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using ViewMaker.Core.ViewModels;

namespace ViewMaker.Core.Controls
{
    public class LiteralViewControl : HeaderViewControl
    {
        public class Properties : HeaderViewControl.Properties
        {
            public const string Literal = "Literal";
        }

        public LiteralViewControl()
        {
            ControlType = ViewControlType.Literal;
            // Marked as a panel and always allowed to take children, so other items can be nested
            // inside the literal markup.
            IsPanel = true;
        }

        [ViewProperty("Height", 100)]
        [ViewProperty("IsMultiline", true)]
        public string Literal { get; set; }

        [XmlIgnore]
        [Browsable(false)]
        public override bool CanAddChild
        {
            get
            {
                return true;
            }
        }

        public override List<XamlNode> CreateXaml(XamlNode parent)
        {
            var results = base.CreateXaml(parent);
            if (!string.IsNullOrEmpty(Literal))
            {
                // The literal must be parseable XAML, and the parsed element becomes the parent
                // that each child's XAML is created against.
                var literal = parent.ParseElement(Literal);
                foreach (var child in Item.Children)
                {
                    // A child may return several nodes, and each is appended in order.
                    foreach (var e in child.CreateXaml(literal))
                    {
                        literal.AppendChild(e);
                    }
                }
                ApplyBaseProperty(literal);
                results.Add(literal);
            }
            return results;
        }

    }
}
