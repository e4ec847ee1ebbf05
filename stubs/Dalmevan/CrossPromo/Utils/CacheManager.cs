// Stand-in for the publisher SDK's cross-promotion cache: the files kept in <persistentDataPath>/CrossPromo/.
using System;
using System.IO;
using UnityEngine;

namespace Dalmevan.Sauce.Internal.CrossPromo.Utils
{
	internal static class CacheManager
	{
		public static string CacheDirectory
		{
			get { return Path.Combine(Application.persistentDataPath, "CrossPromo") + "/"; }
		}

		/// <summary>
		/// The cached files' paths in name order; empty, never null, when there is no cache.
		/// </summary>
		public static string[] GetAllFilesFromCache()
		{
			if (!Directory.Exists(CacheDirectory))
				return new string[0];

			string[] files = Directory.GetFiles(CacheDirectory);
			Array.Sort(files, StringComparer.Ordinal);
			return files;
		}

		/// <summary>
		/// The folder of the file, with a trailing slash.
		/// </summary>
		public static string GetCurrentDirectory(string path)
		{
			string dir = Path.GetDirectoryName(path);
			return string.IsNullOrEmpty(dir) ? string.Empty : dir.Replace('\\', '/') + "/";
		}
	}
}
