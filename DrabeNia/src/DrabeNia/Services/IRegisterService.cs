/*
 * Holds a serial and checks registration. VerifySerial's setVersion flag defaults to true.
 */
namespace DrabeNia.Services
{
    public interface IRegisterService
    {
        string Serial { get; set; }
        bool IsRegistered();
        bool VerifySerial(string source, string serial, bool setVersion = true);
        void AddSrialRegistryKey(string email, string code);
        bool IsCracked();
    }
}
