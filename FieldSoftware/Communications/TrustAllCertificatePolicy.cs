/*
 * A certificate policy that accepts a certificate only when the reported problem code is zero and
 * rejects any nonzero validation problem.
 */
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace CalvaVo.FieldSoftware.Communications
{
    public class TrustAllCertificatePolicy : ICertificatePolicy
    {
        public bool CheckValidationResult(ServicePoint sp, X509Certificate cert, WebRequest req, int problem)
        {
            return problem == 0;
        }
    }
}
