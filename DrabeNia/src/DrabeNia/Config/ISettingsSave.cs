/*
 * A single call that persists a settings object when invoked.
 */
namespace DrabeNia.Config
{
    public interface ISettingsSave
    {
        void Save();
    }
}
