// Stand-in for Doozy UI Manager (Doozy.Runtime.UIManager, .Containers, .Components, Mody and Common): views, buttons and their events, as src calls them.
using System;
using System.Collections.Generic;
using System.Linq;
using Doozy.Runtime.Common;
using Doozy.Runtime.Mody;
using UnityEngine;

namespace Doozy.Runtime.Common
{
    /// <summary>Listeners run in order by Invoke (stands in for the UnityEvent Doozy uses).</summary>
    public class ActionEvent
    {
        readonly List<Action> listeners = new List<Action>();
        public void AddListener(Action call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() { foreach (var call in listeners.ToList()) call(); }
    }
}

namespace Doozy.Runtime.Mody
{
    public class ModyEvent
    {
        public readonly ActionEvent Event = new ActionEvent();
        public void Execute() => Event.Invoke();
    }
}

namespace Doozy.Runtime.UIManager
{
    public class UIBehaviour : ModyEvent
    {
        public enum Name { PointerClick, OnClick }
        public readonly Name name;
        public UIBehaviour(Name name) => this.name = name;
    }

    public class UIBehaviours
    {
        internal object owner;
        internal readonly List<UIBehaviour> list = new List<UIBehaviour>();
        /// <summary>Gives the button's behaviour of that name, adding it if it has none yet.</summary>
        public UIBehaviour AddBehaviour(UIBehaviour.Name name)
        {
            var b = list.FirstOrDefault(x => x.name == name);
            if (b == null) list.Add(b = new UIBehaviour(name));
            return b;
        }
    }

    public enum VisibilityState { Visible, IsShowing, Hidden, IsHiding }
    public struct UIViewId { public string Category, Name; }
}

namespace Doozy.Runtime.UIManager.Components
{
    public class UISelectable : MonoBehaviour
    {
        UIBehaviours _behaviours;
        /// <summary>Each object has its own (a copy made by Instantiate starts without the listeners added in code, as in Unity).</summary>
        public UIBehaviours behaviours => _behaviours != null && ReferenceEquals(_behaviours.owner, this) ? _behaviours : _behaviours = new UIBehaviours { owner = this };
        public void RemoveBehaviour(UIBehaviour.Name name) => behaviours.list.RemoveAll(b => b.name == name);
        /// <summary>A pointer click (what the host does for a pressed button): runs the PointerClick, then the OnClick listeners.</summary>
        public void Click()
        {
            foreach (var name in new[] { UIBehaviour.Name.PointerClick, UIBehaviour.Name.OnClick })
                foreach (var b in behaviours.list.Where(b => b.name == name).ToList()) b.Execute();
        }
    }

    public class UIButton : UISelectable { }
}

namespace Doozy.Runtime.UIManager.Containers.Internal
{
    /// <summary>A container that shows and hides at once (no animation); it stays an active object either way.</summary>
    public abstract class UIContainerComponent<T> : MonoBehaviour where T : UIContainerComponent<T>
    {
        /// <summary>The live containers of this kind (added on Awake, removed on OnDestroy).</summary>
        public static readonly List<T> database = new List<T>();
        public VisibilityState visibilityState { get; private set; } = VisibilityState.Visible;
        public bool isVisible => visibilityState == VisibilityState.Visible;
        public bool isHidden => visibilityState == VisibilityState.Hidden;
        public ModyEvent OnShowCallback = new ModyEvent(), OnVisibleCallback = new ModyEvent(), OnHideCallback = new ModyEvent(), OnHiddenCallback = new ModyEvent();

        protected virtual void Awake() => database.Add((T)this);
        protected virtual void OnDestroy() => database.Remove((T)this);

        public void Show() => InstantShow();
        public void Hide(bool instant = false) => InstantHide();
        public void InstantShow(bool triggerCallbacks = true) => Change(true, triggerCallbacks);
        public void InstantHide(bool triggerCallbacks = true) => Change(false, triggerCallbacks);

        void Change(bool show, bool callbacks)
        {
            VisibilityState going = show ? VisibilityState.IsShowing : VisibilityState.IsHiding, done = show ? VisibilityState.Visible : VisibilityState.Hidden;
            if (visibilityState == going || visibilityState == done) return;
            visibilityState = going;
            if (callbacks) (show ? OnShowCallback : OnHideCallback).Execute();
            visibilityState = done;
            if (callbacks) (show ? OnVisibleCallback : OnHiddenCallback).Execute();
        }
    }
}

namespace Doozy.Runtime.UIManager.Containers
{
    public class UIView : Internal.UIContainerComponent<UIView>
    {
        public UIViewId Id;
        public string Category => Id.Category;
        public string Name => Id.Name;
    }
}
