using System;
using System.Collections;
using System.IO;

namespace Agilent.TMFramework.ComponentModel.Services.Data
{
    /// <summary>
    /// Crawling the whole file system base on the directories and call a callback function once a file is found. 
    /// </summary>
    public class FileSystemCrawler
    {
        /// <summary>
        /// Delegate used to call back the caller when a file is found.
        /// </summary>
        /// <param name="file">The file found.</param>
        /// <returns>True to continue the crawling. False to stop the crawling process.</returns>
        public delegate bool CrawlerCallBack(FileInfo file);

        private class FileInfoWriteTimeComparer : IComparer
        {
            #region IComparer Members

            /// <summary>
            /// Orders files newest first, because b's LastWriteTime is compared against a's.
            /// </summary>
            public int Compare(object a, object b)
            {
                var fa = a as FileInfo;
                var fb = b as FileInfo;

                if (fb == null && fa == null)
                    return 0;

                if (fb != null && fa != null)
                    return fb.LastWriteTime.CompareTo(fa.LastWriteTime);

                return -1;
            }

            #endregion
        }
#pragma warning disable CC0008

        /// <summary>
        /// Crawls the specified directory with file name ended with the specified extension.
        /// </summary>
        /// <param name="directories">The directory names.</param>
        /// <param name="extensions">The file extensions to find.</param>
        /// <param name="callback">The callback function.</param>
        /// <remarks>
        /// Searches the specified directory, and all subdirectories, for files with name
        /// ended with the specified extension. If the file is found, the callback function is called
        /// with the file as a parameter.
        ///
        /// If the crawling is canceled from some reason, this method will return.
        /// </remarks>
        public void Crawl(string[] directories, string[] extensions, CrawlerCallBack callback)
        {
            // A null list means nothing is crawled. Each directory is finished, its files and then
            // its subdirectories, before the next starts, and a false from the callback stops
            // everything.
            if(directories == null)
            {
                return;
            }

            foreach (string dir in directories)
            {
                if (!ProcessDirectory(dir, extensions, callback))
                    return;
            }
        }
#pragma warning restore CC0008

        /// <summary>
        /// Process the directories specified by the parameter directory.
        /// It will also process all directories which are nested in the directory.
        /// </summary>
        /// <param name="dirName">The directory to be processed.</param>
        /// <param name="extensions">The file extensions to be processed.</param>
        /// <param name="callback">The callback interface.</param>
        /// <returns>True means the processing is successful. False means you cancelled the operation.</returns>
        private bool ProcessDirectory(string dirName, string[] extensions, CrawlerCallBack callback)
        {
            // A directory that does not exist is skipped, and crawling continues.
            if (!Directory.Exists(dirName))
                return true;

            // The try covers the whole subtree, callback calls included. Any exception, whether
            // from file access or from the callback, abandons the rest of this directory and
            // continues with the next one.
            try
            {
                var dirInfo = new DirectoryInfo(dirName);

                return ProcessDirectory(dirInfo, extensions, callback);
            }
            catch (Exception)
            {
                // skip the error or inaccessible path
                return true;
            }
        }

        /// <summary>
        /// Process the directories specified by the parameter directory.
        /// It will also process all directories which are nested in the directory.
        /// </summary>
        /// <param name="dirInfo">The directory to be processed.</param>
        /// <param name="extensions">The file extensions to be processed.</param>
        /// <param name="callback">The callback interface.</param>
        /// <returns>True means the processing is successful. False means you cancelled the operation.</returns>
        private bool ProcessDirectory(DirectoryInfo dirInfo, string[] extensions, CrawlerCallBack callback)
        {
            if(dirInfo == null || extensions == null)
            {
                // Null extensions are treated like a cancellation and stop the whole crawl.
                return false;
            }

            // Find all the files with specific extension.
            foreach (string extension in extensions)
            {
                // The pattern is "*" + extension, so ".xml" gives "*.xml". A file matching two
                // listed extensions is passed to the callback twice.
                var files = dirInfo.GetFiles("*" + extension);
                Array.Sort(files, new FileInfoWriteTimeComparer());

                foreach (FileInfo fileInfo in files)
                {
                    if (!callback(fileInfo))
                        return false;
                }
            }

            // Find all directories recursively.
            foreach (DirectoryInfo subDirInfo in dirInfo.GetDirectories())
            {
                // Goes back through the string overload, so each subdirectory gets its own
                // existence check and exception handling.
                if (!ProcessDirectory(subDirInfo.FullName, extensions, callback))
                    return false;
            }

            return true;
        }
    }
}
