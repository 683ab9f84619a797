// Stand-in for SocialConnector (the device's share sheet): nothing is posted; the share is logged
// as "[share] text | url" or "[share] text | url | image".
using UnityEngine;

namespace SocialConnector
{
    public static class SocialConnector
    {
        public static void Share(string text, string url)
        {
            Debug.Log("[share] " + text + " | " + url);
        }

        public static void Share(string text, string url, string textureUrl)
        {
            Debug.Log("[share] " + text + " | " + url + " | " + textureUrl);
        }
    }
}
