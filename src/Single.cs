/*
 * One text line, filled from JSON for the single-text layout.
 */
using System;

namespace walocal
{
    class Single
    {
        public string text { get; set; }
    }
}
