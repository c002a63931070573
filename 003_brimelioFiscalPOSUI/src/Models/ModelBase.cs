using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace brimelio.FiscalPOS.UI.Models
{
    /// <summary>
    /// Base of the models and view models: change notification by property name, commands created
    /// with the instance.
    /// </summary>
    public class ModelBase : INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public ModelBase()
        {
            InitializeCommand();
        }

        protected virtual void InitializeCommand()
        {
        }

        public virtual void OnLoad()
        {
        }

        /// <summary>
        /// Stores the value and, when it changed, raises PropertyChanged with the calling property's name.
        /// </summary>
        protected void SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return;
            field = value;
            NotifyPropertyChanged(propertyName);
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        public virtual void Dispose()
        {
            PropertyChanged = null;
        }
    }
}
