// Stand-in for Unity IAP's receipt validation (UnityEngine.Purchasing.Security): no store receipt is valid here.
using System;

namespace UnityEngine.Purchasing.Security
{
    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
        }

        /// <summary>
        /// Every receipt throws InvalidReceiptDataException in this stub, unlike Unity IAP, which
        /// parses the receipt and checks it.
        /// </summary>
        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            throw new InvalidReceiptDataException();
        }
    }

    public class IAPSecurityException : Exception
    {
    }

    public class InvalidReceiptDataException : IAPSecurityException
    {
    }

    public interface IPurchaseReceipt
    {
    }

    public class AppleInAppPurchaseReceipt : IPurchaseReceipt
    {
        public string originalTransactionIdentifier { get; }

        public DateTime subscriptionExpirationDate { get; }

        public DateTime cancellationDate { get; }

        public int quantity { get; }
    }

    public static class GooglePlayTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }

    public static class AppleTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }
}
