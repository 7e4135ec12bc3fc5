/*
 * Base of the view models here. It raises INotifyPropertyChanged through SetProperty, which writes
 * a backing field and notifies only when the value really changes. It also loads the page's texts
 * by the class name without its ViewModel suffix. Subclasses call SetProperty from their setters,
 * and CallerMemberName fills in the property name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CALRENIA.ViewModels
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        bool isBusy = false;
        public bool IsBusy
        {
            get { return isBusy; }
            set { SetProperty(ref isBusy, value); }
        }

        // The texts of this view model's page in Settings.Language: Resources["Key"], {Binding Resources[Key]}.
        public TextResources Resources { get; }

        public BaseViewModel()
        {
            var name = GetType().Name;
            // GetType() is the derived class, so DriverHomeViewModel loads the texts of
            // DriverHome; a name without the suffix is used whole.
            Resources = TextResources.For(name.EndsWith("ViewModel") ? name.Substring(0, name.Length - "ViewModel".Length) : name);
        }

        protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = "", Action onChanged = null)
        {
            // Equal values return false without notifying, so re-setting the same value redraws
            // nothing; onChanged runs after the field is written and before PropertyChanged fires.
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
