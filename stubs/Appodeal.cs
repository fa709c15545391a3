// Stand-in for the Appodeal ad SDK: not the SDK, and it reaches no network. It keeps the ad types
// that initialize was given (a bit mask), reports those as loaded, and prints the ad it would show.
using System;

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        static int adTypes;

        public static void initialize(string appKey, int adTypes)
        {
            Appodeal.adTypes = adTypes;
            Console.WriteLine($"Appodeal: set up for ad types {adTypes}");
        }

        public static bool isLoaded(int adType) => (adTypes & adType) != 0;

        public static void show(int adType) => Console.WriteLine($"Appodeal: showing an ad of type {adType}");
    }
}
