// Stand-in for the CSLA .NET framework (Csla.dll): managed properties, parent, validation rules, lists and the WinForms helpers this project calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using Csla.Validation;

namespace Csla.Core
{
    /// <summary>An object that a BusinessListBase can hold; the list sets itself as its parent.</summary>
    public interface IEditableBusinessObject
    {
        void SetParent(object parent);
    }

    /// <summary>Per-property read/write permission, checked by ReadWriteAuthorization.</summary>
    public interface IAuthorizeReadWrite
    {
        bool CanWriteProperty(string propertyName);
    }

    public interface IPropertyInfo
    {
        string Name { get; }
    }

    public class ErrorEventArgs : EventArgs
    {
        /// <summary>
        /// The originalSender argument is dropped in this stub; CSLA's ErrorEventArgs keeps it and
        /// exposes it as OriginalSender.
        /// </summary>
        public ErrorEventArgs(object originalSender, Exception error)
        {
            Error = error;
        }

        public Exception Error { get; private set; }
    }
}

namespace Csla
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class NotUndoableAttribute : Attribute
    {
    }

    [Serializable]
    public class PropertyInfo<T> : Core.IPropertyInfo
    {
        public PropertyInfo(string name) : this(name, name) { }

        public PropertyInfo(string name, string friendlyName) : this(name, friendlyName, default(T)) { }

        /// <summary>
        /// The friendly name is discarded here, while CSLA's PropertyInfo keeps it and exposes it
        /// as FriendlyName.
        /// </summary>
        public PropertyInfo(string name, string friendlyName, T defaultValue)
        {
            Name = name;
            DefaultValue = defaultValue;
        }

        public string Name { get; private set; }
        public T DefaultValue { get; private set; }
    }

    /// <summary>
    /// Holds managed property values and runs the validation rules of a property when it
    /// changes. Only get-only public members, so XmlSerializer saves just
    /// the subclass's own properties.
    /// </summary>
    [Serializable]
    public abstract class BusinessBase<T> : Core.IEditableBusinessObject, Core.IAuthorizeReadWrite, INotifyPropertyChanged, IDataErrorInfo
        where T : BusinessBase<T>
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        [NonSerialized]
        private object _parent;
        [NonSerialized]
        private ValidationRules _rules;

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected static PropertyInfo<P> RegisterProperty<P>(Expression<Func<T, object>> property)
        {
            Expression body = property.Body;
            if (body is UnaryExpression)
                body = ((UnaryExpression)body).Operand;
            return new PropertyInfo<P>(((MemberExpression)body).Member.Name);
        }

        /// <summary>
        /// This overload returns the info exactly as given and records nothing, whereas CSLA
        /// registers the property with the type's property list.
        /// </summary>
        protected static PropertyInfo<P> RegisterProperty<P>(PropertyInfo<P> info)
        {
            return info;
        }

        protected P GetProperty<P>(PropertyInfo<P> info)
        {
            object value;
            return _values.TryGetValue(info.Name, out value) ? (P)value : info.DefaultValue;
        }

        /// <summary>
        /// No write authorization is checked and the object is never marked dirty here; CSLA's
        /// SetProperty checks CanWriteProperty first and marks the object as changed.
        /// </summary>
        protected void SetProperty<P>(PropertyInfo<P> info, P value)
        {
            // Objects count as unchanged only when they are the same instance.
            object old = GetProperty(info);
            bool same = old is ValueType || old is string ? Equals(old, value) : ReferenceEquals(old, value);
            if (same && _values.ContainsKey(info.Name))
                return;
            _values[info.Name] = value;
            PropertyHasChanged(info.Name);
        }

        protected virtual void PropertyHasChanged(string propertyName)
        {
            foreach (string name in ValidationRules.CheckRules(propertyName))
                OnPropertyChanged(name);
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        protected ValidationRules ValidationRules
        {
            get
            {
                if (_rules == null)
                {
                    _rules = new ValidationRules(this);
                    AddBusinessRules();
                }
                return _rules;
            }
        }

        protected virtual void AddBusinessRules()
        {
        }

        /// <summary>
        /// In this stub this always returns true; CSLA answers from the authorization rules set up
        /// for the type.
        /// </summary>
        public virtual bool CanWriteProperty(string propertyName)
        {
            return true;
        }

        public virtual bool IsValid { get { return ValidationRules.IsValid; } }

        protected object Parent { get { return _parent; } }

        void Core.IEditableBusinessObject.SetParent(object parent)
        {
            _parent = parent;
        }

        // Child and new/old state: nothing here reads them.
        protected void MarkAsChild() { }
        /// <summary>
        /// CSLA's MarkOld clears IsNew and marks the object clean; here it has no effect.
        /// </summary>
        protected void MarkOld() { }

        string IDataErrorInfo.Error
        {
            get { return string.Join(Environment.NewLine, ValidationRules.Broken(null, RuleSeverity.Error).ToArray()); }
        }

        string IDataErrorInfo.this[string columnName]
        {
            get { return ValidationRules.Broken(columnName, RuleSeverity.Error).FirstOrDefault() ?? ""; }
        }
    }

    /// <summary>A binding list whose items get the list as their Parent.</summary>
    [Serializable]
    public abstract class BusinessListBase<T, C> : BindingList<C>
        where T : BusinessListBase<T, C>
        where C : Core.IEditableBusinessObject
    {
        // Child state: nothing here reads it.
        protected void MarkAsChild() { }

        protected override void InsertItem(int index, C item)
        {
            if (item != null) item.SetParent(this);
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, C item)
        {
            if (item != null) item.SetParent(this);
            base.SetItem(index, item);
        }
    }
}

namespace Csla.Validation
{
    public enum RuleSeverity
    {
        /// <summary>
        /// CSLA also defines an Information severity, which this stub has no member for.
        /// </summary>
        Error,
        Warning
    }

    public class RuleArgs
    {
        public RuleArgs(string propertyName)
        {
            PropertyName = propertyName;
            Severity = RuleSeverity.Error;
        }

        public string PropertyName { get; private set; }
        public string Description { get; set; }
        public RuleSeverity Severity { get; set; }
    }

    public delegate bool RuleHandler(object target, RuleArgs e);

    /// <summary>Rules per property, dependent properties, and the rules broken at the last check.</summary>
    public class ValidationRules
    {
        private readonly object _target;
        private readonly List<KeyValuePair<string, RuleHandler>> _rules = new List<KeyValuePair<string, RuleHandler>>();
        private readonly Dictionary<string, List<string>> _dependents = new Dictionary<string, List<string>>();
        private readonly Dictionary<string, List<RuleArgs>> _broken = new Dictionary<string, List<RuleArgs>>();

        public ValidationRules(object target)
        {
            _target = target;
        }

        public void AddRule(RuleHandler handler, Core.IPropertyInfo property)
        {
            AddRule(handler, property.Name);
        }

        public void AddRule(RuleHandler handler, string propertyName)
        {
            _rules.Add(new KeyValuePair<string, RuleHandler>(propertyName, handler));
        }

        public void AddDependentProperty(Core.IPropertyInfo property, Core.IPropertyInfo dependent, bool isBidirectional)
        {
            AddDependent(property.Name, dependent.Name);
            if (isBidirectional)
                AddDependent(dependent.Name, property.Name);
        }

        private void AddDependent(string property, string dependent)
        {
            if (!_dependents.ContainsKey(property))
                _dependents[property] = new List<string>();
            _dependents[property].Add(dependent);
        }

        /// <summary>Checks the property's rules and those of its dependents; returns the names checked.</summary>
        public List<string> CheckRules(string propertyName)
        {
            List<string> names = new List<string> { propertyName };
            if (_dependents.ContainsKey(propertyName))
                names.AddRange(_dependents[propertyName]);
            foreach (string name in names)
            {
                List<RuleArgs> broken = new List<RuleArgs>();
                foreach (var rule in _rules.Where(r => r.Key == name))
                {
                    RuleArgs args = new RuleArgs(name);
                    if (!rule.Value(_target, args))
                        broken.Add(args);
                }
                _broken[name] = broken;
            }
            return names;
        }

        /// <summary>Descriptions of the broken rules of one property (or all when null) with this severity.</summary>
        public IEnumerable<string> Broken(string propertyName, RuleSeverity severity)
        {
            return _broken.Where(p => propertyName == null || p.Key == propertyName)
                .SelectMany(p => p.Value).Where(a => a.Severity == severity).Select(a => a.Description);
        }

        public bool IsValid
        {
            get { return !Broken(null, RuleSeverity.Error).Any(); }
        }
    }
}

namespace Csla.Windows
{
    /// <summary>
    /// For each control marked to apply authorization, a text box bound to a property that its
    /// object does not let write becomes read-only (other controls disabled); others keep their state.
    /// </summary>
    public class ReadWriteAuthorization : Component
    {
        private readonly Dictionary<Control, bool> _apply = new Dictionary<Control, bool>();

        public ReadWriteAuthorization(IContainer container)
        {
            if (container != null) container.Add(this);
        }

        public void SetApplyAuthorization(Control source, bool value)
        {
            _apply[source] = value;
        }

        /// <summary>
        /// Only write permission is applied here; CSLA's component also applies read permission and
        /// disables a control whose property cannot be read.
        /// </summary>
        public void ResetControlAuthorization()
        {
            foreach (var pair in _apply.Where(p => p.Value))
            {
                foreach (Binding b in pair.Key.DataBindings)
                {
                    BindingManagerBase manager = b.BindingManagerBase;
                    var target = manager != null && manager.Count > 0 ? manager.Current as Core.IAuthorizeReadWrite : null;
                    if (target == null)
                        continue;
                    bool canWrite = target.CanWriteProperty(b.BindingMemberInfo.BindingField);
                    if (pair.Key is TextBoxBase)
                        ((TextBoxBase)pair.Key).ReadOnly = !canWrite;
                    else
                        pair.Key.Enabled = canWrite;
                }
            }
        }
    }
}

namespace Csla.Server.Hosts
{
    /// <summary>The data portal's web service host; the program only creates it.</summary>
    public class WebServicePortal
    {
    }
}
