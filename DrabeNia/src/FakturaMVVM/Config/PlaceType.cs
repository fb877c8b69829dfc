/*
 * Placement kinds numbered 0 to 4, so the default is Address.
 */
namespace FakturaMVVM.Config
{
    public enum PlaceType
    {
        Address = 0,
        Title = 1,
        DocumentDetails = 2,
        Column = 3,
        Summary = 4
    }
}
