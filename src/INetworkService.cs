/*
 * Contract with one parameterless method that returns a bool for an internet-connection check.
 */
namespace AlvoNix
{
    public interface INetworkService
    {
        bool CheckInternetConnection();
    }
}
