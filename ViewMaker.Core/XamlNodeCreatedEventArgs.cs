/*
 * Event data carrying a parent XAML node and the list of nodes created for it.
 */
using System;
using System.Collections.Generic;
namespace ViewMaker.Core
{
    public class XamlNodeCreatedEventArgs : EventArgs
    {
        public XamlNode Parent { get; set; }
        public List<XamlNode> Xaml { get; set; }
    }
}
