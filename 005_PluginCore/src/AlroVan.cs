/*
 * Relays property changes from any item in an observable collection through one collection-level
 * delegate. Adding items subscribes to their PropertyChanged events, and removing them
 * unsubscribes; clearing detaches every item by hand and raises Cleared first.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using TalbeZa.SharedCommands;
using FluentValidation;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using PluginCore.Upload.RPC.Models;

public sealed class NotifyingCollection<T> :
    ObservableCollection<T>
    where T : INotifyPropertyChanged
{
    public ProgressHandler ItemPropertyChanged;

    public EventHandler Cleared;

    /// <summary>
    /// Items are added one at a time, so each one passes through OnCollectionChanged and is
    /// subscribed.
    /// </summary>
    public NotifyingCollection(List<T> items)
    {
        foreach (T item in items)
        {
            Add(item);
        }
    }

    protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs a)
    {
        base.OnCollectionChanged(a);
        if (a.NewItems != null)
        {
            foreach (INotifyPropertyChanged item in a.NewItems)
            {
                item.PropertyChanged += new PropertyChangedEventHandler(OnItemPropertyChanged);
            }
        }
        // A Replace carries both NewItems and OldItems, so the new item is subscribed and the old
        // one released.
        if (a.OldItems != null)
        {
            foreach (INotifyPropertyChanged item in a.OldItems)
            {
                item.PropertyChanged -= new PropertyChangedEventHandler(OnItemPropertyChanged);
            }
        }
    }

    private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs args)
    {
        if (ItemPropertyChanged != null)
        {
            ItemPropertyChanged(this, new ItemPropertyChange(sender, args.PropertyName));
        }
    }

    /// <summary>
    /// Clearing raises a Reset with no OldItems, so handlers are detached here, or cleared items
    /// would keep relaying changes.
    /// </summary>
    protected override void ClearItems()
    {
        foreach (T item in this.Items)
        {
            ((INotifyPropertyChanged)item).PropertyChanged -= new PropertyChangedEventHandler(OnItemPropertyChanged);
        }
        // Raised before base.ClearItems, so handlers still see the items.
        if (this.Cleared != null)
        {
            this.Cleared(this, EventArgs.Empty);
        }
        base.ClearItems();
    }
}






