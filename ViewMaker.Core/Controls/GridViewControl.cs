/*
 * Builds a XAML Grid for a panel layout item and places each child in a cell by moving a
 * row/column cursor. CreateXaml first resets the runtime state and sizes the grid with
 * SetupRowColumnSize. For each child it then sets Grid.Row, Grid.Column and spans, records any
 * explicit widths and heights, and calls GetNextCell to register the occupied cells and advance
 * the cursor. Orientation decides whether the cursor fills rows or columns first. The registered
 * cells then decide how many RowDefinitions and ColumnDefinitions are written.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace ViewMaker.Core.Controls
{
    public class GridViewControl : PanelViewControl
    {
        /// <summary>
        /// String constants naming the grid's layout properties, added to the panel's own set.
        /// </summary>
        public class Properties : PanelViewControl.Properties
        {
            public const string ItemColumnSize = "ItemColumnSize";
            public const string ItemRowSize = "ItemRowSize";
            public const string Orientation = "Orientation";
        }

        [Display(Name = "Grid ColumnSize", GroupName = "Layout")]
        [DefaultValue(1)]
        public int ItemColumnSize { get; set; }

        [Display(Name = "Grid RowSize", GroupName = "Layout")]
        [DefaultValue(1)]
        public int ItemRowSize { get; set; }


        [View(ViewControlType.ComboBox)]
        [ViewProperty("ItemsSource", "OrientationList")]
        [Display(GroupName = "Layout")]
        public LayoutOrientation Orientation { get; set; }

        /// <summary>
        /// Returning true makes the ShouldSerialize convention write this value even when it
        /// matches a default; the constructor sets it from settings.
        /// </summary>
        public override bool ShouldSerializeHeaderHorizontalContentAlignment()
        {
            return true;
        }

        /// <summary>
        /// Always serialized, like the header alignment above.
        /// </summary>
        public override bool ShouldSerializeVerticalAlignment()
        {
            return true;
        }

        #region Runtime属性

        /// <summary>
        /// Every cell taken so far, including cells covered by spans; used to skip occupied cells
        /// and to count the row and column definitions.
        /// </summary>
        List<Cell> cells;
        /// <summary>
        /// Cursor of the cell the current child is placed in.
        /// </summary>
        int ColumnIdx;
        int RowIdx;
        /// <summary>
        /// Effective grid size from SetupRowColumnSize; the cursor wraps at these values, though
        /// spans can register cells beyond them.
        /// </summary>
        int columnSize;
        int rowSize;

        /// <summary>
        /// Explicit row heights and column widths keyed by index; a later child on the same index
        /// overwrites an earlier one.
        /// </summary>
        Dictionary<int, string> rowHeight;
        Dictionary<int, string> columnWidth;
        #endregion

        /// <summary>
        /// Defaults come from ViewMakerSettings.Instance, except the 1x1 item size.
        /// </summary>
        public GridViewControl()
        {
            ControlType = ViewControlType.Grid;
            IsPanel = true;
            HeaderHorizontalContentAlignment = ViewMakerSettings.Instance.DefaultGridHeaderHorizontalContentAlignment;
            ItemColumnSize = 1;
            ItemRowSize = 1;
            Orientation = ViewMakerSettings.Instance.DefaultGridOrientation;
            //默认Header方式
            HeaderPosition = ViewMakerSettings.Instance.DefaultGridHeaderPosition;
        }

        public override List<XamlNode> CreateXaml(XamlNode parent)
        {
            // Runtime state is rebuilt on every call, so CreateXaml can run more than once on the
            // same control.
            rowHeight = new Dictionary<int, string>();
            columnWidth = new Dictionary<int, string>();
            cells = new List<Cell>();
            ColumnIdx = 0;
            RowIdx = 0;
            SetupRowColumnSize();

            var panel = CreatePanel(parent, "Grid");
            foreach (var child in Item.Children)
            {
                var header = child.Element as HeaderViewControl;
                var itemIdx = 0;
                if (header != null)
                {
                    // A header child places its items side by side from the cursor column; only
                    // the first item of a Flat header is treated as a header and gets no span.
                    foreach (var headerItem in CreateHeaderControl(child, panel))
                    {

                        panel.AppendChild(headerItem);
                        SetGridRowColumn(child, headerItem, itemIdx, itemIdx == 0 && header.ActualHeaderPosition == LayoutHeaderPosition.Flat);
                        itemIdx++;
                    }
                }
                else
                {
                    foreach (var item in child.CreateXaml(panel))
                    {
                        // Plain children get the item attributes, including the default vertical
                        // centering, before they are placed.
                        SetItemAttribute(child, item);

                        panel.AppendChild(item);

                        SetGridRowColumn(child, item, itemIdx, false);

                        itemIdx++;
                    }
                }

                // Sizes and the next cell come after placement because both read the current
                // child's cursor, and GetNextCell moves it.
                SetGridWidthHeight(child);

                GetNextCell(child);
            }
            // Both definition sets need the full set of registered cells, so they are written
            // after the loop.
            CreateRowDefinition(panel);
            CreateColumnDefinition(panel);

            SetBindingAttribute(panel, "DataContext", Item.BindPath, true);
            ApplyBaseProperty(panel);
            // A non-null Decoration is returned instead of the panel.
            return new List<XamlNode> { Decoration ?? panel };
        }

        /// <summary>
        /// Children without an explicit VerticalAlignment are centered in their cell.
        /// </summary>
        protected override void SetItemAttribute(ViewLayoutItem targetItem, XamlNode targetXaml)
        {
            base.SetItemAttribute(targetItem, targetXaml);
            if (!targetItem.Control.VerticalAlignment.HasValue)
                targetXaml.SetAttribute("VerticalAlignment", LayoutVerticalAlignment.Center.ToString());
        }


        /// <summary>
        /// When only one dimension is set, the other is derived so the children fit. Example:
        /// ItemColumnSize 3 with RowSpans 1,1,1,1 gives (4 - 1) / 3 + 1 = 2 rows, and a RowSpan of
        /// 0 counts as a full columnSize. With no children the sum is 0 and the result stays 1.
        /// When both are 1, any Flat header raises rowSize to 2; when both are set they are used as
        /// given.
        /// </summary>
        void SetupRowColumnSize()
        {
            rowSize = ItemRowSize;
            columnSize = ItemColumnSize;
            if (columnSize != 1 && rowSize == 1)
                rowSize = (Item.Children.Sum(x => x.Control.RowSpan == 0 ? columnSize : x.Control.RowSpan) - 1) / columnSize + 1;
            else if (rowSize != 1 && columnSize == 1)
                columnSize = (Item.Children.Sum(x => x.Control.ColumnSpan == 0 ? rowSize : x.Control.ColumnSpan) - 1) / rowSize + 1;
            else if (rowSize == 1 && columnSize == 1)
                foreach (var child in Item.Children)
                {
                    var header = child.Element as HeaderViewControl;
                    if (header != null && header.ActualHeaderPosition == LayoutHeaderPosition.Flat)
                        rowSize = 2;
                }
        }

        /// <summary>
        /// GridHeight applies to the cursor row. A Flat header takes two columns: its label column
        /// gets auto unless a width is already recorded, and GridWidth goes to the content column
        /// after it.
        /// </summary>
        void SetGridWidthHeight(ViewLayoutItem child)
        {
            var header = child.Element as HeaderViewControl;

            if (!string.IsNullOrEmpty(child.Control.GridHeight))
                rowHeight[RowIdx] = child.Control.GridHeight;

            if (header != null && header.ActualHeaderPosition == LayoutHeaderPosition.Flat)
            {
                if (!columnWidth.ContainsKey(ColumnIdx))
                    columnWidth[ColumnIdx] = "auto";
                if (!string.IsNullOrEmpty(child.Control.GridWidth))
                    columnWidth[ColumnIdx + 1] = child.Control.GridWidth;
            }
            else if (!string.IsNullOrEmpty(child.Control.GridWidth))
                columnWidth[ColumnIdx] = child.Control.GridWidth;
        }

        /// <summary>
        /// Writes one ColumnDefinition per column up to the highest registered column, with a Width
        /// only where one was recorded, so the others keep the Grid default. Nothing is written
        /// when no cell was registered.
        /// </summary>
        void CreateColumnDefinition(XamlNode panel)
        {
            if (cells.Count == 0) return;

            XamlNode colDefs = panel.AddElement("Grid.ColumnDefinitions");
            for (int i = 0; i <= cells.Max(x => x.Column); i++)
            {
                XamlNode colDef = colDefs.AddElement("ColumnDefinition");
                if (columnWidth.ContainsKey(i))
                    colDef.SetAttribute("Width", columnWidth[i]);

            }
        }
        /// <summary>
        /// Works like the columns, except every row gets a Height, which is auto unless one was
        /// recorded.
        /// </summary>
        void CreateRowDefinition(XamlNode panel)
        {
            if (cells.Count == 0) return;

            XamlNode rowDefs = panel.AddElement("Grid.RowDefinitions");
            for (int i = 0; i <= cells.Max(x => x.Row); i++)
            {
                XamlNode rowDef = rowDefs.AddElement("RowDefinition");
                rowDef.SetAttribute("Height",
                    rowHeight.ContainsKey(i) ? rowHeight[i] : "auto");
            }
        }

        /// <summary>
        /// 指示位置后移。切换到下一Cell时, 登记使用的Cell
        /// </summary>
        /// <param name="child"></param>
        void GetNextCell(ViewLayoutItem child)
        {
            // A RowSpan of 0 registers the rest of the rows, as its Grid.RowSpan covers them.
            var colUse = GetColumnUseSize(child);
            var rowUse = child.Control.RowSpan == 0 ? GetCurrentRowSize() - RowIdx : child.Control.RowSpan;
            // Cells already registered by an earlier span are skipped, so each cell is listed
            // once.
            for (int i = 0; i < colUse; i++)
                for (int j = 0; j < rowUse; j++)
                {
                    var useCell = new Cell
                    {
                        Column = ColumnIdx + i,
                        Row = RowIdx + j
                    };
                    if (!cells.Any(x => x.Column == useCell.Column && x.Row == useCell.Row))
                        cells.Add(useCell);
                }
            // Steps the cursor once in Orientation order, wrapping at rowSize or columnSize, and
            // repeats while it lands on a taken cell. Example: Horizontal, columnSize 2, a
            // ColumnSpan 2 child at (0,0) takes columns 0 and 1; the cursor moves to column 1,
            // which is taken, then wraps to column 0 of row 1.
            do
            {
                if (Orientation == LayoutOrientation.Vertical)
                {
                    RowIdx++;
                    if (RowIdx >= rowSize)
                    {
                        ColumnIdx++;
                        RowIdx -= rowSize;
                    }
                }
                else
                {
                    ColumnIdx++;
                    if (ColumnIdx >= columnSize)
                    {
                        RowIdx++;
                        ColumnIdx -= columnSize;
                    }
                }
            } while (cells.Any(x => x.Column == ColumnIdx && x.Row == RowIdx));
        }
        /// <summary>
        /// ColumnSpan 0 takes the rest of the current width with no Flat extra; otherwise the span
        /// gains one for a Flat header's label, so ColumnSpan 1 becomes 2.
        /// </summary>
        int GetColumnUseSize(ViewLayoutItem item)
        {
            int colEdUse = item.Control.ColumnSpan;
            if (colEdUse == 0)
                return GetCurrentColumnSize() - ColumnIdx;

            //Header Flat需要多占一个Cell
            var header = item.Element as HeaderViewControl;
            if (header != null && header.ActualHeaderPosition == LayoutHeaderPosition.Flat)
                colEdUse++;
            return colEdUse;
        }

        /// <summary>
        /// Places an item at the cursor row, offset by itemIdx columns. A span of 1 writes nothing;
        /// a span of 0 stretches to the current grid width or height from the cursor, counting only
        /// cells registered before this child.
        /// </summary>
        void SetGridRowColumn(ViewLayoutItem child, XamlNode item, int itemIdx, bool isHeader)
        {
            SetGridRowColumn(item, RowIdx, ColumnIdx + itemIdx);

            if (!isHeader)
            {
                int? gridColumnSpan = null;
                if (child.Control.ColumnSpan > 1)
                    gridColumnSpan = child.Control.ColumnSpan;
                if (child.Control.ColumnSpan == 0)
                    gridColumnSpan = GetCurrentColumnSize() - ColumnIdx;
                if (gridColumnSpan.HasValue && gridColumnSpan > 1)
                    item.SetAttribute("Grid.ColumnSpan", gridColumnSpan.Value.ToString());

                int? gridRowSpan = null;
                if (child.Control.RowSpan > 1)
                    gridRowSpan = child.Control.RowSpan;
                if (child.Control.RowSpan == 0)
                    gridRowSpan = GetCurrentRowSize() - RowIdx;
                if (gridRowSpan.HasValue && gridRowSpan > 1)
                    item.SetAttribute("Grid.RowSpan", gridRowSpan.Value.ToString());
            }
        }

        /// <summary>
        /// The width is the larger of columnSize and the highest registered column plus one, so
        /// spans past the planned size widen it; columnSize 2 with a cell at column 3 gives 4.
        /// </summary>
        int GetCurrentColumnSize()
        {
            var size = 0;
            if (cells.Count > 0)
                size = cells.Max(x => x.Column) + 1;
            if (size < columnSize)
                size = columnSize;
            return size;
        }
        /// <summary>
        /// Same rule as the width, applied to rows.
        /// </summary>
        int GetCurrentRowSize()
        {
            var size = 0;
            if (cells.Count > 0)
                size = cells.Max(x => x.Row) + 1;
            if (size < rowSize)
                size = rowSize;
            return size;
        }

        void SetGridRowColumn(XamlNode item, int row, int column)
        {
            item.SetAttribute("Grid.Row", row.ToString());
            item.SetAttribute("Grid.Column", column.ToString());
        }

        /// <summary>
        /// Cells are matched by comparing Column and Row explicitly wherever they are looked up.
        /// </summary>
        internal struct Cell
        {
            public int Column { get; set; }
            public int Row { get; set; }
        }
    }
}
