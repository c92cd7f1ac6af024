/*
 * Static file helpers that resolve a file's folder, create it when absent, and move whole files in
 * and out as UTF-8 text or raw bytes. The text read and write methods swallow every exception, so
 * a failure shows only as a null result or an unwritten file; WriteFileData lets exceptions reach
 * the caller.
 */
using System;
using System.IO;
using System.Text;

public class FileSDK
{
	public static string GetFileDir(string filepath)
	{
		return Path.GetDirectoryName(Path.GetFullPath(filepath));
	}

	public static void MakeDir(string path)
	{
		if (!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}
	}

	public static void MakeFileDir(string filepath)
	{
		string fileDir = FileSDK.GetFileDir(filepath);
		FileSDK.MakeDir(fileDir);
	}

	/// <summary>
	/// Returns null when the file is missing or reading fails; the whole file goes into one buffer
	/// sized from the stream length.
	/// </summary>
	public static string GetFileStr(string filepath)
	{
		string result = null;
		try
		{
			if (File.Exists(filepath))
			{
				FileStream fileStream = File.OpenRead(filepath);
				byte[] array = new byte[(int)fileStream.Length];
				fileStream.Read(array, 0, (int)fileStream.Length);
				result = Encoding.UTF8.GetString(array);
				fileStream.Close();
			}
		}
		catch (Exception)
		{
		}
		return result;
	}

	public static byte[] GetFileData(string filepath)
	{
		byte[] result = null;
		try
		{
			if (File.Exists(filepath))
			{
				FileStream fileStream = File.OpenRead(filepath);
				result = new byte[(int)fileStream.Length];
				fileStream.Read(result, 0, (int)fileStream.Length);
				fileStream.Close();
			}
		}
		catch (Exception)
		{
		}
		return result;
	}

	/// <summary>
	/// Replaces the file: it deletes any old copy and creates the parent folder before writing.
	/// </summary>
	public static void WriteFilestr(string filepath, string con)
	{
		try
		{
			if (File.Exists(filepath))
			{
				File.Delete(filepath);
			}
			FileSDK.MakeFileDir(filepath);
			byte[] bytes = Encoding.UTF8.GetBytes(con);
			FileStream fileStream = File.Create(filepath);
			fileStream.Write(bytes, 0, bytes.Length);
			fileStream.Close();
		}
		catch (Exception)
		{
		}
	}

	public static void WriteFileData(string filepath, byte[] arr)
	{
		if (File.Exists(filepath))
		{
			File.Delete(filepath);
		}
		FileSDK.MakeFileDir(filepath);
		FileStream fileStream = File.Create(filepath);
		fileStream.Write(arr, 0, arr.Length);
		fileStream.Close();
	}
}
