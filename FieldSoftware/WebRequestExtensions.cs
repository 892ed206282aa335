/*
 * Signs a web request with an HMAC-SHA1 over its method, body MD5, content type, date and path,
 * then adds the date and signature headers.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Security.Cryptography;

namespace CalvaVo.FieldSoftware {
    public static class WebRequestExtensions {

    public static void Sign(this WebRequest request, Stream requestStream, String secretKey, String accessKey) {
        var requestDate = DateTime.UtcNow.ToString("r");

        var canonicalRepresentation = new StringBuilder()
            .AppendLine(request.Method);

        // The MD5 covers the stream from its current position to the end, so the caller must
        // rewind the stream first; it is left at its end afterwards.
        foreach(var b in MD5.Create().ComputeHash(requestStream)) {
            canonicalRepresentation.Append(b.ToString("X2"));
        }

        // AppendLine uses Environment.NewLine, so the line breaks inside the signed text follow
        // the platform.
        canonicalRepresentation.AppendLine()
            .AppendLine(request.ContentType)
            .AppendLine(requestDate)
            .Append(request.RequestUri.PathAndQuery);

        HMACSHA1 hmac = new HMACSHA1(Encoding.ASCII.GetBytes(secretKey));
        hmac.Initialize();

        var authorization = Convert.ToBase64String(
            hmac.ComputeHash(Encoding.ASCII.GetBytes(canonicalRepresentation.ToString()))
            ).Replace("-", "").ToLower();

        request.Headers.Add("auth-date", requestDate);
        request.Headers.Add("Authorization", String.Format("BMI {0}:{1}", accessKey, authorization));
    }

    }
}
