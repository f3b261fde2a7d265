/*
 * Static helpers that store objects in PlayerPrefs as XML strings, delete keys, flush PlayerPrefs
 * to disk, and convert strings to and from Base64 AES ciphertext. The singleton instance holds no
 * state, because every member is static.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using System.Security.Cryptography;

public sealed class DataManager
{
    #region Singleton
    /// <summary>
    /// Built eagerly when the type is first used.
    /// </summary>
    private static readonly DataManager instance = new DataManager();

    // Private constructor so users can't create new instances
    private DataManager() { }

    /// <summary>
    /// Returns the whole Singleton class
    /// </summary>
    public static DataManager Instance
    {
        get { return instance; }
    }
    #endregion

	public static void ForceSaveData()
	{
		// Writes pending PlayerPrefs changes to disk now instead of waiting for Unity to write
		// them on quit.
		PlayerPrefs.Save();
	}

    /// <summary>
    /// Serializes T with XmlSerializer to UTF-8 XML and stores it as a string under name,
    /// overwriting any earlier value. T must be something XmlSerializer can handle.
    /// </summary>
    public static void Save<T>(string name, T instance)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        
        MemoryStream memStream = new MemoryStream();

        XmlTextWriter xmlTextWriter = new XmlTextWriter(memStream, Encoding.UTF8);
        // Formatting None writes no indentation, which keeps the stored string compact.
        xmlTextWriter.Formatting = System.Xml.Formatting.None;

        serializer.Serialize(xmlTextWriter, instance);

        memStream.Close();

        memStream = (MemoryStream)xmlTextWriter.BaseStream;

        string dataString = Encoding.UTF8.GetString(memStream.ToArray());
        PlayerPrefs.SetString(name, dataString);

        memStream.Close();
    }

    public static T Load<T>(string name)
    {
        // A missing key returns default(T), which is null for class types, so callers must check
        // the result.
        if (!PlayerPrefs.HasKey(name))
            return default(T);

        XmlSerializer deserializer = new XmlSerializer(typeof(T));
        T instance;

		// Malformed or mismatched XML makes Deserialize throw InvalidOperationException.
		using (MemoryStream memStream = new MemoryStream(Encoding.UTF8.GetBytes(PlayerPrefs.GetString(name))))
			instance = (T)deserializer.Deserialize(memStream);

        return instance;
    }

    public static void Delete(string name)
    {
        PlayerPrefs.DeleteKey(name);
    }

    public static void DeleteAll()
    {
        PlayerPrefs.DeleteAll();
    }

    public static string Encrypt(string toEncrypt)
    {
        // Steps: UTF-8 bytes, then Rijndael with a 32-byte key in ECB mode with PKCS7 padding,
        // then Base64. Padding always adds 1 to 16 bytes; for example "abc" is 3 bytes, padded to
        // 16, giving 24 Base64 characters.
        byte[] keyArray = UTF8Encoding.UTF8.GetBytes("PLACEHOLDER_KEY_32_BYTES_LONG___");
        // 256-AES key

        byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(toEncrypt);
        RijndaelManaged rDel = new RijndaelManaged();
        rDel.Key = keyArray;
        rDel.Mode = CipherMode.ECB;
        // http://msdn.microsoft.com/en-us/library/system.security.cryptography.ciphermode.aspx
        rDel.Padding = PaddingMode.PKCS7;
        ICryptoTransform cTransform = rDel.CreateEncryptor();
        byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
        return System.Convert.ToBase64String(resultArray, 0, resultArray.Length);
    }

    public static string Decrypt(string toDecrypt)
    {
        // Reverses Encrypt with the same key, mode and padding. Input that is not valid Base64
        // throws FormatException. A wrong key or corrupted data usually throws
        // CryptographicException when the padding is removed.
        byte[] keyArray = UTF8Encoding.UTF8.GetBytes("PLACEHOLDER_KEY_32_BYTES_LONG___");
        // AES-256 key

        byte[] toEncryptArray = System.Convert.FromBase64String(toDecrypt);

        RijndaelManaged rDel = new RijndaelManaged();
        rDel.Key = keyArray;
        rDel.Mode = CipherMode.ECB;
        // http://msdn.microsoft.com/en-us/library/system.security.cryptography.ciphermode.aspx
        rDel.Padding = PaddingMode.PKCS7;
        ICryptoTransform cTransform = rDel.CreateDecryptor();
        byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
        return UTF8Encoding.UTF8.GetString(resultArray);
    }
}
