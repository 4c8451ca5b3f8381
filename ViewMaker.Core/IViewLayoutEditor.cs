/*
 * Reports the view-model Type that an editor works with.
 */
using System;

namespace ViewMaker.Core
{
    public interface IViewLayoutEditor
    {
        Type ViewModelType { get; }
    }
}
