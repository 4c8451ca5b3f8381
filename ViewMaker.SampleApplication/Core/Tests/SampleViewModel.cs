/*
 * A sample view model whose attributes drive layout generation: Display names give the captions,
 * and Gender is shown as a combo box whose items come from GenderList, which Browsable(false)
 * keeps off the form. HelloCommand greets by the current Name.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Windows.Input;

namespace ViewMaker.Core.Tests
{
    /// <summary>
    /// A plain view model with no user control, so its layout can be generated anywhere.
    /// </summary>
    [View(ViewControlType.Grid, Title = "Sample")]
    public class SampleViewModel : ViewModelBase
    {
        [Display(Name = "名前")]
        public string Name { get; set; }

        [Display(Name = "誕生日")]
        public DateTime? Birthday { get; set; }

        [Display(Name = "会員？")]
        public bool IsMember { get; set; }

        [Display(Name = "性別")]
        [View(ViewControlType.ComboBox)]
        [ViewProperty("ItemsSource", "GenderList")]
        public Gender Gender { get; set; }

        [Browsable(false)]
        public Gender[] GenderList { get { return new[] { Gender.Male, Gender.Female }; } }

        [Display(Name = "挨拶")]
        public ICommand HelloCommand
        {
            get
            {
                // Name is read when the command runs, not when the command is fetched.
                return CreateCommand(() => this.ShowMessage("こんにちは、" + Name));
            }
        }
    }
}
