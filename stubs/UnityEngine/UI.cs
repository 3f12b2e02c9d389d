// Stand-in for Unity's UI (UnityEngine.UI), its events (UnityEngine.Events) and the event system's raycast
// (UnityEngine.EventSystems). Nothing is drawn: a graphic keeps its colour, its fading alpha and, where a scene
// gives it one, its rectangle on the screen.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
                call();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; private set; }

        void OnEnable()
        {
            current = this;
        }

        /// <summary>
        /// The active graphics whose screen rectangle holds the point.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            foreach (UI.Graphic g in FindObjectsOfType<UI.Graphic>())
                if (g.enabled && g.screenRect.width > 0 && g.screenRect.Contains(eventData.position))
                    raycastResults.Add(new RaycastResult());
        }
    }

    public class PointerEventData
    {
        public Vector2 position;

        public PointerEventData(EventSystem eventSystem)
        {
        }
    }

    public struct RaycastResult
    {
    }
}

namespace UnityEngine.UI
{
    public class Graphic : EventSystems.UIBehaviour
    {
        internal static readonly List<Graphic> fading = new List<Graphic>();

        public Color color = Color.white;
        /// <summary>
        /// Where the graphic lies on the screen, in pixels from the bottom left; empty for one that takes no touches.
        /// </summary>
        public Rect screenRect;
        float alpha = 1, fadeFrom, fadeTo, fadeTime, fadeElapsed;
        bool fadeUnscaled;

        /// <summary>
        /// The alpha that CrossFadeAlpha drives.
        /// </summary>
        public float Alpha { get { return alpha; } }

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            fading.Remove(this);
            if (duration <= 0)
            {
                this.alpha = alpha;
                return;
            }
            fadeFrom = this.alpha;
            fadeTo = alpha;
            fadeTime = duration;
            fadeElapsed = 0;
            fadeUnscaled = ignoreTimeScale;
            fading.Add(this);
        }

        internal static void StepFades(float scaledDt, float unscaledDt)
        {
            foreach (Graphic g in fading.ToArray())
            {
                g.fadeElapsed += g.fadeUnscaled ? unscaledDt : scaledDt;
                g.alpha = Mathf.Lerp(g.fadeFrom, g.fadeTo, g.fadeElapsed / g.fadeTime);
                if (g.fadeElapsed >= g.fadeTime || g.destroyed)
                    fading.Remove(g);
            }
        }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    public class Selectable : EventSystems.UIBehaviour
    {
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}
