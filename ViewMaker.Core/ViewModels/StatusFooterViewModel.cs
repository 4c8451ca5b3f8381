/*
 * Holds the state for a status footer: a message, its color, a progress value and whether progress
 * is shown. Each setter raises a change notice, even when the value is unchanged. The two helper
 * methods set the message together with a fixed color.
 */
using ViewMaker.Core.ViewModels;

namespace ViewMaker.Core.ViewModels
{
    /// <summary>
    /// The attribute names the view type directly, so no layout is generated for this model.
    /// </summary>
    [View(typeof(Views.StatusFooterView))]
    public class StatusFooterViewModel : ViewModelBase
    {
        public string Message
        {
            get { return _message; }
            set { _message = value; OnPropertyChanged("Message"); }
        }
        string _message;

        public string MessageColor
        {
            get { return _messageColor; }
            set { _messageColor = value; OnPropertyChanged("MessageColor"); }
        }
        string _messageColor;

        public int ProgressValue
        {
            get { return _progressvalue; }
            set { _progressvalue = value; OnPropertyChanged("ProgressValue"); }
        }
        int _progressvalue;

        public bool ProgressVisibility
        {
            get { return _progressVisibility; }
            set { _progressVisibility = value; OnPropertyChanged("ProgressVisibility"); }
        }
        bool _progressVisibility;

        public void SetInformationMessage(string message)
        {
            Message = message;
            // Information messages are shown in "Blue" and warnings in "Red". Both set Message
            // before MessageColor, so two change notices follow in that order.
            MessageColor = "Blue";
        }

        public void SetWarningMessage(string message)
        {
            Message = message;
            MessageColor = "Red";
        }
    }
}
