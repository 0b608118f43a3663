// Stand-in of the Crestron SDK's MD5 (Crestron.SimplSharp.Cryptography), handing on to .NET's own.
namespace Crestron.SimplSharp.Cryptography
{
    public class MD5
    {
        private readonly System.Security.Cryptography.MD5 _md5 = System.Security.Cryptography.MD5.Create();

        public static MD5 Create() { return new MD5(); }

        public byte[] ComputeHash(byte[] buffer) { return _md5.ComputeHash(buffer); }
    }
}
