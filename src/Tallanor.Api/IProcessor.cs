/*
 * Declares the one call a service makes per project file.
 */
namespace Tallanor.Api
{
    public interface IProcessor
    {
        void Process(string projectFile);
    }
}
