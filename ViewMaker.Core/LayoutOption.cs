using System;

namespace ViewMaker.Core
{
    public enum LayoutDock
    {
        Left,
        Top,
        Right,
        Bottom,
    }
    /// <summary>
    /// 控制Layout时的旗标
    /// </summary>
    [Flags]
    public enum LayoutGenerateFlag
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,

        /// <summary>
        /// 有<see cref="IViewLayoutGeneratorProvider"/>
        /// </summary>
        Provider = 1,

        StaticProvider = 2,

        LayoutData = 4,

        /// <summary>
        /// Each source is a separate bit, so sources can be combined.
        /// </summary>
        Resource = 8,

        TypeInfo = 16,

        /// <summary>
        /// 若在生成ViewLayout时，属性读取过程若发生exception, 略过生成
        /// </summary>
        SkipLoadError = 4096,

        /// <summary>
        /// All sets bits 0 to 15, so it does not include WithoutName (65536). That flag has to be
        /// combined explicitly.
        /// </summary>
        All = 65535,

        /// <summary>
        /// 不自动生成Name
        /// </summary>
        WithoutName = 65536,
    }
}
