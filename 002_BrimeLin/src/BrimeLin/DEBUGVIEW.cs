/*
 * Debug-output hook whose calls are compiled only under DEBUG or TRACE, and whose body does
 * nothing.
 */
using System.Diagnostics;

namespace BrimeLin
{
    public class DEBUGVIEW
    {
        [Conditional("DEBUG")]
        [Conditional("TRACE")]
        static public void DebugView(string strDebug, params object[] args)
        {
        }
    }
}
