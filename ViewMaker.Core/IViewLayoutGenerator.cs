/*
 * Builds a ViewLayoutItem tree from a view-model, or a single child item for a property of a
 * parent, guided by LayoutGenerateFlag.
 */
using System.Reflection;

namespace ViewMaker.Core
{
    public interface IViewLayoutGenerator
    {
        ViewLayoutItem Generate(object vm, LayoutGenerateFlag flag = LayoutGenerateFlag.All);
        ViewLayoutItem GenerateChild(ViewLayoutItem parent,PropertyInfo propInfo, LayoutGenerateFlag flag = LayoutGenerateFlag.All);
    }
}
