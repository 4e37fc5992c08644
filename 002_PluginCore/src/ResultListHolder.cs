using System.Collections.Generic;
internal abstract class ResultListHolder {
	private List<FileUploadPolicy> items;
	protected List<FileUploadPolicy> GetItemsInternal() {
		var result = (items);
		return result;
	}
	protected void SetItems(List<FileUploadPolicy> value) {
		items = value;
	}
	public List<FileUploadPolicy> GetItems() {
		var result = GetItemsInternal();
		return result;
	}
}
