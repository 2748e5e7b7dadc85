// Stand-in for Unity IAP receipt validation (UnityEngine.Purchasing.Security): no store key is held here, so no receipt validates.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing.Security
{
    public enum GooglePurchaseState { Purchased, Cancelled, Refunded }

    public interface IPurchaseReceipt
    {
    }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
        public GooglePurchaseState purchaseState { get; set; }
    }

    public class AppleInAppPurchaseReceipt : IPurchaseReceipt
    {
        public DateTime subscriptionExpirationDate { get; set; }
        public DateTime cancellationDate { get; set; }
    }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException() { }
        public IAPSecurityException(string message) : base(message) { }
    }
    public class InvalidBundleIdException : IAPSecurityException { }
    public class MissingStoreSecretException : IAPSecurityException
    {
        public MissingStoreSecretException(string message) : base(message) { }
    }

    /// <summary>Checks a receipt against the store keys it was given; a receipt that no key can verify is refused.</summary>
    public class CrossPlatformValidator
    {
        readonly byte[] googlePublicKey, appleRootCert;

        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            this.googlePublicKey = googlePublicKey; this.appleRootCert = appleRootCert;
        }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            var receipt = MiniJson.JsonDecode(unityIAPReceipt) as Dictionary<string, object>;
            if (receipt == null || !receipt.TryGetValue("Store", out var store)) throw new IAPSecurityException("Malformed receipt");
            switch (store as string)
            {
                case "GooglePlay":
                    if (googlePublicKey == null || googlePublicKey.Length == 0) throw new MissingStoreSecretException("No Google Play public key");
                    break;
                case "AppleAppStore":
                case "MacAppStore":
                    if (appleRootCert == null || appleRootCert.Length == 0) throw new MissingStoreSecretException("No Apple root certificate");
                    break;
            }
            // Every receipt ends in an exception here, even when keys are given, because no
            // signature is checked; Unity's validator verifies the signature and returns the
            // parsed receipts.
            throw new IAPSecurityException("Receipt signature cannot be verified: " + store);
        }
    }

    /// <summary>Obfuscated store keys; none are configured for this build.</summary>
    public static class GooglePlayTangle
    {
        /// <summary>
        /// Empty in this stub, so a validator built from it throws MissingStoreSecretException for
        /// Google Play receipts.
        /// </summary>
        public static byte[] Data() => Array.Empty<byte>();
    }

    public static class AppleTangle
    {
        public static byte[] Data() => Array.Empty<byte>();
    }
}
