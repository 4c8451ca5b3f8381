/*
 * Builds the final XAML string for a layout tree. Generate loads a template document, has the root
 * item create its XAML nodes under it, appends the last node returned to the template, and
 * serializes the result. The default template is a root ContentControl that declares the namespace
 * prefixes and merges a resource dictionary. It is used unless the root element's window settings
 * supply a non-blank template of their own. The class is exported through MEF as an
 * IXamlGenerator.
 */
using System;
using System.Linq;
using System.ComponentModel.Composition;

namespace ViewMaker.Core.Silverlight
{
    [Export(typeof(IXamlGenerator))]
    public class SlXamlGenerator : IXamlGenerator
    {
        /// <summary>
        /// Static and settable, so a new value changes the default template for every instance.
        /// </summary>
        public static string Template { get; set; }

        static SlXamlGenerator()
        {
            Template = @"<ContentControl 
    xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation""
    xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml""                                  
    xmlns:sdk=""http://schemas.microsoft.com/winfx/2006/xaml/presentation/sdk"" 
    xmlns:vg=""clr-namespace:ViewMaker.Core.Silverlight;assembly=SilverlightViewMaker.Core""
    xmlns:i=""http://schemas.microsoft.com/expression/2010/interactivity""
    xmlns:it=""clr-namespace:System.Windows.Controls;assembly=System.Windows.Controls.Input.Toolkit""
    xmlns:input=""clr-namespace:System.Windows.Controls;assembly=System.Windows.Controls.Input""
    xmlns:toolkit=""clr-namespace:System.Windows.Controls;assembly=System.Windows.Controls.Toolkit""
    IsTabStop=""False"" VerticalContentAlignment=""Stretch"" HorizontalContentAlignment=""Stretch""> 
    <ContentControl.Resources>
        <ResourceDictionary>
            <ResourceDictionary.MergedDictionaries>
                <ResourceDictionary Source=""/SilverlightViewMaker.Core;component/silverlight/slgenericresource.xaml""/>
            </ResourceDictionary.MergedDictionaries>
        </ResourceDictionary>
    </ContentControl.Resources>  
</ContentControl>";
        }

        public string Generate(ViewLayoutItem rootItem)
        {
            if (rootItem == null)
            {
                throw new ArgumentNullException("rootItem");
            }

            // The template is loaded again on each call, so each result starts from the template
            // text.
            XamlNode template = this.CreateTemplate(rootItem);

            // ０列目のレイアウトコンテナを取得
            XamlNode rootNode = rootItem.CreateXaml(template).LastOrDefault();

            // あれば登録
            if (rootNode != null)
            {
                // テンプレートノードにルートのレイアウトを登録
                template.AppendChild(rootNode);
            }

            return template.GetXamlCode();

        }

        private XamlNode CreateTemplate(ViewLayoutItem rootItem)
        {
            string template = Template;
            // A window template that is null, empty or only whitespace falls back to the default.
            if (rootItem.Element.WindowSettings != null
                && !string.IsNullOrWhiteSpace(rootItem.Element.WindowSettings.Template))
            {
                template = rootItem.Element.WindowSettings.Template;
            }
            return XamlNode.LoadXaml(template);
        }
    }
}
