// Stand-in for the Aliyun OSS SDK (Aliyun.OSS): objects are stored in a local folder and served by the back-end stand-in.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Aliyun.OSS
{
    public class OssClient
    {
        // Objects go to <local app data>/EditPloy/oss/<bucket>/<key>; the back end serves them at /oss/<bucket>/<key>.
        static readonly string Root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "EditPloy", "oss");
        // Where the back end serves them: the setting EDITPLOY_OSS_URL, by default the back end on 127.0.0.1:5080.
        static readonly string BaseUrl = Environment.GetEnvironmentVariable("EDITPLOY_OSS_URL") ?? "http://127.0.0.1:5080/oss";

        readonly string accessKeyId;
        readonly string accessKeySecret;

        public OssClient(string endpoint, string accessKeyId, string accessKeySecret)
        {
            this.accessKeyId = accessKeyId;
            this.accessKeySecret = accessKeySecret;
        }

        public void PutObject(string bucketName, string key, string fileToUpload)
        {
            string target = PathOf(bucketName, key);
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(fileToUpload, target, true);
        }

        // The plain object URL followed by an expiry and a signature of bucket, key and expiry.
        public Uri GeneratePresignedUri(string bucketName, string key)
        {
            long expires = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 3600;
            string signature;
            using (var hmac = new HMACSHA1(Encoding.UTF8.GetBytes(accessKeySecret ?? "")))
                signature = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes("GET\n" + expires + "\n/" + bucketName + "/" + key)));
            return new Uri(BaseUrl + "/" + bucketName + "/" + key + "?Expires=" + expires + "&OSSAccessKeyId=" + Uri.EscapeDataString(accessKeyId ?? "")
                + "&Signature=" + Uri.EscapeDataString(signature));
        }

        static string PathOf(string bucketName, string key)
        {
            string bucket = Path.GetFullPath(Path.Combine(Root, bucketName)) + Path.DirectorySeparatorChar;
            string target = Path.GetFullPath(Path.Combine(bucket, key));
            if (!target.StartsWith(bucket, StringComparison.Ordinal)) throw new ArgumentException("key leaves the bucket: " + key);
            return target;
        }
    }
}
