/*
 * File names for the private and public RSA key files.
 */
namespace CalviTo.crypto.activation
{
    public class Constants
    {
        public const string PRIVATE_KEY_FILENAME = "priv.key";
        public const string PUBLIC_KEY_FILENAME = "pub.key";
    }
}
