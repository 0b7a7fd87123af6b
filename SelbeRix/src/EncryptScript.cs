/*
 * XOR-encodes text with the first sixteen characters of a key and prefixes a fixed eight-character
 * header, so decoding can tell encoded input from plain input. EncypeDataWithKey returns the
 * header plus the XORed characters as UTF-8 bytes. DecryptByKey expects that content back as a
 * string, strips the header and applies the same XOR again, which undoes it.
 */
using System;


using System.Security.Cryptography;

using System.Text;



public class EncryptScript

{

    /// <summary>
    /// Header put in front of encoded data; CharXorDecrypt only decodes input that starts with
    /// these characters.
    /// </summary>
    static char[] charHeadArray = new char[] {'E','N','C','O','D','E','1','6'};   

    /// <summary>

    /// 默认密钥

    /// </summary>

    public static String DefaultKey = "dajkanekdmksafhelnlnfjakhjkenlkndnakbkkkfjaslefjlhlkasndlnl";



    /// <summary>

    /// 異或加密

    /// </summary>

    /// <param name="data"></param>

    /// <param name="key"></param>

    /// <returns></returns>

    public static byte[] EncypeDataWithKey(String data, String key)

    {

        char[] encodeData = new char[data.Length];

        char[] charData = data.ToCharArray();

        char[] charKey = key.ToCharArray();

        

        for (int i = 0; i < charData.Length; i++)

        {

            // i & 15 cycles through key positions 0 to 15, so the key needs at least 16 characters
            // or this throws. For example, data index 17 uses key[1].
            encodeData[i] = (char)(charData[i] ^ charKey[i & 15]);

        }



        char[] newcharData = new char[(charHeadArray.Length) + (encodeData.Length)];



        // BlockCopy counts bytes, so char counts are doubled because each char is two bytes.
        System.Buffer.BlockCopy(charHeadArray, 0, newcharData, 0, charHeadArray.Length * 2);

        System.Buffer.BlockCopy(encodeData, 0, newcharData, charHeadArray.Length * 2, encodeData.Length * 2);



        string newString = new string(newcharData);



        return Encoding.UTF8.GetBytes(newString);

    }

    /// <summary>

    /// 异或解密密

    /// </summary>

    /// <param name="content">待解密内容 </param>

    /// <returns>解密后的内容</returns>

    public static string DecryptByKey(string content, string keyStr)

    {

        char[] key = keyStr.ToCharArray();

        return CharXorDecrypt(content, key);



    }





    /// <summary>

    ///   异或解密

    /// </summary>

    /// <param name="input">待解密字符串 </param>

    /// <param name="key">密钥</param>

    /// <returns>解密后的字符串</returns>

    private static string CharXorDecrypt(string input, char[] key)

    {

        char[] intData = input.ToCharArray();

        bool isEncryptData = true;



        // Input shorter than the header, or not starting with it, is returned unchanged.
        if (intData.Length < charHeadArray.Length)

        {

            isEncryptData = false;

        }

        else

        {

            for (int i = 0; i < charHeadArray.Length; i++)

            {

                if (intData[i] != charHeadArray[i])

                {

                    isEncryptData = false;

                    break;

                }

            }

        }



        if (isEncryptData)

        {

            char[] enData = new char[intData.Length - charHeadArray.Length];

            char[] endData = new char[enData.Length];

            // Copies everything after the header; the offsets are in bytes, two per char.
            System.Buffer.BlockCopy(intData, charHeadArray.Length * 2, enData, 0, enData.Length * 2);



            for (int i = 0; i < enData.Length; i++)

            {

                // Key indexing restarts at 0 after the header, which matches how the encoder
                // indexed the data before adding the header.
                endData[i] = (char)(enData[i] ^ key[i & 15]);

            }



            return new string(endData);

        }

        else

        {

            return input;

        }

    }

}
