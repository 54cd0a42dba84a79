//Stand-in for the platform's cryptographer (IxdalinST.BIS.Crypto): the project calls none of its members.
namespace IxdalinST.BIS.Crypto
{
    public class Cryptographer : ICryptographer
    {
    }
}
