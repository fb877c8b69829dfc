/*
 * Declares registration checks: the stored serial, whether the install is registered, matching a
 * serial against a source string, and storing an email and code in the registry.
 */
namespace DrabeNia.Configuration.Abstract
{
    public interface IRegisterService
    {
        string Serial { get; }
        bool IsRegistered();
        bool VerifySerial(string source, string serial);
        void AddSrialRegistryKey(string email, string code);
    }
}
