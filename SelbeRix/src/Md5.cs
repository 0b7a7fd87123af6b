/*
 * Computes MD5 digests of a UTF-8 string or of a file's contents and returns them as 32 uppercase
 * hex characters, two per byte. Any failure is rethrown as a plain Exception carrying the original
 * message.
 */
using System;

using System.Security.Cryptography;

using System.Text;

using System.IO;

public class Md5

{

    public static string GetMD5HashFromString(string str)

    {

        try

        {

            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();

            byte[] hashValue = md5.ComputeHash(Encoding.UTF8.GetBytes(str));

            md5.Clear();

            string resMD5 = "";

            for (int i = 0; i < hashValue.Length; i++)

            {

                // Format X drops a leading zero, so PadLeft keeps each byte at two characters; for
                // example, 0x0A becomes 0A.
                resMD5 += hashValue[i].ToString("X").PadLeft(2, '0');

            }

            return resMD5.ToUpper();

        }

        catch (Exception error)

        {

            throw new Exception("GetMD5HashFromString fail,error:" + error.Message);

        }

    }



    public static string GetMD5HashFromFile(string filePath)

    {

        try

        {

            // Opened read-only; a missing file ends up in the wrapped exception.
            FileStream file = new FileStream(filePath, FileMode.Open, FileAccess.Read);

            MD5 md5 = new MD5CryptoServiceProvider();

            byte[] retVal = md5.ComputeHash(file);

            file.Close();



            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < retVal.Length; i++)

            {

                sb.Append(retVal[i].ToString("x2"));

            }

            return sb.ToString().ToUpper();

        }

        catch (Exception error)

        {

            throw new Exception("GetMD5HashFromFile fail,error:" + error.Message);

        }

    }

}
