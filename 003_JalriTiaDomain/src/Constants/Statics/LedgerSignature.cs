using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace JalriTia.Domain.Constants.Statics;

/// <summary>
/// Pure, side-effect-free crypto core for the per-user coin transaction
/// hash-chain ledger. Owns only HMAC/SHA-256 derivation and
/// row-canonicalization — no key storage and no database access.
/// </summary>
public static class LedgerSignature
{
    /// <summary>
    /// Derives a per-user HMAC key from the master secret and an
    /// already-anchored ledger row's Hash.
    /// </summary>
    public static byte[] DerivePerUserKey(string masterSecret, string anchorHash)
    {
        return HMACSHA256.HashData(
            Encoding.UTF8.GetBytes(masterSecret),
            Encoding.UTF8.GetBytes(anchorHash));
    }

    /// <summary>
    /// SHA-256 of a fixed domain-separated constant plus the anchor row's own
    /// Hash — the starting point for the chain.
    /// </summary>
    public static string ComputeGenesisHash(string anchorHash)
    {
        var bytes = Encoding.UTF8.GetBytes($"genesis|{anchorHash}");
        return Convert.ToHexString(SHA256.HashData(bytes));
    }

    /// <summary>
    /// Canonical, deterministic serialization of a transaction's immutable
    /// fields. CreatedAt uses an explicit fixed-precision
    /// "yyyy-MM-ddTHH:mm:ss.fffffff" format under the invariant culture so the
    /// output does not depend on the current thread culture.
    /// </summary>
    public static string ComputeCanonicalRow(
        long userId,
        string txnType,
        int coinAmount,
        string? sourceRefs,
        DateTime createdAt)
    {
        var createdAtString = createdAt.ToString("yyyy-MM-ddTHH:mm:ss.fffffff", CultureInfo.InvariantCulture);
        return $"{userId}|{txnType}|{coinAmount}|{sourceRefs}|{createdAtString}";
    }

    /// <summary>
    /// HMAC of (prev-row Hash + this row's canonical serialization) under the
    /// user's derived key — forms the append-only chain link.
    /// </summary>
    public static string ComputeSignature(byte[] perUserKey, string prevHash, string canonicalRow)
    {
        var bytes = HMACSHA256.HashData(
            perUserKey,
            Encoding.UTF8.GetBytes(prevHash + canonicalRow));
        return Convert.ToHexString(bytes);
    }
}
