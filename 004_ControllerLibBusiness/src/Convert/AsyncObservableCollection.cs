/*
 * An ObservableCollection that raises its CollectionChanged and PropertyChanged events on the
 * SynchronizationContext captured when the instance was created. This lets a WPF list built on the
 * UI thread be changed from worker threads. A change made from another thread is itself carried out on
 * the creating context, and the caller waits for it, so the event is raised there immediately. Every raise
 * swallows exceptions, including those thrown by handlers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace ControllerLib.Business.Convert
{
    public class AsyncObservableCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// The field initialiser captures the context at construction. The collection must
        /// therefore be created on the thread whose listeners need the events, usually the UI
        /// thread.
        /// </summary>
        private System.Threading.SynchronizationContext _synchronizationContext = System.Threading.SynchronizationContext.Current;

        public AsyncObservableCollection()
        {

        }

        public AsyncObservableCollection(IEnumerable<T> list) : base(list)
        {

        }

        private void RunOnContext(Action action)
        {
            if (_synchronizationContext == null || System.Threading.SynchronizationContext.Current == _synchronizationContext)
                action();
            else
                _synchronizationContext.Send(_ => action(), null);
        }

        protected override void InsertItem(int index, T item)
        {
            RunOnContext(() => base.InsertItem(index, item));
        }

        protected override void RemoveItem(int index)
        {
            RunOnContext(() => base.RemoveItem(index));
        }

        protected override void SetItem(int index, T item)
        {
            RunOnContext(() => base.SetItem(index, item));
        }

        protected override void MoveItem(int oldIndex, int newIndex)
        {
            RunOnContext(() => base.MoveItem(oldIndex, newIndex));
        }

        protected override void ClearItems()
        {
            RunOnContext(() => base.ClearItems());
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            try
            {
                // This compares context references. Changes are carried out on the creating
                // context, so the direct branch is the usual one.
                if (System.Threading.SynchronizationContext.Current == _synchronizationContext)
                {
                    // Execute the CollectionChanged event on the current thread
                    RaiseCollectionChanged(e);
                }
                else
                {
                    // Raises the CollectionChanged event on the creator thread
                    _synchronizationContext.Post(RaiseCollectionChanged, e);
                }
            }
            catch { }
        }

        private void RaiseCollectionChanged(object param)
        {
            try
            {
                // We are in the creator thread, call the base implementation directly
                base.OnCollectionChanged((NotifyCollectionChangedEventArgs)param);
            }
            catch { }
        }

        protected override void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                // Property notifications such as Count and Item[] take the same route, so they are
                // raised on the creating context alongside the matching CollectionChanged.
                if (System.Threading.SynchronizationContext.Current == _synchronizationContext)
                {
                    // Execute the PropertyChanged event on the current thread
                    RaisePropertyChanged(e);
                }
                else
                {
                    // Raises the PropertyChanged event on the creator thread
                    _synchronizationContext.Post(RaisePropertyChanged, e);
                }
            }
            catch { }
        }

        private void RaisePropertyChanged(object param)
        {
            try
            {
                // We are in the creator thread, call the base implementation directly
                base.OnPropertyChanged((PropertyChangedEventArgs)param);
            }
            catch { }
        }
    }
}
