//Stand-in for the platform's key material (Bis.SecureInfo): the stand-in's own two key strings for its credential file.
namespace Bis.SecureInfo
{
    public static class Declares
    {
        public static string BIS_CRYPTO_DBUSER_PWHASH()
        {
            return "AuditTrail stand-in key";
        }

        public static string BIS_CRYPTO_DBUSER_VIKEY()
        {
            return "AuditTrail stand-in vector";
        }
    }
}
