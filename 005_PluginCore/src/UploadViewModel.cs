/*
 * Bindable state for an upload screen: a logo, success, processing and preview flags, processing
 * text and a list of statuses. Each setter returns early when the value is unchanged. Otherwise it
 * stores the value and raises PropertyChanged with a name from the string table, and WPF bindings
 * update only when that name matches the property.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Media;

public class UploadViewModel : INotifyPropertyChanged {
	private ImageSource logo;
	private bool success;
	private bool processing;
	private bool previewReady;
	private string processingText;
	private ObservableCollection<ItemViewModel> statuses;

	public event PropertyChangedEventHandler PropertyChanged;

	private void OnPropertyChanged(string propertyName) {
		// With no subscribers, the notification is skipped.
		if (this.PropertyChanged != null) {
			this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
	}

	public ImageSource CalbedexLogo {
		get {
			return this.logo;
		}
		set {
			// Compares by reference, so a different but equal image still raises a notification.
			if (object.ReferenceEquals(this.logo, value)) {
				return;
			}
			this.logo = value;
			this.OnPropertyChanged(StringTable.Get(-417501749));
		}
	}

	public bool Success {
		get {
			return this.success;
		}
		set {
			if (this.success == value) {
				return;
			}
			this.success = value;
			this.OnPropertyChanged(StringTable.Get(-417526240));
		}
	}

	public bool Processing {
		get {
			return this.processing;
		}
		set {
			if (this.processing == value) {
				return;
			}
			this.processing = value;
			this.OnPropertyChanged(StringTable.Get(-417526218));
		}
	}

	public bool PreviewReady {
		get {
			return this.previewReady;
		}
		set {
			if (this.previewReady == value) {
				return;
			}
			this.previewReady = value;
			this.OnPropertyChanged(StringTable.Get(-417526271));
		}
	}

	public string ProcessingText {
		get {
			return this.processingText;
		}
		set {
			// String equality compares by value, so assigning equal text raises nothing.
			if (this.processingText == value) {
				return;
			}
			this.processingText = value;
			this.OnPropertyChanged(StringTable.Get(-417526254));
		}
	}

	public ObservableCollection<ItemViewModel> Statuses {
		get {
			return this.statuses;
		}
		set {
			// Only replacing the whole collection notifies here; adding or removing items relies
			// on ObservableCollection's own events.
			if (object.ReferenceEquals(this.statuses, value)) {
				return;
			}
			this.statuses = value;
			this.OnPropertyChanged(StringTable.Get(-417527573));
		}
	}
}
