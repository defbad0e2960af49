// Stand-in for Unity's UI package (UnityEngine.UI Button and Image) and UnityEngine.Events: buttons
// keep their interactable flag and listeners (CanvasGroups above them can lock them), images their
// sprite and fill.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);

        public void Invoke()
        {
            foreach (var call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public sealed class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>
        /// A click as the event system would send it: only while interactable, and while no
        /// CanvasGroup on it or above it has interactable off.
        /// </summary>
        public void OnPointerClick()
        {
            if (!isActiveAndEnabled || !interactable) return;
            for (var t = transform; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && !group.interactable) return;
            }
            onClick.Invoke();
        }
    }

    public sealed class Image : Behaviour
    {
        public Sprite sprite;
        public float fillAmount = 1f;
        public Color color = Color.white;
    }
}
