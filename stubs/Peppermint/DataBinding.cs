// Stand-in for Peppermint DataBinding (Peppermint.DataBinding): bindable objects, observable lists, commands, binding sources and data contexts, as src calls them.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Peppermint.DataBinding
{
    public interface INotifyPropertyChanged { event Action<object, string> PropertyChanged; }

    static class Notify
    {
        /// <summary>Stores the value and raises the change only when it changed.</summary>
        internal static bool Set<T>(object sender, ref T field, T value, string name, Action<object, string> changed)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            changed?.Invoke(sender, name);
            return true;
        }
    }

    public class BindableObject : INotifyPropertyChanged
    {
        public event Action<object, string> PropertyChanged;
        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null) => Notify.Set(this, ref field, value, propertyName, PropertyChanged);
    }

    public class BindableMonoBehaviour : MonoBehaviour, INotifyPropertyChanged
    {
        public event Action<object, string> PropertyChanged;
        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null) => Notify.Set(this, ref field, value, propertyName, PropertyChanged);
    }

    public class ObservableList<T> : List<T>, INotifyCollectionChanged
    {
        public event NotifyCollectionChangedEventHandler CollectionChanged;
        void Raise(NotifyCollectionChangedAction action, T item, int index) => CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(action, item, index));

        public new void Add(T item) => Insert(Count, item);
        public new void Insert(int index, T item) { base.Insert(index, item); Raise(NotifyCollectionChangedAction.Add, item, index); }
        public new bool Remove(T item)
        {
            int index = IndexOf(item);
            if (index >= 0) RemoveAt(index);
            return index >= 0;
        }
        public new void RemoveAt(int index)
        {
            var item = this[index];
            base.RemoveAt(index);
            Raise(NotifyCollectionChangedAction.Remove, item, index);
        }
        public new void Clear() { base.Clear(); CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset)); }
        public new void Sort(Comparison<T> comparison) { base.Sort(comparison); CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset)); }
    }

    public interface ICommand
    {
        bool CanExecute();
        void Execute();
    }

    public class DelegateCommand : ICommand
    {
        readonly Action execute;
        readonly Func<bool> canExecute;
        public DelegateCommand(Action execute, Func<bool> canExecute = null) { this.execute = execute; this.canExecute = canExecute; }
        public bool CanExecute() => canExecute == null || canExecute();
        public void Execute() => execute();
    }

    public class BindingManager
    {
        public static readonly BindingManager Instance = new BindingManager();
        readonly Dictionary<string, object> sources = new Dictionary<string, object>();
        public IEnumerable<KeyValuePair<string, object>> Sources => sources;
        public void AddSource(object source, string name) => sources.Add(name, source);
        public object GetSource(string name) => sources.TryGetValue(name, out var source) ? source : null;
        public void RemoveSource(object source)
        {
            foreach (var pair in sources) if (pair.Value == source) { sources.Remove(pair.Key); return; }
        }
    }

    // Holds the view model an item object is bound to.
    public class DataContext : MonoBehaviour
    {
        public object Source;
    }

    // Collects target objects, keeps a wanted active state for each and applies it on Apply.
    public class ActiveStateModifier
    {
        readonly Dictionary<GameObject, bool> states = new Dictionary<GameObject, bool>();
        public void AddRange(IEnumerable<GameObject> targets) { foreach (var t in targets) states[t] = false; }
        public void Init() { foreach (var t in new List<GameObject>(states.Keys)) states[t] = t.activeSelf; }
        public void SetAll(bool active) { foreach (var t in new List<GameObject>(states.Keys)) states[t] = active; }
        public void SetRange(IEnumerable<GameObject> targets, bool active) { foreach (var t in targets) states[t] = active; }
        public void Apply() { foreach (var pair in states) pair.Key.SetActive(pair.Value); }
    }

    // Editor hint: the field holds a name of the enum type named by the given member.
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumNamePopupAttribute : Attribute
    {
        public readonly string enumTypeNameField;
        public EnumNamePopupAttribute(string enumTypeNameField) => this.enumTypeNameField = enumTypeNameField;
    }
}
