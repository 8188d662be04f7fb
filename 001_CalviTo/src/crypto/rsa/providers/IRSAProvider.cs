/*
 * Contract for signing byte data and verifying a signature against it.
 */
namespace CalviTo.crypto.rsa.providers
{
    interface IRSAProvider
    {
        byte[] SignData(byte[] data);
        bool VerifySignature(byte[] data, byte[] signature);
    }
}
