/*
 * Declares a sender-and-arguments callback that carries Csla error event arguments.
 */
namespace Business.Entities
{
	public delegate void ExceptionEventHandler(object sender, Csla.Core.ErrorEventArgs args);
}
