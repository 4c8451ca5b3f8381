/*
 * Moves an IList element by removing it and then inserting it at target, counted after removal:
 * [a,b,c] with Move(0,2) gives [b,c,a].
 */
using System;
using System.Collections.Generic;

namespace ViewMaker.Core.Utils
{
    public static class ICollectionExtension
    {
        public static void Move(this System.Collections.IList @this, int source, int target)
        {
            Object item = @this[source];
            @this.RemoveAt(source);
            @this.Insert(target, item);
        }
    }
}
