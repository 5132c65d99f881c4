/*
 * An ObservableCollection that raises its CollectionChanged and PropertyChanged events on the
 * SynchronizationContext captured when the instance was created. This lets a WPF list built on the
 * UI thread be changed from worker threads. A change made on the creating context raises the event
 * immediately, while a change from elsewhere is posted and runs later, asynchronously. Every raise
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

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            try
            {
                // This compares context references. A posted event runs after the changing call
                // has returned, so handlers may see the list already changed again by later calls.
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
                // Property notifications such as Count and Item[] take the same route, so they can
                // arrive after the matching CollectionChanged or before it, depending on which
                // thread made the change.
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
