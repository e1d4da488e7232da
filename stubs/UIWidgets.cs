// Stand-in for Unitycoding UIWidgets: UIUtility.Find and a MessageBox that prints what it shows
// and answers its callback when the host presses one of the shown buttons.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Unitycoding.UIWidgets
{
    public static class UIUtility
    {
        public static T Find<T>(string name) where T : Component
        {
            GameObject go = GameObject.Find(name);
            return go == null ? null : go.GetComponent<T>();
        }
    }

    public class MessageBox : MonoBehaviour
    {
        UnityAction<string> result;
        string[] buttons = new string[0];

        public void Show(string title, string text, Sprite icon, UnityAction<string> result, string[] buttons)
        {
            this.result = result;
            this.buttons = buttons ?? new string[0];
            Engine.Log("[MessageBox] " + title + " - " + text + " [" + string.Join("] [", this.buttons) + "]");
        }

        // Called by the host: answers the callback with the label of a shown button, once.
        public void Press(string label)
        {
            if (result == null || Array.IndexOf(buttons, label) < 0)
            {
                Engine.Log("[MessageBox] no button " + label);
                return;
            }
            UnityAction<string> callback = result;
            result = null;
            buttons = new string[0];
            Engine.Log("[MessageBox] pressed " + label);
            callback(label);
        }
    }
}
