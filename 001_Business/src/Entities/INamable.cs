/*
 * Declares a contract for objects that take a name through SetName.
 */
namespace Business.Entities
{
    public interface INamable
    {
        void SetName(string name);
    }
}
