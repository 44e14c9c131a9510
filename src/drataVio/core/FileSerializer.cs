/*
 * Stores and loads JSON objects with Newtonsoft.Json in a "data" folder under Unity's persistent
 * data path. Load returns null if the file does not exist. Save writes one file and creates the
 * folder first. SaveOne first deletes every file in the folder that matches a search pattern, then
 * writes the new file.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace drataVio.core
{
	/// <summary>
	/// Simple file serializer DAO class.
	/// </summary>
	/// <typeparam name="T">Type of the Object which gets stored.</typeparam>
	public class FileSerializer<T> where T : class
	{
		private static readonly string storagePath = Path.Combine(Application.persistentDataPath, "data");

		public T Load(string filename)
		{
			string fullPath = Path.Combine(storagePath, filename);

			// A missing file is reported as null rather than an exception, so callers can fall
			// back to a fresh object.
			if (!File.Exists(fullPath))
			{
				return null;
			}

			using (JsonTextReader reader = new JsonTextReader(File.OpenText(fullPath)))
			{
				JsonSerializer serializer = new JsonSerializer();
				return serializer.Deserialize<T>(reader);
			}
		}

		public void Save(string filename, T obj)
		{
			try
			{
				// If the folder cannot be created, the exception is logged and nothing is written;
				// the caller is not told.
				if (!Directory.Exists(storagePath))
				{
					Directory.CreateDirectory(storagePath);
				}
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return;
			}

			using (StreamWriter writer = File.CreateText(Path.Combine(storagePath, filename)))
			{
				JsonSerializer serializer = new JsonSerializer();
				serializer.Serialize(writer, obj);
			}
		}

		/// <summary>
		/// Saves the data and deletes all older files of the same pattern.
		/// </summary>
		/// <param name="filename"></param>
		/// <param name="pattern"></param>
		/// <param name="obj"></param>
		public void SaveOne(string filename, string pattern, T obj)
		{
			// Deletion happens before the write, so a file that matches the pattern, including one
			// with the same name, is removed even if the write later fails.
			try
			{
				if (!Directory.Exists(storagePath))
				{
					Directory.CreateDirectory(storagePath);
				}
				else
				{
					StringBuilder report = new StringBuilder();
					report.Append("SaveOne(").Append(filename).Append(", ").Append(pattern).Append(") - ");
					foreach (string existingFile in Directory.GetFiles(storagePath, pattern))
					{
						FileInfo fi = new FileInfo(existingFile);
						long size = fi.Length;
						fi.Delete();
						// Sizes are logged in whole kilobytes by integer division, e.g. 2047 bytes
						// shows as 1 kb.
						report.Append(Path.GetFileName(existingFile)).Append(" (").Append(size / 1024).Append(" kb) ");
					}
					Debug.Log(report.ToString());
				}
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return;
			}

			using (StreamWriter writer = File.CreateText(Path.Combine(storagePath, filename)))
			{
				JsonSerializer serializer = new JsonSerializer();
				serializer.Serialize(writer, obj);
			}
		}
	}
}
