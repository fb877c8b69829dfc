/*
 * Exposes a password and its confirmation as two settable strings.
 */
namespace FakturaMVVM.ViewModel
{
    public interface IPassword
    {
        string Password { get; set; }
        string ConfirmPassword { get; set; }
    }
}
