/*
 * Builds a relative URI from one absolute URI to another by comparing their paths.
 */
namespace elbeRo.Extensions
{
    using System;

    public static class UriExtension
    {
        public static Uri MakeRelativeUriNet(this Uri fromUri, Uri toUri)
        {
            if (toUri == null)
            {
                throw new ArgumentNullException("uri");
            }
            if (!fromUri.IsAbsoluteUri || !toUri.IsAbsoluteUri)
            {
                throw new InvalidOperationException("net_uri_NotAbsolute");
            }
            // A different scheme, host or port cannot be expressed relatively, so the target is
            // returned unchanged.
            if (((fromUri.Scheme != toUri.Scheme) || (fromUri.Host != toUri.Host)) || (fromUri.Port != toUri.Port))
            {
                return toUri;
            }
            string str = toUri.AbsolutePath;
            string path1 = PathDifference(fromUri.AbsolutePath, str, false);
            // A colon before the first '/' would be read as a scheme, so "a:b/c" becomes
            // "./a:b/c".
            if (CheckForColonInFirstPathSegment(path1))
            {
                path1 = "./" + path1;
            }
            return new Uri(path1, UriKind.Relative);
        }

        /// <summary>
        /// Walks the common prefix, ignoring case when compareCase is false, and remembers its last
        /// '/'. It then adds one "../" for each '/' left in path1 and appends path2 after that
        /// slash. Example: "/a/b/c" to "/a/x/y" shares "/a/"; one '/' remains in "b/c", giving
        /// "../x/y".
        /// </summary>
        private static string PathDifference(string path1, string path2, bool compareCase)
        {
            int lastCommonSlash = -1;
            int index = 0;
            while (index < path1.Length && index < path2.Length
                && (path1[index] == path2[index] || (!compareCase 
                && char.ToLowerInvariant(path1[index]) == char.ToLowerInvariant(path2[index]))))
            {
                if (path1[index] == '/')
                {
                    lastCommonSlash = index;
                }
                index++;
            }
            if (index == 0)
            {
                return path2;
            }
            // Identical paths give an empty relative path.
            if ((index == path1.Length) && (index == path2.Length))
            {
                return string.Empty;
            }
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            while (index < path1.Length)
            {
                if (path1[index] == '/')
                {
                    builder.Append("../");
                }
                index++;
            }
            // The target is the directory the source sits in, for example "/a/b" to "/a/", which
            // yields "./".
            if ((builder.Length == 0) && ((path2.Length - 1) == lastCommonSlash))
            {
                return "./";
            }
            return builder.ToString() + path2.Substring(lastCommonSlash + 1);
        }

        private static bool CheckForColonInFirstPathSegment(string uriString)
        {
            int num = uriString.IndexOfAny(new char[] { ':', '\\', '/', '?', '#' });
            return ((num >= 0) && (uriString[num] == ':'));
        }
    }
}
