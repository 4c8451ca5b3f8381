using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Windows.Input;
using ViewMaker.Core;
using ViewMaker.Core.Tests;

namespace ViewMaker.SampleApplication
{
    /// <summary>
    /// Makes a view at run time: the user picks one of the sample's view model types and its
    /// generated, editable view opens.
    /// </summary>
    [View(ViewControlType.Grid, Title = "Online ViewMaker")]
    public class OnlineViewMaker : ViewModelBase
    {
        public OnlineViewMaker()
        {
            ViewModelTypeName = ViewModelTypeList[0];
        }

        [Display(Name = "ViewModel")]
        [View(ViewControlType.ComboBox)]
        [ViewProperty("ItemsSource", "ViewModelTypeList")]
        public string ViewModelTypeName { get; set; }

        [Browsable(false)]
        public List<string> ViewModelTypeList
        {
            get { return new List<string> { typeof(SampleViewModel).FullName, typeof(TestViewModel).FullName }; }
        }

        [Display(Name = "Show")]
        public ICommand ShowCommand
        {
            get
            {
                return CreateCommand(() => ViewUtil.Show(Activator.CreateInstance(Type.GetType(ViewModelTypeName)), true));
            }
        }
    }
}
