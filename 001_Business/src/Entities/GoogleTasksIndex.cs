/*
 * Wraps a single TasksRoot field behind a parameterless constructor.
 */
namespace Business.Entities
{
    public class GoogleTasksIndex
    {
        public TasksRoot t;

        public GoogleTasksIndex()
        {
        }
    }
}
