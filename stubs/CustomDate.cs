// Stand-in for the maker's Sellerix.Common library, which can't be had here: the current time as
// Unix seconds in an int, the form of the tasks' time columns.

using System;

namespace Sellerix.Common
{
    public static class CustomDate
    {
        public static int Now => (int) DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }
}
