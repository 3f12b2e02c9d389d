/*
 * Reports the SDK build version as a fixed string through a static property.
 */
namespace AudienceNetwork
{
    public class SdkVersion
    {
        public static string Build { get { return "4.11.0"; } }
    }
}
