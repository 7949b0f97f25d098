/*
 * Defines lookup of a named configuration attribute as a string.
 */
namespace DorsaNia.API
{
    public interface IInitialization
    {
        string GetAttribute(string name);
    }
}
