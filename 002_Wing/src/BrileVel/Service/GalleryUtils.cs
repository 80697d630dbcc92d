/*
 * The group photos taken on the scan screen, which are saved as PNG files in
 * persistentDataPath/MagicCard/. The list is the folder itself, in file-name order (oldest first).
 */
using System;
using System.IO;

namespace BrileVel.Service
{
    public static class GalleryUtils
    {
        private static string PhotoDir
        {
            get { return PlatformUtils.GetPath("MagicCard/"); }
        }

        private static string[] Photos()
        {
            if (!Directory.Exists(PhotoDir))
            {
                return new string[0];
            }
            string[] names = Array.ConvertAll(Directory.GetFiles(PhotoDir, "*.png"), Path.GetFileName);
            Array.Sort(names, StringComparer.Ordinal);
            return names;
        }

        public static int PhotoCount()
        {
            return Photos().Length;
        }

        /// <summary>
        /// The photo file names joined with commas.
        /// </summary>
        public static string GetPhotoNames()
        {
            return string.Join(",", Photos());
        }

        public static string GetPhotoPath(string name)
        {
            return PhotoDir + name;
        }

        public static void RemovePhotoAtIndex(int index)
        {
            string[] names = Photos();
            if (index >= 0 && index < names.Length)
            {
                File.Delete(PhotoDir + names[index]);
            }
        }
    }
}
