/*
 * Holds a namespace as a list of segments that can be rendered with dots or as a folder path.
 * Append returns a new instance and leaves the original unchanged.
 */
namespace SOLRIFEN.Dataness.Writers.CSharp
{
    using System;
    using System.Collections.Generic;

    internal class CSharpNamespace
    {
        private List<string> _parts = new List<string>();

        internal CSharpNamespace(string ns)
        {
            // A null or empty string gives no segments. Splitting drops empty entries, so "A..B."
            // yields A and B.
            if (!String.IsNullOrEmpty(ns))
            {
                _parts.AddRange(ns.Split('.', StringSplitOptions.RemoveEmptyEntries));
            }
        }

        /// <summary>
        /// Copies both inputs into this instance's own list, so the result shares no list with its
        /// source.
        /// </summary>
        private CSharpNamespace(List<string> initial, string[] parts)
        {
            _parts.AddRange(initial);
            _parts.AddRange(parts);
        }

        internal CSharpNamespace Append(params string[] parts)
        {
            return new CSharpNamespace(_parts, parts);
        }

        public override string ToString()
        {
            return String.Join(".", _parts);
        }

        /// <summary>
        /// Joins with the platform's folder separator, giving a folder path such as "A\B" on Windows
        /// for namespace "A.B".
        /// </summary>
        public string ToPath()
        {
            return String.Join(System.IO.Path.DirectorySeparatorChar, _parts);
        }
    }
}
