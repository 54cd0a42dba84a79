//Stand-in for the platform's cryptographer type (IxdalinST.BIS.Crypto): the project calls none of its members.
namespace IxdalinST.BIS.Crypto
{
    public interface ICryptographer
    {
    }
}
