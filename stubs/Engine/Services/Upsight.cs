// Stand-in for the Upsight content SDK (placements of ads / more-games / legal content): it only records and prints
// which placement was requested; no content is shown or made up.
using System;
using System.Collections.Generic;

namespace Upsight
{
    public static class Sdk
    {
        public static readonly List<string> RequestedPlacements = new List<string>();

        public static void RequestContent(string placement)
        {
            RequestedPlacements.Add(placement);
            Console.Error.WriteLine("[Upsight] content requested: " + placement);
        }
    }
}
