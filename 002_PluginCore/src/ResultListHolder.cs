using System.Collections.Generic;
internal abstract class ResultListHolder {
	private List<FileUploadPolicy> items;
	protected List<FileUploadPolicy> GetItemsInternal() {
		return items;
	}
	protected void SetItems(List<FileUploadPolicy> value) {
		items = value;
	}
	public List<FileUploadPolicy> GetItems() {
		return GetItemsInternal();
	}
}
