// Stand-in for the Unity engine's UI and events (UnityEngine.UI, UnityEngine.Events) and the scene
// manager's namespace, which src/ only names.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : Behaviour
    {
        public bool isOn;
    }

    public class Image : Behaviour
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class ScrollRect : Behaviour
    {
        public float verticalNormalizedPosition = 1;
    }

    public class ContentSizeFitter : Behaviour
    {
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        /// <summary>
        /// Calls each listener; an exception is logged, as Unity's event system does.
        /// </summary>
        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                try
                {
                    call();
                }
                catch (System.Exception e)
                {
                    Debug.LogError(e);
                }
            }
        }
    }

    public class UnityEvent<T0>
    {
    }

    public class UnityEvent<T0, T1, T2>
    {
    }
}

namespace UnityEngine.SceneManagement
{
}
