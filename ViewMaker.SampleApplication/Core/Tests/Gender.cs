/*
 * Values that the sample combo box lists through SampleViewModel.GenderList.
 */
namespace ViewMaker.Core.Tests
{
    public enum Gender
    {
        Male,
        Female,
    }
}
