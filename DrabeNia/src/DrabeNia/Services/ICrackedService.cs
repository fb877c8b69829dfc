/*
 * Declares one parameterless boolean check for implementing services to answer.
 */
namespace DrabeNia.Services
{
    public interface ICrackedService
    {
        bool IsCracked();
    }
}
