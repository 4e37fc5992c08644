/*
 * Extends ObservableCollection so that one ItemChanged event reports a property change on any
 * contained item, giving the item as sender plus the property name. Handlers are attached to items
 * arriving in NewItems and detached from items leaving in OldItems, and ClearItems gets its own
 * override because of how a reset is reported.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

public sealed class ObservedCollection<T> : ObservableCollection<T> where T : INotifyPropertyChanged
{
    public ItemChangedEventHandler ItemChanged;

    public EventHandler Cleared;

    public ObservedCollection(List<T> items)
    {
        // Add raises OnCollectionChanged for each item, so the initial items get subscribed like
        // any later addition.
        foreach (T item in items)
        {
            this.Add(item);
        }
    }

    protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs args)
    {
        base.OnCollectionChanged(args);
        // An item added twice is subscribed twice, and it reports each change twice until one copy
        // is removed.
        if (args.NewItems != null)
        {
            foreach (object newItem in args.NewItems)
            {
                ((INotifyPropertyChanged)newItem).PropertyChanged += new PropertyChangedEventHandler(OnItemPropertyChanged);
            }
        }
        if (args.OldItems != null)
        {
            foreach (object oldItem in args.OldItems)
            {
                ((INotifyPropertyChanged)oldItem).PropertyChanged -= new PropertyChangedEventHandler(OnItemPropertyChanged);
            }
        }
    }

    private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs args)
    {
        if (this.ItemChanged != null)
        {
            this.ItemChanged(this, new ItemPropertyChangedArgs(sender, args.PropertyName));
        }
    }

    /// <summary>
    /// Clear raises a Reset whose OldItems is null, so handlers are detached here first. Cleared
    /// fires before base.ClearItems, while the items are still present.
    /// </summary>
    protected override void ClearItems()
    {
        foreach (T item in Items)
        {
            item.PropertyChanged -= new PropertyChangedEventHandler(OnItemPropertyChanged);
        }
        if (this.Cleared != null)
        {
            this.Cleared(this, EventArgs.Empty);
        }
        base.ClearItems();
    }
}
