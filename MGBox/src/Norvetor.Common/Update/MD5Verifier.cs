/*
 * Checks a file against an expected MD5 hash and logs success or failure under the updater log
 * category.
 */
namespace Norvetor.Common.Update {
    #region

    using LoggerUtility;
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;

    #endregion

    internal static class MD5Verifier {
        #region

        internal static bool Verify(string filePath, string md5Hash) {
            using (var md5 = MD5.Create())
            using (var stream = File.OpenRead(filePath)) {
                var hash = md5.ComputeHash(stream);
                var hashBuilder = new StringBuilder(hash.Length * 2);

                for (int i = 0; i < hash.Length; i++) {
                    // Each byte becomes two uppercase hex digits, so 0x0a gives 0A and the full
                    // digest is 32 characters.
                    hashBuilder.Append(hash[i].ToString("X2") /* Format to 2 digit Hex digit*/);
                }

                // Both sides are uppercased, so the expected hash may use either case. A null
                // expected hash throws here instead of returning false, as does a missing file at
                // OpenRead.
                if (hashBuilder.ToString()
                .ToUpper().Equals(md5Hash.ToUpper())) {
                    Logger.LogInfo(AppUpdaterProperties.VerifySuccessful, LogCategory.Updater);

                    return true;
                }
            }

            Logger.LogError(AppUpdaterProperties.VerifyFailed, LogCategory.Updater);

            return false;
        }
        #endregion
    }
}
