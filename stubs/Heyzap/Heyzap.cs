// Stand-in for the Heyzap ads SDK (namespace Heyzap): ads are "available" after Fetch until shown; nothing is displayed.
// Started with FLAG_NO_OPTIONS, it fetches the next ad of a kind by itself once a shown one hides, as the SDK does.
using System;
using UnityEngine;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;

        /// <summary>The flags given to Start; null before it.</summary>
        internal static int? startFlags;

        public static void Start(string publisherId, int flags)
        {
            startFlags = flags;
            Engine.Print("Heyzap: Start publisherId=" + publisherId + " flags=" + flags);
        }

        /// <summary>
        /// This stub only prints. The real call opens the mediation test suite screen.
        /// </summary>
        public static void ShowMediationTestSuite()
        {
            Engine.Print("Heyzap: ShowMediationTestSuite");
        }
    }

    /// <summary>Shared state of one full-screen ad kind (interstitial or rewarded).</summary>
    internal sealed class HZAdSlot
    {
        private const float ShowSeconds = 2f;
        private readonly string kind;
        private readonly bool rewarded;
        private bool available;
        /// <summary>The listener set last; it hears each state when the state happens.</summary>
        private Action<string, string> listener;

        internal HZAdSlot(string kind, bool rewarded)
        {
            this.kind = kind;
            this.rewarded = rewarded;
        }

        /// <summary>
        /// The ad becomes available at once, and fetching never fails. The real SDK fetches over
        /// the network, answers later, and can report a failed fetch.
        /// </summary>
        internal void Fetch()
        {
            available = true;
            Engine.Print("Heyzap: " + kind + " Fetch");
        }

        internal bool IsAvailable()
        {
            return available;
        }

        private void Tell(string adState)
        {
            if (listener != null)
            {
                listener(adState, "default");
            }
        }

        internal void Show()
        {
            if (!available)
            {
                Engine.Print("Heyzap: " + kind + " Show -> failed (nothing fetched)");
                Tell("failed");
                return;
            }
            available = false;
            Engine.Print("Heyzap: " + kind + " Show");
            Tell("show");
            // The ad hides itself after a fixed two seconds of unscaled time. A real ad hides only
            // when the viewer closes it.
            Engine.Post(() =>
            {
                if (rewarded)
                {
                    Tell("incentivized_result_complete");
                }
                Tell("hide");
                if (HeyzapAds.startFlags == HeyzapAds.FLAG_NO_OPTIONS)
                {
                    Fetch();
                }
            }, ShowSeconds);
        }

        internal void SetDisplayListener(Action<string, string> displayListener)
        {
            listener = displayListener;
            Engine.Print("Heyzap: " + kind + " SetDisplayListener");
        }
    }

    public static class HZInterstitialAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        private static readonly HZAdSlot slot = new HZAdSlot("Interstitial", false);

        public static void Fetch()
        {
            slot.Fetch();
        }

        public static bool IsAvailable()
        {
            return slot.IsAvailable();
        }

        public static void Show()
        {
            slot.Show();
        }

        public static void SetDisplayListener(AdDisplayListener displayListener)
        {
            slot.SetDisplayListener(displayListener.Invoke);
        }
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        private static readonly HZAdSlot slot = new HZAdSlot("Incentivized", true);

        public static void Fetch()
        {
            slot.Fetch();
        }

        public static bool IsAvailable()
        {
            return slot.IsAvailable();
        }

        public static void Show()
        {
            slot.Show();
        }

        public static void SetDisplayListener(AdDisplayListener displayListener)
        {
            slot.SetDisplayListener(displayListener.Invoke);
        }
    }

    public class HZBannerShowOptions
    {
        public string Position;
    }

    public static class HZBannerAd
    {
        /// <summary>True between ShowWithOptions and Hide.</summary>
        public static bool IsShowing { get; private set; }

        public static void ShowWithOptions(HZBannerShowOptions options)
        {
            IsShowing = true;
            Engine.Print("Heyzap: Banner ShowWithOptions position=" + (options == null ? "" : options.Position));
        }

        public static void Hide()
        {
            IsShowing = false;
            Engine.Print("Heyzap: Banner Hide");
        }
    }
}
