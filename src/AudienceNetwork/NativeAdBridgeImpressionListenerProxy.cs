/*
 * Receives the Android SDK's impression callback as an ImpressionListener proxy and raises the
 * NativeAd's NativeAdWillLogImpression event through the ad's executeOnMainThread.
 */
using UnityEngine;

namespace AudienceNetwork
{
    internal class NativeAdBridgeImpressionListenerProxy : AndroidJavaProxy
    {
        private NativeAd nativeAd;
        private AndroidJavaObject bridgedNativeAd;

        public NativeAdBridgeImpressionListenerProxy(NativeAd nativeAd, AndroidJavaObject bridgedNativeAd)
            : base("com.facebook.ads.ImpressionListener")
        {
            this.nativeAd = nativeAd;
            this.bridgedNativeAd = bridgedNativeAd;
        }

        /// <summary>
        /// Java calls this by name through the proxy; the ad argument goes unused.
        /// </summary>
        private void onLoggingImpression(AndroidJavaObject ad)
        {
            this.nativeAd.executeOnMainThread(() =>
            {
                if (this.nativeAd.NativeAdWillLogImpression != null)
                {
                    this.nativeAd.NativeAdWillLogImpression();
                }
            });
        }
    }
}
