/*
 * Keeps a list of product identifiers stored in an encrypted license file in the app's persistent
 * data folder. The constructor derives an eight-character DES key from the device identifier. It
 * then decrypts the file line by line into the list, and deletes the file if reading throws.
 * CrytLicenseFile writes the list back with the same key and IV, so a file only decrypts where the
 * device identifier yields the same key.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Security.Cryptography;


public class LicenseMng : Singleton<LicenseMng>
{
    /// <summary>
    /// Product identifiers from the license file, one per line, in file order; CrytLicenseFile
    /// writes them back in the same order.
    /// </summary>
    List<string> m_Product;
    string m_strFileName;
    
    /// <summary>
    /// Eight ASCII characters used as both the DES key and the IV, because DES needs exactly 8
    /// bytes for each.
    /// </summary>
    string m_strKey;

    readonly string PRODUCTID = "com.lanrolix.red.full";
    
    
    public LicenseMng()
    {
        // Calcul d'une cle de cryptage pour cette unité
        m_strKey = SystemInfo.deviceUniqueIdentifier;                
        // Device identifiers of 8 or more characters are cut to their first 8, and shorter ones
        // are padded with '0', so "abc" becomes "abc00000".
        if (m_strKey.Length > 7)
        {
            m_strKey = m_strKey.Substring(0,8);
        }
        else
        {
            while (m_strKey.Length < 8)
            {
                m_strKey = m_strKey + "0";
            }
        }
        
        m_Product = new List<string>();
                
        // Nom de fichier de license
        m_strFileName = Application.persistentDataPath + "/License.txt";        
        Debug.Log("LicenseFile : " + m_strFileName);
        
        // With no file the product list stays empty.
        if (File.Exists(m_strFileName))
        {
            // Any failure here lands in the catch below, including a wrong key or bad padding that
            // only surfaces during ReadLine.
            try {
                // Lecture de l'ensemble des produits contenus dans le fichier de license
                using (StreamReader sr = DecryptLicenseFile())
                {                
                    String line;

                    while ((line = sr.ReadLine()) != null)
                    {                    
                        m_Product.Add(line);
                    }
                }            
            }
            catch {
                // Le fichier de license ayant dû être endommagé on le supprime
                File.Delete(m_strFileName);
            }
        }
        
        
    }

    public string PRODUCT
    {
        get
        {
            return PRODUCTID;
        }
    }
    
    /// <summary>
    /// Builds the chain FileStream, then DES decrypting CryptoStream, then StreamReader, and
    /// returns it open; disposing the reader closes the whole chain, which is why the constructor
    /// wraps it in using.
    /// </summary>
    StreamReader DecryptLicenseFile()
    {
        // Creat the streams used for decryption. 
        DESCryptoServiceProvider descsp = new DESCryptoServiceProvider();
        descsp.Key = Encoding.ASCII.GetBytes(m_strKey);
        descsp.IV = Encoding.ASCII.GetBytes(m_strKey);
                
        FileStream fsInput = new FileStream(m_strFileName,FileMode.Open,FileAccess.Read);
        ICryptoTransform desdecrypt = descsp.CreateDecryptor();
        CryptoStream cs = new CryptoStream(fsInput, desdecrypt,CryptoStreamMode.Read);
        return new StreamReader(cs); 
    }
    
    
    /// <summary>
    /// Rewrites the file from m_Product: FileMode.Create truncates any old content, and lines are
    /// joined with "\n" so that ReadLine splits them back; ASCII encoding turns non-ASCII
    /// characters into '?'.
    /// </summary>
    void CrytLicenseFile()
    {
        Log();
        // Creat the streams used for encryption. 
        FileStream fsEncrypt = new FileStream(m_strFileName,FileMode.Create,FileAccess.Write);
        DESCryptoServiceProvider descsp = new DESCryptoServiceProvider();
        descsp.Key = Encoding.ASCII.GetBytes(m_strKey);
        descsp.IV = Encoding.ASCII.GetBytes(m_strKey);
        ICryptoTransform desencrypt = descsp.CreateEncryptor();
        CryptoStream cryptostream = new CryptoStream(fsEncrypt,desencrypt,CryptoStreamMode.Write);

        string strLicenseData = string.Empty;
        foreach (string strProduct in m_Product)
        {
            strLicenseData += strProduct + "\n";
        }
        byte[] bytearrayinput = Encoding.ASCII.GetBytes(strLicenseData);

        // Write the data in the License File
        cryptostream.Write(bytearrayinput,0,bytearrayinput.Length);
        // Closing the CryptoStream writes the final padded DES block; without it the file would
        // fail to decrypt and be deleted on the next start.
        cryptostream.Close();
        fsEncrypt.Close();
    }

    public void Unlock()
    {
    }
    
    
    public bool IsUnlock()
    {
        return true;
    }
    
    public void Unlock(string strProduct)
    {
    }
    
    public bool IsUnlock(string strProductID)
    {
        return true;
    }
    
    void Log()
    {
    }

}
