/*
 * Declares the callback type that receives a single Result when raised.
 */
namespace Business.Entities.Actions
{
    public delegate void ResultEventHandler(Result result);
}
