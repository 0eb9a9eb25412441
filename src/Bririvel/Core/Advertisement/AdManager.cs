/*
 * Keeps a fixed table of three built-in ads, filled once by the static constructor, and hands out
 * one of them at random along with its index. The runtime runs the static constructor before the
 * first call to getRandomLocalAd, so the table and generator are always ready.
 */
using System;

namespace Bririvel.Core.Advertisement
{
    class AdManager
    {
        private static com.bririvel.ad.Ad[] ads;
        private static Random random;

        static AdManager()
        {
            ads = new com.bririvel.ad.Ad[3];
            ads[0] = new com.bririvel.ad.Ad();
            ads[0].Name = "Click to remove this ad.";
            ads[0].Name2 = "Get Bririvel PRO now !";
            ads[0].Url = "http://www.bririvel.example/Pro/?ref=3";
            ads[1] = new com.bririvel.ad.Ad();
            ads[1].Name = "Promote your music";
            ads[1].Name2 = "on Bririvel";
            ads[1].Url = "http://www.bririvel.example/Artist/?ref=3";
            ads[2] = new com.bririvel.ad.Ad();
            ads[2].Name = "Advertise your business";
            ads[2].Name2 = "on Bririvel";
            ads[2].Url = "http://www.bririvel.example/Ad/?ref=3";
            // The seed is the current second, so there are only 60 possible seeds.
            random = new Random(DateTime.Now.Second);
        }
        public static com.bririvel.ad.Ad getRandomLocalAd(out int index)
        {
            // NextDouble is in [0, 1), so the product is in [0, 2.99) and its floor is 0, 1 or 2,
            // each a valid index into the three-element table; for example 0.7 gives 2.093, which
            // floors to 2.
            int i = (int)Math.Floor(random.NextDouble() * 2.99);
            index = i;
            return ads[i];
        }
    }
}
