/*
 * A plain class with one integer Id property.
 */
namespace ViewMaker.Core.Tests
{
    public class IdData
    {
        public int Id { get; set; }
    }
}
