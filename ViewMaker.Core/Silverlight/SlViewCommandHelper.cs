/*
 * Carries out view commands that a view model raises against a Silverlight element. Attach stores
 * the element, reads its DataContext as IViewCommand and subscribes to ViewCommandNotified; the
 * element's Unloaded event calls Detach, which unsubscribes. Each notification goes to
 * ExecuteViewCommand, which compares the command string against each ViewCommands value in turn.
 * It handles cursor changes, errors, validation, message boxes, file dialogs and closing. Results
 * go back to the caller by being written into the parameter object it supplied.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;
using ViewMaker.Core.Silverlight;


namespace ViewMaker.Core.Silverlight
{
    /// <summary>
    /// SLViewCommand
    /// </summary>
    [Export(typeof(IViewCommandHelper))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SlViewCommandHelper : IViewCommandHelper
    {
        /// <summary>
        /// Cursors saved by BeginCommand are restored last-in first-out by EndCommand, so nested
        /// commands unwind in order.
        /// </summary>
        Stack<Cursor> oldCursors;
        FrameworkElement content;

        /// <summary>
        /// DataContext
        /// </summary>
        public IViewCommand ViewModel { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public SlViewCommandHelper()
        {
            oldCursors = new Stack<Cursor>();
        }

        /// <summary>
        /// ViewCommandを処理できるViewを設定する
        /// </summary>
        /// <param name="control"></param>
        public virtual void Attach(FrameworkElement control)
        {
            content = control;

            content.Unloaded += (d, e) =>
                {
                    Detach();
                };
            // The DataContext is read only here, so a view model assigned after Attach is not
            // subscribed.
            ViewModel = content.DataContext as IViewCommand;
            if (ViewModel != null)
            {
                ViewModel.ViewCommandNotified += new EventHandler<ViewCommandEventArgs>(viewModel_ViewCommandNotified);
            }
        }
        /// <summary>
        /// ViewCommandを処理できるViewを解除する
        /// </summary>
        public virtual void Detach()
        {
            if (ViewModel != null)
            {
                ViewModel.ViewCommandNotified -= new EventHandler<ViewCommandEventArgs>(viewModel_ViewCommandNotified);
            }
        }

        void viewModel_ViewCommandNotified(object sender, ViewCommandEventArgs e)
        {
            ExecuteViewCommand(e);
        }

        /// <summary>
        /// ViewCommand処理を実行
        /// </summary>
        /// <param name="e"></param>
        protected virtual void ExecuteViewCommand(ViewCommandEventArgs e)
        {
            // Commands that arrive before Attach has set an element are ignored.
            if (content == null)
            {
                return;
            }

            if (e.Command == ViewCommands.BeginCommand)
            {
                // Example: Begin, Begin, End, End pushes the original cursor and then Wait. The
                // two pops restore Wait and then the original cursor.
                oldCursors.Push(content.Cursor);
                content.Cursor = Cursors.Wait;
            }

            if (e.Command == ViewCommands.EndCommand)
            {
                // An End with no matching Begin leaves the cursor unchanged.
                if (oldCursors.Count > 0)
                {
                    content.Cursor = oldCursors.Pop();
                }

                // Handling exception
                var exception = e.Parameter as Exception;
                // An EndCommand whose parameter is an Exception also shows that exception's
                // message in an OK message box.
                if (exception != null)
                {
                    MessageBox.Show(exception.Message, "エラー", MessageBoxButton.OK);
                }
            }


            if (e.Command == ViewCommands.Validate)
            {
                // The parameter must be a ValidateViewCommandInfo. Bindings in the named area are
                // pushed to their sources first, so the error check sees current input, and the
                // outcome is written back into IsValid.
                var validateView = (ValidateViewCommandInfo)e.Parameter;
                
                content.UpdateBindingSource(validateView.AreaName);
                validateView.IsValid = !(content.HasErrorChildren(validateView.AreaName));
            }

            if (e.Command == ViewCommands.ShowMessage)
            {
                var info = (ShowMessageViewCommandInfo)e.Parameter;
                // Ok always reports Result true, and OkCancel reports true only when OK is chosen.
                // Any other style throws NotImplementedException.
                switch (info.Style)
                {
                    case MessageBoxStyle.Ok:
                        MessageBox.Show(info.Message, info.Title, MessageBoxButton.OK);
                        info.Result = true;
                        break;
                    case MessageBoxStyle.OkCancel:
                        info.Result = MessageBox.Show(info.Message, info.Title, MessageBoxButton.OKCancel) == MessageBoxResult.OK;
                        break;
                    default:
                        throw new NotImplementedException(info.Style.ToString());
                }
            }

            if (e.Command == ViewCommands.ShowOpenFile)
            {
                var info = (SelectFileViewCommandInfo)e.Parameter;
                var dialog = new System.Windows.Controls.OpenFileDialog();
                dialog.Filter = info.Filter;
                var res = dialog.ShowDialog();

                // ShowDialog returns a nullable bool, and only an explicit true opens a stream. A
                // null stream tells the caller the dialog was cancelled.
                if (res.HasValue && res.Value)
                {
                    info.FileStream = dialog.File.OpenRead(); //Controls.OpenFileDialogのバグ?(AccessDenied)を回避
                }
                else
                {
                    info.FileStream = null; //キャンセル
                }
            }

            if (e.Command == ViewCommands.ShowSaveFile)
            {
                var info = (SelectFileViewCommandInfo)e.Parameter;
                var dialog = new System.Windows.Controls.SaveFileDialog();
                dialog.Filter = info.Filter;
                var res = dialog.ShowDialog();

                if (res.HasValue && res.Value)
                {
                    info.FileStream = dialog.OpenFile();
                }
                else
                {
                    info.FileStream = null; //キャンセル
                }
            }

            // Close Window
            if (e.Command == ViewCommands.Close)
            {
                // Only an element that is a ChildWindow can be closed; for any other element,
                // Close does nothing.
                var wnd = content as ChildWindow;
                if (wnd != null)
                {
                    wnd.Close();

                }
            }
           
        }

    }
}
