/*
 * Turns a layout item into an sdk DataGrid element in generated XAML. The constructor marks the
 * control as a panel and a data-grid item, hides its header, stretches its alignment and takes
 * default sizes from ViewMakerSettings when they are set. CreateXaml keeps the nodes from the base
 * class first and then adds the grid. The grid's ItemsSource is bound to the item's bind path,
 * with optional SelectedItem binding and command behaviors. Each child is rendered with the grid
 * as its parent, and only data-grid items and Literal controls are placed under DataGrid.Columns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace ViewMaker.Core.Controls
{
	public class DataGridViewControl : HeaderViewControl
	{
		/// <summary>
		/// IsReadOnly doubles as the XAML attribute name written in CreateXaml.
		/// </summary>
		public new class Properties : HeaderViewControl.Properties { public const string SelectedItem = "SelectedItem", IsReadOnly = "IsReadOnly", DoubleClickCommand = "DoubleClickCommand", SelectionChangedCommand = "SelectionChangedCommand"; }

		/// <summary>
		/// Holds a binding path rather than an item; CreateXaml skips the binding only when this is
		/// null.
		/// </summary>
		[ViewProperty("ItemsSource", "BindablePathList")]
		[View(ViewControlType.ComboBox)]
		[ViewProperty("IsEditable", true)]
		public string SelectedItem { get; set; }

		/// <summary>
		/// Written to XAML only when true, so false relies on the grid's own default.
		/// </summary>
		[DefaultValue(false)]
		public bool IsReadOnly { get; set; }

		/// <summary>
		/// Names a view model command; a SelectionChangedBehavior is emitted only when it is
		/// non-empty.
		/// </summary>
		[View(ViewControlType.ComboBox)]
		[System.ComponentModel.DataAnnotations.Display(Name = "SelectionChanged", GroupName = "Command")]
		[ViewProperty("IsEditable", true)]
		[ViewProperty("ItemsSource", "Item.CommandList")]
		public string SelectionChangedCommand { get; set; }

		[ViewProperty("IsEditable", true)]
		[ViewProperty("ItemsSource", "Item.CommandList")]
		[System.ComponentModel.DataAnnotations.Display(GroupName = "Command")]
		[View(ViewControlType.ComboBox)]
		public string DoubleClickCommand { get; set; }

		/// <summary>
		/// Child items become grid columns in CreateXaml.
		/// </summary>
		[XmlIgnore]
		[Browsable(false)]
		public override bool CanAddChild { get { return true; } }

		[XmlIgnore]
		[Browsable(false)]
		public override bool CanOverrideWidth { get { return false; } }

		[XmlIgnore]
		[Browsable(false)]
		public override bool CanOverrideHeight { get { return false; } }

		/// <summary>
		/// Width and height are always serialized, even though CanOverrideWidth and
		/// CanOverrideHeight report false.
		/// </summary>
		public override bool ShouldSerializeWidth()
		{
			return true;
		}

		public override bool ShouldSerializeHeight()
		{
			return true;
		}

		public DataGridViewControl()
		{
			this.ControlType = ViewControlType.DataGrid;
			this.IsPanel = true;
			this.IsDataGridItem = true;
			HeaderPosition = LayoutHeaderPosition.Hidden;
			StreachAlign();
			// A setting without a value leaves Width and Height as the base class set them.
			if (ViewMakerSettings.Instance.DefaultDataGridHeight.HasValue)
				Height = ViewMakerSettings.Instance.DefaultDataGridHeight;
			if (ViewMakerSettings.Instance.DefaultDataGridWidth.HasValue)
				Width = ViewMakerSettings.Instance.DefaultDataGridWidth;
		}

		public override List<XamlNode> CreateXaml(XamlNode parent)
		{
			// The base nodes keep their order, and the grid element is appended after them.
			var nodes = base.CreateXaml(parent);
			var element = parent.CreateElement("sdk", "http://schemas.microsoft.com/winfx/2006/xaml/presentation/sdk", "DataGrid");

			// An AutoGenerateColumns entry in AdditionalProperty takes precedence over the false
			// written here.
			if (!AdditionalProperty.ContainsKey("AutoGenerateColumns"))
				element.SetAttribute("AutoGenerateColumns", "false");

			if (IsReadOnly)
				element.SetAttribute(Properties.IsReadOnly, IsReadOnly.ToString());

			SetBindingAttribute(element, "ItemsSource", Item.BindPath, true);
			if (SelectedItem != null)
			{
				SetBindingAttribute(element, "SelectedItem", SelectedItem, false);
			}
			var columns = element.CreateElement("sdk", "http://schemas.microsoft.com/winfx/2006/xaml/presentation/sdk", "DataGrid.Columns");
			element.AppendChild(columns);
			if (!String.IsNullOrEmpty(SelectionChangedCommand))
				AddBehavior(element, "SelectionChangedBehavior", SelectionChangedCommand);
			if (!String.IsNullOrEmpty(DoubleClickCommand))
				AddBehavior(element, "DataGridDoubleClickBehavior", DoubleClickCommand);

			// Every child's CreateXaml runs with the grid as parent, but elements from children
			// that are neither data-grid items nor Literal controls are dropped.
			foreach (var child in Item.Children)
			{
				foreach (var childElement in child.CreateXaml(element))
				{
					if (child.Element.IsDataGridItem || child.ControlType == ViewControlType.Literal)
						columns.AppendChild(childElement);
				}
			}
			// Base properties are applied after the columns and behaviors are built.
			ApplyBaseProperty(element);
			nodes.Add(element);
			return nodes;
		}
	}
}
