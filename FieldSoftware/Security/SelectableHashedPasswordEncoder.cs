/*
 * Hashes passwords with a caller-chosen hash algorithm and text encoding. A salt is a base64
 * string of random bytes. Encoding appends the salt's bytes to the password's, hashes the result,
 * prefixes the hash of the salt alone, and returns the whole as base64.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace CalvaVo.FieldSoftware.Security
{
    public class SelectableHashedPasswordEncoder : IPasswordEncoder
    {
        private readonly Encoding encoding;
        private readonly HashAlgorithm hashAlgo;

        public SelectableHashedPasswordEncoder(HashAlgorithm hashAlgo, Encoding encoding)
        {
            this.hashAlgo = hashAlgo;
            this.encoding = encoding;
        }

        public string GenerateNewSalt()
        {
            // Gives 4 to 7 bytes, since Next's upper bound is exclusive. GetNonZeroBytes fills
            // them with nonzero values only.
            var saltlength = new Random().Next(4, 8);
            var salt = new byte[saltlength];
            var saltGenerator = new RNGCryptoServiceProvider();
            saltGenerator.GetNonZeroBytes(salt);

            return Convert.ToBase64String(salt);
        }

        public string EncodePassword(string password, string salt)
        {
            // A null salt gets a fresh random one, so two calls with null produce different
            // results.
            if (salt == null)
            {
                salt = GenerateNewSalt();
            }

            var passwordInBytes = encoding.GetBytes(password);
            // The salt string's encoded text is hashed, not its decoded base64 bytes.
            var saltBytes = encoding.GetBytes(salt);
            var input = new byte[passwordInBytes.Length + saltBytes.Length];
            Array.Copy(passwordInBytes, input, passwordInBytes.Length);
            Array.Copy(saltBytes, 0, input, passwordInBytes.Length, saltBytes.Length);
            var newHash = hashAlgo.ComputeHash(input);
            var saltOfSalts = hashAlgo.ComputeHash(saltBytes);

            // Layout is the salt hash first, then the password-plus-salt hash. With a 20-byte hash
            // such as SHA-1, that is 20 + 20 = 40 bytes.
            var output = new byte[newHash.Length + saltOfSalts.Length];
            Array.Copy(saltOfSalts, output, saltOfSalts.Length);
            Array.Copy(newHash, 0, output, saltOfSalts.Length, newHash.Length);

            return Convert.ToBase64String(output);
        }
    }
}
