/*
 * Lists the reasons under which a TCP listening failure is classified.
 */
namespace OAuth_November.Entities
{
    public enum TcpListenExceptionReason
    {
        Undefined, 
        WeAreAlreadyListeningOnThisPort, 
        OthersAreListeingOnThisPort,
        UnexpectedData
    }
}
