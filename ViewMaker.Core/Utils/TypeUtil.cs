/*
 * Formats Type objects as C#-style generic names and converts string values into enum members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ViewMaker.Core.Utils {
    /// <summary>
    /// for ViewTypeNameConverter
    /// </summary>
    internal static class TypeUtil {
        /// <summary>
        /// Keeps the namespace of the outer type and cuts the backtick arity suffix and everything
        /// after it. The arguments are formatted with GetTypeString, so List&lt;int&gt; gives
        /// System.Collections.Generic.List&lt;Int32&gt;.
        /// </summary>
        public static string GetFullTypeString(Type type) {

            if (type.IsGenericType) {
                var dotPos = type.FullName.IndexOf("`");
                string baseName;
                if (dotPos >= 0) {
                    baseName = type.FullName.Substring(0, dotPos);
                } else {
                    baseName = type.FullName;
                }

                List<string> ts = new List<string>();
                var genericArguments = type.GetGenericArguments();
                foreach (var t in genericArguments) {
                    ts.Add(GetTypeString(t));
                }

                return string.Format("{0}<{1}>", baseName, string.Join(",", ts.ToArray()));
            }
            return type.FullName;
        }

        /// <summary>
        /// Short form, applied recursively to the arguments: Dictionary&lt;string,
        /// List&lt;int&gt;&gt; gives Dictionary&lt;String,List&lt;Int32&gt;&gt;.
        /// </summary>
        public static string GetTypeString(Type type) {

            if (type.IsGenericType) {
                var dotPos = type.Name.IndexOf("`");
                string baseName;
                if (dotPos >= 0) {
                    baseName = type.Name.Substring(0, dotPos);
                } else {
                    baseName = type.Name;
                }

                List<string> ts = new List<string>();
                var genericArguments = type.GetGenericArguments();
                foreach (var t in genericArguments) {
                    ts.Add(GetTypeString(t));
                }

                return string.Format("{0}<{1}>", baseName, string.Join(",", ts.ToArray()));
            }
            return type.Name;
        }

        public static bool IsNullable(Type type) {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>);
        }
        /// <summary>
        /// A nullable enum target is unwrapped first. A string is then parsed case-insensitively
        /// into the enum, and Enum.Parse throws on an unknown name. Any other value, or a non-enum
        /// target, is returned unchanged.
        /// </summary>
        public static object GetValueWithEnumParse(object value, Type targetType) {

            if (IsNullable(targetType)) {
                targetType = targetType.GetGenericArguments()[0];
            }

            if (targetType.IsEnum && value is string) {
                return Enum.Parse(targetType, (string)value, true);
            }
            return value;
        }

        /// <summary>
        /// Lists the names of public static fields, which for an enum are its members.
        /// </summary>
        public static List<string> GetEnumNames(Type type) {
            List<string> ret = new List<string>();
            var fields = type.GetFields(BindingFlags.Public|BindingFlags.Static);

            foreach (var field in fields) {
                ret.Add(field.Name);
            }

            return ret;
        }

    }
}
