// Part of the Word stand-in: reads a .docx encrypted with MS-OFFCRYPTO agile encryption (a compound
// file holding EncryptionInfo and EncryptedPackage) and decrypts its package.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using OpenMcdf;

namespace DevExpress.XtraRichEdit
{
    internal static class AgileEncryption
    {
        private static readonly XNamespace Encryption = "http://schemas.microsoft.com/office/2006/encryption";
        private static readonly XNamespace PasswordEncryptor = "http://schemas.microsoft.com/office/2006/keyEncryptor/password";
        private static readonly byte[] CompoundFileSignature = [0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1];
        private static readonly byte[] VerifierInputBlock = [0xfe, 0xa7, 0xd2, 0x76, 0x3b, 0x4b, 0x9e, 0x79];
        private static readonly byte[] VerifierValueBlock = [0xd7, 0xaa, 0x0f, 0x6d, 0x30, 0x61, 0x34, 0x4e];
        private static readonly byte[] KeyValueBlock = [0x14, 0x6e, 0x0b, 0xe7, 0xab, 0xac, 0xd0, 0xd6];
        private const int SegmentLength = 4096;

        internal static bool IsEncrypted(byte[] file) => file.AsSpan().StartsWith(CompoundFileSignature);

        /// <summary>
        /// Throws a CryptographicException for a wrong password.
        /// </summary>
        internal static byte[] Decrypt(byte[] file, string password)
        {
            using RootStorage root = RootStorage.Open(new MemoryStream(file, false));
            byte[] info = ReadStream(root, "EncryptionInfo");
            byte[] package = ReadStream(root, "EncryptedPackage");
            // Only agile encryption is read here: the part after the 8-byte version header must be
            // XML, and only the first keyEncryptor is used. A file with ECMA-376 standard
            // encryption therefore throws at this parse, and LoadDocument gives false for it,
            // while DevExpress opens standard-encrypted files as well.
            XElement descriptor = XDocument.Parse(Encoding.UTF8.GetString(info, 8, info.Length - 8)).Root;
            XElement keyData = descriptor.Element(Encryption + "keyData");
            XElement encryptedKey = descriptor.Element(Encryption + "keyEncryptors").Element(Encryption + "keyEncryptor").Element(PasswordEncryptor + "encryptedKey");

            HashAlgorithmName hashAlgorithm = HashName(encryptedKey);
            byte[] salt = Bytes(encryptedKey, "saltValue");
            int keyLength = (int)encryptedKey.Attribute("keyBits") / 8;
            byte[] hash = Hash(hashAlgorithm, salt, Encoding.Unicode.GetBytes(password));
            for (int i = 0, spinCount = (int)encryptedKey.Attribute("spinCount"); i < spinCount; i++)
            {
                hash = Hash(hashAlgorithm, BitConverter.GetBytes(i), hash);
            }
            byte[] verifierInput = AesDecrypt(DerivedKey(hashAlgorithm, hash, VerifierInputBlock, keyLength), salt, Bytes(encryptedKey, "encryptedVerifierHashInput"));
            byte[] verifierValue = AesDecrypt(DerivedKey(hashAlgorithm, hash, VerifierValueBlock, keyLength), salt, Bytes(encryptedKey, "encryptedVerifierHashValue"));
            byte[] verifierHash = Hash(hashAlgorithm, verifierInput.AsSpan(0, salt.Length).ToArray());
            if (!verifierValue.AsSpan(0, verifierHash.Length).SequenceEqual(verifierHash))
            {
                throw new CryptographicException("The password is incorrect.");
            }
            byte[] key = AesDecrypt(DerivedKey(hashAlgorithm, hash, KeyValueBlock, keyLength), salt, Bytes(encryptedKey, "encryptedKeyValue")).AsSpan(0, keyLength).ToArray();

            HashAlgorithmName dataHashAlgorithm = HashName(keyData);
            byte[] dataSalt = Bytes(keyData, "saltValue");
            int blockSize = (int)keyData.Attribute("blockSize");
            var output = new MemoryStream();
            for (int offset = 8, segment = 0; offset < package.Length; offset += SegmentLength, segment++)
            {
                byte[] iv = Hash(dataHashAlgorithm, dataSalt, BitConverter.GetBytes(segment)).AsSpan(0, blockSize).ToArray();
                output.Write(AesDecrypt(key, iv, package.AsSpan(offset, Math.Min(SegmentLength, package.Length - offset)).ToArray()));
            }
            return output.ToArray().AsSpan(0, (int)BitConverter.ToInt64(package, 0)).ToArray();
        }

        private static byte[] ReadStream(RootStorage root, string name)
        {
            using CfbStream stream = root.OpenStream(name);
            var copy = new MemoryStream();
            stream.CopyTo(copy);
            return copy.ToArray();
        }

        private static HashAlgorithmName HashName(XElement element) => new HashAlgorithmName(((string)element.Attribute("hashAlgorithm")).ToUpperInvariant());

        private static byte[] Bytes(XElement element, string attribute) => Convert.FromBase64String((string)element.Attribute(attribute));

        private static byte[] Hash(HashAlgorithmName algorithm, params byte[][] parts)
        {
            using IncrementalHash hash = IncrementalHash.CreateHash(algorithm);
            foreach (byte[] part in parts)
            {
                hash.AppendData(part);
            }
            return hash.GetHashAndReset();
        }

        /// <summary>
        /// The hash of the password hash and the block key, cut or padded with 0x36 to the key length.
        /// </summary>
        private static byte[] DerivedKey(HashAlgorithmName algorithm, byte[] passwordHash, byte[] blockKey, int keyLength)
        {
            byte[] hash = Hash(algorithm, passwordHash, blockKey);
            return hash.Concat(Enumerable.Repeat((byte)0x36, Math.Max(0, keyLength - hash.Length))).Take(keyLength).ToArray();
        }

        private static byte[] AesDecrypt(byte[] key, byte[] iv, byte[] data)
        {
            using Aes aes = Aes.Create();
            aes.Key = key;
            return aes.DecryptCbc(data, iv, PaddingMode.None);
        }
    }
}
