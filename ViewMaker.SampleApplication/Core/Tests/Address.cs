using System.ComponentModel.DataAnnotations;
using System.Windows.Input;

namespace ViewMaker.Core.Tests
{
    /// <summary>
    /// Shown by its own view, AddressView; the commands it raises go to the view model holding it.
    /// </summary>
    [View(typeof(AddressView))]
    public class Address : ViewModelBase
    {
        [Display(Name = "郵便番号")]
        public string ZipCode { get; set; }

        [Display(Name = "都道府県")]
        public string Prefecture { get; set; }

        [Display(Name = "市区町村")]
        public string City { get; set; }

        public ICommand ShowCommand
        {
            get
            {
                return CreateCommand(() => this.ShowMessage(ZipCode + " " + Prefecture + City, "住所"));
            }
        }
    }
}
