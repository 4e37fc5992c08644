/*
 * Keeps a subscription to each item's PropertyChanged while the item is in the collection, and
 * re-raises those changes through ItemPropertyChanged with the item as sender and the property
 * name. Items are hooked and unhooked as collection change notifications arrive. Clearing sends no
 * removed items, so ClearItems unhooks every item itself and raises Cleared before emptying.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.Specialized;

/// <summary>
/// Creates ObservableCollection from List, with Propertychanged notifications for items
/// </summary>
public sealed class NotifyingCollection<T> : ObservableCollection<T> where T : INotifyPropertyChanged
{
    public StatusChangedHandler ItemPropertyChanged;
    public System.EventHandler Cleared;

    /// <summary>
    /// Each item is added through Add, so it passes through OnCollectionChanged and gets
    /// subscribed.
    /// </summary>
    public NotifyingCollection( List<T> d ) : base()
    {
        foreach(T i in d)
        {
            this.Add(i);
        }
    }

    protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
    {
        base.OnCollectionChanged(e);
        // A Replace carries both lists, so the new item is hooked and the old one unhooked.
        if (e.NewItems != null)
            foreach (INotifyPropertyChanged item in e.NewItems)
                item.PropertyChanged += item_PropertyChanged;
        if (e.OldItems != null)
            foreach (INotifyPropertyChanged item in e.OldItems)
                item.PropertyChanged -= item_PropertyChanged;
    }

    private void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (ItemPropertyChanged != null)
            ItemPropertyChanged(this, new ItemPropertyChangedArgs(sender, e.PropertyName));
    }

    protected override void ClearItems()
    {
        foreach (T item in Items)
            item.PropertyChanged -= item_PropertyChanged;

        // Cleared fires before the items are removed, so handlers can still read them.
        if (Cleared != null)
        {
            Cleared(this, System.EventArgs.Empty);
        }

        base.ClearItems();
    }
}
