/*
 * Holds a shared key-name constant for extra data.
 */
using System;

namespace AppodealAds.Unity.Api
{
    public class ExtraData
    {
        public static String APPSFLYER_ID = "appsflyer_id";

        public ExtraData() { }
    }
}
