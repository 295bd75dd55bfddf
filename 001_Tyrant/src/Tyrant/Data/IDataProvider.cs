/*
 * Generic provider interface with no members, which does not use T.
 */
namespace Tyrant.Data
{
    public interface IDataProvider<T>
    {
    }
}
