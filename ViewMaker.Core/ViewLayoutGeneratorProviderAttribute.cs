/*
 * Attribute that carries only a method name, set through the constructor and exposed as a settable
 * property; it has no other behavior.
 */
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows.Controls;

namespace ViewMaker.Core
{
    public class ViewLayoutGeneratorProviderAttribute: System.Attribute
    {
        public string MethodName { get; set; }

        public ViewLayoutGeneratorProviderAttribute(string methodName)
        {
            MethodName = methodName;
        }
    }
}
