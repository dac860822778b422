/*
 * Hashes passwords with PBKDF2-HMAC-SHA256 and later checks a supplied password against such a
 * hash. HashPassword draws a random salt, derives a 32-byte key and packs version byte, iteration
 * count, salt size, salt and key into one Base64 string. VerifyPassword unpacks that layout,
 * re-derives a key with the stored salt and iteration count, and compares the two. Both methods
 * rely on the big-endian helpers for the two 4-byte header fields, and any failure during
 * verification comes back as false instead of an exception.
 */
using System;
using System.Security.Cryptography;

namespace App
{
    /// <summary>
    /// ユーザーIDテーブルのパスワードの/暗号化
    /// </summary>
    public class IdentityPassword
    {
        // 互換性のためのバージョンバイト
        private const byte VersionByte = 0x01;
        // PBKDF2のイテレーション回数（Identity V3相当）
        private const int IterationCount = 10000;
        // ソルトサイズ（16バイト）
        private const int SaltSize = 16;
        // ハッシュサイズ（32バイト）
        private const int HashSize = 32;

        /// <summary>
        /// パスワードを暗号化する
        /// </summary>
        /// <param name="password">暗号前のパスワード</param>
        /// <returns>暗号後のパスワード</returns>
        public static string HashPassword(string password)
        {
            byte[] salt = new byte[SaltSize];

            // ソルト生成
            using (var rng = RandomNumberGenerator.Create())
            {
                // The salt comes from the cryptographic random generator, so hashing the same
                // password twice gives different strings.
                rng.GetBytes(salt);
            }

            byte[] hash;
            // Rfc2898DeriveBytes with HashAlgorithmName.SHA256 is PBKDF2 over HMAC-SHA256; a null
            // password makes this constructor throw ArgumentNullException.
            using (var pbkdf2 = new Rfc2898DeriveBytes(password, salt, IterationCount, HashAlgorithmName.SHA256))
            {
                hash = pbkdf2.GetBytes(HashSize);
            }

            // 保存用フォーマット:
            // [0]: バージョン
            // [1-4]: イテレーション回数
            // [5-8]: ソルトサイズ
            // [9-24]: ソルト
            // [25-]: ハッシュ
            byte[] result = new byte[1 + 4 + 4 + SaltSize + HashSize];
            result[0] = VersionByte;
            // The count goes to offsets 1 to 4 and the salt size to offsets 5 to 8, so the salt
            // starts at 9 and the hash at 9 + 16 = 25.
            WriteNetworkByteOrder(result, 1, (uint)IterationCount);
            WriteNetworkByteOrder(result, 5, (uint)SaltSize);
            Buffer.BlockCopy(salt, 0, result, 9, SaltSize);
            Buffer.BlockCopy(hash, 0, result, 25, HashSize);

            // The layout is 1 + 4 + 4 + 16 + 32 = 57 bytes, which Base64 turns into 76 characters
            // (19 groups of 3 bytes).
            return Convert.ToBase64String(result);
        }

        /// <summary>
        /// パスワードを検証する
        /// </summary>
        /// <param name="hashedPassword">ハッシュ値</param>
        /// <param name="providedPassword">パスワード</param>
        /// <returns>true：一致した</returns>
        public static bool VerifyPassword(string hashedPassword, string providedPassword)
        {
            try
            {
                if (hashedPassword == null) return false;
                if (providedPassword == null) throw new ArgumentNullException(nameof(providedPassword));

                // Text that is not valid Base64 throws FormatException here, which the catch turns
                // into false.
                byte[] hashedBytes = Convert.FromBase64String(hashedPassword);

                // 空なら不一致
                if (hashedBytes.Length == 0) return false;

                // バージョン依存のフォーマットへの対応
                if (hashedBytes[0] != VersionByte) return false;

                // 互換性検証のためフォーマットから情報取得
                int iterations = (int)ReadNetworkByteOrder(hashedBytes, 1);
                // The count is taken from the stored data, not the constant, so hashes made with
                // another count still verify. A zero or negative count makes the derive step
                // throw, and a value too short to hold the header throws on reading; both end as
                // false.
                int saltSize = (int)ReadNetworkByteOrder(hashedBytes, 5);

                // フォーマット自体の最低限のサイズチェック
                if (saltSize < SaltSize) return false;

                // A stored salt size larger than the remaining data makes BlockCopy throw, which
                // again ends as false.
                byte[] salt = new byte[saltSize];
                Buffer.BlockCopy(hashedBytes, 9, salt, 0, salt.Length);

                // Everything after the salt is treated as the stored hash. For a 57-byte value
                // this gives 57 - 9 - 16 = 32, and a longer stored hash is re-derived at its own
                // length.
                int hashSize = hashedBytes.Length - 1 - 4 - 4 - saltSize;
                if (hashSize < HashSize) return false;

                byte[] storedHash = new byte[hashSize];
                Buffer.BlockCopy(hashedBytes, 9 + saltSize, storedHash, 0, storedHash.Length);

                // 入力されたパスワードでハッシュ化
                byte[] computedHash;
                using (var pbkdf2 = new Rfc2898DeriveBytes(providedPassword, salt, iterations, HashAlgorithmName.SHA256))
                {
                    computedHash = pbkdf2.GetBytes(hashSize);
                }

                return CryptographicEquals(storedHash, computedHash);
            }
            catch
            {
                // 変換失敗などは不一致とする
                return false;
            }
        }

        /// <summary>バイト配列の書き込み</summary>
        private static void WriteNetworkByteOrder(byte[] buffer, int offset, uint value)
        {
            // Writes most significant byte first: shifting 10000 (0x00002710) right by 24, 16, 8
            // and 0 stores 00, 00, 27, 10.
            buffer[offset + 0] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)(value >> 0);
        }

        // <summary>バイト配列の取得（Big Endian）</summary>
        private static uint ReadNetworkByteOrder(byte[] buffer, int offset)
        {
            // Reverses WriteNetworkByteOrder, with the first byte as the highest. An offset fewer
            // than four bytes from the end throws IndexOutOfRangeException.
            return ((uint)buffer[offset + 0] << 24)
                 | ((uint)buffer[offset + 1] << 16)
                 | ((uint)buffer[offset + 2] << 8)
                 | (buffer[offset + 3]);
        }

        /// <summary>バイト配列の比較</summary>
        private static bool CryptographicEquals(byte[] a, byte[] b)
        {
            if (a.Length != b.Length) return false;

            // Differences are OR-ed together over every byte instead of returning at the first
            // mismatch, so the loop always runs the full length, whatever the position of the
            // first differing byte.
            int result = 0;
            for (int i = 0; i < a.Length; i++)
            {
                result |= a[i] ^ b[i];
            }
            return result == 0;
        }
    }
}
