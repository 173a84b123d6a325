using System;
using System.Collections.Concurrent;
using System.IO;
using System.Security.Policy;
using System.Threading;
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using System.Security.Cryptography;

namespace Survival
{
	/// <summary>
	/// Static helpers that turn a serializable object into encrypted XML under
	/// Application.persistentDataPath and read it back.
	/// </summary>
	public class LoadSaveHelper
	{
		/// <summary>
		/// Starts a background write and returns before anything is on disk. The object goes to a
		/// temp file of its own, "&lt;path&gt;Temp&lt;guid&gt;.xml", first. Only if that file
		/// parses does the current "&lt;path&gt;.xml" become "&lt;path&gt;Old.xml" and the temp
		/// file take its place.
		/// </summary>
		public static void SaveWithBackup<T> (string xmlRoot, T dataObj, string path, bool encrypt = true) where T : class, new()
		{
			try
			{
				// The root name given here must match the one the loader's serializer uses, or the
				// check rejects the file.
				var serializer = Serializer(dataObj.GetType(), xmlRoot);
				// Example: path "data/items" gives ".../data/itemsTemp<guid>.xml",
				// ".../data/itemsOld.xml" and ".../data/items.xml". Each save writes its own temp
				// file, so two saves of the same data never write or move the other's.
				var tempSavePath = string.Format("{0}/{1}Temp{2}.xml", Application.persistentDataPath, path, Guid.NewGuid().ToString("N"));
				var pathOldData = string.Format("{0}/{1}Old.xml", Application.persistentDataPath, path);
				path = string.Format("{0}/{1}.xml", Application.persistentDataPath, path);
				ThreadStart thSave = () =>
				{
					SaveData(serializer, tempSavePath, dataObj, encrypt);
				};
				// Combining both lambdas into one delegate runs them in order on the same thread,
				// so the move starts only after the temp write has returned.
				thSave += () =>
				{
					MoveTempSave(serializer, tempSavePath, path, pathOldData, encrypt);
					Interlocked.Decrement(ref _savesInFlight);
				};
				// A background thread does not keep the process alive on quit.
				var thr = new Thread(thSave) { IsBackground = true };
				Interlocked.Increment(ref _savesInFlight);
				thr.Start();
			}
			catch (Exception e)
			{
			}
		}

		static int _savesInFlight;

		static readonly ConcurrentDictionary<string, XmlSerializer> _serializers = new ConcurrentDictionary<string, XmlSerializer>();

		/// <summary>
		/// One serializer per type and root name, made once: .NET generates an assembly for each
		/// serializer built with a root attribute and never frees it.
		/// </summary>
		public static XmlSerializer Serializer(Type type, string root)
		{
			return _serializers.GetOrAdd(type.FullName + "/" + root, k => new XmlSerializer(type, new XmlRootAttribute(root)));
		}

		/// <summary>
		/// Returns once the background saves started so far are on disk (or after timeoutMs).
		/// </summary>
		public static void WaitForSaves(int timeoutMs = 5000)
		{
			SpinWait.SpinUntil(() => Volatile.Read(ref _savesInFlight) == 0, timeoutMs);
		}

		/// <summary>
		/// Shared by all save threads, so two saves never check and rename the files at the same
		/// time.
		/// </summary>
		static object _lock = new object();
		/// <summary>
		/// The key comes from the device identifier with dashes removed. A file therefore decrypts
		/// only on a device reporting the same identifier.
		/// </summary>
		static readonly string PrivateKey = SystemInfo.deviceUniqueIdentifier.Replace("-",string.Empty);

		/// <summary>
		/// Writes the object to path as one Base64 line when encrypt is true, otherwise as plain
		/// XML.
		/// </summary>
		static void SaveData(XmlSerializer serializer, string path, object toSaveObj, bool encrypt)
		{
			try
			{
				if (encrypt)
				{

					using (var ms = new MemoryStream())
					{
						serializer.Serialize(ms, toSaveObj);
						ms.Flush();
						// Rewind so the reader starts at the first serialized byte.
						ms.Position = 0;
						var toEncrypt = new StreamReader(ms).ReadToEnd();
						// FileMode.Create truncates a file already at path.
						var fs = new FileStream(path, FileMode.Create);
						var writer = new StreamWriter(fs);
						writer.WriteLine(EncryptData(toEncrypt));
						writer.Close();
						fs.Close();
					}
				}
				else
				{
					TextWriter writer = new StreamWriter(path);
					serializer.Serialize(writer, toSaveObj);
					writer.Close();
				}
			}
			catch (Exception e)
			{
			}
		}

		/// <summary>
		/// A temp file replaces the main file only if it deserializes. Otherwise it is deleted and
		/// the existing main and backup stay untouched.
		/// </summary>
		static void MoveTempSave(XmlSerializer serializer, string tempSavePath, string pathData, string pathOldData, bool encrypt)
		{
			try
			{
				lock (_lock)
				{
					if (CheckData(tempSavePath, serializer, encrypt))
					{
						if (File.Exists(pathData))
						{
							// Remove the previous backup first, because File.Move throws when the
							// destination exists.
							File.Delete(pathOldData);
							File.Move(pathData, pathOldData);
						}
						// Deleting a missing file does nothing. This keeps the following Move from
						// failing if a main file still exists.
						File.Delete(pathData);
						File.Move(tempSavePath, pathData);
					}
					else
					{
						File.Delete(tempSavePath);
					}
				}

			}
			catch (Exception e)
			{
			}
		}

		/// <summary>
		/// True only when the file can be read, decrypted when encrypt is set, and deserialized
		/// with this serializer. Any exception yields false.
		/// </summary>
		static bool CheckData(string path, XmlSerializer serializer, bool encrypt)
		{
			var isDataOk = false;
			try
			{
				if (encrypt)
				{
					string xmlText;
					using (StreamReader reader = new StreamReader(path))
					{
						xmlText = DecryptData(reader.ReadToEnd());
					}
					using (TextReader reader = new StringReader(xmlText))
					{
						serializer.Deserialize(reader);
						isDataOk = true;
					}
				}
				else
				{
					var reader = XmlReader.Create(path);
					serializer.Deserialize(reader);
					reader.Close();
					isDataOk = true;
				}
			}
			catch (Exception e)
			{
				isDataOk = false;
			}

			return isDataOk;
		}

		/// <summary>
		/// Prefers the main file and falls back to the Old backup. actualPath gets the full path of
		/// the file that validated. When both fail it keeps the main path, so callers can write a
		/// fresh file there.
		/// </summary>
		public static bool CheckCurrentAndOld(string path, out string actualPath, XmlSerializer serializer, bool encrypt = true)
		{
			var oldPath = string.Format("{0}/{1}Old.xml", Application.persistentDataPath, path);
			path = string.Format("{0}/{1}.xml", Application.persistentDataPath, path, SaveController.CurrentSlot);
			var f = new FileInfo(path);
			actualPath = path;
			if (!f.Exists || !CheckData(path, serializer, encrypt))
			{
				f = new FileInfo(oldPath);
				if (!f.Exists || !CheckData(oldPath, serializer, encrypt))
					return false;
				actualPath = oldPath;
			} 
			return true;
		}

		/// <summary>
		/// Expects a full path to an encrypted file. Returns null when the file is missing, fails
		/// to decrypt or fails to parse.
		/// </summary>
		public static T Load<T>(string path) where T : class
		{
			try
			{
				if (!File.Exists(path))
				{
					Debug.LogWarning("File " + path + " does not exist!");
					return null;
				}

				string xmlText;
				using (StreamReader reader = new StreamReader(path))
				{
					xmlText = DecryptData(reader.ReadToEnd());
				}

				// The decrypted text is written back into a stream for the serializer to read.
				using (var stream = new MemoryStream())
				using (var writer = new StreamWriter(stream) { AutoFlush = true })
				{
					writer.WriteLine(xmlText);
					stream.Position = 0;
					var ser = new XmlSerializer(typeof(T));
					
					return ser.Deserialize(stream) as T;
				}
			}
			catch (Exception e)
			{
				return null;
			}
		}

		/// <summary>
		/// Saves an encrypted xml to the given path
		/// </summary>
		/// <typeparam name="T">Save paramater type</typeparam>
		/// <param name="value">object to save</param>
		/// <param name="path">save path</param>
		/// <param name="root">root name of the xml</param>
		public static void Save<T>(string path, T value, string root) where T : class
		{
			// Writes synchronously with no temp file and no backup rotation. Collections use it to
			// create a first file.
			try
			{
			
				var serializer = Serializer(typeof(T), root);
				using (var ms = new MemoryStream())
				{
					serializer.Serialize(ms, value);
					ms.Flush();
					ms.Position = 0;
					var toEncrypt = new StreamReader(ms).ReadToEnd();
					var fs = new FileStream(path, FileMode.Create);
					var writer = new StreamWriter(fs);
					writer.WriteLine(EncryptData(toEncrypt));
					writer.Close();
					fs.Close();
				}
			}
			catch (Exception e)
			{
			}
		}

		/// <summary>
		/// Returns Base64 of the AES-CBC, PKCS7-padded UTF-8 bytes. Example: 100 bytes pad to 112,
		/// which encode as 152 Base64 characters.
		/// </summary>
		public static string EncryptData(string toEncrypt)
		{
			// default options for rijndael is CBC and PKS7
			var toEncryptArray = Encoding.UTF8.GetBytes(toEncrypt);
			var rDel = CreateRijndaelManaged();

			var cTransform = rDel.CreateEncryptor();
		
			var resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
			return Convert.ToBase64String(resultArray, 0, resultArray.Length);
		}


		/// <summary>
		/// Inverse of EncryptData. It throws on bad Base64 or bad padding, which CheckData treats
		/// as a damaged file.
		/// </summary>
		public static string DecryptData(string toDecrypt)
		{
			var toDecryptArray = Convert.FromBase64String(toDecrypt);

			var rDel = CreateRijndaelManaged();

			var cTransform = rDel.CreateDecryptor();
			var resultArray = cTransform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);
			return Encoding.UTF8.GetString(resultArray);
		}

		/// <summary>
		/// Builds a new cipher per call, with the key taken from PrivateKey and the same bytes as IV,
		/// so that what one call encrypts another decrypts.
		/// </summary>
		static RijndaelManaged CreateRijndaelManaged()
		{
			var pass = Encoding.UTF8.GetBytes(PrivateKey);
			var rDel = new RijndaelManaged();
			byte[] fillByte = new byte[16];

			// Only the first 16 bytes of the identifier form the 128-bit key. Array.Copy throws if
			// it is shorter than 16 bytes.
			Array.Copy(pass, 0, fillByte, 0, 16);
			rDel.Key = fillByte;
			rDel.IV = fillByte;
			rDel.Mode = CipherMode.CBC;
			rDel.Padding = PaddingMode.PKCS7;
			return rDel;
		}
	}
}
