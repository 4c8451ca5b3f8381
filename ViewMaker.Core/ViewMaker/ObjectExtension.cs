/*
 * Gets a member name from a lambda such as x => x.Title, which gives "Title"; any other body shape
 * fails the cast.
 */
using System;
using System.Linq.Expressions;

namespace ViewMaker
{
    public static class ObjectExtension
    {
        public static string ToSymbol<TObj, TProp>(this TObj @this, Expression<Func<TObj, TProp>> expression)
        {
            return ((MemberExpression)expression.Body).Member.Name;
        }
    }
}
