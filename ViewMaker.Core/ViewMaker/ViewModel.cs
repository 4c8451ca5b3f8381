using System;
namespace ViewMaker
{
    /// <summary>
    /// ViewModel
    /// </summary>
    [Obsolete("You should use a ViewModelBase class")]
    public class ViewModel : ViewModelBase
    {
        /// <summary>
        /// constructor
        /// </summary>
        public ViewModel()
            : base()
        {

        }

    }
}
