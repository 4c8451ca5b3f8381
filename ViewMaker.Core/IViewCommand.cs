/*
 * Raises ViewCommandNotified with ViewCommandEventArgs to send commands to its view.
 */
using System;

namespace ViewMaker.Core
{
    public interface IViewCommand
    {
        event EventHandler<ViewCommandEventArgs> ViewCommandNotified;
    }
}
