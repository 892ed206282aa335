namespace CalvaVo.FieldSoftware.Security
{
    /// <summary>
    /// A stored encoding can only be checked again with the salt it was made with.
    /// </summary>
    public interface IPasswordEncoder
    {
        /// <summary>
        /// Generates a salt value for use in encoding a password.
        /// </summary>
        /// <returns>The generated salt value.</returns>
        string GenerateNewSalt();

        /// <summary>
        /// Encodes the given password using the given salt.
        /// </summary>
        /// <param name="password">The password to encode.</param>
        /// <param name="salt">The salt to use in encoding the password.</param>
        /// <returns>The encoded password.</returns>
        string EncodePassword(string password, string salt);
    }
}
