namespace ViewMaker.Core
{
    /// <summary>
    /// The kinds of controls a layout item can produce. Grid is the type set by GridViewControl.
    /// </summary>
    public enum ViewControlType
    {
        None,

        Label,
        TextBox,
        ComboBox,
        ListBox,
        RadioButtonList,

        ItemsControl,

        CheckBox,

        DatePicker,

        Button,
        Hyperlink,

        Canvas,
        StackPanel,
        Grid,

        DataGrid,
        /// <summary>
        /// DataGrid column kinds are for use inside a DataGrid only.
        /// </summary>
        DataGridTextColumn,
        DataGridCheckBoxColumn,
        DataGridComboBoxColumn,

        TreeView,
        TabControl,

        Literal,
        UserControl,

        /// <summary>
        /// No explicit control type: the generator chooses one from the property's type.
        /// </summary>
        Default,
    }
}
