/*
 * Checks the member API's AES in its base64 and hex forms, hex parsing, and the MD5 and SHA1
 * digests of "abc". Text from Encrypt3Des is decrypted with the test's own TripleDES ECB
 * decryptor, so it is checked against the standard algorithm rather than against itself.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using GARNETO.Common.Common;
using Xunit;

namespace GARNETO.Common.Tests
{
    public class CipherTests
    {
        /// <summary>
        /// The 24 ASCII characters give a 24-byte key, a size that TripleDES accepts.
        /// </summary>
        private const string DesKey = "ABCDEFGHIJKLMNOPQRSTUVWX";

        private static string Decrypt3Des(string base64)
        {
            using (var des = new TripleDESCryptoServiceProvider { Key = Encoding.UTF8.GetBytes(DesKey), Mode = CipherMode.ECB })
            {
                byte[] data = Convert.FromBase64String(base64);
                return Encoding.UTF8.GetString(des.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }

        [Fact]
        public void MemberApiAesRoundTripsInBase64AndHex()
        {
            string base64 = WELNOVANMemberHelper.AESEncrypt("会员 member", "1234567890123456");
            Assert.Equal("会员 member", WELNOVANMemberHelper.AESDecrypt(base64, "1234567890123456"));

            string hex = WELNOVANMemberHelper.AESEncrypt("会员 member", "1234567890123456", "", true);
            // The hex form holds the same bytes as the base64 form, written as lowercase hex.
            Assert.Equal(BitConverter.ToString(Convert.FromBase64String(base64)).Replace("-", "").ToLower(), hex);
            Assert.Equal("会员 member", WELNOVANMemberHelper.AESDecrypt(hex, "1234567890123456", "", true));
            // Characters past the sixteenth of the key don't change this ciphertext.
            Assert.Equal(base64, WELNOVANMemberHelper.AESEncrypt("会员 member", "1234567890123456-longer"));
        }

        [Fact]
        public void UnHexReadsPairsAndRejectsOddLengthOrNonHex()
        {
            // Commas and spaces between pairs are skipped.
            Assert.Equal(new byte[] { 0x0a, 0xff, 0x10 }, WELNOVANMemberHelper.UnHex("0a,ff 10"));
            Assert.Throws<ArgumentException>(() => WELNOVANMemberHelper.UnHex("0a1"));
            Assert.Throws<ArgumentException>(() => WELNOVANMemberHelper.UnHex("zz"));
            Assert.Throws<ArgumentNullException>(() => WELNOVANMemberHelper.UnHex(null));
        }

        [Fact]
        public void HashesGiveTheKnownDigests()
        {
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", CommonHelper.Create32MD5("abc"));
            // CreateMD5 gives characters 8 to 23 of the 32-character digest: 3CD24FB0D6963F7D.
            Assert.Equal("3CD24FB0D6963F7D", CommonHelper.CreateMD5("abc"));
            Assert.Equal("A9993E364706816ABA3E25717850C26C9CD0D89D", CommonHelper.SHA1_Encrypt("abc"));
            Assert.Equal("中文", CommonHelper.get_uft8("中文"));
        }

        [Fact]
        public void TripleDesTextDecryptsWithTheKeyAndABadKeyGivesEmpty()
        {
            Assert.Equal("加油 200.00", Decrypt3Des(CommonHelper.Encrypt3Des("加油 200.00", DesKey)));
            // A five-byte key isn't a valid TripleDES key, and Encrypt3Des returns empty text
            // instead of throwing.
            Assert.Equal("", CommonHelper.Encrypt3Des("text", "short"));

            // The expected plain text is the fields joined by semicolons, with the time as
            // yyyyMMddHHmmss (20160419125516) and the item as name,,200.00. The base64 characters
            // /, + and = are replaced by _a, _b and _c.
            string invoice = CommonHelper.CreateInvoiceInfo("010", "20160419003", new DateTime(2016, 4, 19, 12, 55, 16), 200m, "007", "92号汽油", "抬头", DesKey);
            Assert.DoesNotMatch("[/+=]", invoice);
            Assert.Equal("010;20160419003;20160419125516;007;92号汽油,,200.00;抬头",
                Decrypt3Des(invoice.Replace("_a", "/").Replace("_b", "+").Replace("_c", "=")));
        }
    }
}
