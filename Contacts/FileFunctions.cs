using System;
using System.IO;

namespace Pelridex.Contacts
{
	/// <summary>
	/// File system helpers.
	/// </summary>
	public static class FileFunctions
	{
		///<summary>
		/// Copy the given source folder to destination recursively.
		///</summary>
		///<exception cref="System.IO.DirectoryNotFoundException">Thrown if the source folder doesn't exist.</exception>
		///<param name="source">The folder to be copied.</param>
		///<param name="destination">The destination folder. If the target folder doesn't exists, it will be created automatically. 
		///Exiting files at the target folder will be overwrote if there are files with same names.</param>
		///<param name="recursive">Set true to also copy sub folders; otherwise false.</param>
		public static void DirectoryCopy(string source, string destination, bool recursive)
		{
			DirectoryInfo dir = new DirectoryInfo(source);

			// If the source directory does not exist, throw an exception.
			if (!dir.Exists)
			{
				throw new DirectoryNotFoundException("Source directory does not exist or could not be found: " + source);
			}

			// The subfolder list is taken before the destination is created, so a destination
			// inside the source is not picked up and copied into itself.
			DirectoryInfo[] dirs = dir.GetDirectories();

			// If the destination directory does not exist, create it.
			if (!Directory.Exists(destination))
			{
				Directory.CreateDirectory(destination);
			}


			// Get the file contents of the directory to copy.
			FileInfo[] files = dir.GetFiles();

			// Existing files of the same name are overwritten; files only in the destination are
			// left in place.
			foreach (FileInfo file in files)
			{
				// Create the path to the new copy of the file.
				string temppath = Path.Combine(destination, file.Name);

				// Copy the file.
				file.CopyTo(temppath, true);
			}

			// If recursive is true, copy the subdirectories.
			if (recursive)
			{

				// Each subfolder keeps its name under the destination and is copied with the same
				// recursive flag.
				foreach (DirectoryInfo subdir in dirs)
				{
					// Create the subdirectory.
					string temppath = Path.Combine(destination, subdir.Name);

					// Copy the subdirectories.
					DirectoryCopy(subdir.FullName, temppath, recursive);
				}
			}
		}
	}
}
