/*
 * Compares Google contact URIs segment by segment, and offers a debug hook that discards its
 * message.
 */
using System;

namespace GoogleContactPlugin.GoogleContactUtility
{
    class Utility 
    {
        /// <summary>
        /// Walks uri1's segments and skips positions 4 and 6; every other segment must match
        /// exactly. A shorter uri2 throws, and its extra segments are ignored.
        /// </summary>
        public bool IsGoogleContactURIIdentical(System.Uri uri1, System.Uri uri2)
        {
            bool bIdentical = true;
            for (int i = 0; i < uri1.Segments.Length; i++)
            {
                string seg1 = uri1.Segments[i];
                string seg2 = uri2.Segments[i];
                if ((i == 4) || (i == 6))
                {
                    // skip it
                }
                else
                {
                    // compare seg1 and seg2
                    if (!seg1.Equals(seg2))
                    {
                        bIdentical = false;
                    }
                }
            }
            return bIdentical;
               
        }
        public void DebugMessage(string in_Message)
        {
            return;
        }
    }
}
